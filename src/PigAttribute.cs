/*
 * Holds one row of the pig_attribute table as a UIItemData. CreateFromCsvRow reads 23 columns in a
 * fixed order, leaving unparsable numbers at 0, and stores the row in the static mTemplateList by
 * id. Two cells also expand into derived fields: getDes into the three m_ fields, and the room
 * cell into roomId. NeedUnlock and GetPigsByRoom then answer queries from the loaded table.
 */
using UnityEngine;
using CSVHelper;
using ELSANO;
using System;
using System.Collections.Generic;
public class PigAttribute : UIItemData {
    public int id;
    public string name;
    public string icon;
    public string[] model = new string[4]; 
    public int reliveMoney;
    public int bPrice;
    public int ePrice;
    public int health;
    public int growupTime;
    public string des;
    public int illNum ;
    public int illNumRate ;
    public string getDes;
    public int shuipianPrice;
    public int unlockNeedShuiPianNum;
    public int unlockNeedJinbi;
    public int unlockSeeAdzheko;
    public int roomLv;
    public string strroomId;
    public List<int> roomId = new List<int>();
    public int unlockNeedChengJiu;

    public int m_needPigtype;
    public int m_needPigNum;
    public bool m_bAllroom;


    public static void LoadFromCSV(bool isonebundle) {
        CsvLoader loader = new CsvLoader();
    }

    public static void CreateFromCsvRow(string[] array) {
        if (1 > array.Length)
            return;

        PigAttribute data = new PigAttribute();

        int index = 0;
        int.TryParse(array[index++], out data.id);
        data.name = array[index++];
        data.icon = array[index++];
        int.TryParse(array[index++], out data.reliveMoney);
        int.TryParse(array[index++], out data.bPrice);
        int.TryParse(array[index++], out data.ePrice);
        int.TryParse(array[index++], out data.health);
        int.TryParse(array[index++], out data.growupTime);
        // Columns nine to twelve fill the four model slots in order.
        for (int i = 0; i < 4; i++) {
            data.model[i] = array[index++];
        }
        

		data.des = array[index++];
		int.TryParse(array[index++], out data.illNum);
		int.TryParse(array[index++], out data.illNumRate);
		data.getDes = array[index++];
		// For "3|5|1" this sets m_needPigtype 3, m_needPigNum 5 and m_bAllroom true. Any other
		// shape, or an empty part, leaves 0, 0 and false.
		string[] strArr = data.getDes.Split(new char[] { '|' });
		if (strArr.Length == 3 && !string.IsNullOrEmpty(strArr[0]) && !string.IsNullOrEmpty(strArr[1]) && !string.IsNullOrEmpty(strArr[2])) {
			int.TryParse(strArr[0], out data.m_needPigtype);
			int.TryParse(strArr[1], out data.m_needPigNum);
			data.m_bAllroom = strArr[2] == "1";
		}
        
        int.TryParse(array[index++], out data.shuipianPrice);
        int.TryParse(array[index++], out data.unlockNeedShuiPianNum);
        int.TryParse(array[index++], out data.unlockNeedJinbi);
        int.TryParse(array[index++], out data.unlockSeeAdzheko);
        int.TryParse(array[index++], out data.roomLv);
        string strroom = array[index++];
        data.strroomId = strroom;
        // For "2|4|" roomId becomes [2, 4]; reading stops at the first empty segment. int.Parse
        // throws on any part that is not a number.
        strArr = strroom.Split(new char[] { '|' });
        for (int i = 0; i < strArr.Length; i++) {
            if (string.IsNullOrEmpty(strArr[i]))
                break;
            data.roomId.Add(int.Parse(strArr[i]));
        }
        int.TryParse(array[index++], out data.unlockNeedChengJiu);
        mTemplateList[data.id] = data;
    }

    /// <summary>
    /// Returns false only when both unlockNeedJinbi and unlockNeedShuiPianNum are zero. An id
    /// missing from the table throws KeyNotFoundException.
    /// </summary>
    public static bool NeedUnlock(int id) {
        PigAttribute temp = mTemplateList[id];
        if (temp.unlockNeedJinbi == 0 && temp.unlockNeedShuiPianNum == 0)
            return false;
        else
            return true;
    }

    /// <summary>
    /// Scans every loaded pig and returns, in dictionary order, those whose roomId lists rid. An
    /// unknown room gives an empty list.
    /// </summary>
    public static List<PigAttribute> GetPigsByRoom(int rid) {
        List<PigAttribute> pigs = new List<PigAttribute>();
        foreach (var kv in mTemplateList) {
            if (kv.Value.roomId.Contains(rid)) {
                pigs.Add(kv.Value);
            }
        }
        return pigs;
    }

    public static Dictionary<int, PigAttribute> mTemplateList = new Dictionary<int, PigAttribute>();
    public static string GetTableName() {
        return "pig_attribute";
    }
}
