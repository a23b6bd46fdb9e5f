/*
 * Drives one shop row for a pig type set in item. OnReset fills the name, price and icon and shows
 * a lock with a reason: room level too low, wrong room, or not enough pigs of a required type sold
 * yet. Later checks overwrite the reason text. OnClickBuy pays in full, or offers an ad when the
 * player is short by less than 6000 coins. OnClickBuyByAd charges half the price after an ad.
 * OnClicklock repeats the lock reasons as messages.
 */
using LitJson;
using System;
using UnityEngine;
using UnityEngine.UI;
using ELSANO;

public class PigItemslot : MonoBehaviour
{
	public Image icon;

	public Text txtName;

	public Text txtDes;

	public Text txtMoney;

	public GameObject m_gbLock;

	public Text txtlv;

	public PigAttribute item;

	public Text m_txtWhy;

	public Button btnbuy;

	public void OnReset(int index)
	{
		this.txtName.text = this.item.name;
		this.txtDes.text = this.item.des;
		this.txtMoney.text = this.item.bPrice.ToString();
		this.icon.sprite = ResourceManager.Instance.GetIcon(this.item.icon, null);
		this.txtlv.text = string.Format("(需要{0}级猪舍)", this.item.roomLv);
		// The button is renamed with the row index so each row's buy button has its own name.
		this.btnbuy.name = "btnbuy" + index;
		if (RoomManager.Instance.GetCurrentRoom().m_roomLv < this.item.roomLv)
		{
			this.m_txtWhy.text = string.Format("需要猪舍等级{0}", this.item.roomLv);
			this.m_gbLock.SetActive(true);
		}
		else
		{
			this.m_gbLock.SetActive(false);
			Room currentRoom = RoomManager.Instance.GetCurrentRoom();
			// roomId holds room numbers that start at 1, so the zero-based m_id is shifted by one
			// before the check.
			if (!this.item.roomId.Contains(currentRoom.m_id + 1))
			{
				this.m_gbLock.SetActive(true);
				this.m_txtWhy.text = string.Format("{0}号猪窝才能购买！", this.item.strroomId);
			}
			// Pigs already in the unlocked list skip the sold-pig requirement here. For 5 needed
			// and 3 sold, the text reports 2 remaining.
			if (this.item.m_needPigNum > 0 && !RoomManager.Instance.m_lstunlockPig.Contains(this.item.id))
			{
				int sellPigNumByType = RoomManager.Instance.GetSellPigNumByType(this.item.m_needPigtype);
				if (sellPigNumByType < this.item.m_needPigNum)
				{
					this.m_txtWhy.text = string.Format("需要销售{0}头{1},还差{2}头解锁", this.item.m_needPigNum, PigAttribute.mTemplateList[this.item.m_needPigtype].name, this.item.m_needPigNum - sellPigNumByType);
					this.m_gbLock.SetActive(true);
				}
			}
		}
	}

	public void OnClickBuy()
	{
		AudioManager.Instance.PlaySound("button");
		Room currentRoom = RoomManager.Instance.GetCurrentRoom();
		// Capacity is checked first; a full room plays the jump animation on the room upgrade
		// button and shows the pointer guide.
		if (currentRoom.GetCanBuyPigNum() <= 0)
		{
			HintUILayer.Instance.PopMsgBox("猪舍满了，升级猪舍可以养更多猪", false, false);
			Animator animator = RoomView.Instance.m_btnUproom.GetComponent<Animator>();
			if (animator != null)
			{
				animator.enabled = true;
				animator.PlayInFixedTime("shengjitiaodong", -1, 0f);
				RoomView.Instance.ShowShouZhi();
			}
			return;
		}
		if (!this.item.roomId.Contains(currentRoom.m_id + 1))
		{
			HintUILayer.Instance.PopMsgBox(string.Format("{0}号猪窝才能购买！", this.item.strroomId), false, false);
			return;
		}
		int price = this.item.bPrice;
		// The ad offer appears only when the gap is below 6000: price 10000 with 7000 coins is
		// short by 3000 and gets the dialog, while 2000 coins is short by 8000 and gets the plain
		// message.
		if (RoomManager.Instance.Money < price && price - RoomManager.Instance.Money < 6000)
		{
			HintUILayer.Instance.PopMsgBox("金币不够", false, false);
			((MessageBox)MainUILayer.Instance.PushForm("MessageBox4")).Show("广告获取", "", "", "广告", delegate
			{
				AppGame.Instance.SeeAdd(delegate
				{
					// After the ad, Random.Range(0, 100) < 30 gives a 30 percent chance of taking
					// all current coins; the pig is created either way.
					if (UnityEngine.Random.Range(0, 100) < 30)
					{
						int cost = RoomManager.Instance.Money;
						RoomManager.Instance.ModifyMoney(-cost, true, true);
						JsonData jsonData = new JsonData();
						jsonData["coin_type"] = "金币";
						jsonData["coin_num"] = -cost;
						jsonData["method"] = "购买猪";
						jsonData["coin_left"] = RoomManager.Instance.Money;
						AppGame.Instance.SendCount("gt_cost_coins", jsonData.ToJson());
					}
					// The room is the one captured at click time, and the null checks run inside
					// the callback.
					if (currentRoom != null && this.item != null)
					{
						currentRoom.CreatePig(this.item.id, false);
						HintUILayer.Instance.PopMsgBox("欢迎新的小家伙加入了猪猪大家庭", false, false);
					}
				}, AppGameStatisticsEvent.EvenValue.games_money, "");
			}, "UI_tubiao_zhujiemian_daliangjinbi", false, "", "金币不足，是否需要广告补足");
		}
		else if (RoomManager.Instance.Money < price)
		{
			HintUILayer.Instance.PopMsgBox(string.Format("需要{0}金币", price), false, false);
		}
		else
		{
			RoomManager.Instance.ModifyMoney(-price, true, true);
			JsonData jsonData = new JsonData();
			jsonData["coin_type"] = "金币";
			jsonData["coin_num"] = -price;
			jsonData["method"] = "购买猪";
			jsonData["coin_left"] = RoomManager.Instance.Money;
			AppGame.Instance.SendCount("gt_cost_coins", jsonData.ToJson());
			currentRoom.CreatePig(this.item.id, false);
			HintUILayer.Instance.PopMsgBox("欢迎新的小家伙加入了猪猪大家庭", false, false);
		}
	}

