/*
 * Runs a one-step turning tutorial. Show sets which half of the screen the player must press and
 * stores the callback. Once the form is open and past its grace period, Update waits for a press
 * on that half. A correct press turns the map's pig that way, starts it, runs the callback and
 * closes the form, and OnClose then records the close time on the map instance.
 */
using UnityEngine;

public class GameGuideView : ELSANO.Form
{
    public UnityEngine.UI.Text m_txt;

    public override ELSANO.FormType GetFormType()
    {
        return ELSANO.FormType.FORM_TYPE_GuideView;
    }

    /// <summary>
    /// Records the open time so that taps within the first second are ignored by Update, and
    /// forgets the last opening's correct press.
    /// </summary>
    protected override void OnOpen()
    {
        m_bOpen = true;
        bCorrectPress = false;
        m_openTime = AppGame.Instance.GetCurrentTime();
        base.OnOpen();
    }

    protected override void OnReset()
    {
        base.OnReset();
    }

    /// <summary>
    /// A value of 1 expects a right-half press; any other value expects a left-half press.
    /// </summary>
    int m_num = 0;
    private CallBack _callBack;
    public void Show(int num ,CallBack cb)
    {
        m_num = num;
        m_txt.text = num == 1? "点击<color=#FAFF00><size=40>右半屏幕</size></color>，控制猪猪<color=#FAFF00><size=40>右转</size></color>":"点击<color=#FAFF00><size=40>左半屏幕</size></color>，控制猪猪<color=#FAFF00><size=40>左转</size></color>";
        _callBack = cb;
    }

    bool m_bOpen = false;
    System.DateTime m_openTime;
    protected override void Update()
    {
        if(!m_bOpen)
        {
            return;
        }
        if ((AppGame.Instance.GetCurrentTime() - m_openTime).TotalSeconds < 1)
        {
            return;
        }
        // GetMouseButton reports a held button, so a press that is still down when the grace
        // period ends also counts. Integer halving puts the exact midpoint on the left: a width of
        // 1080 gives 540, and x = 540 counts as left.
        if (Input.GetMouseButton(0))
        {
            if (Input.mousePosition.x > Screen.width / 2)
            {
                if (m_num == 1)
                {
                    bCorrectPress = true;
                    ELSANO.MapInstance.Instance.m_pig.Direction(1);
                }
            }
            else
            {
                if (m_num != 1)
                {
                    ELSANO.MapInstance.Instance.m_pig.Direction(-1);
                    bCorrectPress = true;
                }
            }
           
        }
        if (bCorrectPress)
        {
            ELSANO.MapInstance.Instance.m_pig.SetStart();
            _callBack();
            OnClickClose();
        }
    }
    bool bCorrectPress = false;
    protected override void OnClose()
    {
        base.OnClose();
        m_bOpen = false;
        ELSANO.MapInstance.Instance.m_lastclickGuideTime = AppGame.Instance.GetCurrentTime();
    }
    public delegate void CallBack();

    public void OnClickClose()
    {
        ELSANO.Form.SafeClose(ELSANO.FormType.FORM_TYPE_GuideView);
    }
}
