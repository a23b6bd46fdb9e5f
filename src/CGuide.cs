/*
 * Shows guide overlays defined by the GuideAttr template table and keeps the set of finished
 * guides. Load and Save persist finished guide ids, and Load also marks their templates finished.
 * UpdateEx is meant to be called repeatedly. It picks the first unfinished template whose
 * prerequisite is done and whose condition holds against room, employee and UI state, and hands it
 * to ShowGuide. ShowGuide checks that the template's form is on top and resolves its target, then
 * ShowGuideNext sets m_bShowGuid and places the overlay; once that flag is set, UpdateEx starts no
 * further guide.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using ELSANO;
using static UnityEngine.UI.GridLayoutGroup;

public class CGuide
{

    /// <summary>
    /// Condition kind that UpdateEx tests for each guide template before trying to show it.
    /// </summary>
    public enum Type
    {
        RoomLv,
        BuyPig,
        BuyFood,
        None,
        AddFood,
        gameOrder,
        SellPig,
        unlockRoom2,
        tax,
        bb,
        employee,
        BBNum,
        PigGame,
        /// <summary>
        /// No branch in UpdateEx handles tax1, so UpdateEx passes over any template with this
        /// condition.
        /// </summary>
        tax1,
        employee1,
        employee2,
        BBUpLv,
        HuaFeiUpLv,
        SellHuaFei,
        gameOrder1,
        unlockDaBaiPig,
        VisitorBuyPig,
        Xuanchuan,
        GetJingbi,
        Quest
    }

    public GuideAttr m_att;
    /// <summary>
    /// Reads the format Save writes: an Int32 count, then that many Int32 guide ids. Each id is
    /// marked finished on its template and re-added to m_lstFinish. Templates not listed keep
    /// whatever m_bFinish they already had, and a count of 0 leaves the list empty.
    /// </summary>
    public void Load(BinaryReader reader)
    {
        // Cleared first so that loading twice does not duplicate ids in the list.
        m_lstFinish.Clear();
        int nCount = reader.ReadInt32();
        for(int i=0;i< nCount; i++)
        {
            int id = reader.ReadInt32();
            GuideAttr.mTemplateList[id].m_bFinish = true;
            m_lstFinish.Add(id);
        }
    }
    /// <summary>
    /// Writes the count before the ids, in the order Load expects; e.g. finished ids 1 and 4 are
    /// written as 2, 1, 4.
    /// </summary>
    public void Save(BinaryWriter writer)
    {
        writer.Write(m_lstFinish.Count);
        for(int i=0;i< m_lstFinish.Count; i++)
        {
            writer.Write(m_lstFinish[i]);
        }
    }
    Form f;
    public bool m_bShowGuid;
    /// <summary>
    /// Returns at once while the camera moves or a guide overlay is up, so at most one guide is
    /// started per call.
    /// </summary>
    public void UpdateEx()
    {
        if (MainCameraController.Instance.m_bMoveCamera)
            return;
        if (m_bShowGuid)
            return;
        // Templates are tested in the table's enumeration order, and the first one ShowGuide
        // accepts ends the call, so that order sets priority among guides whose conditions hold at
        // the same time.
        foreach (KeyValuePair<int, GuideAttr> item in GuideAttr.mTemplateList)
        {
            if (!item.Value.m_bFinish)
            {
                // A template is eligible only when preId is 0 or its prerequisite template is
                // finished, which chains guides into a sequence.
                if (item.Value.preId == 0 || GuideAttr.mTemplateList[item.Value.preId].m_bFinish)
                {
                    if (item.Value.conditiontype == CGuide.Type.RoomLv)
                    {
                        Room r = RoomManager.Instance.GetRoom(0);
                        // ShowGuide runs only after the game-state test passes, because &&
                        // short-circuits. If ShowGuide returns false, the loop moves on to the
                        // next template.
                        if (r.m_roomLv == 0 && ShowGuide(item.Value))
                        {
                            return;
                        }
                    }
                    else if (item.Value.conditiontype == CGuide.Type.BuyPig)
                    {
                        Room r = RoomManager.Instance.GetRoom(0);
                        if (r.m_lstPig.Count == 0 && ShowGuide(item.Value))
                        {
                            return;
                        }
                    }
                    else if (item.Value.conditiontype == CGuide.Type.BuyFood)
                    {
                        Room r = RoomManager.Instance.GetRoom(0);
                        // Shown once room 0 has pigs but no food.
                        if (r.m_lstPig.Count > 0 && !r.m_haveFood && ShowGuide(item.Value))
                        {
                            return;
                        }
                    }
                    else if (item.Value.conditiontype == CGuide.Type.AddFood)
                    {
                        Room r = RoomManager.Instance.GetRoom(0);
                        BagItem foodItem = RoomManager.Instance.GetBagItem(ShopItemType.Food);
                        // Like BuyFood, but also requires a food item in the bag, looked up by
                        // ShopItemType.Food.
                        if (r.m_lstPig.Count > 0 && !r.m_haveFood && foodItem != null && ShowGuide(item.Value))
                        {
                            return;
                        }
                    }
                    else if (item.Value.conditiontype == CGuide.Type.None)
                    {
                        Room r = RoomManager.Instance.GetRoom(0);
                        // None has no game-state test; it shows as soon as its prerequisite is
                        // finished and its form is on top.
                        if (ShowGuide(item.Value))
                        {
                            return;
                        }
                    }
                    else if (item.Value.conditiontype == CGuide.Type.SellPig)
                    {
                        if (RoomManager.Instance.GetCanSellPig().Count > 0 && ShowGuide(item.Value))
                        {
                            return;
                        }
                    }
                    else if (item.Value.conditiontype == CGuide.Type.unlockRoom2)
                    {
                        bool unlockRoom2 = true;
                        //判断卖猪数量
                        Roomunlockatt att = Roomunlockatt.mTemplateList[1];
                        // continue skips only this template and tries the next one, unlike the
                        // return statements that end the whole call.
                        if (RoomManager.Instance.Money < att.needMoney)
                        {
                            continue;
                        }
                        // Every required pig type must reach its sell count. E.g. needing 5 sold
                        // of a type with 3 sold leaves 2 > 0, so the guide waits.
                        for (int i = 0; i < att.needSellPigType.Count; i++)
                        {
                            if ((att.needSellPigTypeNum[i] - RoomManager.Instance.GetSellPigNumByType(att.needSellPigType[i])) > 0)
                            {
                                unlockRoom2 = false;
                                break;
                            }
                        }
                        if (unlockRoom2 == false)
                            continue;

                        // The room info is shown before ShowGuide, so it appears even when
                        // ShowGuide then returns false.
                        RoomManager.Instance.ShowRoomInfo(1);
                        if (ShowGuide(item.Value))
                        {
                            return;
                        }
                    }
                    else if (item.Value.conditiontype == CGuide.Type.tax)
                    {
                        Room r = RoomManager.Instance.GetRoom(1);
                        if (r.m_roomLv > 0)
                        {
                            // TotalHours must exceed 1, so exactly one hour since the last tax is
                            // not enough, while 1.5 hours is.
                            if ((AppGame.Instance.GetCurrentTime() - r.m_lastTaxTime).TotalHours > 1)
                            {
                                RoomManager.Instance.ShowRoomInfo(1);
                                if (ShowGuide(item.Value))
                                {
                                    return;
                                }
                            }
                        }
                    }
                    else if (item.Value.conditiontype == CGuide.Type.bb)
                    {
                        Room r = RoomManager.Instance.GetRoom(0);
                        if (r.m_lstgbBB.Count > 0)
                        {
                            // The first entry of m_lstgbBB is looked up again by name in the
                            // scene. When found, it is moved to a fixed world position before the
                            // guide is tried, whether or not the guide then shows.
                            GameObject gb = GameObject.Find(r.m_lstgbBB[0].name);
                            if (gb != null)
                            {
                                gb.transform.position = new Vector3(14, 0.7f, 25.6f);
                                if (ShowGuide(item.Value))
                                {
                                    return;
                                }
                            }
                        }
                    }
                    else if (item.Value.conditiontype == CGuide.Type.employee)
                    {
                        // Requires MainView to exist with its open-door element inactive, plus pig
                        // type 3 among the types that can be bought.
                        if (MainView.Instance != null && !MainView.Instance.m_openDoor.isActiveAndEnabled)
                        {
                            if (RoomManager.Instance.GetAllCanBuyPigType().Contains(3))
                            {
                                if (ShowGuide(item.Value))
                                {
                                    return;
                                }
                            }
                        }
                    }
                    else if (item.Value.conditiontype == CGuide.Type.employee1)
                    {
                        Room r = RoomManager.Instance.GetRoom(1);
                        // Requires the employee home to be unlocked and no employee at index 3
                        // yet. employee2 below is the same check for index 4, plus at least one
                        // cured pig.
                        if (!RoomManager.Instance.m_employeeHome.bLock && !RoomManager.Instance.m_Employee[3].BHave)
                        {
                            if (ShowGuide(item.Value))
                            {
                                return;
                            }
                        }
                    }
                    else if (item.Value.conditiontype == CGuide.Type.employee2)
                    {
                        Room r = RoomManager.Instance.GetRoom(0);
                        if (!RoomManager.Instance.m_employeeHome.bLock && RoomManager.Instance.m_curePigNum > 0 && !RoomManager.Instance.m_Employee[4].BHave)
                        {
                            if (ShowGuide(item.Value))
                            {
                                return;
                            }
                        }
                    }
                    else if (item.Value.conditiontype == CGuide.Type.gameOrder)
                    {
                        Room r = RoomManager.Instance.GetRoom(0);
                        // Waits until GetSellPigCount reports no pigs to sell in room 0.
                        if (r.GetSellPigCount() == 0)
                        {
                            if (ShowGuide(item.Value))
                            {
                                return;
                            }
                        }
                    }
                    else if (item.Value.conditiontype == CGuide.Type.gameOrder1)
                    {
                        Room r = RoomManager.Instance.GetRoom(0);
                        if (ShowGuide(item.Value))
                        {
                            return;
                        }
                    }
                    else if (item.Value.conditiontype == CGuide.Type.BBNum)
                    {
                        Room r = RoomManager.Instance.GetRoom(0);
                        // All five tests must hold: no BB machine yet and none being unlocked,
                        // room 0 upgraded, m_BBNum of at least 4 (greater than 3), and pig 15
                        // unlocked.
                        if (!r.m_bbMachine.BHave() && !r.m_bbMachine.m_beginUnLock && r.m_roomLv > 0 && AppGame.Instance.m_BBNum > 3 && RoomManager.Instance.m_lstunlockPig.Contains(15))
                        {
                            RoomManager.Instance.ShowRoomInfo(0);
                            if (ShowGuide(item.Value))
                            {
                                return;
                            }
                        }
                    }
                    else if (item.Value.conditiontype == CGuide.Type.BBUpLv)
                    {
                        Room r = RoomManager.Instance.GetRoom(0);
                        // Shown when the BB machine is owned, not mid-unlock, and full (NUM at or
                        // above its capacity), and its id is below 5.
                        if (r.m_bbMachine.BHave() && !r.m_bbMachine.m_beginUnLock && r.m_bbMachine.NUM >= r.m_bbMachine.m_attri.capacity && r.m_bbMachine.id < 5)
                        {
                            if (ShowGuide(item.Value))
                            {
                                return;
                            }
                        }
                    }
                    else if (item.Value.conditiontype == CGuide.Type.HuaFeiUpLv)
                    {
                        Room r = RoomManager.Instance.GetRoom(0);
                        // Same pattern for the chemical machine, using GetCapacity instead of the
                        // capacity field.
                        if (r.m_chemicalMachine.BHave() && !r.m_chemicalMachine.m_beginUnLock && r.m_chemicalMachine.NUM >= r.m_chemicalMachine.GetCapacity() && r.m_chemicalMachine.id < 5)
                        {
                            if (ShowGuide(item.Value))
                            {
                                return;
                            }
                        }
                    }
                    else if (item.Value.conditiontype == CGuide.Type.PigGame)
                    {
                        Room r = RoomManager.Instance.GetRoom(1);
                        if (r.m_roomLv > 0)
                        {
                            if (ShowGuide(item.Value))
                            {
                                return;
                            }
                        }
                    }
                    else if (item.Value.conditiontype == CGuide.Type.SellHuaFei)
                    {
                        Room r = RoomManager.Instance.GetRoom(0);
                        // Requires room 0 upgraded, the chemical machine unlocked, and its
                        // m_gb_huaFei object present.
                        if (r.m_roomLv > 0 && !r.m_chemicalMachine.bLock && r.m_chemicalMachine.m_gb_huaFei != null)
                        {
                            if (ShowGuide(item.Value))
                            {
                                return;
                            }
                        }
                    }
                    else if (item.Value.conditiontype == CGuide.Type.unlockDaBaiPig)
                    {
                        if (RoomManager.Instance.m_lstunlockPig.Contains(3))
                        {
                            if (ShowGuide(item.Value))
                            {
                                return;
                            }
                        }
                    }
                    else if (item.Value.conditiontype == CGuide.Type.VisitorBuyPig)
                    {
                        if (MainView.Instance != null && MainView.Instance.m_btnVisitorBuyPig.isActiveAndEnabled)
                        {
                            if (ShowGuide(item.Value))
                            {
                                return;
                            }
                        }
                    }
                    else if (item.Value.conditiontype == CGuide.Type.Xuanchuan)
                    {
                        // At 20 or more total visitors, a Form_Main event is queued before the
                        // guide is tried.
                        if (RoomManager.Instance.m_visitingGroup.m_allVisitingNum >= 20)
                        {
                            MPEventManager.Instance.AddNewEvent(MPETypes.Form_Main);
                            if (ShowGuide(item.Value))
                            {
                                return;
                            }
                        }
                    }
                    else if (item.Value.conditiontype == CGuide.Type.GetJingbi)
                    {
                        // Requires the order director to be paused and m_bSendId to be positive.
                        if (RoomManager.Instance.m_gameOrder.m_director.state == PlayState.Paused && RoomManager.Instance.m_gameOrder.m_bSendId > 0)
                        {
                            if (ShowGuide(item.Value))
                            {
                                return;
                            }
                        }
                    }
                    else if (item.Value.conditiontype == CGuide.Type.Quest)
                    {
                        if (RoomManager.Instance.m_lstunlockPig.Contains(7))
                        {
                            if (ShowGuide(item.Value))
                            {
                                return;
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// btnName holds a form name, optionally followed by '|' and a button name inside that form.
    /// E.g. "A|B" targets button B in form A, and "A" targets form A itself. Returns false when the
    /// form is not on top or cannot be found, so UpdateEx can try again later.
    /// </summary>
    public bool ShowGuide(GuideAttr guide)
    {


        string[] names = guide.btnName.Split('|');
        Form topForm = MainUILayer.Instance.TopForm();
        //最上面的窗体和当前获取名称窗体不一样则不显示引导
        if (topForm != null && string.Compare(topForm.gameObject.name, names[0]) != 0)
            return false;
        GameObject formObj = UnityHelper.Find(AppGame.Instance._FormRoot, names[0], false);
        if (formObj == null)
            return false;

        if (names.Length > 1)
        {
            GameObject btnObj = UnityHelper.Find(formObj, names[1], false);
            if (btnObj != null && btnObj.transform.GetComponent<Button>() != null)
            {
                ShowGuideNext(formObj, btnObj, guide);
            }
        }
        else
        {
            ShowGuideNext(formObj, null, guide);
        }
        return true;
    }
    /// <summary>
    /// Sets m_bShowGuid first, which stops UpdateEx from starting guides; nothing in this class
    /// clears it.
    /// </summary>
    private void ShowGuideNext(GameObject formObj, GameObject btnObj, GuideAttr guide)
    {
        m_bShowGuid = true;
        // The open-door element on MainView is hidden while a guide is up.
        if (MainView.Instance.m_openDoor.gameObject.activeSelf)
        {
            MainView.Instance.m_openDoor.gameObject.SetActive(false);
        }
        GameObject objUi = (GameObject.Instantiate(ResourceManager.Instance.GetGui("Guide"))) as GameObject;
        if (objUi != null)
        {
            // A button named redPointGameOrder gets the overlay as its own child at 3.3 times
            // scale. Every other overlay is parented to the form at unit scale.
            if (btnObj != null && btnObj.name == "redPointGameOrder")
            {
                objUi.transform.parent = btnObj.transform;
                objUi.transform.localScale = new Vector3(3.3f, 3.3f, 3.3f);
            }
            else
            {
                objUi.transform.parent = formObj.transform;
                objUi.transform.localScale = Vector3.one;
            }
            // Without a button, the overlay sits at the form's local origin; with one, it takes
            // the button's world position.
            if (btnObj == null)
                objUi.transform.localPosition = Vector3.zero;
            else
                objUi.transform.position = btnObj.transform.position;
            objUi.transform.localRotation = Quaternion.identity;
            // Local z is reset to 0 so the overlay lies in its parent's plane, whatever depth the
            // copied world position gave it.
            objUi.transform.localPosition = new Vector3(objUi.transform.localPosition.x, objUi.transform.localPosition.y, 0);
            objUi.name = "Guide";
            GuideView guideView = objUi.GetComponent<GuideView>();
            if (btnObj == null)
            {
                // With no target button, a Button is added to the overlay itself, and that object
                // becomes the target GuideView.Show receives.
                GameObject guideObj = objUi.AddComponent<Button>().gameObject;
                guideView.Show(guideObj, guide);
            }
            else
            {
                guideView.Show(btnObj, guide);
            }
        }

    }

    /// <summary>
    /// Ids of finished guides in the order they were loaded or added; Save writes exactly this
    /// list.
    /// </summary>
    public List<int> m_lstFinish = new List<int>();
}
