/*
 * Map-screen classes. MapView fills one grid with a MapId per room and a second grid with its pig
 * icon list. MapItemSlot turns each MapId into a room card showing lock state, building level, pig
 * count and upgrade timer, and routes clicks to unlock or enter the room. IconItemSlot renders
 * either an SIcon pig entry or a SellPigDate sale entry. BaoMiHuaView is an ad-reward window
 * allowing up to five watches a day, at least two hours apart, each paying 1000 coins.
 */
using System;
using System.Collections.Generic;
using ELSANO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tries the slot data as SIcon first and falls back to SellPigDate. The fallback assumes txtNum
/// and txtprice are assigned, while the SIcon branch tolerates missing texts.
/// </summary>
public class IconItemSlot : UIItemSlot
{
    public Image icon;
    public Text txtNum;
    public Text txtname;
    public Text txtprice;

    protected override void OnReset()
    {
        base.OnReset();
        SIcon pigIcon = GetItemData<SIcon>();
        if (pigIcon != null)
        {
            // _type is used as the pig template id.
            PigAttribute pig = PigAttribute.mTemplateList[pigIcon._type];
            this.icon.sprite = ResourceManager.Instance.GetIcon(pig.icon);
            if (txtNum != null)
            {
                txtNum.text = pigIcon._num.ToString();
            }
            if (txtname != null)
            {
                txtname.text = pig.name;
            }
        }
        else
        {
            SellPigDate sale = GetItemData<SellPigDate>();
            this.icon.sprite = ResourceManager.Instance.GetIcon(sale.p.m_attr.icon);
            txtNum.text = string.Format("数量:{0}", sale.num);
            txtprice.text = string.Format("单价:{0}", sale.p.m_attr.ePrice);
        }
    }
}

/// <summary>
/// Each card reloads its room by index in OnReset; a missing room returns early and leaves the
/// card's texts unchanged.
/// </summary>
public class MapItemSlot : UIItemSlot
{
    public Text txtpigNum;
    public Text txtlv;
    public Text txtUplv;
    public TimeShow timeshow;
    public Image iconLock;
    public Image icon;
    public int id;

    Room m_room;
    protected override void OnReset()
    {
        base.OnReset();
        MapId d = GetItemData<MapId>();
        id = d._id;
        m_room = RoomManager.Instance.GetRoom(id);
        if (m_room == null)
            return;

        // A room whose interior is still locked shows the first room template's model greyed out
        // with the lock icon, and hides the level, pig count and upgrade texts.
        if (m_room.m_RoomInUnLock == false)
        {
            this.icon.sprite = ResourceManager.Instance.GetIcon(PigRoom.mTemplateList[1].model);
            txtpigNum.gameObject.SetActive(false);
            txtlv.gameObject.SetActive(false);
            txtUplv.gameObject.SetActive(false);
            iconLock.gameObject.SetActive(true);
            this.icon.color = Color.gray;
        }
        else
        {
            string model = m_room.Attr.model;
            // Level 0 means the interior is unlocked but no pen is built yet, so the first
            // template's model is drawn.
            if (m_room.m_roomLv == 0)
            {
                model = PigRoom.mTemplateList[1].model;
                txtlv.text = string.Format("未解锁猪窝");
                txtlv.gameObject.SetActive(true);
            }
            else
            {
                txtlv.text = string.Format("{0}级建筑", m_room.m_roomLv);
                txtlv.gameObject.SetActive(true);
            }
            this.icon.sprite = ResourceManager.Instance.GetIcon(model);
            this.icon.color = Color.white;
            iconLock.gameObject.SetActive(false);

            txtpigNum.gameObject.SetActive(true);
            // For example, 3 pigs in a room holding 10 shows 猪量：3/10.
            txtpigNum.text = string.Format("猪量：{0}/{1}", m_room.m_lstPig.Count, m_room.GetMaxPigNum());
        }
        // Upgrade status shows only while the interior is locked and an upgrade has begun. The
        // finish time is the start plus the unlock time minus any reduction; for example, a start
        // at 12:00 with 600 s and 120 s reduced ends at 12:08.
        if (m_room.m_RoomInUnLock == false && m_room.m_beginUpLv == true)
        {
            txtUplv.text = "升级中..";
            txtUplv.gameObject.SetActive(true);
            this.timeshow.gameObject.SetActive(false);
            this.timeshow.Show(m_room.m_beginUplvTime.AddSeconds(m_room.m_roomUnlockAtt.unlockTime - m_room.m_uplevelReduceTime));
        }
        else
        {
            txtUplv.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Polls the room's unlock progress every frame while the card exists.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        m_room.UpDateUnLockRoomIn();
    }

    /// <summary>
    /// A locked room is asked to unlock instead of being entered; otherwise the map closes before
    /// the room is shown.
    /// </summary>
    public void OnClickGo()
    {
        if(m_room.m_RoomInUnLock == false)
        {
            m_room.UnLockRoomIn();
            return;
        }
        MapView.Instance.OnClickClose();
        RoomManager.Instance.ShowRoom(m_room.m_id);
    }
}

public class MapId : UIItemData
{
    public int _id;

    public MapId(int id)
    {
        _id = id;
    }
}

public class SIcon : UIItemData
{
    public int _num;
    public int _type;

