/*
 * A reward-style dialog. Show fills a money amount, a love count, two icons resolved through
 * ResourceManager, a description and one button label, and stores one callback. The first button
 * closes the dialog and then runs that callback.
 */
using UnityEngine;
using ELSANO;
using UnityEngine.UI;

public class MessageBox3 : Form
{
    public static MessageBox3 Instance;
    public Image image1;
    public Image image2;
    public Text m_des;
    public Text m_money;
    public Text m_aixing;

    public Text txtbtn1;
    public delegate void ExeFun();

    ExeFun m_f1;
    ExeFun m_f2;
 
    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_MessageBox3;
    }


    protected override void OnOpen()
    {
        base.OnOpen();
    }

    protected override void OnReset()
    {

    }

    /// <summary>
    /// Numbers are shown with plain ToString; for example, 1500 displays as "1500" with no digit
    /// grouping.
    /// </summary>
    public void Show(int money, int lovenum, string icon1, string icon2, string des, string sbtn1, ExeFun f1)
    {
        m_money.text = money.ToString();
        m_aixing.text = lovenum.ToString();
        m_f1 = f1;
        image1.sprite = ResourceManager.Instance.GetIcon(icon1);
        image2.sprite = ResourceManager.Instance.GetIcon(icon2);

        txtbtn1.text = sbtn1;

        m_des.text = des;
    }

    protected override void OnClose()
    {
        base.OnClose();

    }

    public void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_MessageBox3);
    }

    public void OnClickFun1()
    {
        AudioManager.Instance.PlaySound("button");
        // Closing comes before the callback, and a null callback just closes the dialog.
        OnClickClose();
        if (m_f1 != null)
            m_f1();
    }

    public void OnClickFun2()
    {
        AudioManager.Instance.PlaySound("button");
        if (m_f2 != null)
            m_f2();
        OnClickClose();
    }
}
