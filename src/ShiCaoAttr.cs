/*
 * Holds feed trough rows: name, cost, time, quantity, description, model and adReduceTime.
 * CreateFromCsvRow stores each row in mTemplateList by id.
 */
using UnityEngine;
using System.Collections.Generic;
using ELSANO;

public class ShiCaoAttr : ELSANO.UIItemData {
    public int id;
    public string name;
    public int needMoney;
    public int needTime;
    public int num;
    public string des;
    public string model;
    public int adReduceTime;
    public static Dictionary<int, ShiCaoAttr> mTemplateList = new Dictionary<int, ShiCaoAttr>( );
    public static void LoadFromCSV(bool isonebundle) {
        CSVHelper.CsvLoader csvLoader = new CSVHelper.CsvLoader( );
    }
    public static void CreateFromCsvRow(System.String[] array) {
        if ( array.Length == 0 ) {
            return;
        }

        ShiCaoAttr obj = new ShiCaoAttr( );

        int index = 0;

        // The eight cells must arrive in this order. A number that does not parse becomes 0, and a
        // duplicate id keeps the later row.
        int.TryParse( array[index++], out obj.id );
        obj.name = array[index++];
        int.TryParse( array[index++], out obj.needMoney );
        int.TryParse( array[index++], out obj.needTime );
        int.TryParse( array[index++], out obj.num );
        obj.des = array[index++];
        obj.model = array[index++];
        int.TryParse( array[index++], out obj.adReduceTime );

        mTemplateList[obj.id] = obj;

    }
    public static string GetTableName() {
        return "shi_cao";
    }
}