    public SIcon(int type, int num)
    {
        _num = num;
        _type = type;
    }
}

public class MapView : Form
{
    public static MapView Instance;
    public UIItemGrid grid;
    public UIItemGrid gridIcon;
    public Text m_num;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_Mapview;
    }

    protected override void OnOpen()
    {
        // One map entry per room, rebuilt on each open; base.OnOpen subscribes to Form_Map and
        // runs OnReset, which hands the list to the grids.
        m_lstData.Clear();
        for (int i = 0; i < RoomManager.Instance.m_lstRoom.Count; i++)
            m_lstData.Add(new MapId(i));
        base.OnOpen();
    }

    protected override void OnReset()
    {
        grid.DataProvider = m_lstData;
        gridIcon.DataProvider = m_lstPigIconData;
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    void ChangeSelect(UIItemSlot selected)
    {
        if (selected != null)
        {
        }
    }

    public void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_Mapview);
    }

    /// <summary>
    /// Form_Map events mark the view dirty, so OnReset reassigns the grid data.
    /// </summary>
    protected override void OnMPEventHandler(MPEventArgs args)
    {
        if (args.Type == MPETypes.Form_Map)
        {
            Dirty(true);
        }
    }
    /// <summary>
    /// Both lists are public and persist across opens; only m_lstData is rebuilt in OnOpen.
    /// </summary>
    public List<UIItemData> m_lstData = new List<UIItemData>();
    public List<UIItemData> m_lstPigIconData = new List<UIItemData>();
}

public class BaoMiHuaView : ELSANO.Form
{
    public static BaoMiHuaView Instance;
    public Text m_time;
    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_BaoMihuaView;
    }

    /// <summary>
    /// Resets the daily count and saves when the current day of year differs from that of the last
    /// watch.
    /// </summary>
    protected override void OnOpen()
    {
        if (AppGame.Instance.GetCurrentTime().DayOfYear != RoomManager.Instance.m_lastBaoMiHuaTime.DayOfYear)
        {
            RoomManager.Instance.m_BaoMiHuaNum = 0;
            MPEventManager.Instance.AddNewEvent(MPETypes.Save);
        }
        // 5 is the daily cap used throughout this view.
        if (RoomManager.Instance.m_BaoMiHuaNum == 5)
        {
            m_time.text = "本日次数已用尽";
        }
        base.OnOpen();
    }

    protected override void OnReset()
    {

    }

    protected override void Update()
    {
        base.Update();
        // No countdown is shown before the first watch of the day or after the cap.
        if (RoomManager.Instance.m_BaoMiHuaNum == 0 || RoomManager.Instance.m_BaoMiHuaNum == 5)
        {
            m_time.text = "";
            return;
        }
        TimeSpan sinceLastWatch = AppGame.Instance.GetCurrentTime() - RoomManager.Instance.m_lastBaoMiHuaTime;
        // After two hours the next watch is open, so the countdown is blank. Otherwise it counts
        // down to the last watch plus two hours; for example, a watch at 10:00 shows 00:45:00 at
        // 11:15.
        if (sinceLastWatch.TotalHours > 2)
        {
            m_time.text = "";
        }
        else
        {
            DateTime next = RoomManager.Instance.m_lastBaoMiHuaTime.AddHours(2);
            TimeSpan left = next - AppGame.Instance.GetCurrentTime();
            m_time.text = left.ToString(@"hh\:mm\:ss");
        }
    }

    protected override void OnClose()
    {
        base.OnClose();
    }
    public void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_BaoMihuaView);
    }

    /// <summary>
    /// Refuses when the cap is reached or the previous watch was under two hours ago; otherwise the
    /// reward runs in the SeeAdd callback.
    /// </summary>
    public void OnClickSeeAdd()
    {
        AudioManager.Instance.PlaySound("button");
        if (ELSANO.RoomManager.Instance.m_BaoMiHuaNum == 5)
        {
            HintUILayer.Instance.PopMsgBox("讨厌，被你看光了啦！", false, false);
            return;
        }
        else if (ELSANO.RoomManager.Instance.m_BaoMiHuaNum > 0 && (AppGame.Instance.GetCurrentTime() - ELSANO.RoomManager.Instance.m_lastBaoMiHuaTime).TotalHours < 2)
        {
            HintUILayer.Instance.PopMsgBox("休息一下，马上回来！", false, false);
            return;
        }
        AppGame.Instance.SeeAdd(() =>
        {
            QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.BaoMihu, 0, 1);
            ELSANO.RoomManager.Instance.ModifyMoney(1000, true,true);

            LitJson.JsonData jsonData = new LitJson.JsonData();
            jsonData["coin_type"] = "金币";
            jsonData["coin_num"] = 1000;
            jsonData["method"] = "爆米花";
            jsonData["coin_left"] = RoomManager.Instance.Money;
            AppGame.Instance.SendCount("gt_get_coins", jsonData.ToJson());

            HintUILayer.Instance.PopMsgBox("获取1000金币", false, false);
            // The count and timestamp change only when the ad callback fires, then are saved, so
            // the cooldown starts from the reward.
            ELSANO.RoomManager.Instance.m_BaoMiHuaNum++;
            ELSANO.RoomManager.Instance.m_lastBaoMiHuaTime = AppGame.Instance.GetCurrentTime();
            MPEventManager.Instance.AddNewEvent(MPETypes.Save);
            OnClickClose();
        }, 37, "");
    }
}
