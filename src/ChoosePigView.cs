/*
 * Lets the player pick a pig type and pay to start a mini-game run. On open, the view fills its
 * grid with one ChoosePigDate per type that RoomManager reports as buyable, and each
 * ChoosePigItemSlot turns its id into a PigAttribute template and icon. The coin and love-point
 * prices are computed on open and kept in fields that OnClickLogin later checks and charges.
 * OnClickLogin gates the run on a ten-minute cooldown (on map types above 2), both prices and a
 * selected slot. It then charges, logs each spend, and loads the chosen pig's map, going through
 * an ad once enough runs have passed.
 */
using System.Collections.Generic;
using UnityEngine;
using ELSANO;
using UnityEngine.UI;
using LitJson;

public class ChoosePigItemSlot : UIItemSlot
{
    public Image icon;
    public Text txtName;
    public Text txtDes;
    public Text txtMoney;
    public PigAttribute item;
    protected override void OnReset()
    {
        base.OnReset();

        int id = GetItemData<ChoosePigView.ChoosePigDate>()._id;

        // A missing template logs an error and hides the slot; TryGetValue then leaves item at its
        // default value, so no icon is set.
        if (PigAttribute.mTemplateList.TryGetValue(id, out item))
        {
            item = PigAttribute.mTemplateList[id];
            icon.sprite = ResourceManager.Instance.GetIcon(item.icon);
        }
        else
        {
            Debug.LogError("can not find pigatt id = " + id);
            gameObject.SetActive(false);
        }

    }
}


public class ChoosePigView : Form
{
    /// <summary>
    /// Threshold for RoomManager.m_runNum at which starting a run goes through an ad first; the ad
    /// callback zeroes the counter.
    /// </summary>
    public const int ShowAdNum = 5;
    public static ChoosePigView Instance;
    public UIItemGrid grid;
    public Text txtMoney;
    public Text txtLoveNum;

    /// <summary>
    /// Prices set in OnOpen and read in OnClickLogin, so they hold for as long as the view stays
    /// open.
    /// </summary>
    public int m_needMoney = 0;
    public int m_needLoveNum = 0;

    public class ChoosePigDate : UIItemData
    {
        public int _id;

