/*
 * Lists every Food template in a grid. The list is rebuilt on each open and bound in OnReset, and
 * the select handler is attached on open and removed on close.
 */
using System.Collections.Generic;
using UnityEngine;using ELSANO;
using UnityEngine.UI;

public class TrainingView : Form
{
    public static TrainingView Instance;

    private List<UIItemData> m_lstDate = new List<UIItemData>();
   
    public UIItemGrid grid;
    public Image icon;
    public Text des1;
    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }
    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_SHOP_Training;
    }

    protected override void OnOpen()
    {
        grid._OnSelect += ChangeSelect;
        // Cleared before filling, so repeated opens do not duplicate entries.
        m_lstDate.Clear();
        foreach (KeyValuePair<int, Food> item in Food.mTemplateList)
        {
            m_lstDate.Add(item.Value);
        }
       
        base.OnOpen();
    }

    protected override void OnReset()
    {
        grid.DataProvider = m_lstDate;
        
    }

    protected override void OnClose()
    {
        base.OnClose();
        // Removes the handler added in OnOpen, so subscriptions do not pile up across opens.
        grid._OnSelect -= ChangeSelect;
    }

    private void ChangeSelect(UIItemSlot selected)
    {
        if (selected != null)
        {
            
        }
    }

   public void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_SHOP_Training);
    }
}
