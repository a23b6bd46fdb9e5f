/*
 * The food shop form. OnOpen takes the current room and rebuilds two lists: every Food template,
 * and the ids unlocked at the room's level. OnReset binds the full list to the grid and shows the
 * money. AddFood, called from shop rows, adds units one by one, marks the form dirty, and raises
 * Form_ShiCao so the feed view redraws, then a Save event. OnClickSeeAd grants a random batch of
 * food after an ad.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using ELSANO;
using UnityEngine.UI;

public class ShopView : Form
{
    public static ShopView Instance;
    public UIItemGrid grid;
    public Text des1;

    public GameObject gbShop;
    public UIItemGrid gridBag;

    public GameObject gbNofood;

    List<UIItemData> m_lstDate = new List<UIItemData>();

    public Text m_money;

    public List<int> m_lstfoodUnlockId = new List<int>();

    public Room m_room;
    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }
    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_SHOP;
    }

    protected override void OnOpen()
    {
        // Both lists are cleared first, so reopening does not duplicate entries.
        m_lstfoodUnlockId.Clear();
        m_room = RoomManager.Instance.GetCurrentRoom();
        m_room.CheckNowFood();
        gridBag._OnSelect += ChangeSelect;
        m_lstDate.Clear();
        foreach (KeyValuePair<int,Food> item in Food.mTemplateList)
        {
            m_lstDate.Add(item.Value);

            if (m_room.m_roomLv >= item.Value.needRoomLv)
            {
                // An id counts as unlocked when room level >= needRoomLv. Level 2 unlocks foods
                // that need 0, 1 or 2.
                m_lstfoodUnlockId.Add(item.Value.id);
            }
        }
        base.OnOpen();
    }

    /// <summary>
    /// Shop rows pass this to BuyView as the quantity limit.
    /// </summary>
    public static int maxNum;

    protected override void OnReset()
    {
        base.OnReset();
        if (m_money != null)
        {
            m_money.text = RoomManager.Instance.m_money.ToString();
        }
        grid.DataProvider = m_lstDate;
        des1.text = "饲料商店";
    }

    protected override void OnClose()
    {
        base.OnClose();
        gridBag._OnSelect -= ChangeSelect;
    }

    private BagItem m_food;
    private void ChangeSelect(UIItemSlot selected)
    {
    }

    public void AddFood(int id, int num)
    {
        // Makes one AddFood call per unit, so num 5 means five calls.
        for (int i = 0; i < num; i++)
        {
            m_room.AddFood(id);
        }
      
        Dirty(false);
        MPEventManager.Instance.AddNewEvent(MPETypes.Form_ShiCao);
        HintUILayer.Instance.PopMsgBox("猪仔再也不会把便便当巧克力了");
        MPEventManager.Instance.AddNewEvent(MPETypes.Save);
    }
    public void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_SHOP);
    }
    public void OnClickBag()
    {
        // Hides the shop panel; OnClickFood shows it again.
        gbShop.SetActive(false);
        Dirty(true);
    }
    public void OnClickFood()
    {
        AudioManager.Instance.PlaySound("button");
        gbShop.SetActive(true);
        
        Dirty(true);
    }

    public void OnClickSeeAd()
    {
        AudioManager.Instance.PlaySound("button");
        AppGame.Instance.SeeAdd(() =>
        {
            Room room = RoomManager.Instance.GetCurrentRoom();
            // Integer Range excludes its upper bound, so this gives 5 to 19 packs. The food drawn
            // at random is overridden by the room's current food when there is one.
            int num = UnityEngine.Random.Range(5, 20);
            int index = UnityEngine.Random.Range(0, m_lstfoodUnlockId.Count);
            int id = m_lstfoodUnlockId[index];
            if (room.m_currentFood != null)
            {
                id = room.m_currentFood.foodId;
            }
            Food food = Food.mTemplateList[id];
            // Caps the grant at 6000 in price. For example, price 500 × 15 = 7500, so num becomes
            // 6000/500 = 12.
            if (food.price * num > 6000)
            {
                num = 6000 / food.price;
            }
            for (int i = 0; i < num; i++)
            {
                room.AddFood(id);
            }

            JsonData json = new JsonData();
            json["item_type"] = "道具";
            json["item_name"] = food.name;
            json["item_num"] = num;
            json["method"] = "广告";
            AppGame.Instance.SendCount("gt_get_item", json.ToJson());

           // Ad grants are recorded as purchases, the same way paid buys are.
           RoomManager.Instance.AddBuyFoodNum(id, num);
            HintUILayer.Instance.PopMsgBox(string.Format("获取了{0}包{1}", num, Food.mTemplateList[id].name));
        }, 4, "shop ");
       
    }

    public void Show()
    {
        OnClickBag();
    }
}
