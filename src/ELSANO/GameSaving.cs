/*
 * ZhuLan tracks one slot in a room: its locked state, a timed unlock that starts once enough pigs
 * are sold and the money is paid, its scene object and a countdown widget. GameSaving writes the
 * save file under the persistent data path as an int32 header of 0 followed by RoomManager's data,
 * and Load reads them back in that order. ZhuLan.Save and Load mirror each other field for field
 * and must stay in step. GameSaving.Load sets m_loadFinish whether the file is missing, read or
 * fails.
 */
using UnityEngine;
using System;
using System.IO;

namespace ELSANO
{
	public class ZhuLan
	{
		public int m_id;//位置
		public int m_attrId;//属性id
		public bool m_bLock = false;
		public System.DateTime m_unlockBeginTime;
		public ZhuLanAttr attr;
		public bool m_beginUnLock;
		GameObject m_gb;
		public Room m_room;
		public TimeShow m_updateTime = null;

		public ZhuLan()
		{
		}
		public ZhuLan(int id, int attrId, bool block, Room room)
		{
			m_id = id;
			m_bLock = block;
			m_attrId = attrId;
			// The indexer throws if attrId has no template; Load instead looks it up with
			// TryGetValue and only logs.
			attr = ZhuLanAttr.mTemplateList[attrId];
			m_beginUnLock = false;
			m_unlockBeginTime = System.DateTime.Now;
			m_room = room;
		}

		public void Load( BinaryReader reader)
		{
			m_id = reader.ReadInt32();
			m_attrId= reader.ReadInt32();
			m_bLock = reader.ReadBoolean();
			// Times are stored as file times via ToFileTime and FromFileTime.
			m_unlockBeginTime = System.DateTime.FromFileTime(reader.ReadInt64());
			m_beginUnLock = reader.ReadBoolean();
			// For ids of zero or below attr is not touched; a missing positive id is logged and
			// leaves attr null, so Show then draws nothing.
			if(m_attrId > 0 && !ZhuLanAttr.mTemplateList.TryGetValue(m_attrId, out attr))
			{
				Debug.LogError(m_attrId);
			}
		}
		public void Save(BinaryWriter writer)
		{
			writer.Write(m_id);
			writer.Write (m_attrId);
			writer.Write(m_bLock);
			writer.Write(m_unlockBeginTime.ToFileTime());
			writer.Write(m_beginUnLock);
		}

		public bool CanUnLock(ref string tip)
		{
			if(attr == null)
			{
				// Fills attr if Load left it unset; this indexer throws on an unknown id.
				attr = ZhuLanAttr.mTemplateList[m_attrId];
			}
			// The sold-pig check runs before the money check, so only the first unmet requirement
			// is reported; tip is written only on failure.
			if(m_room.GetSellPigCount() < attr.needSellNum)
			{
				tip = string.Format("需要出售{0}只猪", attr.needSellNum);
				return false;
			}
			if(RoomManager.Instance.Money < attr.needMoney)
			{
				tip = string.Format("需要金币{0}", attr.needMoney);
				return false;
			}
			return true;
		}
		public void BeginUnLock()
		{
			string tip = "";
			if( CanUnLock(ref tip) )
			{
				// The countdown starts from AppGame's current time and attr.needMoney is deducted
				// once; the slot stays locked until Update sees the time pass.
				m_unlockBeginTime = AppGame.Instance.GetCurrentTime();
				m_beginUnLock = true;
				//扣除解锁的金币
				RoomManager.Instance.ModifyMoney(-attr.needMoney, true, true);
			}
			else
			{
				HintUILayer.Instance.PopMsgBox(tip, false, false);
			}
		}
		public bool Update()
		{
			if(m_beginUnLock)
			{
				// Example: unlockTime 60 and a start at 10:00:00 give endTime 10:01:00; the span
				// must be strictly positive, so the slot unlocks just after 10:01:00, redraws and
				// posts Form_Main.
				System.DateTime endTime = m_unlockBeginTime.AddSeconds(attr.unlockTime);
				TimeSpan span = (AppGame.Instance.GetCurrentTime()-endTime);
				if(span.TotalSeconds > 0)
				{
					m_bLock = false;
					m_beginUnLock = false;
					Show(true);
					MPEventManager.Instance.AddNewEvent(MPETypes.Form_Main);
					return true;
				}
			}
			// While counting down, the widget is shown if it is hidden and is moved over the slot
			// object on every call.
			if(m_beginUnLock)
			{
				try{
					// A null m_updateTime throws here and is only logged; the null check below
					// then skips positioning.
					if( !m_updateTime.gameObject.activeInHierarchy)
					{
						m_updateTime.Show(m_unlockBeginTime.AddSeconds(attr.unlockTime));
					}
				}catch(Exception err)
				{
					Debug.LogError(err);
				}
				if(m_updateTime != null && m_updateTime.isActiveAndEnabled)
				{
					// Projects the slot object's world position into UI camera screen space and
					// raises it by the room's m_diffH.
					Vector3 pos = Tools.WorldToUICameraScreenPos(m_gb.transform.position) + new Vector3(0, m_room.m_diffH);
					m_updateTime.transform.position = pos;
				}
			}
			return false;
		}

