/*
 * Drives the main-screen HUD. Awake hides most widgets, and OnReset refreshes labels, lock icons,
 * the title badge, the experience bar and the quest marker. The money label shows m_currentMoney:
 * OnReset snaps it to the real balance, and UpdateEx counts it up toward that balance. UpdateEx
 * also times the visitor buy-pig button and alternates a status line between a growth-boost
 * countdown and a tour-reward count. The click handlers check unlock conditions or the mini-game
 * cooldown, pop a message box when a check fails, and otherwise push the matching form.
 */
using System;
using System.Collections.Generic;
using ELSANO;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MainView : Form
{
    public static MainView Instance;
    public Button btncleanBB;
    public Button btnSell;
    public Text lblMoney;
    public Text lblPigCount;
    public Text m_ShowMoneyInfo;
    public Text m_ShowloveNumInfo;

    public TimeShow m_roomUpTime;
    public Button m_btnAddFood;
    public Button m_btnRepairBB;
    public Button m_btnRepairChemical;
    public Button[] m_btnRepairRun;

    public GameObject gbJinBi;
    public GameObject gbAiXin;
    public GameObject gbRoom;
    public Text txtRoomNum;
    public Text txtTitle;
    public Image m_imageNum1, m_imageNum2;
    /// <summary>
    /// Money figure currently on the label; it lags behind RoomManager.Money while UpdateEx counts
    /// it up.
    /// </summary>
    int m_currentMoney;
    public GameObject m_redTask;
    public GameObject gbTiShi;
    public Text txtChuanDanNum;
    public OpenDoorView m_openDoor;
    public Text txtAixinZhi;
    public GameObject m_gbContent;
    public Text m_protext;
    public Slider m_slider;
    public GameObject m_gbTalk;
    public GameObject m_gbFinish;
    public GameObject m_gbNoFinish;
    public GameObject m_gbChengRedPoint;
    public Text m_nextPlayGameTime;
    public ELSANO.UIItemGrid m_gridVisitorIcon;
    public Text m_txtTime;
    public GameObject m_jingbiOldPos;
    public GameObject m_LoveNumOldPos;
    public GameObject m_gbFull;
    public Button m_btnVisitorBuyPig;
    public Image m_imageLockxuanchuan;
    public Image m_imageLockxiaoyouxi;
    public Image m_imageLockrenwu;
    public GameObject m_iconNofood;
    /// <summary>
    /// Call counter for UpdateEx that picks which status text shows; it wraps back to 0 at 199.
    /// </summary>
    int m_infoFrame;

    public string m_vistormodel = "";
    public float m_diffH = 0.63f;
    /// <summary>
    /// Time of the last buy-pig visibility check, compared against 30 seconds in UpdateEx.
    /// </summary>
    DateTime m_lastshowVistorBuyPigBtn;
    /// <summary>
    /// Fractional money not yet moved into m_currentMoney.
    /// </summary>
    float m_addMoney;

    protected override void Awake()
    {
        m_roomUpTime.gameObject.tag = "none";
        m_iconNofood.gameObject.SetActive(false);
        // Stamping the buy-pig timer here means the button can first appear 30 seconds after the
        // view wakes.
        SetHidebuyPigbtn();
        m_ShowMoneyInfo.gameObject.SetActive(false);
        m_ShowloveNumInfo.gameObject.SetActive(false);
        m_txtTime.gameObject.SetActive(false);
        m_gbFull.gameObject.SetActive(false);
        base.Awake();
        Instance = this;

        m_btnRepairBB.gameObject.SetActive(false);
        m_btnRepairChemical.gameObject.SetActive(false);

        gbRoom.SetActive(false);
        btncleanBB.gameObject.SetActive(false);
        for (int i = 0; i < m_btnRepairRun.Length; i++)
        {
            m_btnRepairRun[i].gameObject.SetActive(false);
        }

        gbJinBi.SetActive(false);

        m_btnAddFood.gameObject.SetActive(false);

        m_roomUpTime.gameObject.SetActive(false);

        gbRoom.SetActive(false);
        m_openDoor.gameObject.SetActive(false);
    }



    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_MAINVIEW;
    }
    protected override void OnOpen()
    {
        m_redTask.SetActive(false);
        base.OnOpen();
    }
    protected override void OnReset()
    {
        // Promotion unlocks at 20 total visitors, the task button needs pig type 7 unlocked, and
        // the mini-game needs room 1 built. Each lock icon shows while its condition fails,
        // matching the checks in the click handlers.
        m_imageLockxuanchuan.gameObject.SetActive(!(RoomManager.Instance.m_visitingGroup.m_allVisitingNum >= 20));
        m_imageLockrenwu.gameObject.SetActive(!RoomManager.Instance.m_lstunlockPig.Contains(7));
        Room xiaoyouxi = RoomManager.Instance.GetRoom(1);
        if (xiaoyouxi != null)
        {
            m_imageLockxiaoyouxi.gameObject.SetActive(xiaoyouxi.m_roomLv == 0);
        }

        txtAixinZhi.text = RoomManager.Instance.m_visitingGroup.LoveNum.ToString();

        if (RoomManager.Instance.m_visitingGroup.XuanChuanNum == 0)
        {
            txtChuanDanNum.text = "宣传";
        }
        else
        {
            txtChuanDanNum.text = RoomManager.Instance.m_visitingGroup.XuanChuanNum.ToString();
        }

        // The shown money snaps to the real balance here. UpdateEx only counts up, so a lowered
        // balance reaches the label only through this reset.
        m_currentMoney = RoomManager.Instance.Money;
        Room currennt = RoomManager.Instance.GetCurrentRoom();
        if (currennt != null)
        {
            lblMoney.text = UnityHelper.MoneyShow(RoomManager.Instance.Money);

            lblPigCount.text = string.Format("{0}/{1}", currennt.m_lstPig.Count, currennt.GetMaxPigNum());

            // Room ids start at zero, so room 0 is labelled as number 1.
            txtRoomNum.text = string.Format("{0} 号 猪 舍", currennt.m_id + 1);


            TitleAttri title = TitleAttri.GetTitle();
            txtTitle.text = title.name;

            // The title id is drawn with sprites named after its digits. Id 7 uses one image, and
            // id 12 uses sprites "1" and "2"; only the first two digits are drawn.
            string id = title.id.ToString();
            if (id.Length == 1)
            {
                m_imageNum1.sprite = ResourceManager.Instance.GetIcon(id);
                m_imageNum2.gameObject.SetActive(false);
            }
            else
            {
                m_imageNum1.sprite = ResourceManager.Instance.GetIcon(id[0].ToString());
                m_imageNum2.sprite = ResourceManager.Instance.GetIcon(id[1].ToString());
                m_imageNum2.gameObject.SetActive(true);
            }

            // Title 50 hides the bar; any other title reads the next template's experience need.
            // Example: 30 experience toward a need of 120 shows 30/120 and a slider value of 0.25.
            if (title.id == 50)
            {
                m_slider.gameObject.SetActive(false);
            }
            else
            {
                int cur = RoomManager.Instance.m_expNum;
                int max = TitleAttri.mTemplateList[title.id + 1].needJinYanNum;
                m_protext.text = string.Format("{0}/{1}", cur, max);
                m_slider.value = (float)cur / max;
            }

        }

        m_gridVisitorIcon.DataProvider = RoomManager.Instance.m_visitingGroup.m_lstVisitor;

        //更新任务
        QuestLog quest = QuestMgr.Instance.GetCurrentRicheng();
        if (quest != null)
        {
            if (quest.GetQuestState() == QuestLog.QuestState.Finish)
            {
                // The finish animation starts only when the marker turns on, so repeated resets
                // don't restart it.
                if (!m_gbFinish.gameObject.activeInHierarchy)
                {
                    m_gbFinish.SetActive(true);
                    m_gbFinish.GetComponent<Animator>().Play("gougou");
                }
                m_gbNoFinish.SetActive(false);


            }
            else
            {
                m_gbFinish.SetActive(false);
                m_gbNoFinish.SetActive(true);
            }

        }
    }

    private string m_txtinfo = "";
 
    protected override void OnClose()
    {
        base.OnClose();
    }

    public void OnClickClose()
    {
        SafeClose(FormType.FORM_TYPE_MAINVIEW);
    }

    public void UPdateBtnPos()
    {
    }

    public void OnClickSellPig1()
    {

        AudioManager.Instance.PlaySound("button");
        MainUILayer.Instance.PushForm("GameOrderView");
    }

    public void OnClickMap()
    {
        MainUILayer.Instance.PushForm("MapView");

    }

    public void OnClickShop()
    {
        AudioManager.Instance.PlaySound("button");
        MainUILayer.Instance.PushForm("ShopView");
    }


    /// <summary>
    /// Count-up speed for the shown money, in units per second, since it is scaled by
    /// Time.deltaTime.
    /// </summary>
    public float Rate = 20;

    public void UpdateEx()
    {

        // Nothing updates until RoomManager reports itself initialised.
        if (!RoomManager.Instance.m_init) return;

        var nextgametime = AppGame.Instance.GetCurrentTime() - RoomManager.Instance.m_lastPlayGameTime;
        // The cooldown text appears from map type 2, where OnClickXiaoYouxi blocks.
        if (nextgametime.TotalMinutes < 10 && RoomManager.Instance.m_MapInstanceTypeId >= 2)
        {
            m_nextPlayGameTime.text = "小猪休息中  " + (RoomManager.Instance.m_lastPlayGameTime.AddMinutes(10) - AppGame.Instance.GetCurrentTime()).ToString("hh\\:mm\\:ss");
        }
        else
        {
            m_nextPlayGameTime.text = "";
        }

        // Money counts up toward the real value at about Rate per second. The fraction builds up
        // in m_addMoney, and once it passes 1 the whole part moves into the shown count.
        if (m_currentMoney < RoomManager.Instance.Money)
        {
            m_addMoney += Time.deltaTime * Rate;
            if (m_addMoney > 1)
            {
                m_currentMoney += (int)m_addMoney;
                m_addMoney -= (int)m_addMoney;
            }
            // Overshoot is clamped to the real balance, and a save is queued once the count
            // catches up. Example: at Rate 20 and 0.016 s per call, each call adds 0.32, so the
            // total reaches 1.28 on the fourth call; 1 moves to the label and 0.28 carries over.
            if (m_currentMoney >= RoomManager.Instance.Money)
            {
                m_currentMoney = RoomManager.Instance.Money;
                MPEventManager.Instance.AddNewEvent(MPETypes.Save);
            }
            lblMoney.text = UnityHelper.MoneyShow(m_currentMoney);
        }


        // The check runs only while the button is hidden, at most every 30 seconds, and only once
        // pig type 7 is unlocked. Once shown, the button stays up until SetHidebuyPigbtn hides it.
        if (!m_btnVisitorBuyPig.isActiveAndEnabled)
        {
            TimeSpan sinceLastCheck = (AppGame.Instance.GetCurrentTime() - m_lastshowVistorBuyPigBtn);
            if (sinceLastCheck.TotalSeconds > 30 && RoomManager.Instance.m_lstunlockPig.Contains(7))
            {
                m_lastshowVistorBuyPigBtn = AppGame.Instance.GetCurrentTime();
                List<UIItemData> canlst = RoomManager.Instance.GetCanSellPig();
                if (canlst.Count > 0)
                {
                    m_btnVisitorBuyPig.gameObject.SetActive(true);
                }
                else
                {
                    m_btnVisitorBuyPig.gameObject.SetActive(false);
                }
            }
        }


        // m_infoFrame cycles from 0 to 199. Frames 0–99 show the growth-boost countdown, and frames
        // 100–199 show the remaining 3x tour-reward count.
        m_txtinfo = "";
        m_infoFrame++;
        if (m_infoFrame < 100)
        {
            if ((AppGame.Instance.GetCurrentTime() - RoomManager.Instance.GetCurrentRoom().m_lastJiashuTime).TotalMinutes < 30)
            {
                m_txtinfo = "快乐成长：" + (RoomManager.Instance.GetCurrentRoom().m_lastJiashuTime.AddMinutes(30) -
                    AppGame.Instance.GetCurrentTime()).ToString("hh\\:mm\\:ss");
            }

            if (string.IsNullOrEmpty(m_txtinfo))
            {
                // With no boost running, the line hides only when no 3x tours are left; otherwise
                // it keeps its earlier text through this half of the cycle.
                if (RoomManager.Instance.m_CJVisitingGroupNum == 0)
                {
                    m_txtTime.gameObject.SetActive(false);
                }
                return;
            }
        }
        else if (m_infoFrame < 200)
        {
            if (RoomManager.Instance.m_CJVisitingGroupNum > 0)
            {
                m_txtinfo = string.Format("参观团3倍收益：{0}次", RoomManager.Instance.m_CJVisitingGroupNum);
            }

            // The reset comes before the early return below, so the cycle restarts even when no
            // tour text is shown.
            if (m_infoFrame == 199)
            {
                m_infoFrame = 0;
            }

            // With no 3x tours left, the status line keeps whatever the first half last put there.
            if (string.IsNullOrEmpty(m_txtinfo))
            {
                return;
            }
        }

        if (string.IsNullOrEmpty(m_txtinfo))
        {
            m_txtTime.gameObject.SetActive(false);
            return;
        }

        if (!m_txtTime.gameObject.activeInHierarchy)
        {
            m_txtTime.gameObject.SetActive(true);
        }
        m_txtTime.text = m_txtinfo;
    }

    /// <summary>
    /// Hides the button and restarts the timer, so UpdateEx waits at least 30 seconds before
    /// checking again.
    /// </summary>
    public void SetHidebuyPigbtn()
    {
        m_btnVisitorBuyPig.gameObject.SetActive(false);
        m_lastshowVistorBuyPigBtn = AppGame.Instance.GetCurrentTime();
    }



    public void OnClickTask()
    {
        AudioManager.Instance.PlaySound("button");
        if (!RoomManager.Instance.m_lstunlockPig.Contains(7))
        {
            HintUILayer.Instance.PopMsgBox("需要解锁荣昌猪！", false, false);
            return;
        }
        MainUILayer.Instance.PushForm("TaskView");
    }
    /// <summary>
    /// Starts AppGame's coin coroutine for the given position and amount, then waits 0.1 seconds,
    /// so a caller yielding on this coroutine is held for that pause.
    /// </summary>
    public IEnumerator OnClickJinBiForHuafei(Vector3 pos, int money)
    {
        StartCoroutine(AppGame.Instance.OnClickJinBi(pos, money));
        yield return new WaitForSeconds(0.1f);
    }



    protected override void OnMPEventHandler(MPEventArgs args)
    {
        switch (args.Type)
        {
            case MPETypes.Form_Main:
                // Form_Main events mark the view dirty for a refresh.
                Dirty(true);
                break;
            case MPETypes.Form_Main_ShowRoomUpLv:
                {
                    int roomid = args.UID;
                }
                break;
            default:
                break;
        }
    }
    public void OnClickChouJiang()
    {
        AudioManager.Instance.PlaySound("button");
        // This handler and the others that check m_lstRoom[0] stay closed while the first room's
        // level is zero.
        if (RoomManager.Instance.m_lstRoom[0].m_roomLv == 0)
        {
            HintUILayer.Instance.PopMsgBox("请先建造猪舍！", false, false);
            return;
        }
        MainUILayer.Instance.PushForm("ChouJianView");
    }
    public void OnClickXiaoYouxi()
    {
        AudioManager.Instance.PlaySound("button");
        // The mini-game needs room 1 built, then clears the ten-minute cooldown from the last run,
        // which applies from map type 2 upward.
        if (RoomManager.Instance.GetRoom(1).m_roomLv == 0)
        {
            HintUILayer.Instance.PopMsgBox("需要解锁2号猪舍！", false, false);
            return;
        }

        var nextgametime = AppGame.Instance.GetCurrentTime() - RoomManager.Instance.m_lastPlayGameTime;
        if (nextgametime.TotalMinutes < 10 && RoomManager.Instance.m_MapInstanceTypeId >= 2)
        {
            HintUILayer.Instance.PopMsgBox("小猪休息中:" + (RoomManager.Instance.m_lastPlayGameTime.AddMinutes(10) - AppGame.Instance.GetCurrentTime()).ToString("hh\\:mm\\:ss"), false, false);
            return;
        }

        AppGame.Instance.ClearJinBi();
        MainUILayer.Instance.PushForm("ChoosePigView");
    }
    public void OnClickXunChuan()
    {
        AudioManager.Instance.PlaySound("button");
        // Promotion needs at least 20 total visitors and no tour in progress. Each use spends one
        // count and calls SetCameraOnXuanchuan before the refresh.
        if (RoomManager.Instance.m_visitingGroup.m_allVisitingNum < 20)
        {
            HintUILayer.Instance.PopMsgBox("迎接参观团2次后开放！", false, false);
            return;
        }

        if (RoomManager.Instance.m_visitingGroup.m_groupState == VisitingGroup.GroupState.Visiting)
        {
            HintUILayer.Instance.PopMsgBox("参观团正在参观！不用着急宣传更多的游客", false, false);
            return;
        }

        RoomManager.Instance.m_visitingGroup.XuanChuanNum--;
        
        MainCameraController.Instance.SetCameraOnXuanchuan();
        Dirty(true);
    }

    public void OnClickGuanGuangTun()
    {
        AudioManager.Instance.PlaySound("button");
        if (RoomManager.Instance.m_lstRoom[0].m_roomLv == 0)
        {
            HintUILayer.Instance.PopMsgBox("请先建造猪舍！", false, false);
            return;
        }


        MainUILayer.Instance.PushForm("GroupVisitingView");
    }
    public void OnClickLoveNum()
    {
        AudioManager.Instance.PlaySound("button");
        if (RoomManager.Instance.m_lstRoom[0].m_roomLv == 0)
        {
            HintUILayer.Instance.PopMsgBox("请先建造猪舍！", false, false);
            return;
        }

        MainUILayer.Instance.PushForm("LoveNumView");
    }

    public void OnClickChengjiu()
    {
        if (RoomManager.Instance.m_lstRoom[0].m_roomLv == 0)
        {
            HintUILayer.Instance.PopMsgBox("请先建造猪舍！", false, false);
            return;
        }

        MainUILayer.Instance.PushForm("ChengJiuTaskView");
        AudioManager.Instance.PlaySound("button");
    }

    public void OnClickriCheng()
    {
        AudioManager.Instance.PlaySound("button");
        Room room = RoomManager.Instance.m_lstRoom[0];
        if (room.m_roomLv == 0)
        {
            HintUILayer.Instance.PopMsgBox("请先建造猪舍！", false, false);
            return;
        }
        QuestLog quest = QuestMgr.Instance.GetCurrentRicheng();
        if (quest != null)
        {
            RiChengView riChengView = MainUILayer.Instance.PushForm("RichengView") as RiChengView;
            // A room-building quest is finished on open when room 0's level exceeds the quest's
            // first needed number. For example, with needNum[0] = 2, level 3 or higher completes
            // it.
            if (quest.m_pQuestPrototype.subType == (int)QuestMgr.QUEST_SUB_TYPE.PigRoom && room.m_roomLv >= quest.m_pQuestPrototype.needNum[0] + 1)
            {
                quest.Finished();
            }
            riChengView.ShowInfo(quest);
        }
    }
    public void OnClickVisitorPic()
    {
        AudioManager.Instance.PlaySound("button");
        if (RoomManager.Instance.m_lstRoom[0].m_roomLv == 0)
        {
            HintUILayer.Instance.PopMsgBox("请先建造猪舍！", false, false);
            return;
        }
        MainUILayer.Instance.PushForm("VisitorPicView");
    }

    public void OnClickVisitorBuyPig()
    {
        AudioManager.Instance.PlaySound("button");
        List<UIItemData> canlst = RoomManager.Instance.GetCanSellPig();
        if (canlst.Count > 0)
        {
            // Visitor template 1 is the fallback. The loop takes the first template whose model
            // has a spawned "(Clone)" object under AppGame's object.
            VisitorPic targetgou = VisitorPic.mTemplateList[1];
            foreach (var item in VisitorPic.mTemplateList)
            {
                GameObject modle = UnityHelper.Find(AppGame.Instance.gameObject, item.Value.model + "(Clone)", false);
                if (modle)
                {
                    targetgou = item.Value;
                    break;
                }
            }

            // Only the first sellable pig entry is offered.
            SellPigDate pigdate = canlst[0] as SellPigDate;

            VisitorBuyPigView view = MainUILayer.Instance.PushForm("VisitorBuyPigView") as VisitorBuyPigView;
            // Random.Range with ints excludes the upper bound, so the count runs from 1 to num
            // inclusive; num 3 gives 1, 2 or 3.
            int buyNum = UnityEngine.Random.Range(1, pigdate.num + 1);
            view.ShowInfo(pigdate.p.m_attr.id, buyNum, targetgou);
        }
    }
    public void OnClickQQ()
    {

        AppGame.Instance.QQ();
    }
}
