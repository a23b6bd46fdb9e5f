/*
 * Trades all shards of one pig type for coins at shuipianPrice each, either directly or doubled
 * after an ad. Show stores the bag item and the reward preview. Both exchange paths add the coins,
 * log them, remove the shards, close the form and post refresh events.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using ELSANO;

public class ExchangeView : Form
{
	public static ExchangeView Instance;

	public Image icon;

	public Text txtshuipian;

	public Text txtJingbi;

	private BagItem m_item;

	protected override void Awake()
	{
		base.Awake();
		ExchangeView.Instance = this;
	}

	public override FormType GetFormType()
	{
		return FormType.FORM_TYPE_ShuiPianView;
	}

	protected override void OnOpen()
	{
		base.OnOpen();
	}

	protected override void OnReset()
	{
	}

	public void Show(BagItem item)
	{
		this.m_item = item;
		this.txtshuipian.text = item._num.ToString();
		PigAttribute pigAttribute = PigAttribute.mTemplateList[item._id];
		// The preview shows the single rate: with shuipianPrice 50 and 4 shards it shows 200, and
		// the ad path pays 400.
		this.txtJingbi.text = (pigAttribute.shuipianPrice * item._num).ToString();
		this.icon.sprite = ResourceManager.Instance.GetIcon(pigAttribute.icon, null);
	}

	public void OnClickExchangeByAd()
	{
		AudioManager.Instance.PlaySound("button");
		AppGame.Instance.SeeAdd(delegate
		{
			// The payout, the log and the shard removal all wait on the ad callback. The logged
			// balance is read after the money is added.
			RoomManager.Instance.ModifyMoney(PigAttribute.mTemplateList[this.m_item._id].shuipianPrice * this.m_item._num * 2, true, true);
			JsonData jsonData = new JsonData();
			jsonData["coin_type"] = "金币";
			jsonData["coin_num"] = PigAttribute.mTemplateList[this.m_item._id].shuipianPrice * this.m_item._num * 2;
			jsonData["method"] = "碎片兑换";
			jsonData["coin_left"] = RoomManager.Instance.Money;
			AppGame.Instance.SendCount("gt_get_coins", jsonData.ToJson());
			RoomManager.Instance.RemoveBagItem(ShopItemType.ShuiPian, this.m_item._id, this.m_item._num, true);
			HintUILayer.Instance.PopMsgBox(string.Format("获取{0}金币", PigAttribute.mTemplateList[this.m_item._id].shuipianPrice * this.m_item._num * 2), false, false);
			this.OnClickClose();
			MPEventManager.Instance.AddNewEvent(MPETypes.Form_Room);
		}, 36, "碎片兑换");
	}

	public void OnClickExchange()
	{
		AudioManager.Instance.PlaySound("button");
		// The message is shown before the money changes, using the same price times count as the
		// payout.
		HintUILayer.Instance.PopMsgBox(string.Format("获取{0}金币", PigAttribute.mTemplateList[this.m_item._id].shuipianPrice * this.m_item._num), false, false);
		RoomManager.Instance.ModifyMoney(PigAttribute.mTemplateList[this.m_item._id].shuipianPrice * this.m_item._num, true, true);
		JsonData jsonData = new JsonData();
		jsonData["coin_type"] = "金币";
		jsonData["coin_num"] = PigAttribute.mTemplateList[this.m_item._id].shuipianPrice * this.m_item._num;
		jsonData["method"] = "碎片兑换";
		jsonData["coin_left"] = RoomManager.Instance.Money;
		AppGame.Instance.SendCount("gt_get_coins", jsonData.ToJson());
		RoomManager.Instance.RemoveBagItem(ShopItemType.ShuiPian, this.m_item._id, this.m_item._num, true);
		this.OnClickClose();
		// Form_BuyPig lets the open shop redraw its red dot and lists; Form_Room refreshes the
		// room.
		MPEventManager.Instance.AddNewEvent(MPETypes.Form_BuyPig);
		MPEventManager.Instance.AddNewEvent(MPETypes.Form_Room);
	}

	protected override void OnClose()
	{
		base.OnClose();
	}

	public void OnClickClose()
	{
		Form.SafeClose(FormType.FORM_TYPE_ShuiPianView, false);
	}
}
