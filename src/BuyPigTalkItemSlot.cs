/*
 * Fills one row of a visitor's pig-buying conversation, taking all its data from the
 * VisitorBuyPigView singleton by the slot's own index: the visitor and pig icons, the head count,
 * the money offered in that round, and the dialogue lines for both sides.
 */
using UnityEngine.UI;
using UnityEngine;
using ELSANO;

public class BuyPigTalkItemSlot : UIItemSlot
{
    public Image iconvisitor;
    public Image iconPig;
    public Text m_txtMoney;
    public Text m_txtnum;
    public Text m_txtTalkMy;
    public Text m_txtVi;
    protected override void OnReset()
    {
        iconvisitor.sprite = ResourceManager.Instance.GetIcon(VisitorBuyPigView.Instance.m_VisitorPic.icon);
        iconPig.sprite = ResourceManager.Instance.GetIcon(VisitorBuyPigView.Instance.m_pig.icon);

        m_txtnum.text = string.Format("领养<color=#FFD500><size=40>{0}</size></color>头", VisitorBuyPigView.Instance.m_num);
        m_txtMoney.text = VisitorBuyPigView.Instance.m_lstmoney[nIndex].ToString();
        m_txtTalkMy.text = "";

        // Row 0 shows only the player's opening line. Each later row n pairs the player's line n
        // with the visitor's line n-1, so row 2 shows m_talkContentVi[1]. The count checks leave a
        // line unset when a list is shorter.
        if (nIndex == 0)
        {
            if(VisitorBuyPigView.Instance.m_talkContentMy.Count > 0)
            {
                m_txtTalkMy.text = VisitorBuyPigView.Instance.m_talkContentMy[nIndex];
            }
        }
        else
        {
            if (VisitorBuyPigView.Instance.m_talkContentMy.Count > nIndex)
            {
                m_txtTalkMy.text = VisitorBuyPigView.Instance.m_talkContentMy[nIndex];
            }
            if (VisitorBuyPigView.Instance.m_talkContentVi.Count > (nIndex - 1))
            {
                m_txtVi.text = VisitorBuyPigView.Instance.m_talkContentVi[nIndex - 1];
            }
        }
    }
    /// <summary>
    /// Any icon click opens the same detail view, whichever row it is on.
    /// </summary>
    public void OnCickIcon()
    {
        VisitorBuyPigView.Instance.OnClickShowDetail();
    }
}
