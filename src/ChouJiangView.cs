/*
 * Runs a daily lucky-draw wheel that allows up to 5 spins a day, with a 5-minute wait between
 * spins. OnOpen zeroes the saved spin count when the calendar day has changed. OnReset decides
 * which of two start buttons is visible. Both click handlers check the limits, then set the spin
 * state on RoomManager and save it; the ad handler does this only inside the ad callback. Update
 * then slows the pointer each frame, maps its final angle to one of the 8 grid slots, and rewards
 * that slot, while also refreshing the countdown label.
 */
using UnityEngine;
using UnityEngine.UI;
using ELSANO;

public class ChouJiangView : Form
{
    public static ChouJiangView Instance;

    public GameObject m_dir;

    public UIItemGrid grid;
    public Text m_Time;

    public GameObject gbSeeadbtn;
    public GameObject gbbtn;

    /// <summary>
    /// Holds the pointer's Z angle in degrees; during a spin it only moves downward, into negative
    /// values.
    /// </summary>
    float m_rota;//初始方向
    float m_currentSpeed;//当前绕Z轴旋转速度
    /// <summary>
    /// Always a negative whole multiple of 45 (-1800 to -2115); the spin stops as soon as m_rota
    /// reaches or passes it.
    /// </summary>
    int m_range;//旋转范围
    bool m_begin;//是否开始旋转

    /// <summary>
    /// Deceleration in degrees per second per second, subtracted from m_currentSpeed every frame
    /// while spinning.
    /// </summary>
    public int rate = 20;//每秒减速

