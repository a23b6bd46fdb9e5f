/*
 * Builds the pool of spawn points on Awake and hands out random points from it. The base points
 * are always in the pool. The point groups for rooms 1 to 3 are added only when that room's level
 * is above zero. Get draws a random index and redraws while the index is in m_id, then returns
 * whatever it last drew. HidePerson deactivates the child visitors whose type is Person.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ELSANO
{
    public class Point : MonoBehaviour
    {
        public GameObject[] m_point;
        public GameObject[] m_point1;
        public GameObject[] m_point2;
        public GameObject[] m_point3;
        private List<int> m_id = new List<int>();
        public static Point Instance;
        List<GameObject> m_lstPoint = new List<GameObject>();
		private void Awake()
        {
            Instance = this;
            // If RoomManager or room 1 is absent, the early returns leave only these base points
            // in the pool.
            m_lstPoint.AddRange(m_point);
            if(RoomManager.Instance==null)
            {
                return;
            }
            if(RoomManager.Instance.GetRoom(1) == null)
            {
                return;
            }
            if (RoomManager.Instance.GetRoom(1).m_roomLv > 0)
            {
                m_lstPoint.AddRange(m_point1);
            }

            if(RoomManager.Instance.GetRoom(2).m_roomLv > 0)
            {
                m_lstPoint.AddRange(m_point2);
            }

            if(RoomManager.Instance.GetRoom(3).m_roomLv > 0)
            {
                m_lstPoint.AddRange(m_point3);
            }
        }
        public GameObject Get()
        {
           // The pool must not be empty: Range(0, 0) returns 0, and indexing an empty list throws.
           int index= UnityEngine.Random.Range(0, m_lstPoint.Count);
           int rerolls = 0;
            while (m_id.Contains(index))
            {
                index = UnityEngine.Random.Range(0, m_lstPoint.Count);
                rerolls++;
                // The loop stops after 11 redraws, so an index listed in m_id can still be
                // returned.
                if (rerolls > 10)
                    break;
            }
            return m_lstPoint[index];
        }

        public void HidePerson()
        {
            Visitor[] visitor = GetComponentsInChildren<Visitor>();
            for(int i=0;i<visitor.Length;i++)
            {
                if (visitor[i].m_type == Visitor.VisitorType.Person)
                    visitor[i].gameObject.SetActive(false);
            }
        }
	}
}
