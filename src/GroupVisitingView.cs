/*
 * Shows the visiting group's totals from RoomManager's m_visitingGroup and lets the player greet
 * the group or advertise for it. OnReset writes all six text fields once. Update then rewrites
 * only the arrival line each frame: as a countdown before m_nextVisitTime, and as a visiting or
 * arrived message after it. Both buttons refuse while the group is visiting. Greeting also
 * requires the arrival time to have passed, and advertising requires 20 visitors received in
 * total.
 */
using System;
using ELSANO;
using UnityEngine;
using UnityEngine.UI;
using static ELSANO.VisitingGroup;

public class GroupVisitingView : Form
{
    public Text[] m_txt;
    protected override void Awake()
    {
        base.Awake();
    }
    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_GroupVisitingView;
    }

    protected override void OnOpen()
    {
        base.OnOpen();
    }
    protected override void OnReset()
    {
        base.OnReset();
        m_txt[0].text = string.Format("<color=#FFFFFF><size=28>累计接待人数：</size></color>{0}<color=#FFFFFF><size=28>人</size></color>",
            RoomManager.Instance.m_visitingGroup.m_allVisitingNum);
        m_txt[1].text = string.Format("<color=#FFFFFF><size=28>单次接待最多：</size></color>{0}<color=#FFFFFF><size=28>人</size></color>",
            RoomManager.Instance.m_visitingGroup.m_maxNumOnce);
        m_txt[2].text= string.Format("<color=#FFFFFF><size=28>累计参观收入：</size></color>{0}",
                                     RoomManager.Instance.m_visitingGroup.m_allIncoming);
        // Before arrival this shows the remaining time as hh:mm:ss. Once that time has passed,
        // OnReset shows the arrived message even during a visit, and Update corrects it on the
        // next frame.
        if (RoomManager.Instance.m_visitingGroup.m_nextVisitTime < AppGame.Instance.GetCurrentTime())
        {
            m_txt[3].text = "参观团已到达，快去迎接吧！";
        }
        else
        {
            TimeSpan untilArrival = RoomManager.Instance.m_visitingGroup.m_nextVisitTime - AppGame.Instance.GetCurrentTime();
            m_txt[3].text = string.Format("<color=#FFFFFF><size=28>距离下次参观团抵达：</size></color>{0}", 
             untilArrival.ToString(@"hh\:mm\:ss"));
        }
      
        m_txt[4].text = string.Format("<color=#FFFFFF><size=28>累计宣传效果：</size></color>{0}<color=#FFFFFF><size=28>人次</size></color>", 
            RoomManager.Instance.m_visitingGroup.m_allNumByAd);
        m_txt[5].text = string.Format("<color=#FFFFFF><size=28>宣传次数：</size></color>{0}", RoomManager.Instance.m_visitingGroup.XuanChuanNum);
    }
    protected override void Update()
    {
        // Unlike OnReset, this branch tells a group that is visiting apart from one that has only
        // arrived.
        if (RoomManager.Instance.m_visitingGroup.m_nextVisitTime < AppGame.Instance.GetCurrentTime())
        {
            if (RoomManager.Instance.m_visitingGroup.m_groupState == GroupState.Visiting)
            {
                m_txt[3].text = "参观团正在参观！";
            }
            else
            {
                m_txt[3].text = "参观团已到达，快去迎接吧！";
            }
           
        }
        else
        {
            // The countdown here carries no colour or size markup, unlike the one written in
            // OnReset.
            TimeSpan untilArrival = RoomManager.Instance.m_visitingGroup.m_nextVisitTime - AppGame.Instance.GetCurrentTime();
            m_txt[3].text = string.Format(
             "距离下次参观团抵达：{0}",
             untilArrival.ToString(@"hh\:mm\:ss"));
        }
    }
    protected override void OnClose()
    {
        base.OnClose();

    }
    public void OnClickClose()
    {
        SafeClose(FormType.FORM_TYPE_GroupVisitingView);
    }

    /// <summary>
    /// 点击宣传
    /// </summary>
    public void OnClickXuanChuan()
    {
        AudioManager.Instance.PlaySound("button");

        // Advertising stays locked until 20 visitors in total have been received.
        if (RoomManager.Instance.m_visitingGroup.m_allVisitingNum < 20)
        {
            HintUILayer.Instance.PopMsgBox("迎接参观团2次后开放！");
            return;
        }
        if (RoomManager.Instance.m_visitingGroup.m_groupState == GroupState.Visiting)
        {
            HintUILayer.Instance.PopMsgBox("参观团正在参观！不用着急宣传更多的游客");
            return;
        }
        MainCameraController.Instance.SetCameraOnXuanchuan();
        // Each advertisement takes one from XuanChuanNum. Dirty() lets the new count reach
        // m_txt[5] on the next reset.
        RoomManager.Instance.m_visitingGroup.XuanChuanNum -= 1;
        Dirty();

        MPEventManager.Instance.AddNewEvent(MPETypes.Form_Main);
    }

    public void OnClickGo()
    {
        AudioManager.Instance.PlaySound("button");

        // Greeting is allowed only once the arrival time has passed and no visit is under way. It
        // then shows MainView's door panel and closes this form.
        if (RoomManager.Instance.m_visitingGroup.m_nextVisitTime > AppGame.Instance.GetCurrentTime())
        {
            HintUILayer.Instance.PopMsgBox("参观团未到达！");
            return;
        }
        if (RoomManager.Instance.m_visitingGroup.m_groupState == GroupState.Visiting)
        {
            HintUILayer.Instance.PopMsgBox("参观团正在参观！不用着急宣传更多的游客");
            return;
        }
        MainView.Instance.m_openDoor.gameObject.SetActive(true);
        OnClickClose();
    }
}