    /// <summary>
    /// Overwritten at the start of every spin, so the spin never uses this initial value.
    /// </summary>
    public float m_RotateSpeed = 1000000;//转速

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_ChouJiangView;
    }
    protected override void OnOpen()         
    {
        // Only the day-of-year is compared, so a draw on the same date of a different year would
        // not reset the count.
        if (AppGame.Instance.GetCurrentTime().DayOfYear != RoomManager.Instance.m_lastChouJiangTime.DayOfYear)
        {
            RoomManager.Instance.m_ChouJiangNum = 0;
            MPEventManager.Instance.AddNewEvent(MPETypes.Save);
        }
        m_dir.transform.localEulerAngles = new Vector3(0, 0, 0);
        base.OnOpen();
    }
    protected override void OnReset()
    {
        grid.DataProvider = ChouJiangAttr.mTemplateList;

        // With 24 hours or more since the last draw gbbtn is shown; otherwise gbSeeadbtn is shown.
        if ((AppGame.Instance.GetCurrentTime() - RoomManager.Instance.m_lastChouJiangTime).TotalHours >= 24)
        {
            gbSeeadbtn.SetActive(false);
            gbbtn.SetActive(true);
        }
        else
        {
            gbSeeadbtn.SetActive(true);
            gbbtn.SetActive(false);
        }
    }
    protected override void Update()
    {
        base.Update();
        if (m_begin)
        {
            // Speed drops linearly. With the default rate of 20, a spin starting at 945 deg/s
            // covers its 1890 degrees in a little over two seconds.
            m_currentSpeed -= Time.deltaTime * rate;
            m_rota -= m_currentSpeed * Time.deltaTime;
            m_dir.transform.localEulerAngles = new Vector3(0, 0, m_rota);
            // The check uses <=, so an overshoot from a large frame time still stops the spin.
            if (m_rota <= m_range)
            {
                m_begin = false;
                // The C# remainder keeps the sign, so the angle lands in (-360, 0], e.g. -1890.4 %
                // 360 = -90.4.
                m_rota = m_rota % 360;
                // The cast truncates toward zero. For example, -90.4/45 = -2.009 → -2, so nId = 6.
                // An angle of exactly 0 gives 8, which the % 8 below maps to slot 0.
                int nId = 8 + (int)(m_rota / 45);
                if (nId >= 8 || nId < 0)
                {
                    Debug.Log("");
                }
                nId = nId % 8;
                // The slot is picked by its position in the grid's child order, so the wheel art
                // must match that order.
                ChouJiangItemSlot slot = grid.GetComponentsInChildren<UIItemSlot>()[nId] as ChouJiangItemSlot;
                slot.OnClickItem();
                slot.GetReward();
            }
        }

        // A count of exactly 5 shows the used-up text. A count of 0, or more than 5 minutes since
        // the last draw, shows GO. Otherwise the label counts down to the last draw time plus 5
        // minutes.
        if (RoomManager.Instance.m_ChouJiangNum == 5)
        {
            m_Time.text = "本日次数用完";
        }
        else
        {
            var sp = AppGame.Instance.GetCurrentTime() - RoomManager.Instance.m_lastChouJiangTime;
            if (RoomManager.Instance.m_ChouJiangNum == 0 || sp.TotalMinutes > 5)
            {
                m_Time.text = "<size=80>GO</size>";
            }
            else
            {
                sp = RoomManager.Instance.m_lastChouJiangTime.AddMinutes(5) - AppGame.Instance.GetCurrentTime();
                m_Time.text = sp.ToString(@"hh\:mm\:ss");
            }
        }
    }
    protected override void OnClose()
    {
        base.OnClose();
    }
    public void OnClickChouJiang()
    {
        AudioManager.Instance.PlaySound("button");
        if (RoomManager.Instance.m_ChouJiangNum == 5)
        {
            HintUILayer.Instance.PopMsgBox("明天再来！");
            return;
        }
        if (RoomManager.Instance.m_ChouJiangNum > 0)
        {
            if ((AppGame.Instance.GetCurrentTime() - RoomManager.Instance.m_lastChouJiangTime).TotalMinutes < 5)
            {
                HintUILayer.Instance.PopMsgBox("休息一下，马上回来！");
                return;
            }
        }

        // The spin is set up only when the ad callback runs, so nothing changes if the ad never
        // completes.
        AppGame.Instance.SeeAdd(() => {
            Dirty(true);
            m_rota = 0;
            m_dir.transform.localEulerAngles = new Vector3(0, 0, 0);
            // Random.Range(0, 8) returns 0–7, so the target is 5 full turns plus 0–7 slots. For
            // example, 2 gives -1890 and a starting speed of 945.
            m_range = -(1800 + Random.Range(0, 8) * 45);//旋转范围
            m_RotateSpeed = -(m_range / 2f);//初始化转速
            m_currentSpeed = m_RotateSpeed; //初始为给定值
            m_begin = true; //转起来 ~
            // The draw is stamped when the spin starts, not when it ends, so the 5-minute wait
            // starts at the click.
            RoomManager.Instance.m_lastChouJiangTime = AppGame.Instance.GetCurrentTime();
            RoomManager.Instance.m_ChouJiangNum++;
            MPEventManager.Instance.AddNewEvent(MPETypes.Save);
        },AppGameStatisticsEvent.EvenValue.chouJiang,"抽奖");
        
    }

    public void OnClickChouJiangNoAd()
    {
        AudioManager.Instance.PlaySound("button");
        if (RoomManager.Instance.m_ChouJiangNum == 5)
        {
            HintUILayer.Instance.PopMsgBox("明天再来！");
            return;
        }
        if (RoomManager.Instance.m_ChouJiangNum > 0)
        {
            if ((AppGame.Instance.GetCurrentTime() - RoomManager.Instance.m_lastChouJiangTime).TotalMinutes < 5)
            {
                HintUILayer.Instance.PopMsgBox("休息一下，马上回来！");
                return;
            }
        }
        m_rota = 0;
        m_dir.transform.localEulerAngles = new Vector3(0, 0, 0);
        m_range = -(1800 + Random.Range(0, 8) * 45);//旋转范围
        m_RotateSpeed = -(m_range / 2f);//初始化转速
        m_currentSpeed = m_RotateSpeed; //初始为给定值
        m_begin = true; //转起来 ~
        RoomManager.Instance.m_lastChouJiangTime = AppGame.Instance.GetCurrentTime();
        RoomManager.Instance.m_ChouJiangNum++;
        MPEventManager.Instance.AddNewEvent(MPETypes.Save);
        Dirty(true);
    }


    public void OnClickClose()
    {
        // Stopping the spin before closing means a wheel closed mid-spin gives no reward, even
        // though the draw was already counted.
        m_begin = false;
        m_rota = 0;
        Form.SafeClose(FormType.FORM_TYPE_ChouJiangView);
    }
}
