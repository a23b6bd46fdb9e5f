/*
 * Renders one row of the employee list from an EmployeeAttri template. The template's type selects
 * the matching hired-employee record in RoomManager.m_Employee. A row for a hired employee shows
 * level-up costs and the work and rest seconds for the current and next level. A row for an
 * employee not yet hired shows the hire price and the love needed. Update shows a live working or
 * resting countdown. OnClickBuy hires the employee, and OnClickBuyByAd pays for a level-up, with
 * an ad fallback when coins are slightly short.
 */
using UnityEngine;
using ELSANO;
using UnityEngine.UI;
using LitJson;

public class EmployeeItemSlot : UIItemSlot
{
    public Image icon;
    public Text txtName;
    public Text txtType;
    public Text txtDes;
    public Text txtMoney;
    public Text txtLoveNum;
    public EmployeeAttri item = null;
    public GameObject gbJingbi;
    public Text txtTime;
    Room room;

    public Button btnUplv;//升级按钮
    public Button btnHave;//聘用按钮
    Employee em;
    protected override void OnReset()
    {
        base.OnReset();
        item = GetItemData<EmployeeAttri>();
        // The template with id 1 never gets a visible row.
        if (item.id == 1)
        {
            gameObject.SetActive(false);
            return;
        }

        txtName.text = item.name;
        txtDes.text = item.des + "\n";
        txtType.text = item.GetTypeName(item.type);
        icon.sprite = ResourceManager.Instance.GetIcon(item.icon);
        // Type is 1-based while the employee array is 0-based, so type 1 reads m_Employee[0]; em
        // is cached here for Update and the level-up handler.
        em = RoomManager.Instance.m_Employee[item.type - 1];
        // Gives each row's hire button a distinct object name from its grid index, e.g. "btn3".
        btnHave.gameObject.name = "btn"+ nIndex;
        //已经聘用
        if (em.BHave)
        {
            EmployeeUpLv upLvAttri = EmployeeUpLv.GetData(em.m_id, em.m_lv);
            txtMoney.text = upLvAttri.needmoney.ToString();
            txtLoveNum.text = upLvAttri.needlovenum.ToString();
            int nCurLv = em.m_lv;
            txtType.text += string.Format("{0}级", nCurLv);
            btnUplv.gameObject.SetActive(true);
            btnHave.gameObject.SetActive(false);

            txtDes.text += string.Format("<color=#FAFF00><size=26>当前等级</size></color> <color=#FFFFFF><size=30>{0}</size></color>\n", nCurLv) +
                string.Format("<color=#FAFF00><size=26>工作</size></color> <color=#FFFFFF><size=30>{0}s</size></color> <color=#FAFF00><size=26>休息</size></color> <color=#FFFFFF><size=30>{1}s</size></color>\n",
                upLvAttri.worktime, upLvAttri.resttime);

            // If there is no data for the next level, the employee is at max level, so the upgrade
            // button and coin icon are hidden.
            var  nextlvAttri = EmployeeUpLv.GetData(em.m_id, em.m_lv + 1);
            if (nextlvAttri != null)
            {
                txtDes.text += string.Format("<color=#FAFF00><size=26>下一等级</size></color> <color=#FFFFFF><size=30>{0}</size></color>\n", nCurLv + 1) +
                    string.Format("<color=#FAFF00><size=26>工作</size></color> <color=#FFFFFF><size=30>{0}s</size></color> <color=#FAFF00><size=26>休息</size></color> <color=#FFFFFF><size=30>{1}s</size></color>\n",
                nextlvAttri.worktime, nextlvAttri.resttime);
            }
            else
            {
                txtDes.text += "已经最高级";
                btnUplv.gameObject.SetActive(false);
                gbJingbi.SetActive(false);
            }
        }
        //没有聘用
        else
        {
            txtMoney.text = item.price.ToString();
            txtLoveNum.text = item.loveNum.ToString();
            btnUplv.gameObject.SetActive(false);
            btnHave.gameObject.SetActive(true);
        }
    }

