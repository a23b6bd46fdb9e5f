/*
 * Shows a summary panel of every pig room: the total pig capacity, the count of pigs for sale, one
 * slot per employee template and a grid of four room slots. Each employee slot dims itself when
 * that employee is not owned, and clicking it opens the employee home form. A side panel lists
 * every pig for sale; it starts hidden on each open and is filled only when the player asks for
 * it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using ELSANO;

public class RoomEmployItemslot : UIItemSlot
{
    public Image icon;
    public Image bhave;

    protected override void OnReset ()
    {
        base.OnReset ();

        // Employee types are 1-based, so type 1 reads m_Employee[0]; the overlay is shown only
        // while that entry is not owned.
        EmployeeAttri attri = GetItemData<EmployeeAttri> ();
        icon.sprite = ResourceManager.Instance.GetIcon (attri.icon);
        if (!RoomManager.Instance.m_Employee [attri.type - 1].BHave) {
            bhave.gameObject.SetActive (true);
        } else {
            bhave.gameObject.SetActive (false);
        }
    }

    public override void OnClickItem ()
    {
        base.OnClickItem ();
        RoomManager.Instance.m_employeeHome.ShowForm ();
    }
}

public class AllRoomInfoView : Form
{
    public Text txtpigNum;
    public Text txtCanBuyPigNum;
    public UIItemGrid m_gridemployee;
    public UIItemGrid m_gridRoom;
    public static AllRoomInfoView Instance;
    public GameObject gbSellPigInfo;
    public UIItemGrid m_gridallSellPig;
    Room m_room;

    protected override void Awake ()
    {
        base.Awake ();
        Instance = this;
    }

    public override FormType GetFormType ()
    {
        return FormType.FORM_TYPE_AllRoomInfoView;
    }

    protected override void OnOpen ()
    {
        base.OnOpen ();
        // Hiding the panel here means each open starts on the summary, even if the panel was left
        // open at the last close.
        gbSellPigInfo.SetActive (false);
    }

    protected override void OnReset ()
    {
        txtCanBuyPigNum.text = RoomManager.Instance.GetAllRoomMaxPigNum ().ToString ();
        txtpigNum.text = RoomManager.Instance.GetSellPigNum ().ToString ();

        List<UIItemData> allEmployee = new List<UIItemData> ();
        // Every employee template is shown, owned or not; ownership only changes how each slot
        // draws itself.
        foreach (var pair in EmployeeAttri.mTemplateList) {
            allEmployee.Add (pair.Value);
        }

        m_gridemployee.DataProvider = allEmployee;


        // The room grid always gets four slots; each RoomItemSlot uses its index to look up its
        // room.
        m_gridRoom.RefreshSlots (4);
    }

    protected override void Update ()
    {
        base.Update ();
    }

    protected override void OnClose ()
    {
        base.OnClose ();
    }

    public void OnClickClose ()
    {
        Form.SafeClose (FormType.FORM_TYPE_AllRoomInfoView);
    }

    public void OnClickShowAllsellPigInfo ()
    {
        // The grid is filled before the panel is shown, so the panel always opens on the current
        // list.
        m_gridallSellPig.DataProvider = RoomManager.Instance.GetAllSellPig ();
        gbSellPigInfo.SetActive (true);
    }

    public void OnclickcloseAllsell ()
    {
        gbSellPigInfo.SetActive (false);
    }

}
