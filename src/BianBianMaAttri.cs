/*
 * Holds machine rows from the table named by GetTableName. CreateFromCsvRow reads ten columns in a
 * fixed order into one BianBianMaAttri and keeps it in the static mTemplateList, keyed by id.
 */
using UnityEngine;
using System.Collections.Generic;
using ELSANO;

public class BianBianMaAttri : ELSANO.UIItemData {
    public int id;
    public string name;
    public int needMoney;
    public int needTime;
    public int capacity;
    public int damageRate;
    public string model;
    public int seeAddReduceTime;
    public int repairNeedMoney;
    public string des;
    public static Dictionary<int, BianBianMaAttri> mTemplateList = new Dictionary<int, BianBianMaAttri>( );
    public static void LoadFromCSV(bool isonebundle) {
        CSVHelper.CsvLoader csvLoader = new CSVHelper.CsvLoader( );
    }
    public static void CreateFromCsvRow(System.String[] array) {
        if ( array.Length == 0 ) {
            return;
        }

        BianBianMaAttri obj = new BianBianMaAttri( );

        int index = 0;

        // If a cell is empty or not a number, int.TryParse leaves the field at 0, so a bad cell
        // reads as zero and the load goes on. A row with fewer than ten cells throws
        // IndexOutOfRangeException.
        int.TryParse( array[index++], out obj.id );
        obj.name = array[index++];
        int.TryParse( array[index++], out obj.needMoney );
        int.TryParse( array[index++], out obj.needTime );
        int.TryParse( array[index++], out obj.capacity );
        int.TryParse( array[index++], out obj.damageRate );
        obj.model = array[index++];
        int.TryParse( array[index++], out obj.seeAddReduceTime );
        int.TryParse( array[index++], out obj.repairNeedMoney );
        obj.des = array[index++];

        // Assigning through the indexer means a repeated id keeps the last row read.
        mTemplateList[obj.id] = obj;

    }
    public static string GetTableName() {
        return "bian_bian_machine";
    }
}