    System.TimeSpan timeLeft;
    protected override void Update()
    {
        base.Update();
        if (em != null && em.BHave && em.m_emUplv != null)
        {
            // If the work end time has passed, the countdown shows the rest left instead. For
            // example, with work ending at 10:00:00, a rest of 120 s and the time now 10:00:30, it
            // shows 00:01:30 resting.
            timeLeft = em.m_workEndTime - AppGame.Instance.GetCurrentTime();
            if (timeLeft.TotalMinutes < 0)
            {
                timeLeft = em.m_workEndTime.AddSeconds(em.m_emUplv.resttime) - AppGame.Instance.GetCurrentTime();
                txtTime.text = "<color=#FF8100><size=26>正在休息</size></color>" + timeLeft.ToString(@"hh\:mm\:ss");
            }
            else
            {
                txtTime.text = "<color=#AFF300><size=26>正在工作 </size></color>" + timeLeft.ToString(@"hh\:mm\:ss");
            }
        }
        else
        {
            txtTime.text = "";
        }
    }
    public void OnClickBuy()
    {
        AudioManager.Instance.PlaySound("button");
        // This re-reads the record instead of using em, so it also works before OnReset has run.
        if (RoomManager.Instance.m_Employee[item.type - 1].BHave)
        {
            HintUILayer.Instance.PopMsgBox("已经聘用");
            return;
        }
        // The success text appears only when Have returns true; the row is redrawn either way.
        if (RoomManager.Instance.m_Employee[item.type - 1].Have(item.id))
        {
            HintUILayer.Instance.PopMsgBox("聘用成功");
        }
        Dirty();
    }

    public void OnClickBuyByAd()
    {
        // Uses em cached by OnReset, so the row must have been reset first.
        EmployeeUpLv upLvAttri = em.GetUpLvAtt();

        // The love value is only checked here; this handler does not deduct it.
        if (RoomManager.Instance.m_visitingGroup.LoveNum < upLvAttri.needlovenum)
        {
            HintUILayer.Instance.PopMsgBox(string.Format("需要爱心值{0}", upLvAttri.needlovenum));
            return;
        }
        if (RoomManager.Instance.Money < upLvAttri.needmoney)
        {
            // Same rule as for coin cures: a gap under 6000 offers an ad, while a larger gap only
            // shows the price.
            if (upLvAttri.needmoney - RoomManager.Instance.Money < 6000)
            {
                HintUILayer.Instance.PopMsgBox(string.Format("需要{0}金币", upLvAttri.needmoney));
                MessageBox mb = MainUILayer.Instance.PushForm("MessageBox4") as MessageBox;
                mb.Show("广告获取", "", "", "广告", () =>
               {
                   AppGame.Instance.SeeAdd(() =>
                   {
                       if (em != null)
                       {
                           em.Uplv();
                       }

                       // After the ad, there is a 30-in-100 chance that all remaining coins are
                       // taken and reported, on top of the free level-up.
                       if (Random.Range(0,100) < 30)
                       {
                           int cost = RoomManager.Instance.Money;
                           RoomManager.Instance.ModifyMoney(-cost);

                           JsonData mJson = new JsonData();
                           mJson["coin_type"] = "金币";
                           mJson["coin_num"] = (-cost);
                           mJson["method"] = "雇佣员工";
                           mJson["coin_left"] = RoomManager.Instance.Money;

                           AppGame.Instance.SendCount("gt_cost_coins", mJson.ToJson());
                       }
                       MPEventManager.Instance.AddNewEvent(MPETypes.Save);
                       Dirty();
                   }, AppGameStatisticsEvent.EvenValue.games_money, "");
               }, "UI_tubiao_zhujiemian_daliangjinbi", false, "", "金币不足，是否需要广告补足");
            }
            else
            {
                HintUILayer.Instance.PopMsgBox(string.Format("需要{0}金币", upLvAttri.needmoney));
            }

            return;
        }

        // The coins are taken and reported before em.Uplv(), using costs read before the level
        // changes.
        RoomManager.Instance.ModifyMoney(-upLvAttri.needmoney);
        JsonData mJson2 = new JsonData();
        mJson2["coin_type"] = "金币";
        mJson2["coin_num"] = (-upLvAttri.needmoney);
        mJson2["method"] = "员工升级";
        mJson2["coin_left"] = RoomManager.Instance.Money;

        AppGame.Instance.SendCount("gt_cost_coins", mJson2.ToJson());
        em.Uplv();
        Dirty();
    }
}
