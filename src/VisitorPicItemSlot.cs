using UnityEngine;
using ELSANO;
using System.Collections.Generic;

public class VisitorPicItemSlot : UIItemSlot
{
    private VisitorPic go;
    protected override void OnReset()
    {
        base.OnReset();
        go = GetItemData<VisitorPic>();
        if(go == null)
        {
            this.gameObject.SetActive(false);
            return;
        }
        icon.sprite = ELSANO.ResourceManager.Instance.GetIcon(go.icon);
        if (txtdes != null)
        {
            txtdes.text = go.des;
            var nowt = TitleAttri.GetTitle();
            txtCondition.text = string.Format("需要成就{0}级",go.condition);
            // The locked label shows while the player's title id is below the visitor's required
            // level.
            txtCondition.transform.parent.gameObject.SetActive(nowt.id < go.condition);
        }
    }
    public UnityEngine.UI.Text txtdes;
    public UnityEngine.UI.Image icon;
    public UnityEngine.UI.Text txtCondition;

    public void OnCickIcon()
    {
        List<UIItemData> dataProvider = new List<UIItemData>();
        dataProvider.Add(go);
        VisitorSellPigView cb = ELSANO.MainUILayer.Instance.PushForm("VisitorSellPigView") as VisitorSellPigView;
        cb.ShowInfo(dataProvider);
    }
    public UnityEngine.UI.Text m_txtvgTime;
    public void Update()
    {
        if(m_txtvgTime != null && ELSANO.RoomManager.Instance != null)
        {
            // Shows the time left in the 5 minute window after the last visit, and only while
            // visitors are waiting.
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
