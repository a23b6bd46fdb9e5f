/*
 * Holds the data behind shop items: a pig with a count to sell, and a food item with an id, a time
 * window and a used flag. The food item is saved and loaded in binary.
 */
using UnityEngine;
using System;
using System.IO;

namespace ELSANO
{
    public class SellPigDate : UIItemData
    {
        public Pig p;
        public int num;
    }

    public class FoodEx : UIItemData
    {
        public int foodId;
        public DateTime startTime;
        public DateTime endTime;

        public bool bUse;
        public void Save(BinaryWriter writer)
        {
            writer.Write(foodId);
            // Times are written as Int64 file times, which ToFileTime takes as UTC.
            writer.Write(startTime.ToFileTime());
            writer.Write(endTime.ToFileTime());
            writer.Write(bUse);
        }

        /// <summary>
        /// Save does not write num, so a loaded item keeps its initial value of 1.
        /// </summary>
        public int num = 1;

        public FoodEx()
        {

        }

        public FoodEx(FoodEx f)
        {
            foodId = f.foodId;
            startTime = f.startTime;
            endTime = f.endTime;
            num = f.num;
            bUse = f.bUse;
        }
        public void Load(BinaryReader reader)
        {
            // Reads must follow the order Save writes: an int, two Int64 values, then a bool.
            foodId = reader.ReadInt32();
            startTime = DateTime.FromFileTime(reader.ReadInt64());
            endTime = DateTime.FromFileTime(reader.ReadInt64());
            bUse = reader.ReadBoolean();
        }
    }
}
