/*
 * A two-button confirm dialog. Show sets the title, the content line (written into the money text)
 * and both button labels, and stores one callback per button. Either button plays the click sound,
 * runs its callback if one was given, then closes the dialog.
 */
using UnityEngine;
using ELSANO;
using UnityEngine.UI;

public class MessageBox1 : Form
{
    public static MessageBox1 Instance;
    public Text m_name;
    public Text m_des;
    public Text m_money;
    public Text txtbtn1;
    public Text txtbtn2;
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
        return FormType.FORM_TYPE_MessageBox1;
    }


    protected override void OnOpen()
    {
        base.OnOpen();
    }

    protected override void OnReset()
    {

    }

    public void Show(string name, string content, string sbtn1, ExeFun f1, string sbtn2, ExeFun f2)
    {
        m_name.text = name;
        m_money.text = content;
        m_f1 = f1;
        m_f2 = f2;
        txtbtn1.text = sbtn1;
        txtbtn2.text = sbtn2;
    }

    protected override void OnClose()
    {
        base.OnClose();

    }

    public void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_MessageBox1);
    }

    /// <summary>
    /// The callback runs before the close here, unlike in MessageBox, so it still sees this dialog
    /// open.
    /// </summary>
    public void OnClickFun1()
    {
        AudioManager.Instance.PlaySound("button");
        if (m_f1 != null)
            m_f1();
        OnClickClose();
    }

    public void OnClickFun2()
    {
        AudioManager.Instance.PlaySound("button");
        if (m_f2 != null)
            m_f2();
        OnClickClose();
    }
}
