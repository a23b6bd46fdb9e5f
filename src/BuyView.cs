/*
 * A purchase-quantity dialog. A caller fills it through Invoke (buy panel with a unit price) or
 * InvokeAdd (add panel), and the player picks a count from 1 up to a maximum, either by tapping or
 * by holding the add and reduce buttons. Holding is driven by coroutines that build up rate times
 * frame time and stop once the shared isUp flag is set. Confirming passes the count to the stored
 * ExeFun callback. The ad path first lets the optional ExeFun1 gate veto the count, then calls the
 * callback with the ad flag once the ad completes.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using ELSANO;
using System.Collections.Generic;
using System.Collections;
using DG.Tweening;
using System;
using UnityEngine.Events;
using System.Security.Cryptography;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class BuyView : Form
{
    /// <summary>
    /// Assigned in Awake, so it points at the most recently awakened BuyView.
    /// </summary>
    public static BuyView Instance;
    public Image icon;
    public Text txtName;
    public Button btnAdd;
    public Button btnReduce;
    public Text txtNum;
    public Text txtMoney;
    public int m_buyNum;
    public GameObject gbBuy;
    public GameObject gbAdd;
    public Text txtdes;

    public ExeFun m_exeFun;
    /// <summary>
    /// Receives the chosen count, plus whether the purchase went through the ad path; the plain buy
    /// button leaves bAd at false.
    /// </summary>
    public delegate void ExeFun(int num, bool bAd = false);
    /// <summary>
    /// Units added or removed per second while a button is held. At 20 and 60 fps, fnum gains about
    /// 0.33 per frame, so the count steps by one roughly every third or fourth frame.
    /// </summary>
    public float rate = 20;

    /// <summary>
    /// Cleared on press; set on release, or by grow when the maximum is reached. Either way it ends
    /// whichever hold coroutine is running.
    /// </summary>
    bool isUp = false;
    int m_price;
    string m_icon;
    int m_maxNum;
    int m_adId;
    ExeFun1 m_fun1;
    /// <summary>
    /// Gate checked before an ad is shown; returning false cancels the ad purchase and leaves the
    /// dialog open.
    /// </summary>
    public delegate bool ExeFun1(int num);

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
        // Both buttons share OnClickUp, so releasing either one stops any running hold coroutine
        // through isUp.
        EventTriggerListener.Get(btnAdd.gameObject).onDown += OnClickDown;
        EventTriggerListener.Get(btnAdd.gameObject).onUp += OnClickUp;
        EventTriggerListener.Get(btnReduce.gameObject).onDown += OnClickDownReduce;
        EventTriggerListener.Get(btnReduce.gameObject).onUp += OnClickUp;
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_BuyView;
    }

    protected override void OnOpen()
    {
        // The count resets to 1 on every open, while price, maximum and callbacks keep whatever
        // the last Invoke or InvokeAdd stored.
        m_buyNum = 1;
        txtNum.text = m_buyNum.ToString();
        base.OnOpen();
    }

    protected override void OnReset()
    {

    }

    void OnClickDown(GameObject go)
    {
        AudioManager.Instance.PlaySound("button");
        isUp = false;
        // A new coroutine starts on each press; the one from an earlier press has already ended
        // because the release set isUp.
        StartCoroutine(grow());
    }

    void OnClickDownReduce(GameObject go)
    {
        AudioManager.Instance.PlaySound("button");
        isUp = false;
        StartCoroutine(reduce());
    }

    void OnClickUp(GameObject go)
    {
        AudioManager.Instance.PlaySound("button");
        isUp = true;
    }

    IEnumerator grow()
    {
        float fnum = 0;
        while (true)
        {
            if (isUp == true) break;
            fnum += rate * Time.deltaTime;
            if (fnum > 1)
            {
                // Only the integer part is added, and the leftover fraction is discarded when fnum
                // resets to 0.
                m_buyNum += (int)(fnum);
                fnum = 0;
            }
            // Clamps to the maximum and sets isUp, which ends the loop on its next pass even if
            // the button is still held.
            if (m_buyNum >= m_maxNum)
            {
                m_buyNum = m_maxNum;
                isUp = true;
            }
            txtNum.text = m_buyNum.ToString();
            txtMoney.text = (m_buyNum * m_price).ToString();
            // One iteration per frame; reduce yields null instead, which also waits one frame.
            yield return new WaitForEndOfFrame();
        }
    }

    IEnumerator reduce()
    {
        float fnum = 0;
        while (true)
        {
            if (isUp == true) break;
            fnum += rate * Time.deltaTime;
            // Stops holding down at 1, so the count never goes below the minimum through this
            // loop.
            if (m_buyNum == 1) break;
            if (fnum > 1)
            {
                m_buyNum -= (int)(fnum);
                fnum = 0;
            }
            // Guards against a multi-unit step overshooting below 1 on a long frame.
            if (m_buyNum < 1)
            {
                m_buyNum = 1;
            }
            txtNum.text = m_buyNum.ToString();
            txtMoney.text = (m_buyNum * m_price).ToString();
            yield return null;
        }
    }

    public void Show()
    {
        txtNum.text = m_buyNum.ToString();
        txtMoney.text = (m_buyNum * m_price).ToString();
        // The sprite is looked up by name from m_icon on every redraw.
        icon.sprite = ResourceManager.Instance.GetIcon(m_icon);
    }


    protected override void OnClose()
    {
        base.OnClose();
    }

    public void OnClickBuy()
    {
        AudioManager.Instance.PlaySound("button");
        // Uses whatever callback the latest Invoke or InvokeAdd stored, then closes the dialog.
        m_exeFun(m_buyNum);
        OnClickClose();
    }

    public void OnClickBuySeeAd()
    {
        AudioManager.Instance.PlaySound("button");
        if (m_fun1 != null)
        {
            // A false result from the gate returns before the ad starts, so nothing is bought.
            if (!m_fun1(m_buyNum))
            {
                return;
            }
        }
        // m_buyNum is read when the ad callback runs, not when the button was clicked.
        AppGame.Instance.SeeAdd(delegate ()
        {
            m_exeFun(m_buyNum, true);
            OnClickClose();
        }, m_adId, txtName.text);
    }

    public void OnClickAdd()
    {
        AudioManager.Instance.PlaySound("button");
        // Unlike holding, a tap at the maximum leaves the count unchanged and pops a message
        // instead.
        if (m_buyNum < m_maxNum)
        {
            m_buyNum += 1;
            Show();
        }
        else
        {
            HintUILayer.Instance.PopMsgBox("饲料太多了，食槽都放不下了，快升级猪舍吧！");
        }
    }

    public void OnClickReduce()
    {
        AudioManager.Instance.PlaySound("button");
        // The floor is 1; Show still redraws when the count is already at the minimum.
        if (m_buyNum > 1)
        {
            m_buyNum -= 1;
        }
        Show();
    }

    public void OnClickClose()
    {
        SafeClose(FormType.FORM_TYPE_BuyView);
    }

    /// <summary>
    /// Switches to the buy panel and stores price, callback, icon, cap, ad id and gate. Show runs
    /// before m_adId and m_fun1 are set, which is harmless because Show reads neither.
    /// </summary>
    public void Invoke(ExeFun fun, int price, string name, string strIcon, bool needAdd = true, int adAttId = 0, string des = "", int maxNum = int.MaxValue, ExeFun1 fun1 = null)
    {
        gbBuy.SetActive(true);
        gbAdd.SetActive(false);

        btnAdd.gameObject.SetActive(needAdd);
        btnReduce.gameObject.SetActive(needAdd);

        txtName.text = name;
        m_price = price;
        m_exeFun = fun;
        m_icon = strIcon;
        m_maxNum = maxNum;
        txtdes.text = des;
        Show();
        m_adId = adAttId;
        m_fun1 = fun1;
    }

    public void InvokeAdd(ExeFun fun, string name, string strIcon, bool needAdd = true, string des = "", int maxNum = int.MaxValue)
    {
        // Sets no price, ad id or gate, so the total shown uses the price from the last Invoke.
        m_maxNum = maxNum;
        gbBuy.SetActive(false);
        gbAdd.SetActive(true);

        btnAdd.gameObject.SetActive(needAdd);
        btnReduce.gameObject.SetActive(needAdd);

        txtName.text = name;
        m_exeFun = fun;
        m_icon = strIcon;
        txtdes.text = des;
        Show();
    }
}
