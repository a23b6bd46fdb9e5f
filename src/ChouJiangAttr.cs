/*
 * Holds the rows of a reward table, each with an id, a reward id, a count and a RewardType. Rows
 * are appended in read order to a static list rather than a dictionary.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ELSANO;

public class ChouJiangAttr : ELSANO.UIItemData {
    public enum RewardType {
        None = 0,
        Money = 1,
        MoneyBuff = 2,
        Training = 3,
        Pig = 4,
        PigShuiPian = 5,
        Food = 6,
        VisitingGroup = 7,
        love =8,
    } 
    public int id;
    public int rewardId;
    public int num;
    public RewardType type;
    /// <summary>
    /// This is a list of the base UIItemData type, so callers cast entries back to ChouJiangAttr.
    /// Duplicate ids are all kept, in the order the rows arrive.
    /// </summary>
    public static List<UIItemData> mTemplateList = new List<UIItemData>( );
    public static void LoadFromCSV(bool isonebundle) {
        CSVHelper.CsvLoader csvLoader = new CSVHelper.CsvLoader( );
    }
    public static void CreateFromCsvRow(System.String[] array) {
        if ( array.Length == 0 ) {
            return;
        }

        ChouJiangAttr obj = new ChouJiangAttr( );
        int index = 0;

        int.TryParse( array[index++], out obj.id );
        int.TryParse( array[index++], out obj.rewardId );
        int.TryParse( array[index++], out obj.num );
        int type;
        int.TryParse( array[index++], out type );
        // The parsed integer is cast without a range check. A value outside 0 to 8 is stored as a
        // RewardType with no named member, and an unparsable cell gives None.
        obj.type = (RewardType)type;

        mTemplateList.Add( obj );

    }
    public static string GetTableName() {
        return "ChouJiang";
    }
}
