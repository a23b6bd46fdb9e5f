/*
 * Runs a haggling game in which a visitor offers to adopt the player's pigs. ShowInfo sets the
 * opening offer. Each OnClickAddPrice press either ends the deal through NotBuy or moves the offer
 * and adds it to the price history that OnReset shows. A hidden desire level picks the refusal
 * chance, and it can be revealed. Accepting pays m_money + m_moneyAdd once a reward box is
 * confirmed.
 */
using System.Collections.Generic;

public class VisitorBuyPigView : ELSANO.Form
{
    public UnityEngine.UI.Text m_txtmoney;
    public UnityEngine.UI.Text m_txtInfo;
    public UnityEngine.UI.Button btnMore;
    public UnityEngine.UI.Image iconPig;
    public UnityEngine.UI.Text m_txtmsg;
    public UnityEngine.UI.Text m_txtYuWang;
    public UnityEngine.UI.Text m_txtShiChangPrice;
    public UnityEngine.UI.Button btnRefuse;
    /// <summary>
    /// Counts successful raises; once this is above zero, OnClickClose does nothing and OnReset
    /// hides btnRefuse.
    /// </summary>
    public int m_addPriceTimes = 0;

    /// <summary>
    /// Indexed by m_indexYuWang, which is always drawn from 1 upward, so entry 0 is never shown;
    /// index 6 is the level at which the visitor walks away.
    /// </summary>
    public string[] m_strtxtYuwang = { "", "非常想买", "很感兴趣", "正在考虑", "有点犹豫", "想放弃了","不买了"};
    public int m_indexYuWang = 1;
    public List<string> m_talkContentVi = new List<string>();
    public List<string> m_talkContentMy = new List<string>();
    public List<int> m_lstmoney = new List<int>();
    public ELSANO.UIItemGrid m_gridtalk;
    /// <summary>
    /// Holds the percent chance, per desire level, that a raise attempt ends the deal; OnOpen
    /// overwrites entries 1 to 6 each time the form opens.
    /// </summary>
    public int[] m_refuseRate = { 0, 2, 5, 10, 15, 20, 60};

