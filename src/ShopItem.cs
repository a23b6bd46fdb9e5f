/*
 * Holds one row of the shop table as a UIItemData. CreateFromCsvRow reads seven columns in a fixed
 * order, leaving unparsable numbers at 0. It stores the row in the static mTemplateList by id, and
 * a later duplicate replaces the earlier row.
 */
using UnityEngine;
using CSVHelper;
using System.Collections.Generic;
using ELSANO;
public class ShopItem : UIItemData {
    public int id;

    public string name;
    public string des;
    public int price;
    public string icon;
    public int type;
    public int typeValue;


    public static void LoadFromCSV(bool isonebundle) {
        CsvLoader loader = new CsvLoader();
    }

    public static void CreateFromCsvRow(string[] array) {
        // Only an empty row is skipped; any other row must have all seven cells.
        if (1 > array.Length)
            return;

        ShopItem data = new ShopItem();

        int index = 0;
        int.TryParse(array[index++], out data.id);
        data.name = array[index++];
        data.des = array[index++];
        int.TryParse(array[index++], out data.price);
        data.icon = array[index++];
        int.TryParse(array[index++], out data.type);
        int.TryParse(array[index++], out data.typeValue);
       
        mTemplateList[data.id] = data;
    }
    public static Dictionary<int, ShopItem> mTemplateList = new Dictionary<int, ShopItem>();
    public static string GetTableName() {
        return "shop";
    }
}
