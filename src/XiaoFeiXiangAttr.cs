/*
 * Holds the levels of the money box: upgrade cost, money capacity, pigs to sell, upgrade time,
 * model and description. Rows are keyed by level in mTemplateList.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ELSANO;

public class XiaoFeiXiangAttr : ELSANO.UIItemData {
    public int lv;
    public int needMoney;
    public int MoneyCapacity;
    public int needSellPig;
    public int updateTime;
    public string model;
    public int seeAddReduceTime;
    public string des;
    public static Dictionary<int, XiaoFeiXiangAttr> mTemplateList = new Dictionary<int, XiaoFeiXiangAttr>( );
    public static void LoadFromCSV(bool isonebundle) {
        CSVHelper.CsvLoader csvLoader = new CSVHelper.CsvLoader( );
    }
    public static void CreateFromCsvRow(System.String[] array) {
        if ( array.Length == 0 ) {
            return;
        }

        XiaoFeiXiangAttr obj = new XiaoFeiXiangAttr( );

        int index = 0;

        // The first cell is the level, and it is also the dictionary key. An unparsable level
        // lands under key 0.
        int.TryParse( array[index++], out obj.lv );
        int.TryParse( array[index++], out obj.needMoney );
        int.TryParse( array[index++], out obj.MoneyCapacity );
        int.TryParse( array[index++], out obj.needSellPig );
        int.TryParse( array[index++], out obj.updateTime );
        obj.model = array[index++];
        int.TryParse( array[index++], out obj.seeAddReduceTime );
        obj.des = array[index++];

        // Keyed by lv, not an id, so two rows with the same level leave only the later one.
        mTemplateList[obj.lv] = obj;

    }
    public static string GetTableName() {
        return "XiaoFeiXiang";
    }
}