        public ChoosePigDate(int id)
        {
            _id = id;
        }
    }
    ShopItemslot item;
    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    private List<UIItemData> m_lstDate = new List<UIItemData>();

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_ChoosePig;
    }
    protected override void OnOpen()
    {
        // Removed in OnClose with a new delegate of the same method; removal still matches because
        // delegates compare by target and method.
        grid._OnSelect += new UIItemGrid.OnSelect(ChangeSelect);

        // The list is rebuilt on every open so the grid reflects the types buyable right now;
        // OnReset hands it to the grid and selects the first entry.
        m_lstDate.Clear();
        List<int> pigTypes = RoomManager.Instance.GetAllCanBuyPigType();

        for (int i = 0; i < pigTypes.Count; i++)
        {
            m_lstDate.Add(new ChoosePigDate(pigTypes[i]));
        }

        // Costs apply only for map types above 2 and grow with each run. For example, after 3 runs
        // it costs 400 coins and 80 love points. Otherwise the run is free.
        if (RoomManager.Instance.m_MapInstanceTypeId > 2)
        {
            m_needMoney = 100 + RoomManager.Instance.m_pigGameRunNum * 100;
            m_needLoveNum = 50 + RoomManager.Instance.m_pigGameRunNum * 10;
        }
        else
        {
            m_needMoney = 0;
            m_needLoveNum = 0;
        }

        txtLoveNum.text = m_needLoveNum.ToString();
        txtMoney.text = m_needMoney.ToString();

        base.OnOpen();
    }
    protected override void OnReset()
    {
        grid.DataProvider = m_lstDate;

        grid.ChooseFirst();
    }
    protected override void OnClose()
    {
        base.OnClose();
        grid._OnSelect -= new UIItemGrid.OnSelect(ChangeSelect);
    }
    void ChangeSelect(UIItemSlot selected)
    {
    }
    public void OnClickClose()
    {
        SafeClose(FormType.FORM_TYPE_ChoosePig);
    }

    public void OnClickExit()
    {
        OnClickClose();
        if (!RoomManager.Instance.m_bshow)
        {
            MapInstance.Instance.Exit();
        }
    }
    public void OnClickLogin()
    {
        AudioManager.Instance.PlaySound("button");
        var nextgametime = AppGame.Instance.GetCurrentTime() - RoomManager.Instance.m_lastPlayGameTime;
        // The cooldown runs ten minutes from the last started run. Example: a run started 7
        // minutes ago shows 00:03:00 remaining in the box.
        if (nextgametime.TotalMinutes < 10&& RoomManager.Instance.m_MapInstanceTypeId > 2)
        {
            HintUILayer.Instance.PopMsgBox("让猪猪休息休息吧:" + (RoomManager.Instance.m_lastPlayGameTime.AddMinutes(10) - AppGame.Instance.GetCurrentTime()).ToString("hh\\:mm\\:ss"), false, false);
            return;
        }


        // Coins are checked before love points, so when both fall short only the coin message
        // appears.
        if (RoomManager.Instance.Money < m_needMoney)
        {
            HintUILayer.Instance.PopMsgBox(string.Format("需要{0}金币", m_needMoney), false, false);
            return;
        }
        else if (RoomManager.Instance.m_visitingGroup.LoveNum < m_needLoveNum)
        {
            HintUILayer.Instance.PopMsgBox(string.Format("需要{0}爱心值", m_needLoveNum), false, false);
            return;
        }

        // With no slot selected no game loads, so nothing is taken.
        if (grid.SelectItem == null)
        {
            OnClickClose();
            return;
        }

        RoomManager.Instance.m_visitingGroup.LoveNum = -m_needLoveNum;
        // Each spend is reported as a gt_cost_coins count event carrying the negative amount and
        // the balance read right after the change.
        JsonData data = new JsonData();
        data["coin_type"] = "爱心值";
        data["coin_num"] = -m_needLoveNum;
        data["method"] = "小游戏";
        data["coin_left"] = RoomManager.Instance.m_visitingGroup.LoveNum;
        AppGame.Instance.SendCount("gt_cost_coins", data.ToJson());

        RoomManager.Instance.ModifyMoney(-m_needMoney, true, true);
        JsonData data1 = new JsonData();
        data1["coin_type"] = "金币";
        data1["coin_num"] = -m_needMoney;
        data1["method"] = "小游戏";
        data1["coin_left"] = RoomManager.Instance.Money;
        AppGame.Instance.SendCount("gt_cost_coins", data1.ToJson());

        if (grid.SelectItem != null)
        {
            // Stamping the time before loading starts the cooldown that both this view and
            // MainView check.
            RoomManager.Instance.m_lastPlayGameTime = AppGame.Instance.GetCurrentTime();

            if (RoomManager.Instance.m_runNum >= ShowAdNum)
            {
                // Once m_runNum reaches ShowAdNum, the load happens only inside the callback
                // handed to SeeAdd, which also zeroes the counter and queues a save; otherwise the
                // map loads right away.
                AppGame.Instance.SeeAdd(delegate
                {
                    RoomManager.Instance.m_runNum = 0;
                    ChoosePigItemSlot chooseslot = grid.SelectItem as ChoosePigItemSlot;
                    MapInstance.Instance.Load(chooseslot.item.id);
                    MPEventManager.Instance.AddNewEvent(MPETypes.Save);

                }, 33, "小游戏");
            }
            else
            {
                ChoosePigItemSlot chooseslot = grid.SelectItem as ChoosePigItemSlot;
                MapInstance.Instance.Load(chooseslot.item.id);
            }
        }

        Debug.Log("MapInstance.Instance.m_runNum" + RoomManager.Instance.m_runNum);
        // The form closes on every path past the checks, including the ad path, where the load is
        // left to the callback.
        OnClickClose();
    }


    public void PlayAd()
    {
    }
}
