/*
 * Holds visitor definitions: text, icon, a spawn condition and rate, the pig types the visitor is
 * linked to, a model and a price bonus tier. CreateFromCsvRow stores each in mTemplateList by id.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ELSANO;
public class VisitorPic : ELSANO.UIItemData {

    public enum AddPriceType {
        One,Two,Three
    }
    public int id;
    public string des;
    public string icon;
    public List<int> m_pigtype = new List<int>( );
    public int condition;
    public int rate;
    public string model;
    public AddPriceType m_addPriceType;
    /// <summary>
    /// CreateFromCsvRow never assigns this, so it is null for every parsed visitor.
    /// </summary>
    public GameObject go;

    public static Dictionary<int, VisitorPic> mTemplateList = new Dictionary<int, VisitorPic>( );
    public static void LoadFromCSV(bool isonebundle) {
        CSVHelper.CsvLoader csvLoader = new CSVHelper.CsvLoader( );
    }
    public static void CreateFromCsvRow(System.String[] array) {
        if ( array.Length == 0 ) {
            return;
        }

        VisitorPic obj = new VisitorPic( );

        int index = 0;

        int.TryParse( array[index++], out obj.id );
        obj.des = array[index++];
        obj.icon = array[index++];
        int.TryParse( array[index++], out obj.condition );
        int.TryParse( array[index++], out obj.rate );
        // Pig types are read from a '|' list up to the first empty or zero part, so "1|3|0" gives
        // [1, 3]. A non-numeric part makes int.Parse throw out of this method, and no entry is
        // stored.
        string[] type = array[index++].Split( '|' );

        for (int i = 0; i < type.Length; i++) {
            if ( string.IsNullOrEmpty( type[i] ) ) {
                break;
            }
            int key = int.Parse( type[i] );

            if(key == 0 ) {
                break;
            }
            obj.m_pigtype.Add( key );
        }
        obj.model = array[index++];
        int priceType;
        int.TryParse( array[index++], out priceType );
        // The cell is cast without a range check, so only 0, 1 and 2 map to One, Two and Three; an
        // unparsable cell gives One.
        obj.m_addPriceType = (AddPriceType)priceType;
        mTemplateList[obj.id] = obj;

    }
    public static string GetTableName() {
        return "visitor";
    }
}
