/*
 * Models a customer order. CreateFromCsvRow builds templates from the gameorder table into
 * mTemplateList and also files type 1 rows in mTemplateListStepOrder, where id2 links them into a
 * chain of steps. Load and Save move per-order data through a binary stream in one shared field
 * order. GetNeedData, GetPrice and HaveTeshuPig pair each pig type in lstType with the count at
 * the same index in lstNum. GetStepOrder and GetRefreshOrder combine the templates with progress
 * held by RoomManager.Instance to choose which orders to offer.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ELSANO;
public class Gameorder : ELSANO.UIItemData {
    public int id;
    /// <summary>
    /// lstType and lstNum are parallel lists: entry i of lstNum is how many of the pig type at
    /// entry i of lstType the order wants.
    /// </summary>
    public List<int> lstType = new List<int>();
    public List<int> lstNum = new List<int>();
    public int needHuafei;
    public int money;
    public int love;
    public string des;
    public int type;
    public int id2;
    public int roomId;

    /// <summary>
    /// CreateFromCsvRow sets this to DateTime.Now at load time.
    /// </summary>
    public DateTime m_NextRefreshdateTime;
    public bool m_bNeedRefresh;

    public int m_sellMoney;

    /// <summary>
    /// Holds one completion flag per parsed count. CreateFromCsvRow adds a false for each entry of
    /// lstNum.
    /// </summary>
    public List<bool> m_lstBfinish = new List<bool>( );
    public bool m_bHuafeiFinish;

    /// <summary>
    /// Fields are read in exactly the order Save writes them: id, type count, the types, count
    /// count, the counts, money, love, des, then one finish flag. Changing one method without the
    /// other breaks every stored order. needHuafei, type, id2 and roomId are not part of the
    /// stream.
    /// </summary>
    public void Load(BinaryReader reader) {
        this.id = reader.ReadInt32( );
        int count = reader.ReadInt32( );
        this.lstType.Clear( );
        for (int i = 0; i < count; i++) {
            int pigType = reader.ReadInt32( );
            this.lstType.Add( pigType );
        }
        count = reader.ReadInt32( );
        this.lstNum.Clear( );
        for (int i = 0; i < count; i++) {
            int num = reader.ReadInt32( );
            this.lstNum.Add( num );
        }
        this.money = reader.ReadInt32( );
        this.love = reader.ReadInt32( );
        this.des = reader.ReadString( );
        // The flag is appended, not assigned, so flags already in m_lstBfinish stay ahead of the
        // loaded one.
        this.m_lstBfinish.Add( reader.ReadBoolean( ) );
    }

    /// <summary>
    /// Only the first finish flag is written, so m_lstBfinish needs at least one entry here.
    /// Write(string) prefixes des with its length, which is what ReadString in Load expects.
    /// </summary>
    public void Save(BinaryWriter writer) {
        writer.Write( id );
        writer.Write( lstType.Count );
        for (int i = 0; i < this.lstType.Count; i++) {
            writer.Write( lstType[i] );
        }
        writer.Write( lstNum.Count );
        for (int i = 0; i < this.lstNum.Count; i++) {
            writer.Write( lstNum[i] );
        }
        writer.Write( money );
        writer.Write( love );
        writer.Write( des );

        writer.Write( m_lstBfinish[0] );
    }

    public static Dictionary<int, Gameorder> mTemplateList = new Dictionary<int, Gameorder>( );
    /// <summary>
    /// Type 1 rows are stored here as the same instances that go into mTemplateList, so a change
    /// made through one dictionary shows through the other.
    /// </summary>
    public static Dictionary<int, Gameorder> mTemplateListStepOrder = new Dictionary<int, Gameorder>( );
    public static void LoadFromCSV(bool isonebundle) {
        CSVHelper.CsvLoader csvLoader = new CSVHelper.CsvLoader( );
    }
    /// <summary>
    /// A row holds eleven cells: id, types, counts, needHuafei, money, love, des, type, id2,
    /// roomId.
    /// </summary>
    public static void CreateFromCsvRow(System.String[] array) {
        try {
            if (array.Length == 0) {
                return;
            }

            Gameorder order = new Gameorder();

            int index = 0;

            int.TryParse(array[index++], out order.id);
            // The types cell is split on '|' and read up to the first empty or zero part, so
            // "3|5|0|7" yields [3, 5]. int.Parse throws on a non-numeric part; the catch below
            // logs it and the row is not added to mTemplateList.
            string[] parts = array[index++].Split('|');

            for (int i = 0; i < parts.Length; i++) {
                if (string.IsNullOrEmpty(parts[i]))
                {
                    break;
                }
                int key = int.Parse(parts[i]);
                if (key == 0)
                {
                    break;
                }
                order.lstType.Add(key);
            }
            parts = array[index++].Split('|');
            // Counts stop on the same rule. Each kept count also adds a false flag, so
            // m_lstBfinish follows the length of lstNum.
            for (int i = 0; i < parts.Length; i++) {
                if (string.IsNullOrEmpty(parts[i])) {
                    break;
                }
                int key = int.Parse(parts[i]);
                if (key == 0)
                {
                    break;
                }
                order.lstNum.Add(key);
                order.m_lstBfinish.Add( false );
            }

            int.TryParse(array[index++], out order.needHuafei);
            int.TryParse(array[index++], out order.money);
            int.TryParse(array[index++], out order.love);
            order.des = array[index++];
            int.TryParse( array[index++], out order.type );
            // The order is added here before id2 and roomId are parsed. It is the same object, so
            // those later assignments still show in the step dictionary.
            if(order.type == 1 ) {
                mTemplateListStepOrder[order.id] = order;
            }
            int.TryParse( array[index++], out order.id2 );
            int.TryParse( array[index++], out order.roomId );
            order.m_NextRefreshdateTime = DateTime.Now;
            mTemplateList[order.id] = order;
        } catch (Exception ee) {
            Debug.LogError( ee );
        }

    }
    /// <summary>
    /// One requirement line of an order: a pig type with its count, or a huafei amount with pig
    /// type 0, plus whether it is done.
    /// </summary>
    public class GameOrderNeedData : ELSANO.UIItemData {
        public NeedType _type;
        public int _num;
        public int _pigtype;
        public bool bfinish;

        public GameOrderNeedData(NeedType type, int pigtype,int num, bool finsh) {
            this._type = type;
            this._pigtype = pigtype;
            this._num = num;
            bfinish = finsh;
        }
    }
    public enum NeedType {
        pig = 0,
        huafei ,
    }
    /// <summary>
    /// Adds one pig entry for each positive type in lstType, using lstNum at the same index, so
    /// lstNum must be at least as long as lstType. It then adds a huafei entry when needHuafei is
    /// above 0. An index past the end of m_lstBfinish reuses the flag of the last index that had
    /// one.
    /// </summary>
    public List<ELSANO.UIItemData> GetNeedData() {
        List<ELSANO.UIItemData> lstReturn = new List<ELSANO.UIItemData>( );
        bool bFinish = false;
        for (int i = 0; i < lstType.Count; i++) {
            if (i < this.m_lstBfinish.Count) {
                bFinish = m_lstBfinish[i];
            }
            if (lstType[i] > 0) {
                lstReturn.Add( new GameOrderNeedData( Gameorder.NeedType.pig,  lstType[i],lstNum[i], bFinish ) );
            }

        }
        if (needHuafei > 0) {
            lstReturn.Add( new GameOrderNeedData( Gameorder.NeedType.huafei, 0, needHuafei, m_bHuafeiFinish ) );
        }
        return lstReturn;
    }
    /// <summary>
    /// 获得下一个步骤的订单
    /// </summary>
    public static Gameorder GetStepOrder() {
        // With no finished steps, this returns the first value in the dictionary's enumeration. An
        // empty step dictionary makes array[0] throw.
        Gameorder[] array = mTemplateListStepOrder.Values.ToArray();
        if (RoomManager.Instance.m_gameOrder.m_lstfinishStepOrder.Count == 0) {
            return array[0];
        }
        // Otherwise it follows the chain by id2. If the last finished step has id2 3, the order
        // whose id2 is 4 is returned; if none matches, the last finished step is returned again.
        // The last finished id must be a key in mTemplateListStepOrder.
        int lastStepId = RoomManager.Instance.m_gameOrder.m_lstfinishStepOrder[RoomManager.Instance.m_gameOrder.m_lstfinishStepOrder.Count - 1];
        int nextId = mTemplateListStepOrder[lastStepId].id2 + 1;
        foreach (KeyValuePair<int, Gameorder> pair in mTemplateListStepOrder) {
            if (pair.Value.id2 == nextId) {
                return pair.Value;
            }
        }
        return mTemplateListStepOrder[lastStepId];
    }
    /// <summary>
    /// A step order is included only once its id is in the finished list. An order tied to a room
    /// is included only when that room's m_roomLv is above 0. Every other order is always included.
    /// </summary>
    public static Dictionary<int, Gameorder> GetRefreshOrder() {
        Dictionary<int, Gameorder> lstReturn = new Dictionary<int, Gameorder>( );
        foreach (KeyValuePair<int, Gameorder> pair in mTemplateList) {

            if(pair.Value.type == 1) {
                if (RoomManager.Instance.m_gameOrder.m_lstfinishStepOrder.Contains( pair.Value.id )) {
                    lstReturn[pair.Value.id] = pair.Value;
                }
            }else if (pair.Value.roomId > 0) {
                if (RoomManager.Instance.GetRoom( pair.Value.roomId ).m_roomLv > 0) {
                    lstReturn[pair.Value.id] = pair.Value;
                }
            }else {
                lstReturn[pair.Value.id] = pair.Value;
            }
            
        }
        return lstReturn;
    }
    /// <summary>
    /// Adds ePrice times count for each pig type, then needHuafei times
    /// ChemicalMachine.HuaFeiPrice. For example, types [3, 5] with counts [2, 1] and ePrices 100
    /// and 40 give 240 before the huafei part. An unknown type or a missing count logs the order id
    /// and adds nothing for that entry.
    /// </summary>
    public int GetPrice() {
        int price = 0;
        for (int i = 0; i < lstType.Count; i++) {
            int type = lstType[i];
            PigAttribute att;
            if (PigAttribute.mTemplateList.TryGetValue( type, out att )) {
                if (i< lstNum.Count) {
                    price += att.ePrice * lstNum[i];
                } else {
                    Debug.LogError( this.id );
                }
                
            } else {
                Debug.LogError( this.id );
            }
        }
        price += needHuafei* ChemicalMachine.HuaFeiPrice;
        return price;
    }
    public static string GetTableName() {
        return "gameorder";
    }

    /// <summary>
    /// 是否有特殊猪
    /// </summary>
    public bool HaveTeshuPig() {
        // Returns true at the first listed pig type whose roomId contains 5. Types missing from
        // PigAttribute.mTemplateList are logged and skipped, and an empty lstType gives false.
        for (int i = 0; i < lstType.Count; i++) {
            int type = lstType[i];
            PigAttribute att;
            if (PigAttribute.mTemplateList.TryGetValue( type, out att )) {
                if (att.roomId.Contains(5)) {
                    return true;
                }
            } else {
                Debug.LogError( type );
            }
        }
        return false;

    }
}
