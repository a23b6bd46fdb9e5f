/*
 * One prize cell of a lucky-draw wheel. OnReset reads the slot's ChouJiangAttr row and picks an
 * icon and label per reward type; for pig rewards it also decides which pig and how many, based on
 * the game's outstanding orders. GetReward later reads the same row and grants it: coins, love
 * points, a timed buff, pigs placed into the room with the fewest pigs, shards or food added to
 * the bag, or a visiting-group bonus counter. Most branches also send an analytics event. m_pig,
 * m_food and m_pigNum carry OnReset's choices over to GetReward.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using ELSANO;
using DG.Tweening;
using System;
using UnityEngine.Events;
using System.Security.Cryptography;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class ChouJiangItemSlot : UIItemSlot
{
    public Image icon;
    public Text txtNum;
    public Text txtDes;
    public ChouJiangAttr item;

    /// <summary>
    /// Chosen in OnReset and read by GetReward, so OnReset must run before GetReward for Pig,
    /// PigShuiPian and Food rewards (the food is the row's rewardId).
    /// </summary>
    PigAttribute m_pig;
    Food m_food;
    public int m_foodNum;
    public int m_pigNum;

    protected override void OnReset()
    {
        base.OnReset();
        // Re-enabled here because GetReward hides the icon for VisitingGroup rewards.
        icon.gameObject.SetActive(true);
        txtDes.text = "";
        item = GetItemData<ChouJiangAttr>();
        if (item.type == ChouJiangAttr.RewardType.Money)
        {
            icon.sprite = ResourceManager.Instance.GetIcon("UI_tubiao_zhujiemian_daliangjinbi");
            txtNum.text = "×" + item.num;
        }
        else if (item.type == ChouJiangAttr.RewardType.love)
        {
            icon.sprite = ResourceManager.Instance.GetIcon("ui_aixinzhi");
            txtNum.text = "×" + item.num;
        }
        else if (item.type == ChouJiangAttr.RewardType.MoneyBuff)
        {
            icon.sprite = ResourceManager.Instance.GetIcon("UI_tubiao_zhujiemian_daliangjinbi");
            txtNum.text = "小游戏收益翻倍";
        }
        else if (item.type == ChouJiangAttr.RewardType.Pig)
        {
            // Type 2 with a count of 1 is what remains when no order still needs pigs.
            int type = 2;
            m_pigNum = 0;

            // Orders and their entries are scanned in order, and the first pig type whose count
            // across all rooms is below the required number wins. m_pigNum becomes the full
            // required count, not the shortfall: an order needing 5 of a type while the rooms hold
            // 3 gives 5 pigs.
            for (int i = 0; i < ELSANO.RoomManager.Instance.m_gameOrder.m_lstdata.Count; i++)
            {
                Gameorder order = ELSANO.RoomManager.Instance.m_gameOrder.m_lstdata[i] as Gameorder;
                for (int j = 0; j < order.lstType.Count; j++)
                {
                    int extype = order.lstType[j];
                    if (ELSANO.RoomManager.Instance.GetAllRoomCurrentPigNum(extype) < order.lstNum[j])
                    {
                        type = extype;
                        m_pigNum = order.lstNum[j];
                        // Leaves the inner loop; the m_pigNum check below then leaves the outer
                        // loop.
                        break;
                    }
                }
                if (m_pigNum > 0)
                    break;
            }
            if (m_pigNum == 0)
                m_pigNum = 1;

            if (PigAttribute.mTemplateList.TryGetValue(type, out m_pig))
            {
                icon.sprite = ResourceManager.Instance.GetIcon(m_pig.icon);
                txtNum.text = "×" + m_pigNum;
            }
            else
            {
                // TryGetValue leaves m_pig at its default here.
                Debug.LogError("can not find id = " + type);
            }
        }
        else if (item.type == ChouJiangAttr.RewardType.PigShuiPian)
        {
            // Unity's integer Random.Range excludes its upper bound, so the roll is 1 or 2,
            // picking template 36 or 38 with equal odds. The choice is rerolled on every OnReset.
            int id = Random.Range(1, 3) == 1 ? 36 : 38;
            if (PigAttribute.mTemplateList.TryGetValue(id, out m_pig))
            {
                icon.sprite = ResourceManager.Instance.GetIcon(m_pig.icon);
                txtNum.text = "×" + item.num;
            }
        }
        else if (item.type == ChouJiangAttr.RewardType.Food)
        {
            // The row's rewardId is the key into the food templates; the matching food is kept in
            // m_food for GetReward.
            if (Food.mTemplateList.TryGetValue(item.rewardId, out m_food))
            {
                icon.sprite = ResourceManager.Instance.GetIcon(m_food.icon);
                txtNum.text = "×" + item.num;
            }
        }
        else if (item.type == ChouJiangAttr.RewardType.VisitingGroup)
        {
            icon.sprite = ResourceManager.Instance.GetIcon("UI_tubiao_zhujiemian_daliangjinbi");
            txtNum.text = string.Format("参观团3倍收益");
        }
    }

    /// <summary>
    /// Re-reads the row instead of trusting the field, but still uses the pig or food that OnReset
    /// picked.
    /// </summary>
    public void GetReward()
    {
        item = GetItemData<ChouJiangAttr>();
        if (item.type == ChouJiangAttr.RewardType.Money)
        {
            HintUILayer.Instance.PopMsgBox(string.Format("获取{0}金币", item.num));
            RoomManager.Instance.ModifyMoney(item.num, true);
            JsonData j = new JsonData();
            j["coin_type"] = "金币";
            j["coin_num"] = item.num;
            j["method"] = "抽奖";
            // Recorded after ModifyMoney, so coin_left is the balance including this prize.
            j["coin_left"] = RoomManager.Instance.Money;
            AppGame.Instance.SendCount("gt_get_coins", j.ToJson());
        }
        else if (item.type == ChouJiangAttr.RewardType.love)
        {
            HintUILayer.Instance.PopMsgBox(string.Format("获取{0}爱心值", item.num));
            // Love points are added directly to the visiting-group state, then events refresh the
            // main form and trigger a save.
            RoomManager.Instance.m_visitingGroup.m_loveNum += item.num;
            MPEventManager.Instance.AddNewEvent(MPETypes.Form_Main);
            MPEventManager.Instance.AddNewEvent(MPETypes.Save);
        }
        else if (item.type == ChouJiangAttr.RewardType.MoneyBuff)
        {
            // The expiry is set to five minutes after the current game time, replacing any earlier
            // expiry rather than extending it.
            RoomManager.Instance.m_lastChouJiangWinTime = AppGame.Instance.GetCurrentTime().AddMinutes(5);
            HintUILayer.Instance.PopMsgBox(string.Format("{0}分钟内小游戏收益翻倍", item.num));
            JsonData j = new JsonData();
            j["item_type"] = "道具";
            j["item_name"] = "小游戏收益翻倍";
            j["item_num"] = item.num;
            j["method"] = "幸运大转盘";
            AppGame.Instance.SendCount("gt_get_item", j.ToJson());
        }
        else if (item.type == ChouJiangAttr.RewardType.Pig)
        {
            HintUILayer.Instance.PopMsgBox(string.Format("获取{0}只{1}", m_pigNum, m_pig.name));

            // The target room is chosen once, so all m_pigNum pigs go into the same room.
            Room room = RoomManager.Instance.GetMinPigCountRoom();
            for (int i = 0; i < m_pigNum; i++)
            {
                room.CreatePig(m_pig.id, false);
            }
            JsonData j = new JsonData();
            j["item_type"] = "道具";
            j["item_name"] = m_pig.name;
            j["item_num"] = m_pigNum;
            j["method"] = "幸运大转盘";
            AppGame.Instance.SendCount("gt_get_item", j.ToJson());
        }
        else if (item.type == ChouJiangAttr.RewardType.PigShuiPian)
        {
            // The shard id comes from the template chosen randomly in OnReset.
            RoomManager.Instance.AddBagItem(ShopItemType.ShuiPian, m_pig.id, item.num);
            JsonData j = new JsonData();
            j["item_type"] = "碎片";
            j["item_name"] = PigAttribute.mTemplateList[m_pig.id].name;
            j["item_num"] = item.num;
            j["method"] = "幸运大转盘";
            AppGame.Instance.SendCount("gt_get_item", j.ToJson());
            HintUILayer.Instance.PopMsgBox(string.Format("获取{0}个{1}碎片", item.num, m_pig.name));
        }
        else if (item.type == ChouJiangAttr.RewardType.Food)
        {
            JsonData j = new JsonData();
            j["item_type"] = "道具";
            j["item_name"] = m_food.name;
            j["item_num"] = item.num;
            j["method"] = "幸运大转盘";
            AppGame.Instance.SendCount("gt_get_item", j.ToJson());
            RoomManager.Instance.AddBagItem(ShopItemType.Food, m_food.id, item.num);
            HintUILayer.Instance.PopMsgBox(string.Format("获取{0}袋{1}", item.num, m_food.name));
        }
        else if (item.type == ChouJiangAttr.RewardType.VisitingGroup)
        {
            JsonData j = new JsonData();
            j["item_type"] = "道具";
            j["item_name"] = "参观团3倍收益";
            j["item_num"] = item.num;
            j["method"] = "幸运大转盘";
            // Hides the icon and rewrites the label with the count, so the cell shows text only
            // until the next OnReset.
            icon.gameObject.SetActive(false);
            txtNum.text = string.Format("参观团3倍收益{0}次", item.num);
            // Increments a counter held on RoomManager; the Save event persists it.
            RoomManager.Instance.m_CJVisitingGroupNum += item.num;
            MPEventManager.Instance.AddNewEvent(MPETypes.Form_Main);
            MPEventManager.Instance.AddNewEvent(MPETypes.Save);
        }
    }

    protected override void Update()
    {
        base.Update();
    }
}
