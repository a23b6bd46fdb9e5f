/*
 * Base class for UI screens held on a layer stack. Open activates the object, runs OnOpen (which
 * subscribes to MPEventManager's event and runs OnReset at once) and marks the form open. Close
 * and CloseAndDestroy undo this through OnClose. m_isOpen guards each change, so a repeated Open
 * or Close does nothing. The static SafeClose helpers pop a stack only when its topmost shown form
 * has the given type, so a caller cannot pop a different screen. Visibility combines the owning
 * stack's shown state with the object's Unity layer.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace ELSANO
{
	public class Form : DirtyNode
	{
		public RectTransform bk;
		private int m_depth = 0;
		protected bool m_isOpen = false;
		[HideInInspector]
		public UILayerStack baseLayerStack;

		public int Depth
		{
			get
			{
				return m_depth;
			}
		}

		protected virtual void Awake ()
		{
		}

		protected virtual void Start ()
		{
		}

		//关掉重开
		public virtual bool ReOpen()
		{
			return false;
		}

		public virtual bool IsClosed ()
		{
			return !m_isOpen;
		}

		public virtual void Open ()
		{
			if (IsClosed ()) {


				gameObject.SetActive (true);
				OnOpen ();
				// m_isOpen is set after OnOpen, so IsClosed still returns true while OnOpen runs.
				m_isOpen = true;
			}
		}

		protected override void OnReset ()
		{
		}

		protected override void Update ()
		{
			base.Update ();
		}

		public virtual void CloseAndDestroy ()
		{
			if (!IsClosed ()) {
				// The form leaves FormManager's cache before Destroy, so GetFreeInCache cannot
				// hand out a destroyed form; unused assets are then unloaded and a garbage
				// collection is forced.
				OnClose ();
				m_isOpen = false;
				FormManager.Instance.RemoveCacheForm(this);
				Destroy (gameObject);
				Resources.UnloadUnusedAssets();
				GC.Collect();
			}
		}
		public virtual void Close ()
		{
			if (!IsClosed ()) {
				OnClose ();
				m_isOpen = false;
				// Only deactivates the object: the form stays cached and, now closed, can be
				// handed out again by FormManager.GetForm.
				gameObject.SetActive (false);
			}
		}

		protected virtual void OnOpen ()
		{
			MPEventManager.Instance.onMPEvent += OnMPEventHandler;
			// Dirty(true) runs OnReset now instead of on the next Update, so the form is filled in
			// on the frame it opens.
			Dirty (true);
		}

		protected virtual void OnClose ()
		{
			MPEventManager.Instance.onMPEvent -= OnMPEventHandler;
		}






		public virtual FormType GetFormType()
		{
			return FormType.FORM_TYPE_NONE;
		}
		
		protected void ShowObj(Transform trans,bool isShow)
		{
			if (isShow != trans.gameObject.activeSelf)
			{
				trans.gameObject.SetActive(isShow);
			}
		}
		public int GetHighestDepth ()
		{
			// Needs a Canvas on the same object.
			return GetComponent<Canvas>().sortingOrder + 1;
		}


		public static bool SafeClose(FormType formType, bool b = false)
		{
			if (MainUILayer.Instance.StackComLayer.Count == 0)
				return false;

			if (MainUILayer.Instance.StackComLayer.Count != 0)
			{
				Form topForm = MainUILayer.Instance.StackComLayer.Peek();
				if (topForm && topForm.GetFormType() == formType)
				{
					MainUILayer.Instance.PopForm();
					return true;
				}
			}

			Debug.LogWarning("error SafeClose + " + formType);
			return false;
		}
		public static bool SafeClose(Form form)
		{
			if (form != null && MainUILayer.Instance.IsTopmostFormInShowByType(form.GetFormType()))
			{
				MainUILayer.Instance.PopForm();
				return true;
			}
			return false;
		}

		public static bool SafeClose(UILayerStack stack, Form form)
		{
			if (stack == null)
				return false;

			if(stack.IsTopmostFormInShowByType(form.GetFormType()))
			{
				stack.PopForm();
				return true;
			}
			return false;
		}

		public bool SafeClose()
		{
			return SafeClose( baseLayerStack, this );
		}

		public static void ForceCloseTopAndMe(Form form)
		{
			// Pops forms one at a time until a form of this type is topmost and shown, then pops
			// that one too; the loop also ends if the stack empties first.
			while (MainUILayer.Instance.GetFormStackNum() > 0)
			{
				if(MainUILayer.Instance.IsTopmostFormInShowByType(form.GetFormType()))
				{
					MainUILayer.Instance.PopForm();
					break;
				}
				MainUILayer.Instance.PopForm();
			}
		}



		/// <summary>
		/// 各个Form可以重载
		/// </summary>
		/// <param name="args">Arguments.</param>
		protected virtual void OnMPEventHandler(MPEventArgs args)
		{
		}

		public void SetDepth(int depth,int baseDepth)
		{
			if (depth == m_depth) return;
			m_depth = depth;

		}


		public virtual void ShowForm(bool isShow)
		{
		}

		/// <summary>
		/// 弹窗界面的可见性判断
		/// </summary>
		/// <returns><c>true</c> if this instance is activity; otherwise, <c>false</c>.</returns>
		public bool IsFormShow()
		{
			//不在弹窗的UILayer上
			if (baseLayerStack != null && !baseLayerStack.IsLayerShow()) {
				return false;
			}

			// gameObject.layer is compared directly with FormManager.ActiveLayerMask.
			return gameObject.layer == FormManager.Instance.ActiveLayerMask;
		}

		public virtual bool IsInTopForm()
		{
			if( !IsFormShow() )
				return false;
			
			return baseLayerStack != null && baseLayerStack.IsTopmostFormInShowByType( GetFormType() );
		}

		/// <summary>
		/// 检查按钮的状态，状态是否适合被点击
		/// </summary>
		public virtual bool CheckBtnState(string btnName, bool state)
		{
			return true;
		}

		public virtual void OnClickNotOverGameObject()
		{
		}

		public virtual void DrawLoadNpcFinished(GameObject obj)
		{
		}
		public virtual void DrawLoadPlayerWeaponFinished(GameObject obj)
		{
		}
//剧情动画
		public void OnclickBaoMIhua()
		{
			AudioManager.Instance.PlaySound("button");
			 MainUILayer.Instance.PushForm("BaoMihuaView");
		}
	

	}
}
