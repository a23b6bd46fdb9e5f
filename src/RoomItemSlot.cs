/*
 * Draws one pig room in the all-rooms grid, using the slot's index as the room index. Locked rooms
 * show a locked label, plus a look button when the room id is above 0. Unlocked rooms show level,
 * capacity, pig count and their pig and machine icons. Rooms past the first also show a tax panel,
 * whose countdown Update refreshes each frame from the room's last tax time. The tax buttons
 * either pay tax, pay through an ad, or report how long remains.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using ELSANO;
using System;
using DG.Tweening;

public class RoomItemSlot : UIItemSlot
{
    public Text txtInfo;
    public GameObject gbTax;
    public Text txtTime;
    public Text txtTaxMoney;
    public Button btnLook;
    public Text m_gblock;
    

    Room m_room;

    public UIItemGrid gridCanBuyPigIcon;
    public UIItemGrid gridNowPigIcon;

    public Image iconbb;
    public Image iconHuafei;
    public Text txtbb;
    public Text txtHuafei;
    public Text txttax;

    protected override void OnReset ()
    {
        int index = nIndex;
        gbTax.SetActive (false);
        btnLook.gameObject.SetActive (false);
        // A null room leaves the slot with its tax panel and look button hidden and nothing else
        // changed.
        m_room = RoomManager.Instance.GetRoom (index);
        if (m_room == null) {
            return;
        }
        m_gblock.gameObject.SetActive (m_room.m_roomLv==0);
        
        if (m_room.m_roomLv == 0) {
            txtInfo.text = string.Format ("<color=#FAFF00><size=36>{0}号猪舍</size></color>:未解锁", index + 1);
            if (m_room.m_id > 0) {
                btnLook.gameObject.SetActive (true);
            }
        } else {
            btnLook.gameObject.SetActive (false);
            txtInfo.text = string.Format ("<color=#FAFF00><size=36>{0}号猪舍</size></color>   Lv{1}\n", index + 1, m_room.m_roomLv);
            txtInfo.text = txtInfo.text + string.Format ("<color=#FAFF00><size=26>可养数量</size></color>  {0}\n<color=#FAFF00><size=26>已养数量</size></color>  {1}", m_room.GetMaxPigNum (), m_room.m_lstPig.Count);
            // The first room (index 0) never shows the tax panel; txtTime is cleared here and
            // filled by Update.
            if (index > 0) {
                gbTax.SetActive (true);
                txtTaxMoney.text = m_room.Attr.taxMoney.ToString ();
                txtTime.text = "";
            }
        }
        List<UIItemData> dataProvider = new List<UIItemData> ();

        // Pig templates are looked up with the room id plus one, so room id 0 lists the pigs of
        // group 1.
        foreach (var p in PigAttribute.GetPigsByRoom (m_room.m_id + 1)) {
            dataProvider.Add (new SIcon (p.id, 0));
        }
        gridCanBuyPigIcon.DataProvider = dataProvider;
        gridNowPigIcon.DataProvider = m_room.GetNowPig ();
        iconbb.sprite = ResourceManager.Instance.GetIcon (m_room.m_bbMachine.m_attri.model);
        iconHuafei.sprite = ResourceManager.Instance.GetIcon (m_room.m_chemicalMachine.m_attri.model);
        // A machine's level is shown from its id, and an unowned machine shows a locked label
        // instead.
        txtbb.text = m_room.m_bbMachine.BHave () ? string.Format ("{0}级", m_room.m_bbMachine.id) : "未解锁";
        txtHuafei.text = m_room.m_chemicalMachine.BHave () ? string.Format ("{0}级", m_room.m_chemicalMachine.id) : "未解锁";
        txttax.text = string.Format ("共纳税：{0}", m_room.m_allTax);
    }




    protected override void Update ()
    {
        base.Update ();
        if (m_room != null && m_room.m_id > 0) {
            // The tax period is one hour plus taxTimeDiff seconds; with taxTimeDiff 1800 the
            // period is 1.5 hours, counted down from m_lastTaxTime.
            float hourDiff = 1f + m_room.Attr.taxTimeDiff / 3600f;

            // Once the period has passed, the countdown is replaced by a fixed stopped label.
            if ((AppGame.Instance.GetCurrentTime () - m_room.m_lastTaxTime).TotalHours < hourDiff) {
                System.DateTime nextTime = m_room.m_lastTaxTime.AddHours (hourDiff);
                txtTime.text = "纳税周期:" + (nextTime - AppGame.Instance.GetCurrentTime ()).ToString (@"dd\.hh\:mm\:ss");
            } else {
                txtTime.text = "猪舍已停止工作";
            }
        }
    }

    public void OnClickLook ()
    {
        RoomManager.Instance.ShowRoomInfo (m_room.m_id);
        if (m_room.m_roomLv == 0) {
            // Locked rooms also push the unlock form after the room info is shown.
            MainUILayer.Instance.PushForm ("UnlockRoom");
        }

    }

    public void OnClickTax ()
    {
        // A tax click within an hour of the last payment only shows a countdown to the end of
        // that hour.
        if ((AppGame.Instance.GetCurrentTime () - m_room.m_lastTaxTime).TotalHours < 1) {
            float hourDiff = 1f;

            System.DateTime nextTime = m_room.m_lastTaxTime.AddHours (hourDiff);
            string msg = "下次纳税时间:" + (nextTime - AppGame.Instance.GetCurrentTime ()).ToString (@"dd\.hh\:mm\:ss");


            HintUILayer.Instance.PopMsgBox (msg, false, false);
        } else {
            m_room.GiveTax (false);
        }
    }


    /// <summary>
    /// The ad path calls GiveTax with the ad flag set and skips the one-hour check made by
    /// OnClickTax.
    /// </summary>
    public void OnClickTaxByAd ()
    {
        m_room.GiveTax (true);
    }
}
