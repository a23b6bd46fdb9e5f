/*
 * Holds one disease record: when it began and ended, whether it is cured, two disease ids and a
 * trigger kind. Load and Save move the five stored fields to and from a binary stream in one fixed
 * order.
 */
using System;
using System.IO;

namespace ELSANO
{
	[Serializable]
	public class DiseaseTime
	{
		public enum TriggerType
		{
			chuSheng,
			clean,
			healthZero,
			nofood
		}

		public DateTime beginTime;

		public DateTime endTime;

		public bool bCure;

		public int diseaId;

		public int diseaIdEx;

		public TriggerType triggerType;

		public void Load(BinaryReader reader)
		{
			bCure = reader.ReadBoolean();
			// Both times travel as Int64 file-time values. Load reads the fields in the same order
			// Save writes them, so the two methods must change together.
			beginTime = DateTime.FromFileTime(reader.ReadInt64());
			endTime = DateTime.FromFileTime(reader.ReadInt64());
			diseaId = reader.ReadInt32();
			diseaIdEx = reader.ReadInt32();
		}

		public void Save(BinaryWriter writer)
		{
			writer.Write(bCure);
			writer.Write(beginTime.ToFileTime());
			writer.Write(endTime.ToFileTime());
			writer.Write(diseaId);
			writer.Write(diseaIdEx);
		}
	}
}
