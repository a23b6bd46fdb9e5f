/*
 * Holds price talk lines with a level, keyed by id. GetContent returns a random line for the
 * requested level.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ELSANO;

public class Visitorpricetalk : ELSANO.UIItemData {
    public int id;
    public string des;
    public int lv;
    public static Dictionary<int, Visitorpricetalk> mTemplateList = new Dictionary<int, Visitorpricetalk>( );
    public static void LoadFromCSV(bool isonebundle) {
        CSVHelper.CsvLoader csvLoader = new CSVHelper.CsvLoader( );
    }
    public static void CreateFromCsvRow(System.String[] array) {
        if ( array.Length == 0 ) {
            return;
        }

        Visitorpricetalk obj = new Visitorpricetalk( );

        int index = 0;

        int.TryParse( array[index++], out obj.id );
        obj.des = array[index++];
        int.TryParse( array[index++], out obj.lv );

        mTemplateList[obj.id] = obj;

    }
    public static string GetTableName() {
        return "visitorpricetalk";
    }

    /// <summary>
    /// Collects every line whose lv equals the argument, then returns one chosen uniformly from
    /// them. For example, three level 2 lines give each a one in three chance. With no match it
    /// logs the level and a count of 0 and returns an empty string; an exception inside the try is
    /// logged first and leads to the same result.
    /// </summary>
    public static string GetContent(int lv) {
        List<Visitorpricetalk> lstLV = new List<Visitorpricetalk>();
        try {
            foreach (KeyValuePair<int, Visitorpricetalk> pair in mTemplateList) {
                if (pair.Value.lv == lv) {
                    lstLV.Add(pair.Value);
                }

            }
            if (lstLV.Count > 0) {
                int index = UnityEngine.Random.Range(0, lstLV.Count);
                return lstLV[index].des;
            }

        } catch (Exception ee) {
            Debug.LogError( ee + " " + lv + " count " + lstLV.Count );
        }
        Debug.LogError( " " + lv + " count " + lstLV.Count );
        return "";
    }
}
