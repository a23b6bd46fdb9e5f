using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Deferred event bus. AddNewEvent only queues; UpdateEx, called once a frame by AppGame, raises
/// onMPEvent for each queued event. An event already waiting with the same type and UID is not
/// queued again, so many Save requests in one frame give one save.
/// </summary>
public class MPEventManager : MonoBehaviour
{
    private static MPEventManager mInstance = null;

    public static MPEventManager Instance
    {
        get
        {
            return mInstance;
        }
    }

    public event Action<MPEventArgs> onMPEvent;

    private List<MPEventArgs> m_queue = new List<MPEventArgs>();

    void Awake()
    {
        mInstance = this;
    }

    public void AddNewEvent(MPETypes type)
    {
        AddNewEvent(type, 0);
    }

    public void AddNewEvent(MPETypes type, int uid)
    {
        for (int i = 0; i < m_queue.Count; i++)
        {
            if (m_queue[i].Type == type && m_queue[i].UID == uid)
                return;
        }
        m_queue.Add(new MPEventArgs(type, uid));
    }

    public int GetQueuneCount()
    {
        return m_queue.Count;
    }

    /// <summary>
    /// Handlers may subscribe, unsubscribe or post new events while they run, so the queue is
    /// taken first; events posted during dispatch wait for the next frame. A handler that throws
    /// is logged and the others still run.
    /// </summary>
    public void UpdateEx()
    {
        if (m_queue.Count == 0)
            return;

        List<MPEventArgs> events = m_queue;
        m_queue = new List<MPEventArgs>();
        for (int i = 0; i < events.Count; i++)
        {
            if (onMPEvent == null)
                return;
            foreach (Action<MPEventArgs> handler in onMPEvent.GetInvocationList())
            {
                try
                {
                    handler(events[i]);
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }
        }
    }
}
