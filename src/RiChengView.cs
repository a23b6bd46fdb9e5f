/*
 * Shows a single quest log handed in through ShowInfo, with its name, reward, progress and a
 * state-dependent button. OnReset is empty, so the view changes only when ShowInfo is called.
 * Claiming a finished quest grants the reward. QuestMgr is then advanced until it yields a current
 * log, which is displayed in place, and a Form_Main event is posted.
 */
using UnityEngine;
using UnityEngine.UI;
using ELSANO;
using DG.Tweening;

public class RiChengView : Form
{
    public static RiChengView Instance;
    public Text txtdes;
    public Text txtMoney;
    public Button btn;
    public Text txtRate;
    public Slider m_slider;


    QuestLog m_ql;

    protected override void Awake ()
    {
        base.Awake ();
        Instance = this;
    }

    public override FormType GetFormType ()
    {
        return FormType.FORM_TYPE_RichengView;
    }

    protected override void OnOpen ()
    {
        base.OnOpen ();
    }

    protected override void OnReset ()
    {
    }

    /// <summary>
    /// The button shows a claim label for Finish and a claimed label for GetReward; every other
    /// state gets an acknowledge label, whose click closes the view.
    /// </summary>
    public void ShowInfo (QuestLog log)
    {
        m_ql = log;
        txtdes.text = log.m_pQuestPrototype.name;
        txtMoney.text = log.CanGetMoney ().ToString ();
        if (log.m_questState == QuestLog.QuestState.Finish) {
            btn.GetComponentInChildren<Text> ().text = "领取";
        } else if (log.m_questState == QuestLog.QuestState.GetReward) {
            btn.GetComponentInChildren<Text> ().text = "已领取";
        } else {
            btn.GetComponentInChildren<Text> ().text = "知道了";
        }

        int nnowNum = log.GetNum ();
        int nneedNum = log.m_pQuestPrototype.needNum [0];

        if (nnowNum > nneedNum) {
            nnowNum = nneedNum;
        }
        if (log.m_pQuestPrototype.subType == (int)QuestMgr.QUEST_SUB_TYPE.PigUnlock) {
            nnowNum = RoomManager.Instance.GetAllCanBuyPigType ().Count;
            nneedNum = PigAttribute.mTemplateList.Count;
        }
        // Room-unlock quests compare room 0's level to needNum[0] + 1, so a target of 3 with the
        // room at level 2 reads 2/4 and 0.5.
        if (log.m_pQuestPrototype.subType == (int)QuestMgr.QUEST_SUB_TYPE.UnlockRoom) {
            nnowNum = RoomManager.Instance.GetRoom (0).m_roomLv;
            nneedNum = log.m_pQuestPrototype.needNum [0] + 1;
        }
        txtRate.text = string.Format ("{0}/{1}", nnowNum, nneedNum);
        m_slider.value = (float)nnowNum / (float)nneedNum;


    }

    protected override void OnClose ()
    {
        base.OnClose ();
    }

    public void OnClickClose ()
    {
        Form.SafeClose (FormType.FORM_TYPE_RichengView);
    }

    public void OnClickGet ()
    {
        if (m_ql.m_questState == QuestLog.QuestState.Finish) {
            m_ql.GetReward (false, true);
            QuestLog log = null;
            // Advances at most ten times until GetCurrentRicheng returns a log. If none is found,
            // nothing is redrawn and no event is sent.
            for (int i = 0; i < 10; ++i) {
                QuestMgr.Instance.NextRicheng ();
                log = QuestMgr.Instance.GetCurrentRicheng ();
                if (log != null) {
                    break;
                }
            }
            if (log != null) {
                ShowInfo (log);
                MPEventManager.Instance.AddNewEvent (MPETypes.Form_Main);
            }

        } else {
            OnClickClose ();
        }
    }
}
