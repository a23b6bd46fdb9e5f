/*
 * Holds rows of the chemical table. CreateFromCsvRow reads eleven columns, from id through des,
 * into one ChemicalAttri and stores it in the static mTemplateList by id.
 */
using UnityEngine;
using System.Collections.Generic;
using ELSANO;

public class ChemicalAttri : ELSANO.UIItemData {
    public int id;
    public string name;
    public int frequency;
    public int needMoney;
    public int needTime;
    public int damageRate;
    public int num;
    public string model;
    public int seeAddReduceTime;
    public int repairNeedMoney;
    public string des;
    public static Dictionary<int, ChemicalAttri> mTemplateList = new Dictionary<int, ChemicalAttri>( );
    public static void LoadFromCSV(bool isonebundle) {
        CSVHelper.CsvLoader csvLoader = new CSVHelper.CsvLoader( );
    }
    public static void CreateFromCsvRow(System.String[] array) {
        if ( array.Length == 0 ) {
            return;
        }

        ChemicalAttri obj = new ChemicalAttri( );

        int index = 0;

        // The column order must match these reads exactly: frequency comes before needMoney, and
        // num comes before model. A cell that does not parse leaves its int field at 0.
        int.TryParse( array[index++], out obj.id );
        obj.name = array[index++];
        int.TryParse( array[index++], out obj.frequency );
        int.TryParse( array[index++], out obj.needMoney );
        int.TryParse( array[index++], out obj.needTime );
        int.TryParse( array[index++], out obj.damageRate );
        int.TryParse( array[index++], out obj.num );
        obj.model = array[index++];
        int.TryParse( array[index++], out obj.seeAddReduceTime );
        int.TryParse( array[index++], out obj.repairNeedMoney );
        obj.des = array[index++];

        // A duplicate id overwrites the earlier entry; a row whose id failed to parse lands under
        // key 0.
        mTemplateList[obj.id] = obj;

    }
    public static string GetTableName() {
        return "chemical";
    }
}
