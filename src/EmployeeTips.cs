/*
 * Shows a list of employee entries supplied by a caller. ShowContent makes the given list the
 * grid's data; OnReset loads nothing, so the panel stays empty until ShowContent is called.
 */
using System.Collections.Generic;
using UnityEngine;
using ELSANO;
using UnityEngine.UI;

public class EmployeeTips : Form
{
    public static EmployeeTips Instance;

    public UIItemGrid grid;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }
    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_EmployeeTips;
    }
    protected override void OnOpen()
    {
        base.OnOpen();
    }
    protected override void OnReset()
    {
    }


    public void ShowContent(List<UIItemData> lst)
    {
        // The caller's list is used directly as the grid data.
        grid.DataProvider = lst;
    }

    protected override void OnClose()
    {
        base.OnClose();

    }

    void ChangeSelect(UIItemSlot selected)
    {
        if (selected != null)
        { }
    }

    public void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_EmployeeTips);
    }
}
