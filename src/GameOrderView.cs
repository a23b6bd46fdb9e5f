/*
 * Drives the order board, made of a grid of orders from RoomManager's m_gameOrder and a second
 * grid with the selected order's needs, plus buttons to delete, refresh, send or double rewards.
 * Selection flows through ChangeSelect, which is subscribed on open and removed on close. It
 * stores the chosen index so OnReset can reselect that order after a rebuild. Sending is blocked
 * while another order is out, and deletion asks for confirmation once any need is met. Most
 * actions end with Dirty() or a save event, so the form and the saved state follow the changed
 * order list.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;
using ELSANO;

public class GameOrderView : Form
{
    public Text m_txtInfo;
    public Button btnDouble;
    public UIItemGrid m_gridOrder;
    public UIItemGrid m_gridOrderNeed;
    public Text txtOrderInfo;
    public Text txtMoney;
    public Text txtLoveNum;
    public GameObject btnRefresh;
    public Button btnDel;
    /// <summary>
    /// Static reference to the latest instance, set in Awake before the base form initialises.
    /// </summary>
    public static GameOrderView mInstance;
    protected override void Awake()
    {
        mInstance = this;
        base.Awake();
    }
    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_OrderView;
    }

    protected override void OnOpen()
    {
        // Runs only when there are at least three orders. The order at index 1 is replaced when no
        // room holds a sellable pig matching its first required type.
        if (RoomManager.Instance.m_gameOrder.m_lstdata.Count > 2)
        {
            Gameorder order = RoomManager.Instance.m_gameOrder.m_lstdata[1] as Gameorder;
            // Checks only orders with no requirement filled yet, fertilizer included; a partly
            // filled order is never replaced here.
            if (!order.m_lstBfinish.Contains(true) && !order.m_bHuafeiFinish)
            {
                bool bNoSellablePig = true;
                for(int i=0;i<RoomManager.Instance.m_lstRoom.Count;++i)
                {
                    for(int j=0; j< RoomManager.Instance.m_lstRoom[i].m_lstPig.Count;++j)
                    {
                        if(RoomManager.Instance.m_lstRoom[i].m_lstPig[j].m_attr.id == order.lstType[0]
                            && RoomManager.Instance.m_lstRoom[i].m_lstPig[j].CanSell())
                        {
                            bNoSellablePig = false;
                            break;
                        }
                    }
                    // The inner break only leaves the pig loop, so this second break stops the
                    // room loop once a match is found.
                    if(!bNoSellablePig)
                    {
                        break;
                    }
                }
                if(bNoSellablePig)
                {
                    RoomManager.Instance.m_gameOrder.RefreshOrder(1);
                }
            }
        }
        // Must be matched by the removal in OnClose, or each reopening would add another handler.
        m_gridOrder._OnSelect += ChangeSelect;
        base.OnOpen();
    }
    protected override void OnReset()
    {
        base.OnReset();
        // The double-reward offer is shown only while no doubled orders remain.
        btnDouble.gameObject.SetActive(RoomManager.Instance.m_gameOrder.m_bDoubleNum <= 0);
        if (RoomManager.Instance.m_gameOrder.m_bDoubleNum > 0)
            m_txtInfo.text = string.Format("当前{0}个订单双倍奖励！", RoomManager.Instance.m_gameOrder.m_bDoubleNum);
        else
            m_txtInfo.text = "当前页所有订单双倍奖励，观看后直接使当前页面的所有订单奖励翻倍。";
        // An empty order list is generated on first view and saved at once.
        if (RoomManager.Instance.m_gameOrder.m_lstdata.Count == 0)
        {
            RoomManager.Instance.m_gameOrder.Init();
            MPEventManager.Instance.AddNewEvent(MPETypes.Save);
        }
        m_gridOrder.DataProvider = RoomManager.Instance.m_gameOrder.m_lstdata;
        // Reselects the slot stored by ChangeSelect, so the chosen order survives a Dirty()
        // rebuild. The index starts at 0.
        m_gridOrder.Choose(m_chooseIndex);

        gridNowPigIcon.DataProvider = RoomManager.Instance.GetCanSellPig();

    }

    private void ChangeSelect(UIItemSlot selected)
    {
        if (selected != null)
        {
            Gameorder order = selected.GetItemData<Gameorder>();
            m_chooseIndex = selected.nIndex;
            m_gridOrderNeed.DataProvider = order.GetNeedData();
            txtOrderInfo.text = order.des;
            // Slots below m_bDoubleNum pay double. With m_bDoubleNum at 6, slot 5 with a price of
            // 100 shows 200, while slot 6 shows 100.
            if(selected.nIndex < RoomManager.Instance.m_gameOrder.m_bDoubleNum)
            {
                txtMoney.text = (order.GetPrice() * 2).ToString();
                txtLoveNum.text = (order.love * 2).ToString();
            }
            else
            {
                txtMoney.text = order.GetPrice().ToString();
                txtLoveNum.text = order.love.ToString();
            }
            // The first order cannot be deleted, so its delete button is hidden.
            if (selected.nIndex == 0)
            {
                btnDel.gameObject.SetActive(false);
            }
            else
            {
                btnDel.gameObject.SetActive(true);
            }
        }
    }
    protected override void OnClose()
    {
        base.OnClose();
        m_gridOrder._OnSelect -= ChangeSelect;
    }
    public void OnClickClose()
    {
        SafeClose(FormType.FORM_TYPE_OrderView);
    }
    public void OnClickDel()
    {
        AudioManager.Instance.PlaySound("button");
        if (m_gridOrder.SelectItem != null)
        {
            GameOrderItemSlot slot = m_gridOrder.SelectItem as GameOrderItemSlot;
            // An order still waiting for its replacement cannot be deleted.
            if(slot.order.m_bNeedRefresh)
            {
                HintUILayer.Instance.PopMsgBox("新的订单未到");
                return;
            }
            if (slot.bFinish)
            {
                // A finished order that is the one currently sent cannot be deleted.
                if (slot.order.id == RoomManager.Instance.m_gameOrder.m_bSendId)
                {
                    HintUILayer.Instance.PopMsgBox("订单已经发车");
                    return;
                }
                ((MessageBox1)MainUILayer.Instance.PushForm("MessageBox10")).Show("删除后，猪猪会被放归自然。确定要删除吗？", "", "删除订单", () => 
                {
                    // The index is read when the player confirms, from whichever slot is selected
                    // at that moment.
                    RoomManager.Instance.m_gameOrder.DelOrder(m_gridOrder.SelectItem.nIndex);
                    Dirty();

                }, " 考虑一下", () => { });
                return;
            }
            // An unfinished order with at least one need met also asks for confirmation. One with
            // no needs met is deleted straight away below.
            bool bAnyFilled = false;
            List<UIItemData> needs = slot.order.GetNeedData();
            for(int i=0;i< needs.Count;++i)
            {
                if((needs[i] as Gameorder.GameOrderNeedData).bfinish)
                {
                    bAnyFilled = true;
                    break;
                }
            }
            if(bAnyFilled)
            {
                ((MessageBox1)MainUILayer.Instance.PushForm("MessageBox10")).Show("删除后，猪猪会被放归自然。确定要删除吗？", "", "删除订单", () =>
                {
                    RoomManager.Instance.m_gameOrder.DelOrder(m_gridOrder.SelectItem.nIndex);
                    Dirty();

                }, " 考虑一下", () => { });
                return;
            }
            RoomManager.Instance.m_gameOrder.DelOrder(m_gridOrder.SelectItem.nIndex);
            Dirty();
        }
    }
    public UIItemGrid gridNowPigIcon;
    private int m_chooseIndex = 0;
    public void OnClickSend()
    {
        // When an order is already out, a director that is not playing means its coins are waiting
        // to be collected, and a playing one means it is still on the way.
        if (RoomManager.Instance.m_gameOrder.m_bSendId != -1)
        {
            if(RoomManager.Instance.m_gameOrder.m_director.state != UnityEngine.Playables.PlayState.Playing)
            {
                HintUILayer.Instance.PopMsgBox("请领取车上的金币");
            }
            else
            {
                HintUILayer.Instance.PopMsgBox("车上订单运送中");
            }
            return;
        }
        AudioManager.Instance.PlaySound("button");
        if (m_gridOrder.SelectItem != null)
        {
            GameOrderItemSlot slot = m_gridOrder.SelectItem as GameOrderItemSlot;
            if (slot.order.m_bNeedRefresh)
            {
                HintUILayer.Instance.PopMsgBox("新的订单未到");
                return;
            }
            if (slot.bFinish)
            {
                for (int i = 0; i < slot.order.lstType.Count; ++i)
                {
                    foreach(var v in PigAttribute.mTemplateList)
                    {
                        if(v.Value.id == slot.order.lstType[i])
                        {
                            // Pigs whose first room id is 5 are credited to GetUnlockRoom().
                            // Others go to room index roomId[0]-1, so room id 3 credits room 2.
                            // Every template matching the type id is credited.
                            if(v.Value.roomId[0] == 5)
                            {
                                RoomManager.Instance.GetUnlockRoom().AddSellPigNum(slot.order.lstType[i], slot.order.lstNum[i]);
                            }
                            else
                            {
                                RoomManager.Instance.GetRoom(v.Value.roomId[0] - 1).
                                    AddSellPigNum(slot.order.lstType[i], slot.order.lstNum[i]);
                            }
                        }
                    }
                }
                // The sold counts are recorded before the order is sent and the form closes.
                RoomManager.Instance.m_gameOrder.SendOrder(slot.order.id);
                OnClickClose();
            }
            else
            {
                HintUILayer.Instance.PopMsgBox("还未完成");
            }
        }
    }
    public void OnClickDouble()
    {
        AudioManager.Instance.PlaySound("button");
        AppGame.Instance.SeeAdd(delegate {
            // 40 / 6 is integer division and gives 6, so the first six slots pay double in
            // ChangeSelect.
            RoomManager.Instance.m_gameOrder.m_bDoubleNum = 40 / 6;
            Dirty();
            MPEventManager.Instance.AddNewEvent(MPETypes.Save);
        },40);

    }

    public void OnClickRefresh()
    {
        AudioManager.Instance.PlaySound("button");
        if (m_gridOrder.SelectItem != null)
        {
            // The refresh runs in the ad callback and uses the slot that is selected when the
            // callback fires.
            AppGame.Instance.SeeAdd(delegate {
                RoomManager.Instance.m_gameOrder.RefreshOrder(m_gridOrder.SelectItem.nIndex);
            },2);
        }
    }
    protected override void Update()
    {
        base.Update();
        // Hidden every frame, then shown again only when the selected slot is not the first and
        // awaits a new order.
        btnRefresh.gameObject.SetActive(false);
        if (m_gridOrder.SelectItem != null)
        {
            GameOrderItemSlot slot = m_gridOrder.SelectItem as GameOrderItemSlot;
            if(slot.nIndex != 0 && slot.order.m_bNeedRefresh)
            {
                btnRefresh.gameObject.SetActive(true);
            }
        }
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        switch (args.Type)
        {
            // A Form_GameOrder event marks the form dirty, as the button handlers here do after
            // changing orders.
            case MPETypes.Form_GameOrder:
                Dirty();
                break;
            default:
                break;
        }
    }

}