	public void OnClickBuyByAd()
	{
		AudioManager.Instance.PlaySound("button");
		Room currentRoom = RoomManager.Instance.GetCurrentRoom();
		if (!this.item.roomId.Contains(currentRoom.m_id + 1))
		{
			HintUILayer.Instance.PopMsgBox(string.Format("只能在{0}号猪舍购买哦！", this.item.strroomId), false, false);
			return;
		}
		if (currentRoom.GetCanBuyPigNum() <= 0)
		{
			HintUILayer.Instance.PopMsgBox("猪窝满了，塞不下更多的小猪仔！", false, false);
			return;
		}
		// Integer division rounds down: a price of 999 needs 499.
		int need = this.item.bPrice / 2;
		if (RoomManager.Instance.Money < need)
		{
			HintUILayer.Instance.PopMsgBox("金币不够", false, false);
			return;
		}
		AppGame.Instance.SeeAdd(delegate
		{
			// The pig is created before the coins are taken, and the balance was checked only
			// before the ad.
			currentRoom.CreatePig(this.item.id, false);
			RoomManager.Instance.ModifyMoney(-need, true, true);
			JsonData jsonData = new JsonData();
			jsonData["coin_type"] = "金币";
			jsonData["coin_num"] = -need;
			jsonData["method"] = "买猪";
			jsonData["coin_left"] = RoomManager.Instance.Money;
			AppGame.Instance.SendCount("gt_cost_coins", jsonData.ToJson());
			HintUILayer.Instance.PopMsgBox("欢迎新的小家伙加入了猪猪大家庭", false, false);
		}, 2, "");
	}

	public void OnClicklock()
	{
		AudioManager.Instance.PlaySound("button");
		// A low room level returns at once; after the room check, the sold-pig message can still
		// follow.
		if (RoomManager.Instance.GetCurrentRoom().m_roomLv < this.item.roomLv)
		{
			HintUILayer.Instance.PopMsgBox(string.Format("需要猪舍等级{0}", this.item.roomLv), false, false);
			return;
		}
		Room currentRoom = RoomManager.Instance.GetCurrentRoom();
		if (!this.item.roomId.Contains(currentRoom.m_id + 1))
		{
			HintUILayer.Instance.PopMsgBox(string.Format("{0}号猪窝才能购买！", this.item.strroomId), false, false);
		}
		if (this.item.m_needPigNum > 0)
		{
			int sellPigNumByType = RoomManager.Instance.GetSellPigNumByType(this.item.m_needPigtype);
			if (RoomManager.Instance.GetSellPigNumByType(this.item.m_needPigtype) < this.item.m_needPigNum)
			{
				HintUILayer.Instance.PopMsgBox(string.Format("需要销售{0}头{1},还差{2}头解锁", this.item.m_needPigNum, PigAttribute.mTemplateList[this.item.m_needPigtype].name, this.item.m_needPigNum - sellPigNumByType), false, false);
			}
		}
	}
}
