/*
 * An achievement-quest window with two panes. One pane lists quest logs whose prototype type
 * matches the chosen quest type; the other lists every VisitorPic template. OnReset rebuilds both
 * lists along with the title level, the progress bar and the money text. It reruns whenever the
 * view is marked dirty, which happens on a Form_Quest event or when a pane button switches panes.
 */
using System;
using UnityEngine;
using ELSANO;
using UnityEngine.UI;
using System.Collections.Generic;

public class ChengJiuQuestView : Form
{

    public static ChengJiuQuestView Instance;
    public UIItemGrid grid;
    public Text txtChenghao;
    public Text txtlv;
    public Text txtrate;
    public Slider m_slider;
    QuestMgr.QUEST_TYPE m_ChooseType;
    public Text m_money;
    public GameObject gbtuijian;
    public GameObject gbtask;
    public ToggleEx m_toggleTask;
    public UIItemGrid gridTuiJian;
    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_CJQuestView;
    }


    /// <summary>
    /// Each open resets to the achievement type, with the task pane shown and its toggle on.
    /// </summary>
    protected override void OnOpen()
    {
        m_ChooseType = QuestMgr.QUEST_TYPE.ChengJiu;
        m_toggleTask.isOn = true;
        gbtuijian.SetActive(false);
        gbtask.SetActive(true);
        base.OnOpen();
    }

    protected override void OnReset()
    {
        base.OnReset();
        if (m_money != null)
        {
            m_money.text = RoomManager.Instance.m_money.ToString();
        }
        TitleAttri title = TitleAttri.GetTitle();
        this.txtChenghao.text = title.name;
        txtlv.text = "LV" + title.id.ToString();
        // Title id 50 is treated as the top level, so no next template is read and the progress
        // bar is hidden.
        if (title.id == 50)
        {
            m_slider.gameObject.SetActive(false);
        }
        else
        {
            int now = RoomManager.Instance.m_expNum;
            // Progress is current experience over the next level's requirement; for example, 30 of
            // 120 shows "30/120" and sets a slider value of 0.25.
            int need = TitleAttri.mTemplateList[title.id + 1].needJinYanNum;
            txtrate.text = string.Format("{0}/{1}",now,need);
            m_slider.value = (float)now / (float)need;
        }

        List<UIItemData> lst = new List<UIItemData>();

        foreach (QuestLog quest in QuestMgr.Instance.m_lstQuest)
        {
            if (quest.m_pQuestPrototype.type == (int)m_ChooseType)
            {
                lst.Add(quest);
            }
        }
        // Sorted ascending by quest state, so logs in lower states come first.
        lst.Sort(Compare);

        grid.DataProvider = lst;

        List<UIItemData> lstTuijian = new List<UIItemData>();
        foreach (var pair in VisitorPic.mTemplateList)
        {
            lstTuijian.Add(pair.Value);
        }
        gridTuiJian.DataProvider = lstTuijian;
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        if (args.Type == MPETypes.Form_Quest)
        {
            Dirty(true);
        }
    }

    /// <summary>
    /// Casts both items to QuestLog without a null check, so only lists holding QuestLog entries
    /// may be sorted with it; equal states return 0.
    /// </summary>
    private int Compare(UIItemData d1, UIItemData d2)
    {
        QuestLog q1 = d1 as QuestLog, q2 = d2 as QuestLog;
        if (q1.m_questState < q2.m_questState)
        {
            return -1;
        }
        else if (q1.m_questState == q2.m_questState)
        {
            return 0;
        }
        return 1;
    }

    protected override void OnClose()
    {
        base.OnClose();

    }

    public void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_CJQuestView);
    }
    /// <summary>
    /// Does nothing when the pane is already active, so repeated clicks neither refresh the view
    /// nor play the sound.
    /// </summary>
    public void OnClickTuJian()
    {
        if (!gbtuijian.activeInHierarchy)
        {
            gbtuijian.SetActive(true);
            gbtask.SetActive(false);
            Dirty(true);
            AudioManager.Instance.PlaySound("button");
        }
    }
    public void OnClickTask()
    {
        if (!gbtask.activeInHierarchy)
        {
            gbtuijian.SetActive(false);
            gbtask.SetActive(true);
            Dirty(true);
            AudioManager.Instance.PlaySound("button");
        }
    }
}
