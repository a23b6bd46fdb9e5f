/*
 * Holds one row of the pig_room table. CreateFromCsvRow reads sixteen columns, turning the pigType
 * and unlockZhuLanId cells into integer lists. It stores the row in the static mTemplateList keyed
 * by lv, not by an id, so two rows with the same lv leave only the last.
 */
using UnityEngine;
using CSVHelper;
using System;
using System.Collections.Generic;

public class PigRoom {
    public int lv;
    public int currentlv;
    public int needSellNUm;
    public int upgradeTime;
    public int maxPigNum;
    public int maxPigType;
    public List<int> pigType = new List<int>();
    public int attribute;
    public int zhulanNum;
    public List<int> unlockZhuLanId = new List<int>();
    public int needMoney;
    public string model;
    public string name;

    public int adReduceTime;

    public int taxMoney;
    public int taxTimeDiff;


    public static void LoadFromCSV(bool isonebundle) {
        CsvLoader loader = new CsvLoader();
    }

    public static void CreateFromCsvRow(string[] array) {
        if (1 > array.Length)
            return;

        PigRoom data = new PigRoom();

        int index = 0;
        int.TryParse(array[index++], out data.lv);
        int.TryParse(array[index++], out data.currentlv);
        int.TryParse(array[index++], out data.needSellNUm);
        int.TryParse(array[index++], out data.upgradeTime);
        int.TryParse(array[index++], out data.maxPigNum);
        int.TryParse(array[index++], out data.maxPigType);
        // "1|2|" yields [1, 2]; reading stops at the first empty segment, and a part that is not a
        // number makes int.Parse throw.
        string[] parts =array[index++].Split(new char[] { '|' });
        for (int i = 0; i < parts.Length; i++) {
            if (string.IsNullOrEmpty(parts[i]))
                break;
            data.pigType.Add(int.Parse(parts[i]));
        }
        int.TryParse(array[index++], out data.attribute);
        int.TryParse(array[index++], out data.zhulanNum);
        // Same list rule as pigType.
        parts = array[index++].Split(new char[] { '|' });
        for (int i = 0; i < parts.Length; i++) {
            if (string.IsNullOrEmpty(parts[i]))
                break;
            data.unlockZhuLanId.Add(int.Parse(parts[i]));
        }
        int.TryParse(array[index++], out data.needMoney);
        data.model = array[index++];
        data.name = array[index++];
        int.TryParse(array[index++], out data.adReduceTime);
        int.TryParse(array[index++], out data.taxMoney);
        int.TryParse(array[index++], out data.taxTimeDiff);
        mTemplateList[data.lv] = data;
    }

    public static Dictionary<int, PigRoom> mTemplateList = new Dictionary<int, PigRoom>();

    public static string GetTableName() {
        return "pig_room";
    }

    /// <summary>
    /// Matches on the lv field of each row, which equals its key. An unknown level returns null
    /// instead of throwing.
    /// </summary>
    public static PigRoom GetPigRoom(int lv) {
        foreach (var kv in mTemplateList) {
            if (kv.Value.lv == lv) {
                return kv.Value;
            }
        }
        return null;
    }
}
