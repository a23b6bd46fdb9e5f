using ELSANO;
using UnityEngine.UI;

/// <summary>
/// Unlock, upgrade, repair and sell dialog (prefabs UnLockView, UnLockView1, UnLockView2): a
/// title, an icon, an amount of coins with its label, a description and two buttons. The first
/// button is the coin path, the second the ad path; each closes the form and then runs its
/// callback with the room given to Show.
/// </summary>
public class UnLockView : Form
{
    public Text m_name;
    public Image icon;
    public Text m_money;
    public Text m_costLabel;
    public Text m_des;
    public Text txtbtn1;
    public Text txtbtn2;

    ExeFun m_f1;
    ExeFun m_f2;
    Room m_room;

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_UnLock;
    }

    protected override void OnReset()
    {

    }

    /// <summary>
    /// room may be null (the employee home and the lounge have none); it is only handed back to
    /// f1 and f2. costLabel is "消耗" for a price and "获得" for a sale.
    /// </summary>
    public void Show(string title, string sIcon, string sbtn1, string sbtn2, int money, ExeFun f1, ExeFun f2, Room room, string des, string costLabel)
    {
        m_name.text = title;
        icon.sprite = ResourceManager.Instance.GetIcon(sIcon);
        txtbtn1.text = sbtn1;
        txtbtn2.text = sbtn2;
        m_money.text = money.ToString();
        m_costLabel.text = costLabel;
        m_des.text = des;
        m_f1 = f1;
        m_f2 = f2;
        m_room = room;
    }

    public void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_UnLock);
    }

    public void OnClickFun1()
    {
        AudioManager.Instance.PlaySound("button");
        // Closed first, as MessageBox does, so a callback that opens another form (a coin
        // shortfall box, the upgrade countdown) is not closed by SafeClose in its place.
        OnClickClose();
        if (m_f1 != null)
            m_f1(m_room);
    }

    public void OnClickFun2()
    {
        AudioManager.Instance.PlaySound("button");
        OnClickClose();
        if (m_f2 != null)
            m_f2(m_room);
    }
}
