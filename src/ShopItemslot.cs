/*
 * One shop row for a Food item. OnReset fills the texts and icon and shows a lock notice when the
 * room's level is below needRoomLv. A buy click first asks the room's m_SiChao whether one unit
 * fits. It then opens BuyView with ExeFun as the completion and a money check as the validator.
 * ExeFun checks capacity again for the chosen amount, applies the per-food cap and checks money.
 * It then adds the food, records the purchase, deducts coins and reports the spend.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using ELSANO;
using UnityEngine.UI;
public class ShopItemslot : UIItemSlot
{
    public Text name;
    public Text des;
    public Text price;
    public Image icon;
    public Food m_ShopItem;
    public Text m_unlockInfo;

    protected override void OnReset()
    {
        base.OnReset();
         m_ShopItem = GetItemData<Food>();
        name.text = m_ShopItem.name;
        des.text = m_ShopItem.des;
        price.text = m_ShopItem.price.ToString();
        icon.sprite = ResourceManager.Instance.GetIcon(m_ShopItem.icon);
        // The notice's parent object is shown or hidden as a whole.
        if (RoomManager.Instance.GetCurrentRoom().m_roomLv < m_ShopItem.needRoomLv)
        {
            m_unlockInfo.text = string.Format("需要猪舍{0}级解锁", m_ShopItem.needRoomLv);
            m_unlockInfo.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            m_unlockInfo.transform.parent.gameObject.SetActive(false);
        }
    }

    public void OnClickBuy()
    { 
        AudioManager.Instance.PlaySound("button");
        // This pre-check uses a quantity of 1; the real amount is checked again in ExeFun.
        if (!RoomManager.Instance.GetCurrentRoom().m_SiChao.CanAddFood1(new BagItem(ShopItemType.Food, m_ShopItem.id, 1)))
        {
            return;
        }

        (MainUILayer.Instance.PushForm("BuyView") as BuyView).Invoke(ExeFun, m_ShopItem.price, m_ShopItem.name, m_ShopItem.icon, true, 4, des.text,ShopView.maxNum, (num) =>
         {
             // The validator refuses when the total exceeds the balance. For example, price 50 × 3
             // = 150 against 100 coins returns false.
             int needMoney = m_ShopItem.price*num;
             if (RoomManager.Instance.Money < needMoney)
             {
                 HintUILayer.Instance.PopMsgBox("金币不够");
                 return false;
             }

             return true;
         });
    }
    private void ExeFun(int num, bool bAd = false)
    {
        // Capacity is checked again, now with the chosen amount.
        if (!RoomManager.Instance.GetCurrentRoom().m_SiChao.CanAddFood1(new BagItem(ShopItemType.Food, m_ShopItem.id, num)))
        {
            return;
        }

        List<UIItemData> lstFood = RoomManager.Instance.GetCurrentRoom().GetNowFood();
        for (int i = 0; i < lstFood.Count; i++)
        {
            FoodEx food = lstFood[i] as FoodEx;
            // Units already held of this food plus the new ones must not exceed GetMaxNum(). For
            // example, 8 held + 5 bought against a max of 10 is refused.
            if (food.foodId == m_ShopItem.id && food.num + num > RoomManager.Instance.GetCurrentRoom().m_SiChao.GetMaxNum())
            {
                HintUILayer.Instance.PopMsgBox(string.Format("{0}大于{1}", m_ShopItem.name, RoomManager.Instance.GetCurrentRoom().m_SiChao.GetMaxNum()));
                return;
            }
        }
       
        int needMoney =    m_ShopItem.price * num;
        // The ad flag takes 20% off, truncated: 1000 becomes 800 and 999 becomes 799.
        if (bAd)
        {
            needMoney = (int)(needMoney * 0.8f);
        }
        if (RoomManager.Instance.Money < needMoney)
        {
            // A shortfall under 6000 offers an ad that grants the food. A larger shortfall only
            // states the amount needed.
            if ((needMoney - RoomManager.Instance.Money) < 6000)
            {
                HintUILayer.Instance.PopMsgBox("金币不够");

                (MainUILayer.Instance.PushForm("MessageBox4") as MessageBox).Show("金币不足", "", "", "观看广告", () =>
                {
                    // On ad completion, the food is added and counted with no coins deducted, and
                    // BuyView closes.
                    AppGame.Instance.SeeAdd(() =>
                    {
                        ShopView.Instance.AddFood(m_ShopItem.id, num);
                        RoomManager.Instance.AddBuyFoodNum(m_ShopItem.id,  num);
                        BuyView.Instance.OnClickClose();
                    }, AppGameStatisticsEvent.EvenValue.games_money);

                }, "UI_tubiao_zhujiemian_daliangjinbi", false, "", "金币不足，是否需要广告补足");
            }
            else
            {
                HintUILayer.Instance.PopMsgBox(string.Format("需要{0}金币", needMoney));

            }
            return;
        }

        // Coins are deducted after the food is added. The report then logs the balance as it
        // stands after the deduction.
        ShopView.Instance.AddFood(m_ShopItem.id, num);
        RoomManager.Instance.AddBuyFoodNum(m_ShopItem.id, num);
        RoomManager.Instance.ModifyMoney(-needMoney, true, true);
        JsonData json = new JsonData();
        json["coin_type"] = "金币";
        json["coin_num"] = -needMoney;
        json["method"] = "购买饲料";
        json["coin_left"] = RoomManager.Instance.Money;
        AppGame.Instance.SendCount("gt_cost_coins", json.ToJson());
    }
  
}