    public static VisitorBuyPigView Instance;
    public UnityEngine.UI.Button btnSeead;
    protected override void Awake()
    {
        base.Awake();
        Instance = this;
        //广告
        btnSeead.transform.GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
        btnSeead.transform.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
        {
            OnClickShowAd();
        });
    }
    public override ELSANO.FormType GetFormType()
    {
        return ELSANO.FormType.FORM_TYPE_VisitorBuyPigView;
    }
    protected override void OnOpen()
    {
        LitJson.JsonData data = new LitJson.JsonData();
        data["ectype_name"] = "参观团领养竞拍";
        AppGame.Instance.SendCount("gt_start_play", data.ToJson());
        //用户心理预期比例
        m_refuseRate[1] = 2;
        m_refuseRate[2] = 5;
        m_refuseRate[3] = 10;
        m_refuseRate[4] = 30;
        m_refuseRate[5] = 50;
        m_refuseRate[6] = 100;

        m_lstmoney.Clear();
        m_talkContentVi.Clear();
        m_talkContentMy.Clear();
        // Integer Range excludes the upper bound, so the first desire level is 1 to 4 and never
        // the walk-away level 6.
        m_indexYuWang = UnityEngine.Random.Range(1, 5);

        base.OnOpen();
        m_pigId = 0;
        m_moneyAdd = 0;
        m_pig = null;
        // The desire stays hidden until an ad, OnClickShowYuWang or reaching the raise limit
        // reveals it.
        m_txtYuWang.text = string.Format("{0}", "???????");
    }
    protected override void OnReset()
    {
        base.OnReset();
        // m_pig is null until ShowInfo runs, so an open form without data draws no talk rows.
        if(m_pig != null)
        {
            // Draws one row per entry in m_lstmoney, which holds the opening offer plus one entry
            // per successful raise; the two talk lists gain one entry per raise only.
            m_gridtalk.RefreshSlots(m_lstmoney.Count);
            StartCoroutine(AutoScrol());
        }
        
        btnRefuse.gameObject.SetActive(m_addPriceTimes == 0);
    }
    System.Collections.IEnumerator AutoScrol()
    {
        var sr = m_gridtalk.GetComponentInParent<UnityEngine.UI.ScrollRect>();
        if (sr != null)
        {
            // Zero is the bottom of a ScrollRect, so stepping 0.05 per frame scrolls to the newest
            // row; starting from the top, this takes about 20 frames.
            while (sr.verticalNormalizedPosition > 0.01f)
            {
                sr.verticalNormalizedPosition -= 0.05f;
                yield return new UnityEngine.WaitForEndOfFrame();
            }
        }

    }
    public int m_pigId = 0;
    public int m_num;
    public int m_moneyAdd = 0;
    public int m_money = 0;
    public PigAttribute m_pig = null;
    private string m_viIcon;
    private int m_basePrice;

    /// <summary>
    /// OnOpen clears m_pig, m_moneyAdd and the lists, so if it runs after this call, the data set
    /// here is lost.
    /// </summary>
    public void ShowInfo(int pigId, int num , VisitorPic vi)
    {
        m_addPriceTimes = 0;
        m_pigId = pigId;
        m_num = num;
        m_pig = PigAttribute.mTemplateList[m_pigId];
        // The opening offer is 91 to 100 percent of the per-pig market price, truncated, times the
        // count. For example, ePrice 500, bl 95 and num 3 give 475 per pig and 1425 in total,
        // against a shown market price of 1500.
        int bl = UnityEngine.Random.Range(91,101);
        m_basePrice = m_pig.ePrice * bl/100;
        m_money = m_basePrice * num;
        m_viIcon = vi.icon;
        m_txtShiChangPrice.text = string.Format("{0}", m_pig.ePrice * m_num);
        m_VisitorPic = vi;
        if(m_VisitorPic.m_addPriceType == VisitorPic.AddPriceType.One)
        {
            // The ranges exclude their upper bound and are raised by one below, so type One allows
            // 3 to 6 raises, type Two 4 to 8, and any other type 6 to 12.
            m_addPriceMaxTimes = UnityEngine.Random.Range(2, 6);
        }
        else if (m_VisitorPic.m_addPriceType == VisitorPic.AddPriceType.Two)
        {
            m_addPriceMaxTimes = UnityEngine.Random.Range(3, 8);
        }
        else
        {
            m_addPriceMaxTimes = UnityEngine.Random.Range(5, 12);
        }
        m_addPriceMaxTimes++;
        iconPig.sprite = ELSANO.ResourceManager.Instance.GetIcon(m_pig.icon);

        m_lstmoney.Add(m_money);
        Dirty(true); // 标记为脏, 刷新显示
    }
    public VisitorPic m_VisitorPic;
    public int m_addPriceMaxTimes = 0;
    private bool m_blikeBy;

    protected override void OnClose()
    {
        base.OnClose();
    }


    public void OnClickClose()
    {
        // Closing is allowed only before the first raise.
        if(m_addPriceTimes == 0)
        {
            ELSANO.Form.SafeClose(ELSANO.FormType.FORM_TYPE_VisitorBuyPigView);
        }
        
    }
    public void OnClickRefuse()
    {
        ELSANO.Form.SafeClose(ELSANO.FormType.FORM_TYPE_VisitorBuyPigView);
        MainView.Instance.SetHidebuyPigbtn();
    }
    /// <summary>
    /// Closes this form first and then shows the reward box. The coins, the analytics, the sale of
    /// m_num pigs of m_pigId and hiding the main view's buy button all happen only when the player
    /// confirms that box.
    /// </summary>
    public void OnClickSure()
    {

        ELSANO.Form.SafeClose(ELSANO.FormType.FORM_TYPE_VisitorBuyPigView);
        MessageBox3 mg = ELSANO.MainUILayer.Instance.PushForm("MessageBox21") as MessageBox3;
        string mess = string.Format("这是领养<color=#FFD500><size=40>{0}</size></color>头的报酬", m_num);
        mg.Show(m_money + m_moneyAdd, 0, m_viIcon, m_pig.icon, mess, "收   取", () => { 
            ELSANO.RoomManager.Instance.ModifyMoney(m_money + m_moneyAdd, true, true) ;

            LitJson.JsonData data2 = new LitJson.JsonData();
            data2["coin_type"] = "金币";
            data2["coin_num"] = m_money + m_moneyAdd;
            data2["method"] = "游客加价买猪";
            data2["coin_left"] = ELSANO.RoomManager.Instance.Money;
            AppGame.Instance.SendCount("gt_get_coins", data2.ToJson());

            HintUILayer.Instance.PopMsgBox(string.Format("获取{0}金币", m_money+ m_moneyAdd), false, false);
            ELSANO.RoomManager.Instance.Sell(m_num,m_pigId, false, false, true);
            MainView.Instance.SetHidebuyPigbtn();


        });
    }
    /// <summary>
    /// Uses the same payout flow as OnClickSure. It also logs the end of play with result 0 right
    /// away, before the box is confirmed.
    /// </summary>
    void Sell()
    {
        ELSANO.Form.SafeClose(ELSANO.FormType.FORM_TYPE_VisitorBuyPigView);
        
        MessageBox3 mg = ELSANO.MainUILayer.Instance.PushForm("MessageBox21") as MessageBox3;
        string mess = string.Format("这是领养<color=#FFD500><size=40>{0}</size></color>头的报酬", m_num);
        mg.Show(m_money + m_moneyAdd, 0, m_viIcon, m_pig.icon, mess, "收   取", () =>
        {
            ELSANO.RoomManager.Instance.ModifyMoney(m_money + m_moneyAdd, true, true);

            LitJson.JsonData data2 = new LitJson.JsonData();
            data2["coin_type"] = "金币";
            data2["coin_num"] =  m_money + m_moneyAdd;
            data2["method"] = "游客加价买猪";
            data2["coin_left"] = ELSANO.RoomManager.Instance.Money;
            AppGame.Instance.SendCount("gt_get_coins", data2.ToJson());
            HintUILayer.Instance.PopMsgBox(string.Format("获取{0}金币", m_money + m_moneyAdd), false, false);
            ELSANO.RoomManager.Instance.Sell(m_num, m_pigId, false, false, true);
            MainView.Instance.SetHidebuyPigbtn();

        });

        LitJson.JsonData data = new LitJson.JsonData();
        data["ectype_name"] = "参观团领养竞拍";
        data["result"] = 0;
        AppGame.Instance.SendCount("gt_end_play", data.ToJson());
    }

    /// <summary>
    /// Ends the haggle as a refusal: it logs result -1, closes this form and shows the visitor's
    /// reply. The main view's buy button is hidden only when that reply is dismissed.
    /// </summary>
    void NotBuy()
    {
        string mess = "不买了，不买了，太贵了！！！奸商！！ ";
        LitJson.JsonData data = new LitJson.JsonData();
        data["ectype_name"] = "参观团领养竞拍";
        data["result"] = -1;
        AppGame.Instance.SendCount("gt_end_play", data.ToJson());
        ELSANO.Form.SafeClose(ELSANO.FormType.FORM_TYPE_VisitorBuyPigView);
        MessageBox mb = (MessageBox)ELSANO.MainUILayer.Instance.PushForm("MessageBox11");
        mb.Show(mess, "", "", "知道了", () =>
        {
            MainView.Instance.SetHidebuyPigbtn();
        }, m_viIcon, true, "", "");

    }
    public void OnClickShowDetail()
    {
        MessageBox mb = (MessageBox)ELSANO.MainUILayer.Instance.PushForm("MessageBox3");
        mb.Show(m_pig.name, "", "", "知道了", null, m_pig.icon, false, "", m_pig.des);
    }
    public void OnClickAddPrice()
    {
        // The limit tests come first, then the walk-away level, then the random refusal. Reaching
        // m_addPriceMaxTimes therefore always ends the deal, and at most that many raises succeed.
        if(m_addPriceTimes > m_addPriceMaxTimes)
        {
            UnityEngine.Debug.Log("not buy m_addPriceTimes > m_addPriceMaxTimes");
            NotBuy();
            return;
        }

        if(m_addPriceTimes == m_addPriceMaxTimes)
        {
            m_indexYuWang = 6;
          
            m_txtYuWang.text = string.Format("{0}", m_strtxtYuwang[m_indexYuWang]);
        }
        else
        {
            m_txtYuWang.text = string.Format("{0}", "???????");
        }

        if(m_indexYuWang == 6)
        {
            UnityEngine.Debug.Log("not buy m_addPriceTimes > m_addPriceMaxTimes");
            NotBuy();
            return;
        }

        // percent is 0 to 99, so desire 4 with rate 30 refuses on 0 to 29, and desire 2 with rate
        // 5 refuses on 0 to 4.
        int percent = UnityEngine.Random.Range(0, 100);
        if(percent < m_refuseRate[m_indexYuWang])
        {
            UnityEngine.Debug.Log("not buy num =" + percent + " m_refuseRate[m_indexYuWang]= "+ m_refuseRate[m_indexYuWang] + "m_indexYuWang =" +m_indexYuWang);
            NotBuy();
            return;
        }
        // Each rise works on the current total m_money + m_moneyAdd, so changes compound; for
        // example a total of 1000 and percent 3 adds 30.
        if (m_VisitorPic.m_addPriceType == VisitorPic.AddPriceType.One)
        {
            // For type One, the first raise goes up 1 to 4 percent when the roll is 0 to 40 (41 of
            // 100 values) and otherwise down 2 to 5 percent. The second goes up 1 to 3 percent on
            // 0 to 20, or down 2 to 4 percent. Later raises always go down 2 to 3 percent.
            if (m_addPriceTimes == 0)
            {
                percent = UnityEngine.Random.Range(0, 100);
                if (percent <= 40)
                {
                    percent = UnityEngine.Random.Range(1, 5);
                    m_moneyAdd += (m_money + m_moneyAdd) * percent / 100;
                }
                else
                {
                    percent = UnityEngine.Random.Range(2, 6);
                    m_moneyAdd -= (m_money + m_moneyAdd) * percent / 100;
                }

            }
            else if(m_addPriceTimes == 1)
            {
                percent = UnityEngine.Random.Range(0, 100);
                if (percent <= 20)
                {
                    percent = UnityEngine.Random.Range(1, 4);
                    m_moneyAdd += (m_money + m_moneyAdd) * percent / 100;
                }
                else
                {
                    percent = UnityEngine.Random.Range(2, 5);
                    m_moneyAdd -= (m_money + m_moneyAdd) * percent / 100;
                }
            }
            else
            {
                percent = UnityEngine.Random.Range(2, 4);
                m_moneyAdd -= ( m_money + m_moneyAdd) * percent / 100;
            }
        }
        else if (m_VisitorPic.m_addPriceType == VisitorPic.AddPriceType.Two)
        {
            // For type Two, the first raise goes up 4 to 9 percent on a roll of 0 to 90 and
            // otherwise down 3 to 8 percent. The second goes up 3 to 7 percent or down 3 to 6
            // percent. Later raises always go up, by 2 to 6 percent.
            if (m_addPriceTimes == 0)
            {
                percent = UnityEngine.Random.Range(0, 100);
                if (percent <= 90)
                {
                    percent = UnityEngine.Random.Range(4, 10);
                    m_moneyAdd += (m_money + m_moneyAdd) * percent / 100;
                }
                else
                {
                    percent = UnityEngine.Random.Range(3, 9);
                    m_moneyAdd -= (m_money + m_moneyAdd) * percent / 100;
                }
            }
            else if (m_addPriceTimes == 1)
            {
                percent = UnityEngine.Random.Range(0, 100);
                if (percent <= 90)
                {
                    percent = UnityEngine.Random.Range(3, 8);
                    m_moneyAdd += (m_money + m_moneyAdd) * percent / 100;
                }
                else
                {
                    percent = UnityEngine.Random.Range(3, 7);
                    m_moneyAdd -= (m_money + m_moneyAdd) * percent / 100;
                }
            }
            else
            {
                percent = UnityEngine.Random.Range(0, 100);
                if (percent <= 70)
                {
                    percent = UnityEngine.Random.Range(2, 6);
                    m_moneyAdd += (m_money + m_moneyAdd) * percent / 100;
                }
                else
                {
                    percent = UnityEngine.Random.Range(2, 7);
                    m_moneyAdd += (m_money + m_moneyAdd) * percent / 100;
                }
            }
        }
        else
        {
            // Any other type goes up 10 to 29 percent every time; for example, a total of 1425 and
            // 20 percent adds 285.
            percent = UnityEngine.Random.Range(10, 30);
            m_moneyAdd += (m_money + m_moneyAdd) * percent / 100;
        }


        m_addPriceTimes++;
        // GetContent(0) supplies the player's line, and the current desire level picks the
        // visitor's line before a new level is drawn below.
        string txt = Visitorpricetalk.GetContent(0) + "：我\n";
        
        m_talkContentMy.Add(txt);
        txt = Visitorpricetalk.GetContent(m_indexYuWang)+"\n";
        m_talkContentVi.Add(txt);
        m_lstmoney.Add(m_money + m_moneyAdd);
        Dirty(true);
        // Draws a new desire level of 1 to 6 for the next press; 6 means the next press ends the
        // deal. This is the value an ad or OnClickShowYuWang reveals.
        m_indexYuWang = UnityEngine.Random.Range(1, 7);
    }

    public void OnClickShowAd()
    {
        AppGame.Instance.SeeAdd(() =>
        {
            m_txtYuWang.text = string.Format("{0}", m_strtxtYuwang[m_indexYuWang]);
        }, 43, "");
    }
    public void OnClickShowYuWang()
    {
        m_txtYuWang.text = string.Format("{0}", m_strtxtYuwang[m_indexYuWang]);
    }
    public void OnClickHelp()
    {
        MessageBox mb = (MessageBox)ELSANO.MainUILayer.Instance.PushForm("MessageBox30");
        mb.Show("时刻关注游客的领养欲望，可以让你加价更主动。虽然，他们也可能会拒绝你的加价 ","","","知道了", ()=> {

        }, "mishutouxiang01",true, "", "");
    }
}
