/*
 * Shows the upgrade panel for a room's bb machine. It displays the current level, the next level
 * looked up in the template table, the upgrade cost, the collected count and a clean button.
 * ShowInfo stores the room, and OnReset later rebuilds the panel from that same room. The click
 * handlers pass the action to the machine and then close or redraw the panel. Call ShowInfo before
 * any button is used, because every handler dereferences m_room.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ELSANO;
/// <summary>
/// 便便密码机升级
/// </summary>
public class BBUplvView : Form
{
    public Text txtInfo;
    public Text txtneedMoney;
    public Text txtnum;
    public Button btnClean;
    public Image m_icon;
    /// <summary>
    /// Awake sets this, so it always points at the most recently awakened panel.
    /// </summary>
    public static BBUplvView Instance;
    public Button uplv;
    Room m_room;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }
    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_BBUplvView;
    }
    protected override void OnOpen()
    {
        base.OnOpen();
    }
    protected override void OnReset()
    {
        // Until ShowInfo has supplied a room, a reset draws nothing.
        if(m_room != null)
        {
            ShowInfo(m_room);
        }
    }

    public void ShowInfo(Room r)
    {
        m_room = r;
        string info = "          <color=#FAFF00><size=26>当前等级:</size></color>" + m_room.m_bbMachine.m_attri.id + "\n";
        info += m_room.m_bbMachine.m_attri.des + " 容量："+ m_room.m_bbMachine.m_attri.capacity + "\n";

         BianBianMaAttri nextAttr;
        // The next level is the template keyed id+1. For example, at id 3 with no entry 4, the
        // panel shows the max-level text and hides both the upgrade button and the cost row.
        if (BianBianMaAttri.mTemplateList.TryGetValue(m_room.m_bbMachine.m_attri.id +1, out nextAttr))
        {
            info += "          <color=#FAFF00><size=26>下一等级:</size></color>" + (m_room.m_bbMachine.m_attri.id + 1) + "\n";
            info += nextAttr.des + " 容量：" + nextAttr.capacity + "\n";
            uplv.gameObject.SetActive(true);
            txtneedMoney.transform.parent.gameObject.SetActive(true);

            // While an unlock is running, the button label tells building (level 0) apart from
            // upgrading.
            if (m_room.m_bbMachine.m_beginUnLock)
            {
                if (m_room.m_bbMachine.m_attri.id == 0)
                {
                    uplv.GetComponentInChildren<Text>().text = "建造中";
                }
                else
                {
                    uplv.GetComponentInChildren<Text>().text = "升级中";
                }
            }
            else
            {
                uplv.GetComponentInChildren<Text>().text = "升级";
            }
        }
        else
        {
            info += "已是最高级";
            uplv.gameObject.SetActive(false);
            txtneedMoney.transform.parent.gameObject.SetActive(false);
        }
        txtInfo.text = info;
        // This is the current level's needMoney, and it is written even when the cost row has just
        // been hidden.
        txtneedMoney.text = m_room.m_bbMachine.m_attri.needMoney.ToString();
        txtnum.text = "<color=#00F3CD><size=30>已收集便便: </size></color>" + m_room.m_bbMachine.NUM;
        // The full suffix is added only when BHave() holds and NUM has reached the attribute
        // capacity.
        if (m_room.m_bbMachine.BHave() && m_room.m_bbMachine.NUM >= m_room.m_bbMachine.m_attri.capacity)
        {
            txtnum.text += "<color=#ffffff><size=30>(已经装满了)</size></color>";
        }
        if (m_room.m_bbMachine.m_needClean)
        {
            btnClean.gameObject.SetActive(true);
        }
        else
        {
            btnClean.gameObject.SetActive(false);
        }
        m_icon.sprite = ResourceManager.Instance.GetIcon(m_room.m_bbMachine.m_attri.model);

    }

    public void OnClickUnLv()
    {
        m_room.m_bbMachine.OnClickUplv();
        OnClickClose();
    }

    public void OnClickClean()
    {
        m_room.m_bbMachine.Clean();
        // The redraw runs after Clean, so the clean button's visibility reflects m_needClean as
        // Clean left it.
        ShowInfo(m_room);

        // Range with int bounds gives 30 to 59 love points; the setter takes the change.
        int loveNum = UnityEngine.Random.Range(30, 60);
        RoomManager.Instance.m_visitingGroup.LoveNum = loveNum;
        HintUILayer.Instance.PopMsgBox(string.Format("获取{0}爱心值", loveNum));
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

   public void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_BBUplvView);
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        MPETypes type = args.Type;


        // Only this event type marks the form dirty; all other events are ignored.
        if (type == MPETypes.Form_RoomBBHF)
        {
            Dirty(true);
        }

    }
}
