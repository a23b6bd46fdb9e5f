/*
 * Shop form with two tabs: pigs that can be bought and pigs that need unlocking. OnReset rebuilds
 * one list from PigAttribute.mTemplateList according to m_showBuyPig and binds it to the matching
 * grid. The tab buttons flip that flag and call Dirty. Every frame, Update turns on a red dot when
 * some locked pig is close enough to affordable. A Form_BuyPig event, posted for example after a
 * shard exchange, also calls Dirty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ELSANO;

public class BuyPigView : Form
{
	public static BuyPigView Instance;

	public UIItemGrid grid;

	public UIItemGrid gridunlockPig;

	public GameObject gbbuyPig;

	public GameObject gbUnlockPig;

	public Image icon;

	public Text des1;

	public ToggleEx tgbuypig;

	public Text m_money;

	public GameObject m_gbRedPoint;

	private List<UIItemData> m_lstDate = new List<UIItemData>();

	private bool m_showBuyPig = true;

	private Room m_room;

	private ShopItemslot item;

	protected override void Awake()
	{
		base.Awake();
		BuyPigView.Instance = this;
	}

	public override FormType GetFormType()
	{
		return FormType.FORM_TYPE_BUYPIG;
	}

	protected override void OnOpen()
	{
		// Opening always starts on the buy tab for the current room.
		this.m_room = RoomManager.Instance.GetCurrentRoom();
		this.tgbuypig.isOn = true;
		this.m_showBuyPig = true;
		this.grid._OnSelect += new UIItemGrid.OnSelect(this.ChangeSelect);
		base.OnOpen();
	}

	protected override void Update()
	{
		base.Update();
		this.m_gbRedPoint.SetActive(false);
		// The red dot needs money of at least 70 percent of the unlock price plus enough shards;
		// with unlockNeedJinbi 1000, 700 coins are enough. It stops at the first match.
		foreach (KeyValuePair<int, PigAttribute> pair in PigAttribute.mTemplateList)
		{
			if (PigAttribute.NeedUnlock(pair.Value.id))
			{
				if (!RoomManager.Instance.m_lstunlockPig.Contains(pair.Value.id))
				{
					if (RoomManager.Instance.Money >= pair.Value.unlockNeedJinbi * 0.7 && RoomManager.Instance.GetBagItemNum(ShopItemType.ShuiPian, pair.Value.id) >= pair.Value.unlockNeedShuiPianNum)
					{
						this.m_gbRedPoint.SetActive(true);
						return;
					}
				}
			}
		}
	}

	protected override void OnReset()
	{
		base.OnReset();
		if (this.m_money != null)
		{
			this.m_money.text = RoomManager.Instance.m_money.ToString();
		}
		this.m_lstDate.Clear();
		// The buy tab lists pigs that need no unlock plus those already unlocked, sorted by
		// SortItem; the unlock tab lists every pig that needs unlocking, unsorted.
		if (this.m_showBuyPig)
		{
			this.gbbuyPig.SetActive(true);
			this.gbUnlockPig.SetActive(false);
			if (this.m_room == null)
			{
				this.m_room = RoomManager.Instance.GetCurrentRoom();
			}
			foreach (KeyValuePair<int, PigAttribute> pair in PigAttribute.mTemplateList)
			{
				if (PigAttribute.NeedUnlock(pair.Value.id))
				{
					if (RoomManager.Instance.m_lstunlockPig.Contains(pair.Value.id))
					{
						this.m_lstDate.Add(pair.Value);
					}
				}
				else
				{
					this.m_lstDate.Add(pair.Value);
				}
			}
			this.m_lstDate.Sort(new Comparison<UIItemData>(this.SortItem));
			this.grid.DataProvider = this.m_lstDate;
		}
		else
		{
			this.gbbuyPig.SetActive(false);
			this.gbUnlockPig.SetActive(true);
			foreach (KeyValuePair<int, PigAttribute> pair in PigAttribute.mTemplateList)
			{
				if (PigAttribute.NeedUnlock(pair.Value.id))
				{
					this.m_lstDate.Add(pair.Value);
				}
			}
			this.gridunlockPig.DataProvider = this.m_lstDate;
		}
	}

	/// <summary>
	/// Pigs with a lower room level come first, and pigs with equal levels are ordered by higher id
	/// first. For id 3 at level 1 against id 5 at level 2, the ranks become 103 and 5, so id 3
	/// sorts first. The +100 keeps this true only while ids differ by less than 100.
	/// </summary>
	public int SortItem(UIItemData d1, UIItemData d2)
	{
		PigAttribute attr1 = d1 as PigAttribute;
		PigAttribute attr2 = d2 as PigAttribute;
		int rank1 = attr1.id;
		int rank2 = attr2.id;
		if (attr1.roomLv < attr2.roomLv)
		{
			rank1 += 100;
		}
		else if (attr1.roomLv != attr2.roomLv)
		{
			rank2 += 100;
		}
		if (rank1 > rank2)
		{
			return -1;
		}
		if (rank1 < rank2)
		{
			return 1;
		}
		return 0;
	}

	protected override void OnClose()
	{
		base.OnClose();
		this.grid._OnSelect -= new UIItemGrid.OnSelect(this.ChangeSelect);
	}

	private void ChangeSelect(UIItemSlot selected)
	{
	}

	public void OnClickClose()
	{
		Form.SafeClose(FormType.FORM_TYPE_BUYPIG, false);
	}

	public void OnClickBuyPig()
	{
		AudioManager.Instance.PlaySound("button");
		this.m_showBuyPig = true;
		// Dirty is passed the new tab flag so OnReset rebuilds with the other list.
		this.Dirty(true);
	}

	public void OnClickUnlockPig()
	{
		AudioManager.Instance.PlaySound("button");
		this.m_showBuyPig = false;
		this.Dirty(true);
	}

	protected override void OnMPEventHandler(MPEventArgs args)
	{
		if (args.Type == MPETypes.Form_BuyPig)
		{
			this.Dirty(true);
		}
	}
}
