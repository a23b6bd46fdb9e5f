/*
 * One row in the pig catalogue. OnReset draws the pig's name, description, unlock price, required
 * room level and shard progress, and shows either the locked layout or the unlocked layout
 * depending on whether the id is in m_lstunlockPig. A locked pig unlocks by spending its shards
 * plus coins: at full price, at 70% of the price after an ad, or through an ad offer when the
 * player is fewer than 6000 coins short. An unlocked pig can be bought into the current room for
 * coins, with the same under-6000 ad offer, and its shards can be taken to ExchangeView.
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

public class PigUnlockItemSlot : MonoBehaviour
{
    public Image icon;
    public Text txtName;
    public Text txtDes;
    public Text txtMoney;
    public Text txtlv;
    public GameObject m_gbexchange;
    public GameObject m_gbUnlock;
    public Text m_txtShuiPian;
    /// <summary>
    /// Must be assigned before OnReset or any click handler runs, since every method reads it
    /// without a null check.
    /// </summary>
    public PigAttribute item;
    public GameObject m_gbunLockFei;
    public GameObject m_gbRedPoint;
    public GameObject gbBuypig;
    public Text txtbuyNeedMoney;

    public void OnReset()
    {
        txtName.text = item.name;
        txtDes.text = item.des;
        txtMoney.text = item.unlockNeedJinbi.ToString();
        txtlv.text = string.Format("(需要{0}级猪舍)", item.roomLv);
        icon.sprite = ResourceManager.Instance.GetIcon(item.icon);

        var room = ELSANO.RoomManager.Instance.GetCurrentRoom();
        m_txtShuiPian.text = string.Format("{0}/{1}", RoomManager.Instance.GetBagItemNum(ShopItemType.ShuiPian, item.id), item.unlockNeedShuiPianNum);

        m_gbRedPoint.SetActive(false);
        txtMoney.transform.parent.gameObject.SetActive(true);
        // Unlocked pigs hide the unlock price and controls and show the exchange button and the
        // buy price instead.
        if (RoomManager.Instance.m_lstunlockPig.Contains(item.id))
        {
            m_gbexchange.SetActive(true);
            m_gbUnlock.SetActive(false);
            txtMoney.transform.parent.gameObject.SetActive(false);
            gbBuypig.SetActive(true);
            txtbuyNeedMoney.text = item.bPrice.ToString();
        }
        else
        {
            gbBuypig.SetActive(false);
            // Uses the same 70% threshold as OnClickUnlockByAd, truncated by the cast: 1000 gives
            // 700, and 999 gives 699.
            int payMoney = (int)(item.unlockNeedJinbi * 0.7);
            if (RoomManager.Instance.Money >= payMoney)
            {
                // The red dot appears only when the coins cover the 70% price and the shards are
                // complete; otherwise it stays off from the reset above.
                m_gbRedPoint.SetActive(RoomManager.Instance.GetBagItemNum(ShopItemType.ShuiPian, item.id) >= item.unlockNeedShuiPianNum ? true : false);
            }
            m_gbUnlock.SetActive(true);
            m_gbexchange.SetActive(false);
        }
    }

    public void OnClickUnlock()
    {
        AudioManager.Instance.PlaySound("button");
        var room = ELSANO.RoomManager.Instance.GetCurrentRoom();
        // Shards are checked first; with too few, no coin check or ad offer happens.
        if (RoomManager.Instance.GetBagItemNum(ShopItemType.ShuiPian, item.id) >= item.unlockNeedShuiPianNum)
        {
            int needMoney = item.unlockNeedJinbi;
            // Offers an ad only when the player is short by 1 to 5999 coins. With a price of
            // 10000, a balance of 5000 gets the offer, while a balance of 3000 falls through to
            // the else branch and only shows the required amount.
            if (needMoney > ELSANO.RoomManager.Instance.Money && needMoney - ELSANO.RoomManager.Instance.Money < 6000)
            {
                HintUILayer.Instance.PopMsgBox("我们需要更多的金币！");
                var form = MainUILayer.Instance.PushForm("MessageBox4") as MessageBox;
                form.Show("广告获取", "", "", "广告",
                    delegate ()
                    {
                        AppGame.Instance.SeeAdd(delegate ()
                        {
                            // After the ad completes, this path consumes the shards and records
                            // the unlock without deducting needMoney.
                            RoomManager.Instance.RemoveBagItem(ShopItemType.ShuiPian, item.id, item.unlockNeedShuiPianNum);
                            RoomManager.Instance.m_lstunlockPig.Add(item.id);
                            JsonData j = new JsonData();
                            j["type"] = "猪猪种类";
                            j["name"] = item.name;
                            AppGame.Instance.SendCount("furniture_new", j.ToJson());
                            QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.PigUnlock, item.id, 1);
                            HintUILayer.Instance.PopMsgBox("恭喜获得了新的猪猪，去看看它长什么样子吧！");

                            var form9 = MainUILayer.Instance.PushForm("MessageBox9") as MessageBox;
                            form9.Show("恭喜获得新猪猪", "", "", "知道了", null, item.icon, false, "", item.des);
                            MPEventManager.Instance.AddNewEvent(MPETypes.Form_Room);
                            MPEventManager.Instance.AddNewEvent(MPETypes.Save);

                            if (Random.Range(0, 100) < 30)
                            {
                                int cost = RoomManager.Instance.Money;
                                RoomManager.Instance.ModifyMoney(-cost, true);
                                JsonData j1 = new JsonData();
                                j1["coin_type"] = "金币";
                                j1["coin_num"] = -cost;
                                j1["method"] = "解锁猪";
                                j1["coin_left"] = RoomManager.Instance.Money;
                                AppGame.Instance.SendCount("gt_cost_coins", j1.ToJson());
                            }
                        }, AppGameStatisticsEvent.EvenValue.games_money);
                    }, "UI_tubiao_zhujiemian_daliangjinbi", false, "", "金币不足，是否需要广告补足");
            }
            else
            {
                if (needMoney <= ELSANO.RoomManager.Instance.Money)
                {
                    // Full-price path: shards, the unlock list, the quest count and the coins are
                    // all updated before the congratulation form opens.
                    QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.PigUnlock, item.id, 1);
                    RoomManager.Instance.RemoveBagItem(ShopItemType.ShuiPian, item.id, item.unlockNeedShuiPianNum);
                    RoomManager.Instance.m_lstunlockPig.Add(item.id);
                    JsonData j1 = new JsonData();
                    j1["type"] = "猪猪种类";
                    j1["name"] = item.name;
                    AppGame.Instance.SendCount("furniture_new", j1.ToJson());
                    // The charge happens before coin_left is read, so the event reports the
                    // balance after the deduction.
                    RoomManager.Instance.ModifyMoney(-needMoney, true);
                    JsonData j = new JsonData();
                    j["coin_type"] = "金币";
                    j["coin_num"] = -needMoney;
                    j["method"] = "解锁猪";
                    j["coin_left"] = RoomManager.Instance.Money;
                    AppGame.Instance.SendCount("gt_cost_coins", j.ToJson());
                    var form = MainUILayer.Instance.PushForm("MessageBox9") as MessageBox;
                    form.Show("恭喜解锁" + item.name, "", "", "知道了", null, item.icon, false, "", item.des);
                    MPEventManager.Instance.AddNewEvent(MPETypes.Form_Room);
                }
                else
                {
                    HintUILayer.Instance.PopMsgBox(string.Format("需要{0}金币", needMoney));
                }
            }
        }
        else
        {
            HintUILayer.Instance.PopMsgBox("碎片不足哦，亲！");
        }
    }

    public void OnClickUnlockByAd()
    {
        AudioManager.Instance.PlaySound("button");
        var room = ELSANO.RoomManager.Instance.GetCurrentRoom();
        // 70% of the unlock price, truncated to an int; this is charged when the ad completes.
        int needMoney1 = (int)(item.unlockNeedJinbi * 0.7);
        // The coin and shard checks run before the ad, and the callback does not repeat them.
        if (RoomManager.Instance.Money >= needMoney1)
        {
            if (RoomManager.Instance.GetBagItemNum(ShopItemType.ShuiPian, item.id) >= item.unlockNeedShuiPianNum)
            {
                AppGame.Instance.SeeAdd(delegate ()
                {
                    RoomManager.Instance.RemoveBagItem(ShopItemType.ShuiPian, item.id, item.unlockNeedShuiPianNum);
                    RoomManager.Instance.m_lstunlockPig.Add(item.id);
                    JsonData j = new JsonData();
                    j["type"] = "猪猪种类";
                    j["name"] = item.name;
                    AppGame.Instance.SendCount("furniture_new", j.ToJson());
                    QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.PigUnlock, item.id, 1);
                    RoomManager.Instance.ModifyMoney(-needMoney1, true);
                    JsonData j1 = new JsonData();
                    j1["coin_type"] = "金币";
                    j1["coin_num"] = -needMoney1;
                    j1["method"] = "解锁猪";
                    j1["coin_left"] = RoomManager.Instance.Money;
                    AppGame.Instance.SendCount("gt_cost_coins", j1.ToJson());
                    HintUILayer.Instance.PopMsgBox("恭喜获得了新的猪猪，去看看它长什么样子吧！");

                    var form = MainUILayer.Instance.PushForm("MessageBox9") as MessageBox;
                    form.Show("恭喜解锁" + item.name, "", "", "知道了", null, item.icon, false, "", item.des);
                    MPEventManager.Instance.AddNewEvent(MPETypes.Form_Room);
                }, 2);
            }
            else
            {
                HintUILayer.Instance.PopMsgBox("碎片不足哦，亲！");
            }
        }
        else
        {
            HintUILayer.Instance.PopMsgBox("我们需要更多的金币！");
        }
    }

    public void OnClickExchange()
    {
        AudioManager.Instance.PlaySound("button");
        // A null result means the bag has no entry for this pig's shards, so ExchangeView is never
        // opened empty.
        var shards = RoomManager.Instance.GetBagItem(ShopItemType.ShuiPian, item.id);
        if (shards == null)
        {
            HintUILayer.Instance.PopMsgBox("没有碎片");
            return;
        }
        var form = MainUILayer.Instance.PushForm("ExchangeView") as ExchangeView;
        form.Show(shards);
    }

    /// <summary>
    /// Shown for pigs whose room level is not yet reached; it only reports the level needed.
    /// </summary>
    public void OnClicklock()
    {
        AudioManager.Instance.PlaySound("button");
        HintUILayer.Instance.PopMsgBox(string.Format("需要猪舍等级{0}", item.roomLv));
    }

    public void OnClickBuyPig()
    {
        AudioManager.Instance.PlaySound("button");
        Room room = RoomManager.Instance.GetCurrentRoom();
        // Capacity is checked before any coin or ad handling, so a full room blocks both paths.
        if (room.GetCanBuyPigNum() <= 0)
        {
            HintUILayer.Instance.PopMsgBox("猪窝满了，塞不下更多的小猪仔！");
            return;
        }
        int money = item.bPrice;
        // Same under-6000 rule as OnClickUnlock, applied to the purchase price bPrice.
        if (money > RoomManager.Instance.Money && money - RoomManager.Instance.Money < 6000)
        {
            HintUILayer.Instance.PopMsgBox("金币不够");
            var form = MainUILayer.Instance.PushForm("MessageBox4") as MessageBox;
            form.Show("广告获取", "", "", "广告",
                delegate ()
                {
                    AppGame.Instance.SeeAdd(delegate ()
                    {
                        if (Random.Range(0, 100) < 30)
                        {
                            int cost = RoomManager.Instance.Money;
                            RoomManager.Instance.ModifyMoney(-cost, true);
                            JsonData j = new JsonData();
                            j["coin_type"] = "金币";
                            j["coin_num"] = -cost;
                            j["method"] = "解锁猪";
                            j["coin_left"] = RoomManager.Instance.Money;
                            AppGame.Instance.SendCount("gt_cost_coins", j.ToJson());
                        }

                        // room is the room captured when the button was pressed, not the room that
                        // is current when the ad finishes.
                        if (room != null)
                        {
                            room.CreatePig(item.id, false);
                            HintUILayer.Instance.PopMsgBox("欢迎新的小家伙加入了猪猪大家庭");
                        }
                    }, AppGameStatisticsEvent.EvenValue.games_money);
                }, "UI_tubiao_zhujiemian_daliangjinbi", false, "", "金币不足，是否需要广告补足");
        }
        else
        {
            if (money <= RoomManager.Instance.Money)
            {
                // The player is charged before the pig is created in the current room.
                RoomManager.Instance.ModifyMoney(-money, true);
                JsonData j = new JsonData();
                j["coin_type"] = "金币";
                j["coin_num"] = -money;
                j["method"] = "买猪";
                j["coin_left"] = RoomManager.Instance.Money;
                AppGame.Instance.SendCount("gt_cost_coins", j.ToJson());
                room.CreatePig(item.id, false);
                HintUILayer.Instance.PopMsgBox("欢迎新的小家伙加入了猪猪大家庭");
            }
            else
            {
                HintUILayer.Instance.PopMsgBox(string.Format("需要{0}金币", money));
            }
        }

    }
}
