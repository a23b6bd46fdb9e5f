/*
 * Holds map instance rows with a resource, time, money, reward item, type, speed and scale, keyed
 * by id. GetAttByTypeId finds a row by its type.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ELSANO;

public class mapinstanceAttr : ELSANO.UIItemData {
    public int id;
    public string name;
    public string resource;
    public int time;
    public int money;
    public int rewardItem;
    public int type;
    public float m_speed;
    public float m_scale;
    public static Dictionary<int, mapinstanceAttr> mTemplateList = new Dictionary<int, mapinstanceAttr>( );
    public static void LoadFromCSV(bool isonebundle) {
        CSVHelper.CsvLoader csvLoader = new CSVHelper.CsvLoader( );
    }
    public static void CreateFromCsvRow(System.String[] array) {
        if ( array.Length == 0 ) {
            return;
        }

        mapinstanceAttr obj = new mapinstanceAttr( );

        int index = 0;

        int.TryParse( array[index++], out obj.id );
        obj.name = array[index++];
        obj.resource = array[index++];
        int.TryParse( array[index++], out obj.time );
        int.TryParse( array[index++], out obj.money );
        int.TryParse( array[index++], out obj.rewardItem );
        int.TryParse( array[index++], out obj.type );
        // float.TryParse follows the current culture, and an unparsable speed or scale becomes
        // 0.0.
        float.TryParse( array[index++], out obj.m_speed );
        float.TryParse( array[index++], out obj.m_scale );

        mTemplateList[obj.id] = obj;

    }
    /// <summary>
    /// Returns the first row in dictionary enumeration order whose type equals typeId, or null if
    /// none does. Other rows sharing that type cannot be reached through this method.
    /// </summary>
    public static mapinstanceAttr GetAttByTypeId(int typeId) {
        foreach (KeyValuePair<int, mapinstanceAttr> value in mTemplateList) {
            if (value.Value.type==typeId) {
                return value.Value;
            }
        }
        return null;
    }
    public static string GetTableName() {
        return "mapinstance";
    }
}
