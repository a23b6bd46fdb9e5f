/*
 * Holds one row of the disease_attribute table. CreateFromCsvRow reads nine columns in a fixed
 * order and leaves a number at 0 when its cell does not parse. It stores the row in the static
 * mTemplateList by id, so a later row with the same id replaces the earlier one.
 */
using UnityEngine;
using CSVHelper;
using System.Collections.Generic;

public class Disease_Attribute {
    public int id;
    public string name;
    public int begin;
    public int end;
    public int reduceHealthSpeed;
    public int needMoney;

    public string des;
    public string deadDes;
    public string icon;

    public static void LoadFromCSV(bool isonebundle) {
        CsvLoader loader = new CsvLoader();
    }

    public static void CreateFromCsvRow(string[] array) {
        // Only an empty row is skipped; any other row must have all nine cells.
        if (1 > array.Length)
            return;

        Disease_Attribute data = new Disease_Attribute();

        int index = 0;
        int.TryParse(array[index++], out data.id);
        data.name = array[index++];
        int.TryParse(array[index++], out data.begin);
        int.TryParse(array[index++], out data.end);
        int.TryParse(array[index++], out data.reduceHealthSpeed);
        int.TryParse(array[index++], out data.needMoney);
        data.des = array[index++];
        data.deadDes = array[index++];
        data.icon = array[index++];
        mTemplateList[data.id] = data;
    }

    public static Dictionary<int, Disease_Attribute> mTemplateList = new Dictionary<int, Disease_Attribute>();

    public static string GetTableName() {
        return "disease_attribute";
    }

 
}
