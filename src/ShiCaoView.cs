/*
 * Shows the current room's feed in a grid of at least five slots, together with the total time the
 * feed will last. OnOpen binds the current room and calls CheckNowFood. Update then rebuilds the
 * grid and the time text every frame. AddFood hands the room to BagView and opens the shop, and
 * the shop's Form_ShiCao event marks this form dirty.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using ELSANO;
using UnityEngine.UI;

public class ShiCaoView : Form
{
    public static ShiCaoView Instance;

    public UIItemGrid grid;
    public Image icon;
    public Text des1;
    Room m_room;

    public Text txtTime;

    /// <summary>
    /// Total feeding time in seconds, recounted from zero each frame.
    /// </summary>
    int time;
    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }
    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_ShiCao;
    } 

    protected override void OnOpen()
    {
        grid._OnSelect += ChangeSelect;
        m_room = RoomManager.Instance.GetCurrentRoom();
        m_room.CheckNowFood();
       
        base.OnOpen();
    }
    protected override void OnReset()
    {
    }
   
    protected override void Update()
    {
        base.Update();
        if (m_room != null)
        {
            List<UIItemData> lstFood =  m_room.GetNowFood();
            List<UIItemData> lstShown = new List<UIItemData>();
            lstShown.AddRange(lstFood);
            // Pads the list with foodId 0 entries up to five slots. Two foods get three
            // placeholders, and five or more get none.
            for (int i = lstFood.Count; i < 5; i++)
            {
                FoodEx foodEx = new FoodEx();
                foodEx.foodId = 0;
                lstShown.Add(foodEx);
            }
            grid.DataProvider = lstShown;

        }

        time = 0;
        DateTime now = AppGame.Instance.GetCurrentTime();
        for (int i = 0; i < m_room.m_lstFood.Count; i++)
        {
            FoodEx food = m_room.m_lstFood[i] as FoodEx;
            // A food in use counts its seconds left until endTime, and an unused food counts its
            // template useTime. An in-use food already past endTime adds nothing.
            if (food.bUse && food.endTime > now)
            {
                time +=(int)( food.endTime - now).TotalSeconds;
            }
            else if(!food.bUse)
            {
                time += Food.mTemplateList[food.foodId].useTime;
            }
        }
        if (time == 0)
        {
            txtTime.text = "";
        }
        else
        {
            TimeSpan span = TimeSpan.FromSeconds(time);
            // The hh part is the hours component only, so whole days are dropped. For example,
            // 90000 s renders as 01:00:00.
            txtTime.text = string.Format("饲料能吃  <color=#DEFF00><size=42>{0}</size></color>", span.ToString("hh\\:mm\\:ss"));
        }
    }
    protected override void OnClose()
    {
        base.OnClose();
        // Removes the handler added in OnOpen, so reopening does not stack subscriptions.
        grid._OnSelect -= ChangeSelect;
    }

    private void ChangeSelect(UIItemSlot selected)
    {
        if (selected != null)
        {

        }
    }
    public void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_ShiCao);
    }
    public void OnClickUpLv()
    {
        AudioManager.Instance.PlaySound("button");
    }

    public void AddFood()
    {
        // BagView's static room is set before the shop form is pushed.
        BagView.m_room = m_room;
        MainUILayer.Instance.PushForm("ShopView");
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        if(args.Type == MPETypes.Form_ShiCao)
        {
            Dirty(true);
        }
    }
}
