/*
 * Lists quests in three tabs (daily, achievement and booking quests) and lets the player accept
 * quests and claim their rewards. Questview gathers the quests of the chosen type from QuestMgr,
 * skips those flagged m_isRiCheng, sorts them and hands them to the grid. Each QuestItemslot then
 * draws one QuestLog: a progress bar, a state label and a button. It also caches the quest state,
 * which later decides what a click does. A booking quest uses the state computed by GetQuestState
 * rather than the stored one. Claiming such a quest first sells the pigs it asks for. Tab badges
 * are recomputed every frame, and a Form_Quest event marks the list dirty for a rebuild.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using ELSANO;
using DG.Tweening;

public class QuestItemslot : UIItemSlot
{
    public Text txtname;
    public Text des;
    public Text price;
    public Image btnIcon;
    public Image btnIconGrey;
    public Image iconGetReward;
    public Text btnText;
    public Text txtRate;
    public Slider m_slider;

    public Color colr;
    public Text txtTime;
    public QuestLog log;

    /// <summary>
    /// Cached by OnReset and read by OnClickGet and Update, so a click acts on the state shown at
    /// the last reset.
    /// </summary>
    QuestLog.QuestState questState;

    protected override void OnReset ()
    {
        base.OnReset ();

        log = GetItemData<QuestLog> ();
        if (txtTime != null) {
            txtTime.text = "";
        }
        txtname.text = log.m_pQuestPrototype.name;
        des.text = log.m_pQuestPrototype.des;
        price.text = log.CanGetMoney ().ToString ();
        iconGetReward.gameObject.SetActive (false);
        btnIcon.gameObject.SetActive (false);

        // Progress is capped at the target, so a count of 12 against a target of 10 reads 10/10
        // and the slider stays at 1.
        int nnowNum = log.GetNum ();
        int nneedNum = log.m_pQuestPrototype.needNum [0];

        if (nnowNum > nneedNum) {
            nnowNum = nneedNum;
        }
        // Unlock quests measure progress as buyable pig types over all pig templates, for example
        // 7 of 10 types gives 7/10 and 0.7.
        if (log.m_pQuestPrototype.subType == (int)QuestMgr.QUEST_SUB_TYPE.PigUnlock) {
            nnowNum = RoomManager.Instance.GetAllCanBuyPigType ().Count;
            nneedNum = PigAttribute.mTemplateList.Count;
        }
        txtRate.text = string.Format ("{0}/{1}", nnowNum, nneedNum);
        m_slider.value = (float)nnowNum / (float)nneedNum;
        btnIcon.gameObject.SetActive (false);
        btnIconGrey.gameObject.SetActive (false);

        questState = log.m_questState;

        // A claimed booking quest hides its slot entirely. Other booking quests have their state
        // recomputed, so the button follows the live condition rather than the stored one.
        if (log.m_pQuestPrototype.type == (int)QuestMgr.QUEST_TYPE.YuYue) {
            if (questState == QuestLog.QuestState.GetReward) {
                this.gameObject.SetActive (false);
                return;
            }
            questState = log.GetQuestState ();
        }


        if (questState == QuestLog.QuestState.Finish) {

            btnText.text = "领 取";
            btnIcon.gameObject.SetActive (true);
        } else if (questState == QuestLog.QuestState.GetReward) {
            btnIconGrey.gameObject.SetActive (true);
            btnIconGrey.GetComponentInChildren<Text> ().text = "已领取";
        } else if (questState == QuestLog.QuestState.UnAccept) {
            btnText.text = "接取";
            btnIcon.gameObject.SetActive (true);
        } else if (questState == QuestLog.QuestState.UnFinish) {
            btnIconGrey.gameObject.SetActive (true);
            btnIconGrey.GetComponentInChildren<Text> ().text = "未完成";
        } else if (questState == QuestLog.QuestState.Accept) {
            btnIconGrey.gameObject.SetActive (true);
            btnIconGrey.GetComponentInChildren<Text> ().text = "进行中";
        }
    }


    public void OnClickGet ()
    {
        if (log != null) {

            if (questState == QuestLog.QuestState.Finish) {

                bool bTwo = false;
                // n runs from 0 to 99, so the chance of a double-reward offer is 60% when the
                // reward is 1000 or more, 26% from 700 to 999, and 9% below that.
                int n = Random.Range (0, 100);
                if (log.m_pQuestPrototype.rewardNum >= 1000) {
                    if (n >= 40) {
                        bTwo = true;
                    }
                } else if (log.m_pQuestPrototype.rewardNum >= 700) {
                    if (n <= 25) {
                        bTwo = true;
                    }
                } else {
                    if (n <= 8) {
                        bTwo = true;
                    }
                }


                // Booking quests sell their required pigs (count needNum[0] of type
                // needNumType[0]) before the reward is granted, on every claim path.
                if (!bTwo) {
                    
                    if (log.m_pQuestPrototype.type == (int)QuestMgr.QUEST_TYPE.YuYue) {
                        RoomManager.Instance.Sell (log.m_pQuestPrototype.needNum [0], log.m_pQuestPrototype.needNumType [0], true, true, false);
                    }
                    log.GetReward (false, true);
                    Dirty ();
                } else {
                    // The offer dialog has two buttons. The double button watches an ad and only
                    // claims in its callback, with the double flag set; the other button claims
                    // normally.
                    var dlg = MainUILayer.Instance.PushForm ("MessageBox1") as MessageBox1;
                    dlg.Show ("达成奖励", price.text+ "", "双倍领取", () => {
                        AppGame.Instance.SeeAdd (() => {
                            if (log.m_pQuestPrototype.type == (int)QuestMgr.QUEST_TYPE.YuYue) {
                                RoomManager.Instance.Sell (log.m_pQuestPrototype.needNum [0], log.m_pQuestPrototype.needNumType [0], true, true, false);
                            }
                            log.GetReward (true, true);
                            Dirty ();
                        }, AD_TYPE.TASK, log.m_pQuestPrototype.name);
                    }, " 领 取", () => {
                        if (log.m_pQuestPrototype.type == (int)QuestMgr.QUEST_TYPE.YuYue) {
                            RoomManager.Instance.Sell (log.m_pQuestPrototype.needNum [0], log.m_pQuestPrototype.needNumType [0], true, true, false);
                        }
                        log.GetReward (false, true);
                        Dirty ();
                    });
                }
            } else if (questState == QuestLog.QuestState.GetReward) {

            } else if (questState == QuestLog.QuestState.UnAccept) {
                // Accepting a quest also gives its sendNum pigs of sendType, all placed in the
                // room that currently holds the fewest pigs.
                log.m_questState = QuestLog.QuestState.Accept;

                if (log.m_pQuestPrototype.sendNum > 0) {
                    Room target = RoomManager.Instance.GetMinPigCountRoom ();
                    for (int i = 0; i < log.m_pQuestPrototype.sendNum; i++) {
                        target.CreatePig (log.m_pQuestPrototype.sendType, true);
                    }
                }


                Dirty ();
            } else {
                HintUILayer.Instance.PopMsgBox ("加油，奖励一定是你的！", false, false);
            }
        }
    }

    public void Update ()
    {
        if (txtTime != null) {
            if (log != null) {
                if (log.m_pQuestPrototype.type == (int)QuestMgr.QUEST_TYPE.YuYue) {
                    if (questState == QuestLog.QuestState.Accept) {
                        if (log.BValid ()) {
                            // The deadline is the accept time plus limitTime seconds, and the
                            // label counts down to it while BValid holds.
                            System.DateTime nextTime = log.m_acceptTime.AddSeconds (log.m_pQuestPrototype.limitTime);
                            txtTime.text = (nextTime - AppGame.Instance.GetCurrentTime ()).ToString (@"hh\:mm\:ss");
                        } else {
                            txtTime.text = "";
                        }
                    } else {
                        txtTime.text = "";
                    }
                }
            }
        }
    }
}

public class Questview : Form
{
    public static Questview Instance;
    public UIItemGrid grid;
    public Text txtname;
    public ToggleEx m_btnFirst;

    QuestMgr.QUEST_TYPE m_ChooseType;
    public GameObject[] m_redPoint;

    public Text m_money;

    protected override void Awake ()
    {
        base.Awake ();
        Instance = this;
    }

    public override FormType GetFormType ()
    {
        return FormType.FORM_TYPE_QuestView;
    }

    protected override void OnOpen ()
    {
        m_btnFirst.isOn = true;
        OnClickMeiRiTask ();
        base.OnOpen ();
    }


    /// <summary>
    /// Badges are cleared and rebuilt each frame. Index 2 marks a booking quest whose computed
    /// state is Finish, and index 1 marks an unclaimed finished daily quest.
    /// </summary>
    protected override void Update ()
    {
        base.Update ();
        m_redPoint [1].SetActive (false);
        m_redPoint [2].SetActive (false);


        foreach (QuestLog log in QuestMgr.Instance.m_lstQuest) {
            if (log.m_pQuestPrototype.type == (int)QuestMgr.QUEST_TYPE.YuYue && log.GetQuestState () == QuestLog.QuestState.Finish) {
                m_redPoint [2].SetActive (true);
            } else if (log.m_pQuestPrototype.type == (int)QuestMgr.QUEST_TYPE.RiChang && log.m_questState == QuestLog.QuestState.Finish && !log.m_isRiCheng) {
                m_redPoint [1].SetActive (true);

            }
        }

    }

    protected override void OnReset ()
    {
        base.OnReset ();
        if (m_money != null) {
            m_money.text = RoomManager.Instance.m_money.ToString ();
        }
        List<UIItemData> dataProvider = new List<UIItemData> ();
        foreach (QuestLog log in QuestMgr.Instance.m_lstQuest) {
            // Only quests of the selected tab's type are listed, and quests flagged m_isRiCheng
            // are always left out.
            if (log.m_pQuestPrototype.type == (int)m_ChooseType && !log.m_isRiCheng) {
                dataProvider.Add (log);
            }
        }

        dataProvider.Sort (Compare);

        grid.DataProvider = dataProvider;
    }

    protected override void OnMPEventHandler (MPEventArgs args)
    {
        var type = args.Type;
        switch (type) {

        case MPETypes.Form_Quest:
            Dirty ();
            break;
        }
    }

    /// <summary>
    /// Orders quests by their state's enum value in ascending order. Money quests get 100 added, so
    /// they sort after every other quest: a Money quest in state 0 scores 100 and falls behind any
    /// non-Money quest in state 3.
    /// </summary>
    int Compare (UIItemData d1, UIItemData d2)
    {

        QuestLog log1 = d1 as QuestLog;
        QuestLog log2 = d2 as QuestLog;



        int n1 = (int)(log1.m_questState);
        int n2 = (int)(log2.m_questState);
        if (log1.m_pQuestPrototype.subType == (int)QuestMgr.QUEST_SUB_TYPE.Money) {
            n1 += 100;
        }
        if (log2.m_pQuestPrototype.subType == (int)QuestMgr.QUEST_SUB_TYPE.Money) {
            n2 += 100;
        }
        if (n1 < n2)
            return -1;
        else if (n1 > n2)
            return 1;
        return 0;
    }

    protected override void OnClose ()
    {
        base.OnClose ();
    }

    public void OnClickClose ()
    {
        Form.SafeClose (FormType.FORM_TYPE_QuestView);
    }


    /// <summary>
    /// Each tab handler does nothing when its tab is already selected, so clicking the active tab
    /// neither plays a sound nor rebuilds the list.
    /// </summary>
    public void OnClickMeiRiTask ()
    {
        if (m_ChooseType != QuestMgr.QUEST_TYPE.RiChang) {
            AudioManager.Instance.PlaySound ("button");
            txtname.text = "每日任务";
            m_ChooseType = QuestMgr.QUEST_TYPE.RiChang;
            Dirty ();
        }
    }

    public void OnClickChengJiuRiTask ()
    {
        if (m_ChooseType != QuestMgr.QUEST_TYPE.ChengJiu) {
            AudioManager.Instance.PlaySound ("button");
            txtname.text = "成就任务";
            m_ChooseType = QuestMgr.QUEST_TYPE.ChengJiu;
            Dirty ();
        }
    }

    public void OnClickYuYueTask ()
    {
        if (m_ChooseType != QuestMgr.QUEST_TYPE.YuYue) {
            AudioManager.Instance.PlaySound ("button");
            txtname.text = "预约任务";
            m_ChooseType = QuestMgr.QUEST_TYPE.YuYue;
            Dirty ();
        }
    }

}
