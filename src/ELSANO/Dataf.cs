/*
 * Data holders for UI items, quests and bag entries. QuestData and BagItem store their fields as
 * 32-bit ints through a BinaryWriter and read them back in the same order through a BinaryReader,
 * so each Load must read a stream written by the matching Save.
 */
using System.IO;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace ELSANO
{
    public class EmployeeData : UIItemData
    {
        public Employee _e;
        public string _txt;
        public EmployeeData(Employee e, string txt)
        {
            _e = e;
            _txt = txt;
        }
    }
    public class QuestData
    {
        public int num;
        public int type;
        /// <summary>
        /// Writes num before type, the reverse of the constructor's argument order, and Load must
        /// follow this order.
        /// </summary>
        public void Save(System.IO.BinaryWriter writer)
        {
            writer.Write(num);
            writer.Write(type);
        }

        public void Load(System.IO.BinaryReader reader)
        {
            num = reader.ReadInt32();
            type = reader.ReadInt32();
        }
        /// <summary>
        /// Type comes first here, so QuestData(2, 5) gives type 2 and num 5.
        /// </summary>
        public QuestData(int ntype, int nnum)
        {
            type = ntype;
            num = nnum;
        }
        public QuestData()
        {
        }
    }
    public class BagItem : UIItemData
    {

        public ShopItemType _type;
        public int _id, _num;
        public BagItem(ShopItemType type, int id, int num)
        {
            _type = type;
            _id = id;
            _num = num;
        }

        public BagItem()
        {
        }

        public void Load(System.IO.BinaryReader reader)
        {
            // The enum was saved as its int value, so a cast turns it back into a ShopItemType.
            _type = (ShopItemType)reader.ReadInt32();
            _id = reader.ReadInt32();
            _num = reader.ReadInt32();
        }
        public void Save(System.IO.BinaryWriter writer)
        {

            writer.Write((int)_type);
            writer.Write(_id);
            writer.Write(_num);

        }

    }
}
