/*
 * Shows a pig's details: its name, with a quest tag when m_bQuest is set, its sale price ePrice,
 * icon and description. Show must be called with the pig before the buttons are used. The single
 * action button closes the view and hands over to MainView's sell flow.
 */
using UnityEngine;
using UnityEngine.UI;

using ELSANO;

public class ShengZhangView : Form
{
    public static ShengZhangView Instance = null;
    public Text m_name;
    public Image icon;
    public Text m_Money;
    public Text m_des;
    Pig pig;
    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_ShengZhangView;
    }

    protected override void OnOpen()
    {
        base.OnOpen();

    }

    protected override void OnReset()
    {

    }

    protected override void OnClose()
    {
        base.OnClose();

    }

    public void Show(Pig p)
    {
        pig = p;
        m_name.text = pig.m_attr.name;

        if(pig.m_bQuest)
        {
            m_name.text += "(任务)";
        }

        // The same ePrice that the sell screen multiplies by the pig count.
        m_Money.text = pig.m_attr.ePrice.ToString();
        icon.sprite = ResourceManager.Instance.GetIcon(pig.m_attr.icon);
        string str = string.Format("当前:{0}\n", AccelerateView.strState[pig.m_modelIndex]);

        m_des.text = pig.m_attr.des;
    }

    public void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_ShengZhangView);
    }

    public void OnClickFun1()
    {
        // Closing first lets MainView's sell flow take over.
        OnClickClose();
        MainView.Instance.OnClickSellPig1();
    }
}
