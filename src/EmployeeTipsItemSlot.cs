using UnityEngine.UI;
using ELSANO;

public class EmployeeTipsItemSlot : UIItemSlot
{
    public Image icon;
    public Text txtName;
    public Text txtDes;

    /// <summary>
    /// Expects EmployeeData items whose _e carries an m_attri.
    /// </summary>
    protected override void OnReset()
    {
        base.OnReset();
        EmployeeData d = GetItemData<EmployeeData>();
        txtName.text = d._e.m_attri.name;
        txtDes.text = d._txt;
        icon.sprite = ResourceManager.Instance.GetIcon(d._e.m_attri.icon);
    }
}
