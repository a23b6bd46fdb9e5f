/*
 * Holds title rows with an experience threshold, a pig to unlock and rewards, keyed by id.
 * GetTitle picks the title that RoomManager.Instance.m_expNum has reached.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ELSANO;

public class TitleAttri : ELSANO.UIItemData {
    public int id;
    public string name;
    public int needJinYanNum;
    public int unlockpigid;
    public int rewardLoveNum;
    public int rewardMoney;
    public static Dictionary<int, TitleAttri> mTemplateList = new Dictionary<int, TitleAttri>( );
    public static void LoadFromCSV(bool isonebundle) {
        CSVHelper.CsvLoader csvLoader = new CSVHelper.CsvLoader( );
    }
    public static void CreateFromCsvRow(System.String[] array) {
        if ( array.Length == 0 ) {
            return;
        }

        TitleAttri obj = new TitleAttri( );

        int index = 0;

        int.TryParse( array[index++], out obj.id );
        obj.name = array[index++];
        int.TryParse( array[index++], out obj.needJinYanNum );
        int.TryParse( array[index++], out obj.unlockpigid );
        int.TryParse( array[index++], out obj.rewardLoveNum );
        int.TryParse( array[index++], out obj.rewardMoney );
        mTemplateList[obj.id] = obj;

    }
    /// <summary>
    /// 获得当前称号
    /// </summary>
    public static TitleAttri GetTitle() {
        // Walks every title and keeps the last one met whose needJinYanNum is at or below the
        // experience value. The result is the highest title only when the dictionary enumerates
        // thresholds in ascending order: with 0, 100 and 300 and experience 150, the 100 title is
        // returned. Returns null when the table is empty or every threshold is above the
        // experience.
        int exp = RoomManager.Instance.m_expNum;
        TitleAttri titleAttri = null;
        foreach (KeyValuePair<int, TitleAttri> valuepair in TitleAttri.mTemplateList) {
            if (exp >= valuepair.Value.needJinYanNum) {
                titleAttri = valuepair.Value;
            }

        }
        return titleAttri;

    }
    public static string GetTableName() {
        return "title";
    }
}
