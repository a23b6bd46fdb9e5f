/*
 * Lets the player buy the pigs a visitor brings. ShowInfo fills the grid with visitor data and
 * totals the price of the pigs the slots picked. OnClickBuy either charges that price and adds the
 * pigs to the room with the fewest pigs, or, when the player is short, offers an ad or reports the
 * amount needed.
 */
using System.Collections.Generic;
using UnityEngine;

public class VisitorSellPigView : ELSANO.Form
{
    protected override void Awake()
    {
        base.Awake();
    }

    public override ELSANO.FormType GetFormType()
    {
        return ELSANO.FormType.FORM_TYPE_vSellPigView;
    }

    protected override void OnOpen()
    {
        base.OnOpen();
    }
    public UnityEngine.UI.Text m_money;
    public ELSANO.UIItemGrid m_grid;
    protected override void OnReset()
    {
        base.OnReset();
    }
    private int price = 0;
    VSellpigItemSlot[] slots;
    /// <summary>
    /// The price is read from slots found right after DataProvider is set, so it covers whichever
    /// VSellpigItemSlot children exist, and the pig ids they hold, at that point.
    /// </summary>
    public void ShowInfo(List<ELSANO.UIItemData> data)
    {
        m_grid.DataProvider = data;
        price = 0;
        slots = m_grid.GetComponentsInChildren<VSellpigItemSlot>();
        for(int i =0; i< slots.Length; i++)
        {
            int pigId = slots[i].m_pigId;
            price = price + PigAttribute.mTemplateList[pigId].bPrice; 
        }
        // Fewer than 20 visits in total gives 80 percent, truncated; for example, bPrice values of
        // 300 and 450 total 750 and become 600.
        if (ELSANO.RoomManager.Instance.m_visitingGroup.m_allVisitingNum < 20)
        {
            price =   (int)(price * 0.8f);
        }
        
        m_money.text = price.ToString();
        

        
    }
    public void OnClickBuy()
    {
        AudioManager.Instance.PlaySound("button");
        int needm = price;
        // A shortfall under 6000 offers an ad instead. For example, a price of 8000 with 5000
        // coins (3000 short) offers the ad, while 1000 coins (7000 short) falls to the next
        // branch, which only names the price.
        if(ELSANO.RoomManager.Instance.Money < needm && (needm - ELSANO.RoomManager.Instance.Money < 6000 ))
        {
            HintUILayer.Instance.PopMsgBox("金币不够", false, false);
          
            MessageBox mb = (MessageBox)ELSANO.MainUILayer.Instance.PushForm("MessageBox4");
            mb.Show("广告获取", "", "", "广告", () => {
                // After the ad, the pigs go into the current room rather than the emptiest one,
                // and the price is not charged. The visitor's entry is removed, and on a roll
                // under 30 out of 0 to 99, the player's whole balance is deducted and logged.
                AppGame.Instance.SeeAdd(() => {
                    ELSANO.Room room = ELSANO.RoomManager.Instance.GetCurrentRoom();
                    VSellpigItemSlot[] slots = m_grid.GetComponentsInChildren<VSellpigItemSlot>();
                    for (int i = 0; i < slots.Length; i++)
                    {
                        int pigId = slots[i].m_pigId;
                        room.CreatePig(pigId, false);
                    }
                    if (slots.Length > 0)
                    {
                        ELSANO.RoomManager.Instance.m_visitingGroup.RemoveSellPigVisitorInfo(slots[0].visitor);
                    }

                    HintUILayer.Instance.PopMsgBox("欢迎新的小家伙加入了猪猪大家庭", false, false);
                    OnClickClose();
                    if (UnityEngine.Random.Range(0, 100) < 30)
                    {
                        int cost = ELSANO.RoomManager.Instance.Money;
                        ELSANO.RoomManager.Instance.ModifyMoney(-cost, true, true);

                        LitJson.JsonData data2 = new LitJson.JsonData();
                        data2["coin_type"] = "金币";
                        data2["coin_num"] = -cost;
                        data2["method"] = "购买游客带来的猪";
                        data2["coin_left"] = ELSANO.RoomManager.Instance.Money;
                        AppGame.Instance.SendCount("gt_cost_coins", data2.ToJson());
                    }
                }, AppGameStatisticsEvent.EvenValue.games_money, "");

            }, "UI_tubiao_zhujiemian_daliangjinbi",false,"","金币不足，是否需要广告补足");
            return;
        }
        else if(ELSANO.RoomManager.Instance.Money < needm)
        {
            HintUILayer.Instance.PopMsgBox(string.Format("需要{0}金币", needm), false, false);
            return;
        }
        // With enough coins, the pigs are created before the coins are deducted, and the visitor's
        // sale entry is removed using the first slot's visitor.
        ELSANO.Room room1 = ELSANO.RoomManager.Instance.GetMinPigCountRoom();
        VSellpigItemSlot[] slots1 = m_grid.GetComponentsInChildren<VSellpigItemSlot>();
        for (int i = 0; i < slots1.Length; i++)
        {
            int pigId = slots1[i].m_pigId;
            room1.CreatePig(pigId, false);
        }
        ELSANO.RoomManager.Instance.ModifyMoney(-needm, true, true);
        LitJson.JsonData data = new LitJson.JsonData();
        data["coin_type"] = "金币";
        data["coin_num"] = -needm;
        data["method"] = "购买游客的猪";
        data["coin_left"] = ELSANO.RoomManager.Instance.Money;
        AppGame.Instance.SendCount("gt_cost_coins", data.ToJson());
        HintUILayer.Instance.PopMsgBox("欢迎新的小家伙加入了猪猪大家庭", false, false);
        ELSANO.RoomManager.Instance.m_visitingGroup.RemoveSellPigVisitorInfo(slots1[0].visitor);
        OnClickClose();
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    public void OnClickClose()
    {
        ELSANO.Form.SafeClose(ELSANO.FormType.FORM_TYPE_vSellPigView);
    }
    /// <summary>
    /// Unlike OnClickClose, this also queues a Form_Main event with MPEventManager.
    /// </summary>
    public void OnClickNotBuy()
    {
        ELSANO.Form.SafeClose(ELSANO.FormType.FORM_TYPE_vSellPigView);
        MPEventManager.Instance.AddNewEvent(MPETypes.Form_Main);
    }
}
