/*
 * Holds employee level-up rows keyed by id in the static mTemplateList, filled one CSV row at a
 * time by CreateFromCsvRow and searched by employee and level through GetData.
 */
using System.Collections.Generic;
using ELSANO;

public class EmployeeUpLv : UIItemData
{
    public int id;
    public int employeeid;
    public int lv;
    public int needmoney;
    public int needlovenum;
    public int worktime;
    public int resttime;
    public static Dictionary<int, EmployeeUpLv> mTemplateList = new Dictionary<int, EmployeeUpLv>();
    public static void LoadFromCSV(bool isonebundle)
    {
        new CSVHelper.CsvLoader();
    }
    public static void CreateFromCsvRow(string[] array)
    {
        // Columns are read in field order; an unparsable cell leaves 0, a non-empty row with fewer
        // than seven cells throws, and a repeated id replaces the earlier row.
        if (array.Length != 0)
        {
            EmployeeUpLv row = new EmployeeUpLv();
            int iIndex = 0;
            int.TryParse(array[iIndex++], out row.id);
            int.TryParse(array[iIndex++], out row.employeeid);
            int.TryParse(array[iIndex++], out row.lv);
            int.TryParse(array[iIndex++], out row.needmoney);
            int.TryParse(array[iIndex++], out row.needlovenum);
            int.TryParse(array[iIndex++], out row.worktime);
            int.TryParse(array[iIndex++], out row.resttime);
            mTemplateList[row.id] = row;
        }
    }

    
    public static EmployeeUpLv GetData(int eid,int lv)
    {
        // Linear scan returning the first row whose employeeid and lv both match, or null when
        // none does.
        foreach(KeyValuePair<int, EmployeeUpLv> entry in mTemplateList)
        {
            if(entry.Value.employeeid ==eid && entry.Value.lv == lv)
            {
                return entry.Value;
            }
        }
        return null;
    }
    public static string GetTableName()
    {
        return "employeeUpLv";
    }
}
