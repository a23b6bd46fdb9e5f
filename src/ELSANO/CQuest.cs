/*
 * Places a marker model over one random pig in each eligible room, then removes all the markers
 * later. After Init, Update must be called repeatedly. Each call compares the current time with
 * m_lastShowQuestTime: after more than 120 seconds it places markers, and between 15 and 120
 * seconds it destroys every marker and empties the map. Placing any marker resets the timestamp,
 * so the cycle starts again.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace ELSANO {
	public class CQuest {
		/// <summary>
		/// One marker per room id. An entry whose object Unity has destroyed compares equal to
		/// null, so Update gives that room a new marker.
		/// </summary>
		Dictionary<int, GameObject> m_lstroomquest = new Dictionary<int, GameObject>();
		//最后出现任务的时间
		public DateTime m_lastShowQuestTime;
		public void Init(){
			m_lastShowQuestTime = AppGame.Instance.GetCurrentTime ();
		}


		public void Update(){
			//120s给问题
			if ((AppGame.Instance.GetCurrentTime () - m_lastShowQuestTime).TotalSeconds > 120) {
				foreach (var room in RoomManager.Instance.m_lstRoom) {
					if(room.m_roomLv > 0 && room.m_lstPig.Count > 0)
					{
						if(m_lstroomquest.ContainsKey(room.m_id)){
							if (m_lstroomquest [room.m_id] == null) {
								GiveQuest (room);
							}
						}
						else
						{
							GiveQuest (room);
						}
					}
				}
			}else if((AppGame.Instance.GetCurrentTime () - m_lastShowQuestTime).TotalSeconds > 15)
			{
				foreach (var kv in m_lstroomquest) {
					if (kv.Value.gameObject != null) {
						kv.Value.gameObject.gameObject.SetActive (false);
						GameObject.Destroy (kv.Value.gameObject.gameObject);
					}
				}
				m_lstroomquest.Clear ();
			}
		}

		private void GiveQuest(Room r){
			int dice = UnityEngine.Random.Range (0, r.m_lstPig.Count);
			Pig pig = r.m_lstPig [dice];
			//将死的猪，和生病的猪不让提示问题
			if (pig.m_state == Pig.State.Dead || 
				pig.m_state == Pig.State.Disease) {
				// Returns without resetting the timer, so this room is tried again with a fresh
				// random pig on the next call.
				return;
			}
			GameObject go = GameObject.Instantiate (ResourceManager.Instance.GetModel ("gantanhao") as GameObject, Vector3.zero, Quaternion.identity,pig.transform);
			go.name = "QuestAnswer";
			go.transform.localPosition = new Vector3 (0, 5f, 0);

			m_lstroomquest [pig.m_roomId] = go;
			m_lastShowQuestTime = AppGame.Instance.GetCurrentTime();
		}

	};
}
