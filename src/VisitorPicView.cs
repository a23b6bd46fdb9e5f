/*
 * Lists every VisitorPic template as a grid entry and rebuilds that list on each reset. When the
 * form opens and a money text is set, it also shows the room manager's current money.
 */
using System.Collections.Generic;

public class VisitorPicView : ELSANO.Form
{
    protected override void Awake()
    {
        base.Awake();
    }

    public override ELSANO.FormType GetFormType()
    {
        return ELSANO.FormType.FORM_TYPE_VPicView;
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        if(m_money != null)
        {
            m_money.text = ELSANO.RoomManager.Instance.m_money.ToString();
        }
        
    }
    public ELSANO.UIItemGrid grid;
    public UnityEngine.UI.Text m_money;
    protected override void OnReset()
    {
        base.OnReset();
        List<ELSANO.UIItemData> datas = new List<ELSANO.UIItemData>();
        // Grid order follows the template collection's enumeration order.
        foreach(var vi in VisitorPic.mTemplateList)
        {
            datas.Add(vi.Value);
        }
        grid.DataProvider = datas;
    }
    protected override void OnClose()
    {
        base.OnClose();
    }

    public void OnClickClose()
    {
        ELSANO.Form.SafeClose(ELSANO.FormType.FORM_TYPE_VPicView);
    }

    

}
