/*
 * Shows one visitor's icon beside one pig drawn at random from that visitor's pig types, and the
 * draw repeats on every reset. VisitorSellPigView reads m_pigId to price and create the pig.
 */
using UnityEngine;
using ELSANO;
using System;

public class VSellpigItemSlot : UIItemSlot
{
    public UnityEngine.UI.Image iconPerson;
    public UnityEngine.UI.Image iconPig;
    public VisitorPic visitor;
    public int m_pigId;
    protected override void OnReset()
    {
        base.OnReset();
        visitor = GetItemData<VisitorPic>();
        iconPerson.sprite = ELSANO.ResourceManager.Instance.GetIcon(visitor.icon);
        int index = UnityEngine.Random.Range(0, visitor.m_pigtype.Count);
        m_pigId = visitor.m_pigtype[index];
        iconPig.sprite = ELSANO.ResourceManager.Instance.GetIcon(PigAttribute.mTemplateList[m_pigId].icon);
    }

}
