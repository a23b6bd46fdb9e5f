/*
 * Defers a refresh: Dirty marks the node stale, and the next Update runs OnReset once and clears
 * the flag, unless asked to run it now.
 */
using UnityEngine;
using UnityEngine.UI;  

namespace ELSANO
{
	//增量更新节点
	public class DirtyNode : MonoBehaviour
	{
		protected bool mDirty = true;

		public virtual void Dirty(bool isRightNow = false)
		{
			mDirty = true;

			if (isRightNow)
			{
				OnReset();
				mDirty = false;
			}
		}

		protected virtual void OnReset () { }

		protected virtual void Update()
		{
			if (mDirty)
			{
				OnReset();
				mDirty = false;
			}
		}
	}
}
