/*
 * Fills one visitor entry with its icon, its description and an achievement-level lock note.
 * Pressing the icon opens VisitorSellPigView for that visitor. When the entry has a timer text, it
 * counts down five minutes from the visiting group's last visit.
 */
using UnityEngine;
using ELSANO;
using System.Collections.Generic;

public class VisitorPicItemSlot : UIItemSlot
{
    private VisitorPic visitor;
    protected override void OnReset()
    {
        base.OnReset();
        visitor = GetItemData<VisitorPic>();
        // Slots with no data are hidden instead of drawn.
        if(visitor == null)
        {
            this.gameObject.SetActive(false);
            return;
        }
        icon.sprite = ELSANO.ResourceManager.Instance.GetIcon(visitor.icon);
        if (txtdes != null)
        {
            txtdes.text = visitor.des;
            var title = TitleAttri.GetTitle();
            txtCondition.text = string.Format("需要成就{0}级",visitor.condition);
            // The lock note shows while the player's title id is below the visitor's required
            // condition.
            txtCondition.transform.parent.gameObject.SetActive(title.id < visitor.condition);
        }
    }
    public UnityEngine.UI.Text txtdes;
    public UnityEngine.UI.Image icon;
    public UnityEngine.UI.Text txtCondition;

    public void OnCickIcon()
    {
        List<UIItemData> dataProvider = new List<UIItemData>();
        dataProvider.Add(visitor);
        VisitorSellPigView view = ELSANO.MainUILayer.Instance.PushForm("VisitorSellPigView") as VisitorSellPigView;
        view.ShowInfo(dataProvider);
    }
    public UnityEngine.UI.Text m_txtvgTime;
    public void Update()
    {
        if(m_txtvgTime != null && ELSANO.RoomManager.Instance != null)
        {
            // The countdown runs only while the last visit was under five minutes ago and visitors
            // remain; for example, a visit 2 minutes ago shows 00:03:00.
            if ((AppGame.Instance.GetCurrentTime() - ELSANO.RoomManager.Instance.m_visitingGroup.m_lastVisitTime).TotalMinutes < 5 && ELSANO.RoomManager.Instance.m_visitingGroup.m_lstVisitor.Count > 0)
            {
                m_txtvgTime.gameObject.SetActive(true);
                m_txtvgTime.text = (ELSANO.RoomManager.Instance.m_visitingGroup.m_lastVisitTime.AddMinutes(5) - AppGame.Instance.GetCurrentTime()).ToString(@"hh\:mm\:ss");
            }
            else
            {
                m_txtvgTime.gameObject.SetActive(false);
            }
        }
    }
    
}
