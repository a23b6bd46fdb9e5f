/*
 * Holds one row of the questprototype table as a UIItemData. CreateFromCsvRow reads twenty
 * columns, turning needNum and needNumType into integer lists, and stores every row in
 * mTemplateList by id. Special-subtype rows are also added to m_specialQuest. Other rows of
 * RiChang type also go into mTemplateListRichang, where GetRichengQuest looks them up by id2.
 * MaxId2 tracks the largest id2 seen among those RiChang rows.
 */
using UnityEngine;
using CSVHelper;
using ELSANO;
using System;
using System.Collections.Generic;

public class QuestPrototype : UIItemData {
    public int id;
    public string name;
    public int type;
    public int subType;
    public List<int> needNum = new List<int>();
    public List<int> needNumType = new List<int>();
    public int rewardNum;
    public int rewardType;
    public int limitTime;
    public string des;

    public int Probability;
    public int sendNum;
    public int sendType;

    public int lvLimit;
    public int triggerTime;

    public int roomid;
    public int id2;

    public int unlockPigId;
    public string desFail;

    public int Double;

    public bool bsend = false;
    /// <summary>
    /// Only ever raised during loading, never reset here, so loading the table again keeps the
    /// earlier maximum.
    /// </summary>
    public static int MaxId2 = 0;
    public static void LoadFromCSV(bool isonebundle) {
        CsvLoader loader = new CsvLoader();
    }
    public static void CreateFromCsvRow(string[] array) {
        if (1 > array.Length)
            return;

        QuestPrototype data = new QuestPrototype();

        int index = 0;
        int.TryParse(array[index++], out data.id);
        data.name = array[index++];
        int.TryParse(array[index++], out data.type);
        int.TryParse(array[index++], out data.subType);
        // "10|20|" yields [10, 20]; reading stops at the first empty part, and a part that is not
        // a number makes int.Parse throw.
        string[] arr = array[index++].Split(new char[] { '|' });
        for (int i = 0; i < arr.Length; i++) {
            if (string.IsNullOrEmpty(arr[i]))
                break;
            data.needNum.Add(int.Parse(arr[i]));
        }
        arr = array[index++].Split(new char[] { '|' });
        for (int i = 0; i < arr.Length; i++) {
            if (string.IsNullOrEmpty(arr[i]))
                break;
            data.needNumType.Add(int.Parse(arr[i]));
        }
        int.TryParse(array[index++], out data.rewardNum);
        int.TryParse(array[index++], out data.rewardType);
        int.TryParse(array[index++], out data.limitTime);
        data.des = array[index++];

        int.TryParse(array[index++], out data.Probability);
        int.TryParse(array[index++], out data.sendNum);
        int.TryParse(array[index++], out data.sendType);

        int.TryParse(array[index++], out data.lvLimit);
        int.TryParse(array[index++], out data.triggerTime);

        int.TryParse(array[index++], out data.roomid);
        int.TryParse(array[index++], out data.id2);
        int.TryParse(array[index++], out data.unlockPigId);
        data.desFail = array[index++];

        int.TryParse(array[index++], out data.Double);

        mTemplateList[data.id] = data;

        // A Special row is never indexed as RiChang, even if its type is RiChang. m_specialQuest
        // is a list, so loading the same row twice adds it twice.
        if (data.subType == (int)QuestMgr.QUEST_SUB_TYPE.Special) {
            m_specialQuest.Add(data);
            return;
        }
          

        if (data.type == (int)QuestMgr.QUEST_TYPE.RiChang) {
            if (data.id2 > QuestPrototype.MaxId2)
                QuestPrototype.MaxId2 = data.id2;
            mTemplateListRichang[data.id] = data;
        }
    }

    /// <summary>
    /// Returns the first RiChang quest with this id2. An id2 of zero or below always returns null,
    /// even if such rows exist.
    /// </summary>
    public static QuestPrototype GetRichengQuest(int id2) {
        foreach (var kv in mTemplateListRichang) {
            if (kv.Value.id2 == id2 && kv.Value.id2 > 0) {
                return kv.Value;
            }
        }
        return null;
    }

    public static string GetTableName() {
        return "questprototype";
    }
    public static Dictionary<int, QuestPrototype> mTemplateList = new Dictionary<int, QuestPrototype>();
    public static Dictionary<int, QuestPrototype> mTemplateListRichang = new Dictionary<int, QuestPrototype>();
    public static List<QuestPrototype> m_specialQuest = new List<QuestPrototype>();
    
}