		public void Show(bool bShow)
		{
			if(attr == null)
			{
				return;
			}
			if(m_gb != null)
			{
				// Any earlier object is destroyed first, so Show(false) only removes it and
				// Show(true) rebuilds it.
				GameObject.Destroy(m_gb);
				m_gb = null;
			}
			if(bShow)
			{
				string path = "niba_3";

				// A locked slot uses the fixed path; an unlocked one uses attr.sunlock.
				if(!m_bLock)
				{
					path = attr.sunlock;
				}
				UnityEngine.Object prefab = ResourceManager.Instance.GetAsset(path, ResourcePath.NpcDir, false);
				if(prefab != null)
				{
					m_gb = GameObject.Instantiate(prefab as GameObject, Vector3.zero, Quaternion.identity);
					if(m_room == null)
					{
						m_room = RoomManager.Instance.GetCurrentRoom();
					}
					if( m_gb.GetComponent<BoxCollider>() == null)
					{
						m_gb.AddComponent<BoxCollider>();
					}
					UnityHelper.ChangeErrorShader( m_gb );
					m_gb.transform.parent = m_room.transform;
					// m_id indexes the room's gb_ZhuLanPos, so it must be a valid index there.
					m_gb.transform.position = m_room.gb_ZhuLanPos[m_id].transform.position;
					m_gb.name = "zhulanLock_" + m_id;
					// The countdown is cloned from MainView's template once per slot, kept across
					// redraws and starts hidden.
					if( m_updateTime == null)
					{
						m_updateTime = GameObject.Instantiate(MainView.Instance.m_roomUpTime.gameObject, Vector3.zero, Quaternion.identity).GetComponent<TimeShow>();
						m_updateTime.transform.parent = MainView.Instance.m_gbContent.transform;
						m_updateTime.transform.localScale = Vector3.one;
						m_updateTime.gameObject.SetActive( false );
					}
				}
			}
		}




	}


	public class GameSaving 
	{
		private static GameSaving mInstance = new GameSaving();
		public bool m_loadFinish = false;
		private string m_path = "";

		public GameSaving()
		{
			m_path = string.Format("{0}/gamedata.sav", Application.persistentDataPath);
			Debug.Log ("m_path " + m_path);
		}

		public static GameSaving Instance
		{
			get{ return mInstance;}
		}

		public void Save()
		{
			try{
				if(!RoomManager.Instance.m_init)
				{//保证 房间数据已经初始化
					return;
				}
				// FileMode.Create truncates any existing file, which is why the m_init check above
				// comes first.
				FileStream fileWriter = new FileStream(m_path, FileMode.Create);
				BinaryWriter writer = new BinaryWriter(fileWriter);
				// Load reads this header into version but does not otherwise use it.
				writer.Write(0);

				//游戏数据
				RoomManager.Instance.Save(writer);

				writer.Close();
				fileWriter.Close();
			}catch(Exception err)
			{
				Debug.LogError(err);
			}
		}

		public void Load()
		{
			try{
				Debug.Log ("m_path  Load 1" + m_path);
				if( !File.Exists( m_path ) )
				{
					Debug.LogError(m_path);
					m_loadFinish = true;
					return;
				}
				Debug.Log ("m_path  Load 2" + m_path);
				
				FileStream fileReader = new FileStream(m_path, FileMode.Open);
				if(fileReader != null)
				{
					Debug.Log ("m_path  Load 4" + m_path);
					BinaryReader reader = new BinaryReader(fileReader);
					// The header must be read first so the reader sits at the start of
					// RoomManager's data.
					var version = reader.ReadInt32();
					//游戏数据
					RoomManager.Instance.Load(reader);
					reader.Close();
					Debug.Log ("m_path  Load 5" + m_path);
				}
			}catch(Exception err)
			{
				Debug.Log ("m_path  LogError" );
				Debug.LogError(err.ToString());
			}
			// Set after both success and a caught failure, so anything waiting on m_loadFinish
			// goes on even when nothing loaded.
			m_loadFinish = true;
		}
	}
}
