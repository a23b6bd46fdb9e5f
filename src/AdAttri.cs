/*
 * Holds rows of the ad attribute table. CreateFromCsvRow turns one row of at least four columns
 * into an AdAttri and stores it in the static mTemplateList by id. GetTableName supplies the
 * table's name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ELSANO;

public class AdAttri : ELSANO.UIItemData {
    public int id;
    public string des;
    public string model;
    public string idnum;
    public static Dictionary<int, AdAttri> mTemplateList = new Dictionary<int, AdAttri>( );
    public static void LoadFromCSV(bool isonebundle) {
        CSVHelper.CsvLoader csvLoader = new CSVHelper.CsvLoader( );
    }
    public static void CreateFromCsvRow(System.String[] array) {
        if ( array.Length == 0 ) {
            return;
        }

        AdAttri obj = new AdAttri( );

        int index = 0;

        // The columns run id, idnum, des, model, which is not the order the fields are declared
        // in. A non-numeric id parses to 0, and a later row with the same id replaces the earlier
        // one.
        int.TryParse( array[index++], out obj.id );
        obj.idnum = array[index++];
        obj.des = array[index++];
        obj.model = array[index++];

        mTemplateList[obj.id] = obj;

    }
    public static string GetTableName() {
        return "adattribute";
    }
}
