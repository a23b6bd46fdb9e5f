/*
 * Shows a short countdown before a mini-game run, drawing one digit sprite per remaining second
 * and keeping a pointer over the pig. OnOpen sets the end time ReadyTime seconds ahead, Update
 * draws and checks it, and closing invokes the _fun callback.
 */
using UnityEngine;
using ELSANO;
using UnityEngine.UI;
using System;

public class ReadyView : Form
{
    public static ReadyView Instance;
    public Image icon;
    public GameObject iconBk;
    public GameObject lblTxt;
    public float x = .5f;
    public float y = .5f;

    public delegate void _CallBak();
    public _CallBak _fun;

    public GameObject gbshouzhi;

    public DateTime m_closetime;
    public static int ReadyTime = 4;

    ShopItemslot item;
    protected override void Awake()
    {
        base.Awake();

        Instance = this;
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_ReadyView;
    }
    bool binit = false;
    protected override void OnOpen()
    {
        binit = true;
        m_closetime = AppGame.Instance.GetCurrentTime().AddSeconds(ReadyTime);
        iconBk.SetActive(true);
        base.OnOpen();
    }
    protected override void OnReset()
    {
        lblTxt.SetActive(false);
    }
    protected override void Update()
    {
        base.Update();
        int digit = 0;
        if (binit)
        {
            // Seconds are truncated, so 2.7 left draws the sprite whose name ends in 2. The
            // background hides on digit 0, and the form closes once the time goes negative.
            double secondsLeft = (m_closetime - AppGame.Instance.GetCurrentTime()).TotalSeconds;
            digit = (int)secondsLeft;
            if (secondsLeft < 0)
            {
                OnClickClose();
                return;
            }


            if (digit == 0)
            {
                iconBk.SetActive(false);
            }
            string icon_value = "UI_tubiao_zhujiemian_daojishi" + digit;
            icon.sprite = ResourceManager.Instance.GetIcon(icon_value);

            icon.SetNativeSize();
        }
        if (MapInstance.Instance.m_pig != null)
        {
            Vector3 p = Tools.WorldToUICameraScreenPos(MapInstance.Instance.m_pig.transform.position);
            gbshouzhi.transform.position = p + new Vector3(x, y);
        }
    }
    protected override void OnClose()
    {
        base.OnClose();
    }

    public void OnClickClose()
    {
        SafeClose(FormType.FORM_TYPE_ReadyView);
        // Clearing binit stops Update from closing again. _fun is invoked without a null check, so
        // it must be assigned before the countdown ends.
        binit = false;
        _fun();
    }
}
