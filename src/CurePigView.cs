/*
 * Treats a sick pig. ShowDate fills the panel from the pig's current disease and keeps the pig and
 * its disease template. While the panel is open, Update watches the pig: if it dies, the pig is
 * handed to ReliveView and that form is pushed; while it is healthy, the growth text is refreshed.
 * The pig can be cured by paying coins; if the player is short by less than 6000 coins, an ad is
 * offered instead. A separate button cures by ad alone. Closing clears m_pig, so delayed ad
 * callbacks skip curing.
 */
using UnityEngine;
using UnityEngine.UI;
using ELSANO;
using LitJson;

public class CurePigView : Form
{
    public static CurePigView Instance;

    public Text des;

    public Text m_name;
    public Text m_money;
    public Image icon;
    /// <summary>
    /// Set only by ShowDate; OnClickCureBuyMoney reads needMoney from it, so ShowDate must run
    /// before the coin button is used.
    /// </summary>
    Disease_Attribute attri;

    public Pig m_pig;
    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_CurePigView;
    }
    protected override void OnOpen()         
    {
        base.OnOpen();
        
    }
    protected override void OnReset()        
    {
    }

    protected override void Update()
    {
        base.Update();
        if (m_pig != null)
        {
            // The dead check runs every frame, so a pig that dies while the panel is open moves
            // straight to the relive form.
            if (m_pig.m_state == Pig.State.Dead)
            {
                ReliveView.m_pig = m_pig;
                OnClickClose();
                MainUILayer.Instance.PushForm("ReliveView");
            }
            else if (m_pig.m_state == Pig.State.Health)
            {
                des.text = string.Format("猪猪长大<color=#FFFFFF>{0}</color>\n", m_pig.GetShengyuTime()) + m_pig.m_attr.des;
            }
        }
    }

    public void ShowDate(Pig p)
    {
        p.GetDiseaseTime(out DiseaseTime dis, out DiseaseTime rele);
        // The disease id from the pig's current disease timing is used as the template key; a
        // missing key throws here.
        attri = Disease_Attribute.mTemplateList[dis.diseaId];
        m_name.text = attri.name;
        if (p.m_bQuest)
        {
            m_name.text += "(任务)";
        }
        m_money.text = attri.needMoney.ToString();
        m_pig = p;
        icon.sprite = ResourceManager.Instance.GetIcon(attri.icon);

        des.text = string.Format("猪猪长大<color=#FFFFFF>{0}</color>\n", m_pig.GetShengyuTime()) + m_pig.m_attr.des;
    }
    
    protected override void OnClose()
    {
        base.OnClose();
        // Clearing the pig here keeps Update and pending ad callbacks from acting on a closed
        // panel.
        m_pig = null;
    }

    public void OnClickCureBuyMoney()
    {
        if (m_pig == null)
            return;
        // A room that cannot work blocks the coin cure before any money check.
        if (!m_pig.m_room.CanWork())
        {
            HintUILayer.Instance.PopMsgBox("需要交税");
            return;
        }
        if (RoomManager.Instance.Money < attri.needMoney)
        {
            // A shortfall under 6000 offers the ad; for example, a 8000 cost with 3000 coins gives
            // a 5000 gap, so the ad box appears. A gap of exactly 6000 only shows the price.
            if (attri.needMoney - RoomManager.Instance.Money < 6000)
            {
                HintUILayer.Instance.PopMsgBox("金币不够");
                MessageBox mb = MainUILayer.Instance.PushForm("MessageBox4") as MessageBox;
                mb.Show("广告获取", "", "", "广告", () =>
                {
                    AppGame.Instance.SeeAdd(() =>
                    {
                        if (m_pig != null)
                        {
                            m_pig.Cure();
                        }
                        if (Instance != null)
                        {
                            Instance.OnClickClose();
                        }

                        // Random.Range(0,100) returns 0–99, so 30 of 100 values take all remaining
                        // coins, and the spend is reported to statistics.
                        if (Random.Range(0,100) < 30)
                        {
                            int cost = RoomManager.Instance.Money;
                            RoomManager.Instance.ModifyMoney(-cost);
                            
                            JsonData mJson = new JsonData();
                            mJson["coin_type"] = "金币";
                            mJson["coin_num"] = (-cost);
                            mJson["method"] = "治疗猪";
                            mJson["coin_left"] = RoomManager.Instance.Money;

                            AppGame.Instance.SendCount("gt_cost_coins", mJson.ToJson());
                        }
                    }, AppGameStatisticsEvent.EvenValue.games_money, "");
                }, "UI_tubiao_zhujiemian_daliangjinbi", false, "", "金币不足，是否需要广告补足");
            }
            else
            {
                HintUILayer.Instance.PopMsgBox(string.Format("需要{0}金币", attri.needMoney));
            }

            return;
        }
        // The pig is cured before the coins are taken; this is safe here because the money check
        // above has already passed.
        m_pig.Cure();
        RoomManager.Instance.ModifyMoney(-attri.needMoney);
        JsonData mJson2 = new JsonData();
        mJson2["coin_type"] = "金币";
        mJson2["coin_num"] = (-attri.needMoney);
        mJson2["method"] = "治疗猪";
        mJson2["coin_left"] = RoomManager.Instance.Money;

        AppGame.Instance.SendCount("gt_cost_coins", mJson2.ToJson());
        OnClickClose();
    }

    public void OnClickCureBuyAd()
    {
        AudioManager.Instance.PlaySound("button");
        AppGame.Instance.SeeAdd(() => {
            // The panel may have closed while the ad played, clearing m_pig. Unlike the coin path
            // this does not check the room tax state.
            if (m_pig != null)
            {
                m_pig.Cure();
            }
            OnClickClose();
        },AppGameStatisticsEvent.EvenValue.treatPig,"");
    }

    public void OnClickClose()
    {
        m_pig = null;
        Form.SafeClose(FormType.FORM_TYPE_CurePigView);
    }
}
