/*
 * Drives the pen screen for the room that RoomManager reports as current. OnOpen binds that room
 * and decides whether the tax lock covers the view. Update refreshes the countdowns, button labels
 * and the five-slot food trough every frame. OnReset rebuilds the descriptions, machine icons,
 * prices and the sorted list of pigs the room can adopt. Button handlers start upgrades or
 * unlocks, spend love points or run ads to pull start times earlier, and several then post a
 * Form_Room event, which OnMPEventHandler turns into Dirty(true) so the view is redrawn. Holding a
 * love-point button repeats its handler through the grow coroutine until release.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;
using UnityEngine.EventSystems;

using ELSANO;

public class RoomView : Form
{
    /// <summary>
    /// Set in Awake; ShiCaoItemSlot writes m_choose through it, and OnClickUpLvRoom reaches the
    /// hint animator through it.
    /// </summary>
    public static RoomView Instance;
    public Image icon;
    public Text roomInfo;

    public Text m_roomUpTime;

    public UIItemGrid gridFood;
    public Text m_txtFoodTime;

    public Text m_txtBBdes;
    public Text m_txtHuaHuiDes;

    public UIItemGrid m_gridPig;

    public Button m_btnUproom;
    public Button m_btnbb;
    public Button m_btnbbAd;
    public Button m_btnHuafei;
    public Button m_btnHuafeiAd;

    public Image iconbb;
    public Image iconHuafei;


    public Text txtbb;
    public Text txtHuafei;
    public Text txtRoom;

    /// <summary>
    /// 未解锁
    /// </summary>
    public GameObject gbHuafeibtn;
    /// <summary>
    /// 解锁进度
    /// </summary>
    public GameObject gbHuafeibtnInup;

    /// <summary>
    /// 未解锁
    /// </summary>
    public GameObject gbbbbtn;
    /// <summary>
    /// 解锁进度
    /// </summary>
    public GameObject gbbbbtnInup;


    public GameObject gbLock;
    public Text m_txtbbTime;
    public Text m_txthuafeiTime;

    public Text m_txtbbInup;
    public Text m_txthuafeiInup;

    public Text m_money;
    public GameObject gbbtnAixin;

    public Text m_txtroomdes;

    public GameObject gbUpinfo;
    public Button btnshengzhangup;
    public Text m_txtShengzhangtime;

    public GameObject gbBBup;
    public GameObject gbHuafeiUp;

    /// <summary>
    /// Index of the trough slot last clicked, written by ShiCaoItemSlot.OnClickItem before it opens
    /// the shop.
    /// </summary>
    public int m_choose = 0;

    /// <summary>
    /// Re-read from RoomManager on every OnOpen, because the view is reused for whichever room is
    /// current; Update, OnReset and every handler read it.
    /// </summary>
    Room m_room;
    public GameObject m_gbNofood;


    /// <summary>
    /// Set by OnClickUp to end the grow loop; reset on each press so that an earlier release does
    /// not cancel a new hold.
    /// </summary>
    bool isUp = false;
    /// <summary>
    /// Rebuilt from zero every frame in Update; it holds only the last frame's total of food
    /// seconds.
    /// </summary>
    int foodSecondsLeft;
    void OnClickDown(GameObject go)
    {
        AudioManager.Instance.PlaySound("button");
        isUp = false;
        // Ends any earlier repeat loop so only one grow coroutine runs at a time; it also ends a
        // running SetShouzi countdown.
        StopAllCoroutines();
        StartCoroutine(grow(go));

    }
    IEnumerator grow(GameObject go)
    {
        // The loop also ends by itself if the pressed button leaves the hierarchy, for example
        // when the form closes mid-hold.
        while (go.activeInHierarchy)
        {
            // The wait comes before the first call, so a press released within 0.4 s makes no call
            // through this path; a 2 s hold makes about five calls.
            yield return new WaitForSeconds(0.4f);
            if (isUp)
            {
                break;
            }
            // Dispatch is by GameObject name, so the three love buttons must carry distinct names,
            // or the first matching branch wins.
            if (go.name == m_btnuselovenum.name)
            {
                OnClickAiXin();
            }
            else if (go.name == m_btnBBloveNum.name)
            {
                OnClickbbAiXin();
            }
            else if (go.name == m_btnHuafeiloveNum.name)
            {
                OnClickHuafeiAiXin();
            }
        }
    }
    void OnClickUp(GameObject go)
    {
        isUp = true;

    }

    protected override void Awake()
    {
        base.Awake();
        Instance = this;


        // The same down and up handlers are shared by all three love buttons; grow works out which
        // one was pressed.
        EventTriggerListener.Get(m_btnuselovenum.gameObject).onDown += OnClickDown;
        EventTriggerListener.Get(m_btnuselovenum.gameObject).onUp += OnClickUp;

        EventTriggerListener.Get(m_btnBBloveNum.gameObject).onDown += OnClickDown;
        EventTriggerListener.Get(m_btnBBloveNum.gameObject).onUp += OnClickUp;


        EventTriggerListener.Get(m_btnHuafeiloveNum.gameObject).onDown += OnClickDown;
        EventTriggerListener.Get(m_btnHuafeiloveNum.gameObject).onUp += OnClickUp;
    }
    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_RoomView;
    }

    protected override void OnOpen()
    {
        m_shouzi.gameObject.SetActive(false);

        // Takes the room at open time; later changes of the current room are not picked up until
        // the form opens again.
        m_room = RoomManager.Instance.GetCurrentRoom();
        // Refreshes the room's food state before anything on the form reads GetNowFood or
        // m_lstFood.
        m_room.CheckNowFood();


        base.OnOpen();

        // Tax grace window in hours: one hour plus taxTimeDiff seconds. With taxTimeDiff = 1800,
        // graceHours = 1.5, so the pen locks once more than 1.5 h have passed since the last tax.
        float graceHours = 1 + m_room.Attr.taxTimeDiff / 3600.0f;
        // Only rooms with m_id above 0 are checked for tax, so room 0 always opens unlocked.
        if (m_room.m_id > 0)
        {
            TimeSpan sinceTax = AppGame.Instance.GetCurrentTime() - m_room.m_lastTaxTime;
            if (sinceTax.TotalHours > graceHours)
            {
                gbLock.SetActive(true);
                // Returning here skips the unlock below and leaves the lock overlay active until
                // the next open.
                return;
            }
        }
        gbLock.SetActive(false);
    }

    protected override void Update()
    {
        base.Update();
        // Money is mirrored from RoomManager every frame, so spending elsewhere shows at once.
        if (m_money != null)
        {
            m_money.text = RoomManager.Instance.m_money.ToString();
        }


        if (m_room.m_beginUpLv)
        {
            // The upgrade ends at start time plus UpGradeTime minus the seconds already cut.
            // Example: start at 10:00, UpGradeTime 3600, cut 600 gives 10:50, so at 10:20 the
            // label reads 00.00:30:00.
            DateTime time = m_room.m_beginUplvTime.AddSeconds(m_room.UpGradeTime() - m_room.m_uplevelReduceTime);

            // The dd part is included because room upgrades can run past a day, while the machine
            // timers below show hours only.
            m_roomUpTime.text = (time - AppGame.Instance.GetCurrentTime()).ToString("dd\\.hh\\:mm\\:ss");
            gbbtnAixin.SetActive(true);
            gbUpinfo.SetActive(false);
        }
        else
        {
            m_roomUpTime.text = "";
            gbbtnAixin.SetActive(false);

            // Outside an upgrade, the upgrade info stays visible only while a higher level exists.
            if (m_room.m_roomLv >= Room.MaxLv)
            {
                gbUpinfo.SetActive(false);
            }
            else
            {
                gbUpinfo.SetActive(true);
            }
        }

        // A room at level 0 is still locked, so its button unlocks rather than upgrades; a machine
        // with id 0 is not owned yet, so it is bought.
        m_btnUproom.GetComponentInChildren<Text>().text = m_room.m_roomLv == 0 ? "解 锁" : "升 级";
        m_btnbb.GetComponentInChildren<Text>().text = m_room.m_bbMachine.id == 0 ? "购 买" : "升 级";
        m_btnHuafei.GetComponentInChildren<Text>().text = m_room.m_chemicalMachine.id == 0 ? "购 买" : "升 级";

        if (m_room.m_bbMachine.m_beginUnLock)
        {

            // Same end-time rule as the room, without a cut: unlock start plus needTime. Love
            // points and ads instead move m_beginUnLockTime earlier.
            DateTime time = m_room.m_bbMachine.m_beginUnLockTime.AddSeconds(m_room.m_bbMachine.m_attri.needTime);
            m_txtbbTime.text = (time - AppGame.Instance.GetCurrentTime()).ToString("hh\\:mm\\:ss");
            gbbbbtn.SetActive(false);
            gbbbbtnInup.SetActive(true);
            m_txtbbInup.gameObject.SetActive(true);
        }
        else
        {
            m_txtbbInup.gameObject.SetActive(false);

            m_txtbbTime.text = "";
            gbbbbtn.SetActive(true);
            gbbbbtnInup.SetActive(false);
        }

        if (m_room.m_chemicalMachine.m_beginUnLock)
        {
            m_txthuafeiInup.gameObject.SetActive(true);
            DateTime time = m_room.m_chemicalMachine.m_beginUnLockTime.AddSeconds(m_room.m_chemicalMachine.m_attri.needTime);
            m_txthuafeiTime.text = (time - AppGame.Instance.GetCurrentTime()).ToString("hh\\:mm\\:ss");
            gbHuafeibtn.SetActive(false);
            gbHuafeibtnInup.SetActive(true);
        }
        else
        {
            m_txthuafeiInup.gameObject.SetActive(false);
            m_txthuafeiTime.text = "";
            gbHuafeibtn.SetActive(true);
            gbHuafeibtnInup.SetActive(false);
        }


        if (m_room != null)
        {
            List<ELSANO.UIItemData> troughItems = new List<UIItemData>();

            // Empty placeholders with foodId 0 pad the list to five entries, which ShiCaoItemSlot
            // draws as blank or locked. If GetNowFood already returns five or more, nothing is
            // added.
            List<UIItemData> nowFood = m_room.GetNowFood();
            m_gbNofood.SetActive(nowFood.Count == 0);
            troughItems.AddRange(nowFood);
            for (int i = nowFood.Count; i < 5; ++i)
            {
                FoodEx emptyFood = new FoodEx();
                emptyFood.foodId = 0;
                troughItems.Add(emptyFood);
            }

            gridFood.DataProvider = troughItems;
        }

        foodSecondsLeft = 0;
        DateTime now = AppGame.Instance.GetCurrentTime();
        // Total feeding time left: food in use adds its remaining seconds, unused food adds its
        // full template useTime, and food in use that has run out adds nothing. Example: 600 s
        // left on one item plus an unused item with useTime 1800 gives 2400 s, shown as 00:40:00.
        for (int i = 0; i < m_room.m_lstFood.Count; ++i)
        {
            FoodEx food = m_room.m_lstFood[i] as FoodEx;
            if (food.bUse && food.endTime > now)
            {
                int delta = (int)(food.endTime - now).TotalSeconds;
                // A remaining time longer than the food's own useTime is logged and the item is
                // marked unused.
                if (delta > Food.mTemplateList[food.foodId].useTime)
                {
                    Debug.LogError("食物出错 " + delta.ToString());
                    food.bUse = false;
                    // Stops the summation, so food later in the list is left out of this frame's
                    // total, while the amount already added is kept.
                    break;
                }

                foodSecondsLeft += delta;
            }
            else if (!food.bUse)
            {
                foodSecondsLeft += Food.mTemplateList[food.foodId].useTime;
            }
        }

        // An empty label instead of 00:00:00 when no food is left or pending.
        if (foodSecondsLeft == 0)
        {
            m_txtFoodTime.text = "";
        }
        else
        {
            TimeSpan tp = TimeSpan.FromSeconds(foodSecondsLeft);
            m_txtFoodTime.text = string.Format("<color=#FFFFFF><size=30>{0}</size></color>", tp.ToString("hh\\:mm\\:ss"));
        }

        // Ad growth speed-up has a one-hour cooldown from m_lastJiashuTime; during it the button
        // is hidden and the countdown shown.
        if ((AppGame.Instance.GetCurrentTime() - m_room.m_lastJiashuTime).TotalHours <= 1)
        {
            m_txtShengzhangtime.text = (m_room.m_lastJiashuTime.AddHours(1) - AppGame.Instance.GetCurrentTime()).ToString("hh\\:mm\\:ss");
            btnshengzhangup.gameObject.SetActive(false);
        }
        else
        {
            btnshengzhangup.gameObject.SetActive(true);
            m_txtShengzhangtime.text = "";
        }

        // Machine attribute id 5 is treated as the top tier, so its upgrade panel is hidden; the
        // view is reused for other rooms, whose machines below it show the panel again.
        if (m_room.m_bbMachine.m_attri.id == 5)
        {
            gbBBup.SetActive(false);

        }
        else
        {
            gbBBup.SetActive(true);
        }
        if (m_room.m_chemicalMachine.m_attri.id == 5)
        {
            gbHuafeiUp.SetActive(false);
        }
        else
        {
            gbHuafeiUp.SetActive(true);
        }
    }

    /// <summary>
    /// Fills the parts that change only on events, unlike Update, which runs every frame.
    /// </summary>
    protected override void OnReset()
    {

        m_txtBBdes.text = m_room.m_bbMachine.m_attri.des;
        // Capacity is appended only once the machine is owned; the manure machine reads it from
        // its attribute, the fertiliser machine from GetCapacity().
        if (m_room.m_bbMachine.BHave())
            m_txtBBdes.text += " 容量：" + m_room.m_bbMachine.m_attri.capacity;


        m_txtHuaHuiDes.text = m_room.m_chemicalMachine.m_attri.des;

        if (m_room.m_chemicalMachine.BHave())
            m_txtHuaHuiDes.text += " 容量：" + m_room.m_chemicalMachine.GetCapacity();

        // A room at level 0 gets a fixed model icon, while unlocked rooms use the model of their
        // level attribute.
        if (m_room.m_roomLv == 0)
        {
            icon.sprite = ResourceManager.Instance.GetIcon("daoju_moxing_zhuwo_1");
        }
        else
        {
            icon.sprite = ResourceManager.Instance.GetIcon(m_room.Attr.model);
        }


        List<ELSANO.UIItemData> catalogue = new List<UIItemData>();
        foreach (var item in PigAttribute.mTemplateList)
        {
            // Pigs that need unlocking are listed only after the player has unlocked them in
            // RoomManager.
            if (PigAttribute.NeedUnlock(item.Value.id))
            {
                if (!RoomManager.Instance.m_lstunlockPig.Contains(item.Value.id))
                    continue;
            }

            // roomId holds room numbers counted from 1, so the room with m_id 0 matches entries
            // that list 1.
            if (!item.Value.roomId.Contains(m_room.m_id + 1))
                continue;

            catalogue.Add(new PigData(false, item.Value));
        }

        // Pigs 36 and 38 are also added as fragment entries for every room, whether or not they
        // passed the filter above, so each can appear twice.
        foreach (var item in PigAttribute.mTemplateList)
        {
            if (item.Value.id == 36 || item.Value.id == 38)
                catalogue.Add(new PigData(true, item.Value));
        }


        // SortItem puts fragment entries last and cheaper, lower-level pigs first.
        catalogue.Sort(SortItem);


        m_gridPig.DataProvider = catalogue;

        iconbb.gameObject.SetActive(true);
        iconbb.sprite = ResourceManager.Instance.GetIcon(m_room.m_bbMachine.m_attri.model);
        iconHuafei.gameObject.SetActive(true);
        iconHuafei.sprite = ResourceManager.Instance.GetIcon(m_room.m_chemicalMachine.m_attri.model);


        txtbb.text = m_room.m_bbMachine.m_attri.needMoney.ToString();
        txtHuafei.text = m_room.m_chemicalMachine.m_attri.needMoney.ToString();
        txtRoom.text = m_room.Attr.needMoney.ToString();


        if (m_room.Attr != null)
        {
            m_txtroomdes.text = m_room.Attr.name + m_room.Attr.lv + "级\n";
        }
        m_txtroomdes.text += "猪猪遮风避雨的地方\n";

        PigRoom next;
        // The next level is looked up by the current lv + 1; when no template with that level
        // exists, the room is shown as at its maximum level.
        if (PigRoom.mTemplateList.TryGetValue(m_room.Attr.lv + 1, out next))
        {
            m_txtroomdes.text += string.Format("当前等级:{0}级       下一等级:{1}级\n", m_room.Attr.lv, next.lv);
            m_txtroomdes.text += string.Format("可领养:{0}头         可领养:{1}头\n", m_room.Attr.maxPigNum, next.maxPigNum);
        }
        else
        {
            m_txtroomdes.text += string.Format("当前等级:{0}级\n", m_room.Attr.lv);
            m_txtroomdes.text += string.Format("可领养:{0}头\n", m_room.Attr.maxPigNum);
            m_txtroomdes.text += "已经最大等级\n";
        }
    }


    /// <summary>
    /// Sort keys, strongest first: fragment entries (-1000) go last; a lower roomLv (+100) comes
    /// before a higher one; then a lower bPrice comes first. A larger score sorts earlier.
    /// </summary>
    public int SortItem(UIItemData d1, UIItemData d2)
    {
        // Both casts assume every entry is a PigData, which holds for the list OnReset builds.
        PigData data1 = d1 as PigData;
        PigData data2 = d2 as PigData;

        PigAttribute pig1 = data1.m_pig;
        PigAttribute pig2 = data2.m_pig;
        int score1 = 0;
        int score2 = 0;


        // Price is the weakest key, worth 1 point against the 100 for level.
        if (pig1.bPrice > pig2.bPrice)
            score2++;
        else if (pig1.bPrice < pig2.bPrice)
            score1++;


        // Because 1000 outweighs 100 + 1, a fragment entry always sorts after any non-fragment
        // entry. Example: fragment at roomLv 0 scores -1000 + 100 = -900 against 0 for a normal
        // pig at roomLv 1, so 1 is returned.
        if (data1.m_bShuiPian)
            score1 -= 1000;
        if (data2.m_bShuiPian)
            score2 -= 1000;

        if (pig1.roomLv < pig2.roomLv)
            score1 += 100;
        else if (pig1.roomLv != pig2.roomLv)
            score2 += 100;

        // Entries with equal scores return 0, so their order is left to List.Sort, which does not
        // keep the original order.
        if (score1 > score2)
            return -1;
        else if (score1 < score2)
            return 1;
        else
            return 0;
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    public void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_RoomView);
    }

    /// <summary>
    /// A locked room (level 0) starts its unlock, and any other level starts an upgrade.
    /// </summary>
    public void OnClickUpLvRoom()
    {
        AudioManager.Instance.PlaySound("button");
        if (m_room.m_roomLv == 0)
        {
            m_room.BeginRoomInUnLock(false);
        }
        else
        {
            m_room.OnClickUpLv(null);
        }

        RoomView.Instance.m_shouzi.gameObject.SetActive(false);
        // Makes OnMPEventHandler mark this form dirty, so the new state is redrawn.
        MPEventManager.Instance.AddNewEvent(MPETypes.Form_Room);
    }

    public Animator m_shouzi;

    public void ShowShouZhi()
    {
        // The hint appears only while the room can still be upgraded.
        if (m_room.m_roomLv < Room.MaxLv)
        {
            m_shouzi.gameObject.SetActive(true);
            // Restarts the animation clip from time 0, on the first layer that holds that state.
            m_shouzi.PlayInFixedTime("New Animation0001111", -1, 0f);
            // Also ends any hold-repeat loop from grow, so only the hint countdown runs.
            StopAllCoroutines();
            StartCoroutine(SetShouzi());
        }
    }

    IEnumerator SetShouzi()
    {
        // Waits 64 rendered frames before hiding the hint, so how long it shows depends on the
        // frame rate.
        for (int i = 0; i < 64; ++i)
        {
            yield return new WaitForEndOfFrame();
        }
        m_shouzi.gameObject.SetActive(false);
    }

    public Button m_btnuselovenum;
    public Button m_btnBBloveNum;
    public Button m_btnHuafeiloveNum;

    /// <summary>
    /// Does nothing outside an upgrade.
    /// </summary>
    public void OnClickAiXin()
    {
        if (!m_room.m_beginUpLv)
            return;
        // The text pulses only when the room accepts the love-point speed-up: it scales to 1.3
        // over 0.2 s, then snaps back to 1.
        if (m_room.OnClickAiXinJiaShu())
            m_roomUpTime.transform.DOScale(1.3f, 0.2f).OnComplete(() =>
            {
                m_roomUpTime.transform.localScale = Vector3.one;
            });
    }

    public void OnClickJiaShuByAd()
    {
        AudioManager.Instance.PlaySound("button");

        TimeSpan stamp = AppGame.Instance.GetCurrentTime() - m_room.m_lastJiashuTime;
        // Ad speed-up is gated at one hour, the cooldown Update hides the button for; the boost
        // itself lasts 30 minutes.
        if (stamp.TotalHours > 1)
        {
            // The callback only stamps the time, which restarts the cooldown that Update shows,
            // and then requests a save.
            AppGame.Instance.SeeAdd(() =>
            {
                m_room.m_lastJiashuTime = AppGame.Instance.GetCurrentTime();

                MPEventManager.Instance.AddNewEvent(MPETypes.Save);
            }, AD_TYPE.AD_DIRECT_SPEED);

        }
        else
        {
            HintUILayer.Instance.PopMsgBox("拔苗助长也需要注意火候哦！过会儿再来吧");
        }
    }

    public void OnClickBB()
    {
        AudioManager.Instance.PlaySound("button");
        m_room.m_bbMachine.OnClickUplv(false);
    }

    public void OnClickHuaFeiByAd()
    {
        AudioManager.Instance.PlaySound("button");
        m_room.m_chemicalMachine.OnClickUplv(true);
    }

    public void OnClickHuaFei()
    {
        AudioManager.Instance.PlaySound("button");
        m_room.m_chemicalMachine.OnClickUplv(false);
    }

    /// <summary>
    /// Same ad speed-up as the manure machine below, applied to the fertiliser machine.
    /// </summary>
    public void OnClickHuafeiSeeAd()
    {
        AudioManager.Instance.PlaySound("button");

        AppGame.Instance.SeeAdd(() =>
        {
            // Moving the start time earlier by seeAddReduceTime ends the countdown in Update that
            // many seconds sooner. Example: needTime 3600 and seeAddReduceTime 900 cut the wait by
            // 15 minutes.
            m_room.m_chemicalMachine.m_beginUnLockTime = m_room.m_chemicalMachine.m_beginUnLockTime.AddSeconds(-m_room.m_chemicalMachine.m_attri.seeAddReduceTime);
            m_room.m_chemicalMachine.m_updateTime.gameObject.SetActive(false);
            MPEventManager.Instance.AddNewEvent(MPETypes.Form_Room);
        }, AD_TYPE.AD_LOCK_SPEED);
    }

    public void OnClickHuafeiAiXin()
    {
        // Love points count only while the machine is unlocking.
        if (!m_room.m_chemicalMachine.m_beginUnLock)
            return;
        if (RoomManager.Instance.m_visitingGroup.LoveNum > 0)
        {
            // Each love point moves the unlock start, and with it the end, 30 s earlier.
            m_room.m_chemicalMachine.m_beginUnLockTime = m_room.m_chemicalMachine.m_beginUnLockTime.AddSeconds(-30);
            RoomManager.Instance.m_visitingGroup.LoveNum = -1;
            // Analytics record of the love point spent, with the balance read after the change
            // above.
            JsonData jsonData = new JsonData();
            jsonData["coin_type"] = "爱心值";
            jsonData["coin_num"] = -1;
            jsonData["method"] = "猪舍解锁";
            jsonData["coin_left"] = RoomManager.Instance.m_visitingGroup.LoveNum;
            AppGame.Instance.SendCount("gt_cost_coins", jsonData.ToJson());
            m_room.m_chemicalMachine.m_updateTime.gameObject.SetActive(false);
            m_txthuafeiTime.transform.DOScale(1.3f, 0.2f).OnComplete(() =>
            {
                m_txthuafeiTime.transform.localScale = Vector3.one;
            });

            MPEventManager.Instance.AddNewEvent(MPETypes.Form_Room);
        }
        else
        {
            HintUILayer.Instance.PopMsgBox("爱心值为0");
        }
    }

    public void OnClickbbSeeAd()
    {
        AudioManager.Instance.PlaySound("button");


        AppGame.Instance.SeeAdd(() =>
        {
            // Same rule as OnClickHuafeiSeeAd: the unlock end moves earlier by seeAddReduceTime.
            m_room.m_bbMachine.m_beginUnLockTime = m_room.m_bbMachine.m_beginUnLockTime.AddSeconds(-m_room.m_bbMachine.m_attri.seeAddReduceTime);
            m_room.m_bbMachine.m_updateTime.gameObject.SetActive(false);
            MPEventManager.Instance.AddNewEvent(MPETypes.Form_Room);
        }, AD_TYPE.AD_LOCK_SPEED);
    }

    /// <summary>
    /// Same love-point speed-up as OnClickHuafeiAiXin, applied to the manure machine, with its own
    /// analytics label.
    /// </summary>
    public void OnClickbbAiXin()
    {
        if (!m_room.m_bbMachine.m_beginUnLock)
            return;
        if (RoomManager.Instance.m_visitingGroup.LoveNum > 0)
        {
            m_room.m_bbMachine.m_beginUnLockTime = m_room.m_bbMachine.m_beginUnLockTime.AddSeconds(-30);
            RoomManager.Instance.m_visitingGroup.LoveNum = -1;

            JsonData jsonData = new JsonData();
            jsonData["coin_type"] = "爱心值";
            jsonData["coin_num"] = -1;
            jsonData["method"] = "便便加速";
            jsonData["coin_left"] = RoomManager.Instance.m_visitingGroup.LoveNum;
            AppGame.Instance.SendCount("gt_cost_coins", jsonData.ToJson());
            m_room.m_bbMachine.m_updateTime.gameObject.SetActive(false);
            m_txtbbTime.transform.DOScale(1.3f, 0.2f).OnComplete(() =>
            {
                m_txtbbTime.transform.localScale = Vector3.one;
            });
        }
        else
        {
            HintUILayer.Instance.PopMsgBox("爱心值为0");
        }
        // Posted after both branches, so the form is marked dirty even when no love points were
        // spent.
        MPEventManager.Instance.AddNewEvent(MPETypes.Form_Room);
    }

    /// <summary>
    /// Handler for the tax-lock overlay: it tells the player tax is paid in the hall, closes this
    /// view and opens AllRoomInfoView.
    /// </summary>
    public void OnClickLock()
    {
        AudioManager.Instance.PlaySound("button");

        HintUILayer.Instance.PopMsgBox("需要到大厅交税");
        OnClickClose();
        MainUILayer.Instance.PushForm("AllRoomInfoView");

    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        if (args.Type == MPETypes.Form_Room)
        {
            // Form_Room events from this view, the love-point and ad handlers and elsewhere all
            // lead here.
            Dirty(true);
        }
    }

    /// <summary>
    /// One row of the adoptable-pig grid; m_bShuiPian marks the fragment entries that SortItem
    /// sends to the end.
    /// </summary>
    public class PigData : UIItemData
    {
        public bool m_bShuiPian;
        public PigAttribute m_pig;

        public PigData(bool bshuiPian, PigAttribute attr)
        {
            m_bShuiPian = bshuiPian;
            m_pig = attr;
        }
    }
}
