/*
 * Shows a countdown to an end time and offers two ways to shorten it. Show fills in the name, icon
 * and description and stores two callbacks, and Update redraws the remaining time every frame,
 * closing the form once it has passed. The ad button calls the plain callback and closes. Holding
 * the love-points button repeatedly calls the second callback with m_dateTime by reference, so
 * that callback can move the end time directly.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using ELSANO;

public class InUpLvView : Form
{
    public static InUpLvView Instance;

    public Text m_showtxt;
    public Text m_txtName;
    public Text m_des;
    public Image icon;

    /// <summary>
    /// Gates Update; it is true only after Show and is cleared by OnOpen and OnClose.
    /// </summary>
    bool m_init;

    public delegate void ReduceTime();
    public ReduceTime m_exeFun;

    /// <summary>
    /// The ref parameter lets the callback overwrite m_dateTime in place, and the next Update shows
    /// the new countdown.
    /// </summary>
    public delegate void ReduceTime1(ref DateTime dt);
    public ReduceTime1 m_exeFun1;

    public Button m_btnuselovenum;

    bool isUp = false;


    protected override void Awake()
    {
        base.Awake();
        Instance = this;

        if (m_showtxt.gameObject.transform.GetComponent<DOTweenAnimation>() != null)
        {
            m_showtxt.gameObject.transform.GetComponent<DOTweenAnimation>().enabled = false;
        }

        EventTriggerListener.Get(m_btnuselovenum.gameObject).onDown += OnClickDown;
        EventTriggerListener.Get(m_btnuselovenum.gameObject).onUp += OnClickUp;
    }

    void OnClickDown(GameObject go)
    {
        AudioManager.Instance.PlaySound("button");
        isUp = false;
        // Stops an earlier hold loop, so two loops never spend love points at the same time.
        StopAllCoroutines();
        StartCoroutine(grow(go));
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_InUPLv;
    }

    IEnumerator grow(GameObject go)
    {
        // The loop ends on release or when the button goes inactive. The first call happens at
        // once and then every 0.4 s, so a 1.3 s hold calls it at 0, 0.4, 0.8 and 1.2 s, four
        // times.
        while (go.activeInHierarchy)
        {
            if (isUp) break;

            OnClickReduceTimeByLoveNum();
            yield return new WaitForSeconds(0.4f);
        }
    }

    void OnClickUp(GameObject go)
    {
        isUp = true;
    }

    protected override void OnOpen()
    {
        // Cleared before base.OnOpen, so Show has to be called after the form opens or Update
        // stays idle.
        m_init = false;
        base.OnOpen();
    }

    protected override void OnReset()
    {

    }

    TimeSpan timeLeft;
    DateTime m_dateTime;

    public void Show(DateTime endTime, string name, string strIcon, ReduceTime fun, string des = "", ReduceTime1 funLoveNum = null)
    {
        m_dateTime = endTime;
        m_txtName.text = name;
        m_init = true;
        icon.sprite = ResourceManager.Instance.GetIcon(strIcon);
        m_exeFun = fun;
        m_des.text = des;
        m_exeFun1 = funLoveNum;
    }

    protected override void OnClose()
    {
        base.OnClose();
        m_init = false;
    }

    protected override void Update()
    {
        if (!m_init)
        {
            return;
        }

        timeLeft = m_dateTime - AppGame.Instance.GetCurrentTime();
        // Once the end time has passed, the form is closed, but the negative span is still written
        // to the text that frame.
        if (timeLeft.TotalMinutes < 0)
        {
            OnClickClose();
        }
        m_showtxt.text = timeLeft.ToString(@"dd\.hh\:mm\:ss");
    }

    public void OnClickClose()
    {
        ELSANO.Form.SafeClose(FormType.FORM_TYPE_InUPLv);
    }

    public void OnClickReduceTimeByAd()
    {
        AudioManager.Instance.PlaySound("button");
        m_exeFun();
        OnClickClose();
    }

    public void OnClickReduceTimeByLoveNum()
    {
        m_exeFun1(ref m_dateTime);
    }

    /// <summary>
    /// Replays the DOTweenAnimation that Awake disabled; without one, it scales the text to 1.3
    /// over 0.2 s and then snaps it back to 1.
    /// </summary>
    public void playAnim()
    {
        if (m_showtxt.gameObject.transform.GetComponent<DOTweenAnimation>() != null)
        {
            m_showtxt.gameObject.transform.GetComponent<DOTweenAnimation>().enabled = true;
            m_showtxt.gameObject.transform.GetComponent<DOTweenAnimation>().DORestart(false);
        }
        else
        {
            m_showtxt.transform.DOScale(1.3f, 0.2f).OnComplete(() =>
            {
                m_showtxt.transform.localScale = Vector3.one;
            });
        }
    }

    public void ResetScale()
    {
        m_showtxt.transform.localScale = Vector3.one;
    }
}
