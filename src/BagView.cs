/*
 * Shows the bag contents in a grid fed from the room manager's bag list and reacts to selections.
 * A selection is refused with a message when the static m_room's feed trough already holds as much
 * food as its capacity.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ELSANO;

public class BagView : Form
{
	public static BagView Instance;

	public UIItemGrid grid;

	public Image icon;

	public Text des1;

	/// <summary>
	/// Static room checked on selection; it has to be assigned before any slot is picked.
	/// </summary>
	public static Room m_room;

	private List<UIItemData> m_lstDate = new List<UIItemData>();

	protected override void Awake()
	{
		base.Awake();
		BagView.Instance = this;
	}

	public override FormType GetFormType()
	{
		return FormType.FORM_TYPE_Bag;
	}

	protected override void OnOpen()
	{
		// Subscribed here and removed in OnClose; delegate equality by target and method lets the
		// removal match, so repeated opens do not add duplicate handlers.
		this.grid._OnSelect += new UIItemGrid.OnSelect(this.ChangeSelect);
		base.OnOpen();
	}

	protected override void OnReset()
	{
		this.grid.DataProvider = RoomManager.Instance.m_bag;
	}

	protected override void OnClose()
	{
		base.OnClose();
		this.grid._OnSelect -= new UIItemGrid.OnSelect(this.ChangeSelect);
	}

	private void ChangeSelect(UIItemSlot selected)
	{
		if (selected != null)
		{
			MainUILayer.Instance.StackComLayer.Contains(ShiCaoView.Instance);
			// A trough counts as full when its food list length equals its capacity number.
			if (BagView.m_room.m_SiChao.attr.num == BagView.m_room.m_lstFood.Count)
			{
				HintUILayer.Instance.PopMsgBox("食槽已满", false, false);
				return;
			}
		}
	}

	public void OnClickClose()
	{
		Form.SafeClose(FormType.FORM_TYPE_Bag, false);
	}

	public void OnClickBag()
	{
		AudioManager.Instance.PlaySound("button");
		MainUILayer.Instance.PushForm("BagView");
	}
}
