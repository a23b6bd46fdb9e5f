/*
 * Holds one row of the food table as a UIItemData. CreateFromCsvRow reads ten columns in a fixed
 * order, from id through needRoomLv, and leaves an unparsable number at 0. It stores the row in
 * the static mTemplateList by id, and a duplicate id overwrites the earlier row. The num field is
 * not filled from the table.
 */
using UnityEngine;
using CSVHelper;
using System.Collections.Generic;
using ELSANO;
public class Food : UIItemData {
    public int id;
    public string name ;
    public string icon ;
    public string des ;
    public int price ;
    public int useTime ;
    public int reduceTime ;
    public int addHealth ;
    public int upPrice;
    public int needRoomLv;

    public int num;
    public static void LoadFromCSV(bool isonebundle) {
        CsvLoader loader = new CsvLoader();
    }

    public static void CreateFromCsvRow(string[] array) {
        // Only an empty row is skipped; any other row must have all ten cells.
        if (1 > array.Length)
            return;

        Food data = new Food();

        int index = 0;
        int.TryParse(array[index++], out data.id);
        data.name = array[index++];
        data.icon = array[index++];
        data.des = array[index++];
        int.TryParse(array[index++], out data.price);
        int.TryParse(array[index++], out data.useTime);
        int.TryParse(array[index++], out data.reduceTime);
        int.TryParse(array[index++], out data.addHealth);
        int.TryParse(array[index++], out data.upPrice);
        int.TryParse(array[index++], out data.needRoomLv);
        mTemplateList[data.id] = data;
    }

    public static Dictionary<int, Food> mTemplateList = new Dictionary<int, Food>();

    public static string GetTableName() {
        return "food";
    }

}
