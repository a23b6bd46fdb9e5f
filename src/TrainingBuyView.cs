/*
 * Lists the TrainingAttri templates whose type matches a given training. Show must run before any
 * row reads m_train. A Form_Buy event marks the form dirty, and OnReset then rebinds the list and
 * refreshes the money text.
 */
using System.Collections.Generic;
using UnityEngine;
using ELSANO;
using UnityEngine.UI;

public class TrainingBuyView : Form
{
    public static TrainingBuyView Instance;

    private List<UIItemData> m_lstDate = new List<UIItemData>();
   
    public UIItemGrid grid;

    public Text m_money;

    public Training m_train;
    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }
    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_TrainingBuyView;
    }

    public void Show( Training train)
    {
        m_train = train;
        // Cleared on every Show, so switching trainings replaces the list.
        m_lstDate.Clear();
        foreach (KeyValuePair<int, TrainingAttri> item in TrainingAttri.mTemplateList)
        {
            // Templates store type as an int, so the training's type is cast for the comparison.
            if (item.Value.type != (int)m_train.m_type)
            {
                continue;
            }

            m_lstDate.Add(item.Value);
        }
        // Dirty(true) makes the new list reach the grid without waiting for a buy event.
        Dirty(true);
    }

    protected override void OnOpen()
    {
        grid._OnSelect += ChangeSelect;
        base.OnOpen();
    }

    protected override void OnReset()
    {
        base.OnReset();
        if (m_money != null)
        {
            m_money.text = RoomManager.Instance.m_money.ToString();
        }
        grid.DataProvider = m_lstDate;
        
    }

    protected override void OnClose()
    {
        base.OnClose();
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
        Form.SafeClose(FormType.FORM_TYPE_TrainingBuyView);
    }


    protected override void OnMPEventHandler(MPEventArgs args)
    {
        if(args.Type == MPETypes.Form_Buy)
        {
            Dirty(true);
        }

    }
}
