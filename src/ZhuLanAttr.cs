/*
 * Holds one row of the zhulan_attribute table. CreateFromCsvRow reads six numeric columns, then
 * four text columns. An unparsable number is left at 0. The row is stored in the static
 * mTemplateList by id, so a repeated id keeps only the last row.
 */
using System.Collections.Generic;
using CSVHelper;

public class ZhuLanAttr {
    public int id;
    public int needSellNum;
    public int unlockTime;
    public int adReduceTime;
    public int adCoolTime;
    public int needMoney;
    public string icon;
    public string sunlock;
    public string slock;
    public string des;

    public static void LoadFromCSV(bool isonebundle) {
        CsvLoader loader = new CsvLoader();
    }

    public static void CreateFromCsvRow(string[] array) {
        // Only an empty row is skipped; any other row must have all ten cells.
        if (1 > array.Length)
            return;
        
        ZhuLanAttr data = new ZhuLanAttr();

        int index = 0;
        int.TryParse(array[index++], out data.id);
        int.TryParse(array[index++], out data.needSellNum);
        int.TryParse(array[index++], out data.unlockTime);
        int.TryParse(array[index++], out data.adReduceTime);
        int.TryParse(array[index++], out data.adCoolTime);
        int.TryParse(array[index++], out data.needMoney);
        data.icon = array[index++];
        data.sunlock = array[index++];
        data.slock = array[index++];
        data.des = array[index++];
        mTemplateList[data.id] = data;
    }

    public static Dictionary<int, ZhuLanAttr> mTemplateList = new Dictionary<int, ZhuLanAttr>();

    public static string GetTableName() {
        return "zhulan_attribute";
    }
}
