/*
 * A quest-accept dialog. ShowQuest looks up a quest prototype by id and fills the name,
 * description and reward texts, keeping the prototype and pop count for later. The accept button
 * hands both to QuestMgr, so ShowQuest must run before OnClickAccept.
 */
using UnityEngine;
using ELSANO;
using UnityEngine.UI;

public class AcceptQuestView : Form
{
    public static AcceptQuestView Instance;
    public Text txtname;
    public Text txtMoney;
    public Text des1;
    QuestPrototype m_quest;
    int m_popcount;


    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_AcceptQuestView;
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

    public void ShowQuest(int id,int popCount)
    {
        // Looks up the id directly in the template list with no existence check.
        m_quest = QuestPrototype.mTemplateList[id];
        m_popcount = popCount;
        des1.text = m_quest.des;
        txtname.text = m_quest.name;
        txtMoney.text = m_quest.rewardNum.ToString();
    }

    public void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_AcceptQuestView);
    }

    public void OnClickAccept()
    {
        AudioManager.Instance.PlaySound("button");
        // Accepts with the count given to ShowQuest, then closes the dialog before showing the
        // success hint.
        QuestMgr.Instance.AcceptQuest(m_quest, m_popcount, QuestLog.QuestState.Accept);
        Form.SafeClose(FormType.FORM_TYPE_AcceptQuestView);
        HintUILayer.Instance.PopMsgBox("接取任务成功",false,false);
    }
}
