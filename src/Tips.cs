/*
 * Holds visitor tip texts keyed by id. GetContent returns the text of one tip chosen at random.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ELSANO;

public class Tips : ELSANO.UIItemData {
    public int id;
    public string des;
    public string icon;
    public static Dictionary<int, Tips> mTemplateList = new Dictionary<int, Tips>( );
    public static void LoadFromCSV(bool isonebundle) {
        CSVHelper.CsvLoader csvLoader = new CSVHelper.CsvLoader( );
    }
    public static void CreateFromCsvRow(System.String[] array) {
        if ( array.Length == 0 ) {
            return;
        }

        Tips obj = new Tips( );

        int index = 0;

        int.TryParse( array[index++], out obj.id );
        obj.des = array[index++];
        obj.icon = array[index++];

        mTemplateList[obj.id] = obj;

    }

    public static string GetTableName() {
        return "visitortips";
    }
    /// <summary>
    /// Makes one random draw in [0, Count) and looks it up as an id. A miss, such as key 0 when ids
    /// start at 1, logs the key and returns an empty string.
    /// </summary>
    public static string GetContent() {
        int id = UnityEngine.Random.Range( 0, mTemplateList.Count );
        Tips tips;
        if (mTemplateList.TryGetValue( id, out tips )) {
            return tips.des;
        }
        Debug.LogError( id );
        return "";
    }
}
