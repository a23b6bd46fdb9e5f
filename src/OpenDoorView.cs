/*
 * Fills the door panel for an arriving visiting group. It shows the ticket line, income and head
 * count from m_visitingGroup, and a grid of pig types unlocked at the player's current title.
 * Opening the door starts the group's wait, after which Update hides the wait button and shows a
 * countdown. The ad button instead calls ShowTimeLine(true), adds quest progress and saves.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ELSANO;

public class OpenDoorView : MonoBehaviour
{
    public Text[] m_txt;
    public Text m_showTime;
    public UIItemGrid m_grid;
    public Button btnWait;
    public void show()
    {
        // The ticket price 20 is written into the text here and must match
        // VisitingGroup.TicketPrice, the multiplier in the income line.
        m_txt[0].text = string.Format("<color=#FFFFFF><size=28>门票 </size></color>20 <color=#FFFFFF><size=28>参观团</size></color> {0}人",
            RoomManager.Instance.m_visitingGroup.GetVisitNum());
        // Income equals visitors times TicketPrice (20); for 12 visitors this shows 240.
        m_txt[1].text = string.Format("<color=#FFFFFF><size=28>总收入：</size></color>      {0}           {1}",
            RoomManager.Instance.m_visitingGroup.GetVisitNum() * VisitingGroup.TicketPrice, RoomManager.Instance.m_visitingGroup.GetVisitNum());
        m_txt[2].text = string.Format("", RoomManager.Instance.m_visitingGroup.GetVisitNum());


        //grid showSmallIcon 
        List<int> lstShowPig = new List<int>();

        // Collects pig types from every VisitorPic template whose condition the current title id
        // meets. For example, title 3 includes templates with conditions 0 to 3. Duplicates are
        // dropped and first-seen order is kept.
        var title = TitleAttri.GetTitle();
        foreach (var info in VisitorPic.mTemplateList)
        {
            if (title.id >= info.Value.condition)
            {
                for (int i = 0; i < info.Value.m_pigtype.Count; ++i)
                {
                    if (!lstShowPig.Contains(info.Value.m_pigtype[i]))
                    {
                        lstShowPig.Add(info.Value.m_pigtype[i]);
                    }
                }
            }
        }
        List<UIItemData> pigIcons = new List<UIItemData>();
        foreach (var pig in lstShowPig)
        {
            pigIcons.Add(new SIcon(pig, 0));
        }
        m_grid.DataProvider = pigIcons;
        // The grid's parent panel is hidden when no template qualifies.
        if (pigIcons.Count > 0)
        {
            m_grid.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            m_grid.transform.parent.gameObject.SetActive(false);
        }
    }
    
    public void OnClickOpenDoor()
    {
        // Only sets the wait state. Update reads m_bsetWait every frame to swap the button for the
        // countdown.
        RoomManager.Instance.m_visitingGroup.SetVgWait();
    }

    public void OnClickOpenDoorByAd()
    {
        AudioManager.Instance.PlaySound("button");
        AppGame.Instance.SeeAdd(delegate
        {
            RoomManager.Instance.m_visitingGroup.ShowTimeLine(true);
            QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.VisitingGroup, 61, 1);
            MPEventManager.Instance.AddNewEvent(MPETypes.Save);
        },15);
    }
    private void Update()
    {
        // While the wait lasts the button stays hidden; otherwise the countdown text is cleared.
        if (RoomManager.Instance.m_visitingGroup.m_bsetWait)
        {
            btnWait.gameObject.SetActive(false);
            // The group leaves 15 seconds after the wait began, the limit VisitingGroup checks.
            // (The 15 passed to the ad call above is an ad id, not this count.)
            m_showTime.text = "参观团即将离开:" + (RoomManager.Instance.m_visitingGroup.m_waitBeginTime.AddSeconds(15) - AppGame.Instance.GetCurrentTime()).ToString(@"hh\:mm\:ss");
        }
        else
        {
            btnWait.gameObject.SetActive(true);
            m_showTime.text = "";
        }
    }
}
