/*
 * Shows the upgrade panel for a room's chemical machine, laid out the same way as the bb machine
 * panel. It also has a progress slider that Update refreshes every frame. The slider compares the
 * machine's last make time plus its frequency against the game clock. It advances only while the
 * room's bb machine holds at least 2 and the chemical stock is below capacity. ShowInfo stores the
 * room, and OnReset redraws from it after a Form_RoomBBHF event marks the form dirty.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ELSANO;

/// <summary>
/// 化肥机升级
/// </summary>
public class ChemicalMachineUplvView : Form
{
    public Text txtInfo;
    public Text txtneedMoney;
    public Text txtnum;
    public Slider m_slider;
    public Image m_icon;
    public static ChemicalMachineUplvView Instance;
    public Button uplv;
    Room m_room;



    protected override void Awake()
    {
        // The slider is switched on before base.Awake runs, so it is active from the first frame.
        m_slider.gameObject.SetActive(true);
        base.Awake();
        Instance = this;
    }
    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_CMUplvView;
    }
    protected override void OnOpen()
    {
        base.OnOpen();
    }

    protected override void OnReset()
    {
        if (m_room != null)
        {
            ShowInfo(m_room);
        }
    }
    public void ShowInfo(Room r)
    {
        m_room = r;
        string info = "<color=#FAFF00><size=26>当前等级:</size></color>" + m_room.m_chemicalMachine.m_attri.id + "\n";
        info += m_room.m_chemicalMachine.m_attri.des + "\n";
        ChemicalAttri nextAttr;
        // The next level is the template keyed id+1. When no such template exists, the panel shows
        // the max-level text and hides both the upgrade button and the cost row.
        if (ChemicalAttri.mTemplateList.TryGetValue(m_room.m_chemicalMachine.m_attri.id + 1, out nextAttr))
        {
            info += "<color=#FAFF00><size=26>下一等级:</size></color>" + (m_room.m_chemicalMachine.m_attri.id + 1) + "\n";
            info += nextAttr.des + "\n";
            uplv.gameObject.SetActive(true);
            txtneedMoney.transform.parent.gameObject.SetActive(true);

            // During an unlock, level 0 gets the building label and higher levels get the
            // upgrading label.
            if (m_room.m_chemicalMachine.m_beginUnLock)
            {
                if (m_room.m_chemicalMachine.m_attri.id == 0)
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
        // The cost shown is needMoney for the current level.
        txtneedMoney.text = m_room.m_chemicalMachine.m_attri.needMoney.ToString();

        txtnum.text = "<color=#00F3CD><size=30>化肥库存: </size></color>" + m_room.m_chemicalMachine.NUM;
        // Fullness is checked against GetCapacity() here, not against an attribute field.
        if (m_room.m_chemicalMachine.BHave() && m_room.m_chemicalMachine.NUM >= m_room.m_chemicalMachine.GetCapacity())
        {
            txtnum.text += "<color=#ffffff><size=30>(已经装满了)</size></color>";
        }

        m_icon.sprite = ResourceManager.Instance.GetIcon(m_room.m_chemicalMachine.m_attri.model);

    }

    public void Update()
    {
        if (m_room != null)
        {
            // Progress runs only while the bb machine has at least 2 and stock is below capacity.
            // For example, with 1 bb, or with stock at capacity, the slider drops to 0.
            if (m_room.m_bbMachine.NUM >= 2 && m_room.m_chemicalMachine.NUM < m_room.m_chemicalMachine.GetCapacity())
            {
                // leftFraction is the part of the cycle still left. For example, with frequency 60
                // and 15 s remaining, leftFraction = 0.25, so the slider shows 0.75.
                double leftFraction = (m_room.m_chemicalMachine.m_lastMakeTime.AddSeconds(m_room.m_chemicalMachine.m_attri.frequency) - AppGame.Instance.GetCurrentTime()).TotalSeconds / m_room.m_chemicalMachine.m_attri.frequency;
                // Once the cycle is overdue, leftFraction is negative and the value goes above 1,
                // where the slider clamps it.
                m_slider.value = (float)(1 - leftFraction);

            }
            else
            {
                // A stalled or full machine shows an empty bar.
                m_slider.value = 0;
            }
        }

    }

    public void OnClickUnLv()
    {
        // The upgrade request goes to the machine, and the panel closes right away without
        // redrawing.
        m_room.m_chemicalMachine.OnClickUplv();
        OnClickClose();
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    public void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_CMUplvView);
    }
    protected override void OnMPEventHandler(MPEventArgs args)
    {
        if (args.Type == MPETypes.Form_RoomBBHF)
        {
            Dirty(true);
        }

    }
}
