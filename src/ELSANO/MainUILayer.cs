/*
 * Main UI layer stack, reachable through a static Instance that is set in Awake and cleared in
 * OnDestroy; PushForm and PopForm defer to UILayerStack.
 */
using UnityEngine;

namespace ELSANO
{
	public class MainUILayer : UILayerStack 
	{
		private static MainUILayer mInstance = null;

		void Awake()
		{
			mInstance = this;
		}

		void OnDestroy()
		{
			mInstance = null;
		}

		public static MainUILayer Instance
		{
			get
			{
				return mInstance;
			}
		}


		private MainUILayer()
		{
		}

		public override void PushForm(Form f)
		{
			base.PushForm (f);
		}

		public override Form PopForm()
		{
			return base.PopForm ();
		}

		private void SetLayer(bool isPush)
		{
			if (Instance.StackComLayer.Count == 0)
				return;

			// The top form is shown only after a pop, and only while this layer is active.
			Instance.StackComLayer.Peek ().ShowForm(!isPush && gameObject.layer == FormManager.Instance.ActiveLayerMask);
		}
	}
}
