/*
 * Shows short floating messages one at a time. PopMsgBox drops repeats of the same text within one
 * second, queues the rest in m_lstMsg, and starts WaitExc if it is not already running. WaitExc
 * shows the head message, waits 0.5 seconds, removes it, and recurses while messages remain. Each
 * message box comes from an object pool and is queued in lstRefBox until DeQueue returns it.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ELSANO;

public class HintUILayer : UILayerStack
{
	private static HintUILayer mInstance = null;

	private const int QueueSize = 10;

	private BubblingBoxOnlyOne m_BubblingBoxOnlyOne;

	public System.DateTime m_lastShowTime;

	private bool m_started;

	public static HintUILayer Instance
	{
		get
		{
			return HintUILayer.mInstance;
		}
	}

	private void Awake()
	{
		HintUILayer.mInstance = this;
	}

	/// <summary>
	/// Returns the oldest box shown to the pool; an empty queue is ignored.
	/// </summary>
	public void DeQueue()
	{
		if (this.lstRefBox.Count == 0)
		{
			return;
		}
		BubblingBox box = this.lstRefBox.Dequeue();
		this._ObjectBubblingBox.FreeObj(box);
	}

	private Queue<BubblingBox> lstRefBox = new Queue<BubblingBox>();

	public ObjectPoolBase<BubblingBox> _ObjectBubblingBox = new ObjectPoolBase<BubblingBox>(new ObjectPoolBase<BubblingBox>.CreateFunc(CreatePoolFunc.CreateBubblingBox), new ObjectPoolBase<BubblingBox>.EnterFunc(CreatePoolFunc.EnterFunc), new ObjectPoolBase<BubblingBox>.DeleteFunc(CreatePoolFunc.DeleteForm));

	[HideInInspector]
	public string oldText = "";

	private List<string> m_lstMsg = new List<string>();

	public string lasttxt = "";

	public void Close()
	{
		// All shown boxes go back to the pool before the pool is released.
		while (this.lstRefBox.Count > 0)
		{
			this.DeQueue();
		}
		this.lstRefBox.Clear();
		this._ObjectBubblingBox.Release();
		if (this.m_BubblingBoxOnlyOne != null)
		{
			UnityEngine.Object.DestroyImmediate(this.m_BubblingBoxOnlyOne.gameObject);
			this.m_BubblingBoxOnlyOne = null;
		}
	}

	public void PopMsgBox(string text, bool bquest = false, bool isPop = false)
	{
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		// Only an identical text within one second is dropped. For A then A within 0.3 seconds,
		// the second is dropped; for A, B, A, all three are queued because lasttxt changes.
		if (this.lasttxt == text && (AppGame.Instance.GetCurrentTime() - this.m_lastShowTime).TotalSeconds < 1.0)
		{
			return;
		}
		this.m_lstMsg.Add(text);
		// m_started keeps a second coroutine from running while the first one still drains the
		// list.
		if (!this.m_started)
		{
			base.StartCoroutine(this.WaitExc(bquest));
		}
		this.lasttxt = text;
		this.m_lastShowTime = AppGame.Instance.GetCurrentTime();
	}

	public void PopMsgBox1(string text, bool bquest = false, bool isPop = false)
	{
		BubblingBox box = this._ObjectBubblingBox.CreateObj();
		this.lstRefBox.Enqueue(box);
		box.transform.parent = base.gameObject.transform;
		box.Open();
		box.ShowBox(text, bquest);
		// Sorting order 1000 draws the message above the other canvases.
		box.gameObject.GetComponent<Canvas>().sortingOrder = 1000;
	}

	public IEnumerator WaitExc(bool bquest = false)
	{
		this.m_started = true;
		string text = this.m_lstMsg[0];
		if (!string.IsNullOrEmpty(text))
		{
			this.PopMsgBox1(text, bquest, false);
			yield return new WaitForSeconds(0.5f);
		}
		if (this.m_lstMsg.Count > 0)
		{
			this.m_lstMsg.RemoveAt(0);
		}
		if (this.m_lstMsg.Count > 0)
		{
			// Yielding the nested enumerator runs the next message inside this coroutine, so
			// m_started stays true until the list is empty. Only the first message gets the
			// caller's bquest.
			yield return this.WaitExc(false);
		}
		this.m_started = false;
	}

	public void PopFightValueBox(int value)
	{
	}
}
