using UnityEngine;
using ELSANO;
using System;

public class VSellpigItemSlot : UIItemSlot
{
    public UnityEngine.UI.Image iconPerson;
    public UnityEngine.UI.Image iconPig;
    public VisitorPic go;
    public int m_pigId;
    protected override void OnReset()
    {
        base.OnReset();
        go = GetItemData<VisitorPic>();
        iconPerson.sprite = ELSANO.ResourceManager.Instance.GetIcon(go.icon);
        // A pig is picked at random from the visitor's types on every reset, so refreshing the
        // slot can change the offered pig and the price.
        int id = UnityEngine.Random.Range(0, go.m_pigtype.Count);
        m_pigId = go.m_pigtype[id];
        iconPig.sprite = ELSANO.ResourceManager.Instance.GetIcon(PigAttribute.mTemplateList[m_pigId].icon);
    }

}
