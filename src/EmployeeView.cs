/*
 * Lists every employee template for hiring. OnOpen subscribes the grid's select event, rebuilds
 * the list from EmployeeAttri.mTemplateList and shows the current money. OnReset then binds that
 * list to the grid, and OnClose removes the subscription. The statistics button hands off to
 * RoomManager.ShowEmployeeTips.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ELSANO;

public class EmployeeView : Form
{
    public static EmployeeView Instance;
    public UIItemGrid grid;
    List<UIItemData> m_lstDate = new List<UIItemData>();
    public Text m_money;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }
    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_EmployeeView;
    }
    protected override void OnOpen()
    {
        // Subscribed on every open and removed in OnClose; keeping these two paired stops handlers
        // from stacking across reopenings.
        grid._OnSelect += new UIItemGrid.OnSelect(ChangeSelect);
        // Clearing before refilling stops the list from growing each time the panel opens.
        m_lstDate.Clear();
        if (m_money != null)
        {
            m_money.text = RoomManager.Instance.m_money.ToString();
        }
        // Rows follow the dictionary's enumeration order.
        foreach (var kvp in EmployeeAttri.mTemplateList)
        {
            m_lstDate.Add(kvp.Value);
        }

        base.OnOpen();
    }
    protected override void OnReset()
    {
        base.OnReset();
        grid.DataProvider = m_lstDate;
    }

    protected override void OnClose()
    {
        base.OnClose();
        grid._OnSelect -= ChangeSelect;
    }

    void ChangeSelect(UIItemSlot selected)
    {
        if (selected != null)
        { }
    }

    public void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_EmployeeView);
    }

    public void OnClickTongji()
    {
        RoomManager.Instance.ShowEmployeeTips();
    }
}
