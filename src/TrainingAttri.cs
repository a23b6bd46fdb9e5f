/*
 * Holds training facility rows with fourteen columns covering cost, interval, added value, model,
 * icon, type, description, damage rate, capacity, time values and repair cost. CreateFromCsvRow
 * stores each row in mTemplateList by id. GetlockAttr finds the row for a given type.
 */
using UnityEngine;
using System.Collections.Generic;
using ELSANO;

public class TrainingAttri : ELSANO.UIItemData {
    public int id;
    public string name;
    public int needMoney;
    public int intervaTime;
    public int add;
    public string model;
    public string icon;
    public int type;
    public string des;
    public int damageRate;
    public int maxNum;
    public int inTime;
    public int adReduceTime;
    public int repairNeedMoney;
    public static Dictionary<int, TrainingAttri> mTemplateList = new Dictionary<int, TrainingAttri>( );
    public static void LoadFromCSV(bool isonebundle) {
        CSVHelper.CsvLoader csvLoader = new CSVHelper.CsvLoader( );
    }
    public static void CreateFromCsvRow(System.String[] array) {
        if ( array.Length == 0 ) {
            return;
        }

        TrainingAttri obj = new TrainingAttri( );

        int index = 0;

        // Cells are read strictly by position: id, name, needMoney, intervaTime, add, model, icon,
        // type, des, damageRate, maxNum, inTime, adReduceTime, repairNeedMoney. Unparsable numbers
        // become 0.
        int.TryParse( array[index++], out obj.id );
        obj.name = array[index++];
        int.TryParse( array[index++], out obj.needMoney );
        int.TryParse( array[index++], out obj.intervaTime );
        int.TryParse( array[index++], out obj.add );
        obj.model = array[index++];
        obj.icon = array[index++];
        int.TryParse( array[index++], out obj.type );
        obj.des = array[index++];
        int.TryParse( array[index++], out obj.damageRate );
        int.TryParse( array[index++], out obj.maxNum );
        int.TryParse( array[index++], out obj.inTime );
        int.TryParse( array[index++], out obj.adReduceTime );
        int.TryParse( array[index++], out obj.repairNeedMoney );

        // A repeated id replaces the earlier row, so only one entry per id survives.
        mTemplateList[obj.id] = obj;

    }
    public static string GetTableName() {
        return "training";
    }
    /// <summary>
    /// 解锁属性
    /// </summary>
    public static TrainingAttri GetlockAttr(int type) {
        // Returns the first row of the given type in dictionary enumeration order, or null if none
        // matches. When several rows share a type, only one is ever returned.
        foreach (KeyValuePair<int, TrainingAttri> keyValue in mTemplateList) {
            if (keyValue.Value.type == type) {
                return keyValue.Value;

            }
        }
        return null;
    }
}
