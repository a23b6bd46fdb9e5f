/*
 * Holds tutorial guide steps from the guide table. CreateFromCsvRow reads eighteen cells per row,
 * covering the text, a forced flag, a button name, a condition type, positions for the panel and
 * pointer, a previous step id, a camera position and field of view, and an onClose string. Each
 * step is keyed by id in mTemplateList.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ELSANO;

public class GuideAttr : ELSANO.UIItemData {
    public int id;
    public string des;
    public bool bforce;
    public string btnName;
    public CGuide.Type conditiontype;
    public string model; 
    public float x;
    public float y;
    public float Shouzhix;
    public float Shouzhiy;
    public int ShouZhiXuanZhuanY;
    public int preId;
    public bool m_haveShouZhi;
    public Vector3 camPos;
    public float camfov;
    public string onClose;
    /// <summary>
    /// CreateFromCsvRow never sets this, so every parsed step starts with it false.
    /// </summary>
    public bool m_bFinish;
    public static Dictionary<int, GuideAttr> mTemplateList = new Dictionary<int, GuideAttr>( );

    public static void LoadFromCSV(bool isonebundle) {
        CSVHelper.CsvLoader csvLoader = new CSVHelper.CsvLoader( );
    }
    public static void CreateFromCsvRow(System.String[] array) {
        if ( array.Length == 0 ) {
            return;
        }

        GuideAttr obj = new GuideAttr( );

        int index = 0;

        int.TryParse( array[index++], out obj.id );
        obj.des = array[index++];
        // bool.TryParse accepts only "true" or "false" in any letter case, so a cell of "1" gives
        // false. This differs from m_haveShouZhi below.
        bool.TryParse( array[index++], out obj.bforce );
        obj.btnName = array[index++];
        int rawType;
        int.TryParse( array[index++], out rawType );
        // The integer is cast straight to CGuide.Type without checking it is a defined member; an
        // unparsable cell gives the value 0.
        obj.conditiontype = (CGuide.Type)rawType;
        obj.model = array[index++];
        float.TryParse( array[index++], out obj.x );
        float.TryParse( array[index++], out obj.y );
        float.TryParse( array[index++], out obj.Shouzhix );
        float.TryParse( array[index++], out obj.Shouzhiy );
        int.TryParse( array[index++], out obj.ShouZhiXuanZhuanY );
        int.TryParse( array[index++], out obj.preId );

        // Only the exact text "1" sets this true; "true", "01" and " 1" all give false.
        obj.m_haveShouZhi = array[index++] == "1";
        float camx;
        float camy;
        float camz;
        // This local shares the field's name and is copied into obj.camfov after parsing.
        float camfov;
        float.TryParse( array[index++], out camx );
        float.TryParse( array[index++], out camy );
        float.TryParse( array[index++], out camz );
        float.TryParse( array[index++], out camfov );
        obj.camPos = new Vector3( camx,camy,camz );
        obj.camfov = camfov;
        obj.onClose = array[index++];

        mTemplateList[obj.id] = obj;

    }
    public static string GetTableName() {
        return "guide";
    }
}
