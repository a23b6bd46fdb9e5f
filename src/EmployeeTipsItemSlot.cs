/*
 * Draws one EmployeeData entry: the name and icon come from its employee's attribute template, and
 * the description is its prepared text.
 */
using UnityEngine.UI;
using ELSANO;

public class EmployeeTipsItemSlot : UIItemSlot
{
    public Image icon;
    public Text txtName;
    public Text txtDes;

    protected override void OnReset()
    {
        base.OnReset();
        EmployeeData data = GetItemData<EmployeeData>();
        txtName.text = data._e.m_attri.name;
        txtDes.text = data._txt;
        icon.sprite = ResourceManager.Instance.GetIcon(data._e.m_attri.icon);
    }
}
