/*
 * Runs a tip box that collects coins from visiting groups up to a capacity and levels up through
 * timed upgrades. id is the key into XiaoFeiXiangAttr.mTemplateList, and m_attri holds that
 * level's data. Init or Load sets both, and Save writes the fields Load reads. ShowForm opens the
 * tip-collect dialog when money is pending; otherwise it opens the upgrade-in-progress view, a
 * max-level notice or the unlock view. It also sets m_nextAtt, which the unlock callbacks and
 * UnLock read, so ShowForm must run before them. UnLock starts the timer, and UpdateEx, called
 * each tick from outside, finishes the upgrade once the current level's updateTime has passed.
 */
using System;
using System.IO;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace ELSANO
{
    /// <summary>
    /// 小费箱子
    /// </summary>
    public class XiaoFeiXiang : MonoBehaviour
    {
        /// <summary>
        /// 标签
        /// </summary>
        public int id;

        /// <summary>
        /// 是否开始解锁
        /// </summary>
        public bool m_beginUnLock;

        /// <summary>
        /// 开始解锁时间
        /// </summary>
        public DateTime m_beginUnLockTime;

        /// <summary>
        /// 配置表数据
        /// </summary>
        public XiaoFeiXiangAttr m_attri;

        /// <summary>
        /// model
        /// </summary>
        public GameObject m_gameobject;

        /// <summary>
        /// 升级时间
        /// </summary>
        public TimeShow m_updateTime;

        /// <summary>
        /// 金额
        /// </summary>
        public int m_money;

        /// <summary>
        /// Data for level id+1. It is set only in ShowForm and read later by UnLock, both unlock
        /// callbacks and the ad speed-up.
        /// </summary>
        private XiaoFeiXiangAttr m_nextAtt;

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            // A fresh box starts at level 1 with no upgrade running; the start time matters only
            // once m_beginUnLock is true. TryGetValue leaves m_attri null when the key is missing.
            m_beginUnLockTime = DateTime.Now;
            m_beginUnLock = false;
            id = 1;
            XiaoFeiXiangAttr.mTemplateList.TryGetValue(id, out m_attri);
        }

        /// <summary>
        /// 载入
        /// </summary>
        /// <param name="reader"></param>
        public void Load(BinaryReader reader)
        {
            // Reads in the same order Save writes: a file time as Int64, the bool, then id and
            // money as Int32. Changing one side alone breaks existing saves.
            m_beginUnLockTime = DateTime.FromFileTime(reader.ReadInt64());
            m_beginUnLock = reader.ReadBoolean();
            id = reader.ReadInt32();
            m_money = reader.ReadInt32();
            // Level data is not saved; it is looked up again from the saved id.
            XiaoFeiXiangAttr.mTemplateList.TryGetValue(id, out m_attri);
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="writer"></param>
        public void Save(BinaryWriter writer)
        {
            // ToFileTime and FromFileTime round-trip the local time through an Int64.
            writer.Write(m_beginUnLockTime.ToFileTime());
            writer.Write(m_beginUnLock);
            writer.Write(id);
            writer.Write(m_money);
        }

        /// <summary>
        /// 解锁
        /// </summary>
        public void UnLock(bool bAd = false)
        {
            // Charges the next level's needMoney, as the dialog shows; the ad route 80% of it,
            // truncated (999 costs 799), as RunSeeAdUnLock checks.
            int costMoney = m_nextAtt.needMoney;
            if (bAd)
            {
                costMoney = (int) (costMoney * 0.8);
            }
            // The coins are taken now, but the level itself changes only when UpdateEx sees the
            // timer expire.
            m_beginUnLockTime = AppGame.Instance.GetCurrentTime();
            m_beginUnLock = true;
            RoomManager.Instance.ModifyMoney(-costMoney, true, true);
            
            // The analytics event gets a negative amount and the balance after the deduction.
            JsonData jd = new JsonData();
            jd["coin_type"] = "金币";
            jd["coin_num"] = -costMoney;
            jd["method"] = "解锁休息室";
            jd["coin_left"] = RoomManager.Instance.Money;
            AppGame.Instance.SendCount("gt_cost_coins", jd.ToJson());
        }

        /// <summary>
        /// 计算逻辑
        /// </summary>
        public void UpdateEx()
        {
            if (m_beginUnLock)
            {
                // The wait is the current level's updateTime. With 600 s and a start at 10:00:00,
                // the upgrade finishes on the first tick after 10:10:00.
                if ((AppGame.Instance.GetCurrentTime() - m_beginUnLockTime).TotalSeconds > m_attri.updateTime)
                {
                    m_beginUnLock = false;
                    id++;
                    // The indexer needs an entry for the new id; ShowForm's max-level check keeps
                    // the unlock view from opening at the last level.
                    m_attri = XiaoFeiXiangAttr.mTemplateList[id];
                    // Swaps in the model for the new level and makes sure the countdown UI exists.
                    ShowModel(true);
                    MPEventManager.Instance.AddNewEvent(MPETypes.Save);
                    if (id == 1)
                    {
                        JsonData jd = new JsonData();
                        jd["type"] = "休息室";
                        jd["name"] = "休息室" + id.ToString();
                        AppGame.Instance.SendCount("furniture_new", jd.ToJson());
                    }
                    else
                    {
                        // Reports the level-up with the new id in the name.
                        JsonData jd = new JsonData();
                        jd["type"] = "休息室";
                        jd["name"] = "休息室" + id.ToString();
                        AppGame.Instance.SendCount("gt_levelup", jd.ToJson());
                    }
                }
                else if (m_updateTime != null && !m_updateTime.gameObject.activeInHierarchy)
                {
                    // Both speed-ups hide the countdown, so it is shown again here on the next
                    // tick with the new end time.
                    m_updateTime.Show(m_beginUnLockTime.AddSeconds(m_attri.updateTime));
                }
                
            }

            if (m_updateTime != null && m_updateTime.isActiveAndEnabled)
            {
                // Keeps the countdown over the scene anchor gb_XiaoFeiXiangPos, projected through
                // the UI camera.
                Vector3 pos = Tools.WorldToUICameraScreenPos(RoomManager.Instance.gb_XiaoFeiXiangPos.transform.position) + new Vector3(0, 0, 0);;
                m_updateTime.transform.position = pos;
            }
        }

        /// <summary>
        /// Always destroys the current model first. When bShow is true it loads m_attri.model, adds
        /// a BoxCollider if the prefab has none, and places the model at this object's origin. The
        /// countdown is created once from MainView's template and stays hidden until UpdateEx shows
        /// it.
        /// </summary>
        public void ShowModel(bool bShow)
        {
            if (m_gameobject != null)
            {
                Destroy(m_gameobject);
                m_gameobject = null;
            }

            if (bShow)
            {
                if (m_gameobject == null)
                {
                    UnityEngine.Object prefab = ResourceManager.Instance.GetAsset(m_attri.model, ResourcePath.NpcDir, false);
                    if (prefab != null)
                    {
                        m_gameobject = Instantiate(prefab as GameObject, Vector3.zero, Quaternion.identity);
                        if (m_gameobject.GetComponent<BoxCollider>() == null)
                        {
                            m_gameobject.AddComponent<BoxCollider>();
                        }

                        m_gameobject.transform.parent = transform;
                        m_gameobject.transform.localPosition = Vector3.zero;
                        m_gameobject.name = "xiaofeixiang";
                        UnityHelper.ChangeErrorShader(m_gameobject);
                    }
                }

                if (m_updateTime == null)
                {
                    GameObject gb1 = Instantiate(MainView.Instance.m_roomUpTime.gameObject, Vector3.zero,
                        Quaternion.identity);
                    m_updateTime = gb1.GetComponent<TimeShow>();
                    m_updateTime.transform.parent = MainView.Instance.m_gbContent.transform;
                    m_updateTime.transform.localScale = Vector3.one;
                    m_updateTime.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// 问下
        /// </summary>
        public void ShowForm()
        {
            // Pending tips come first; the upgrade screens open only when the box is empty.
            if (m_money > 0)
            {
                MessageBox1 mb1 = MainUILayer.Instance.PushForm("MessageBox6") as MessageBox1;
                mb1.Show("休息室", m_money.ToString(), "双倍领取",
                    delegate()
                    {
                        // After an ad, twice the pending amount is paid and then cleared; 150
                        // pending pays 300.
                        AppGame.Instance.SeeAdd(delegate()
                        {
                            RoomManager.Instance.ModifyMoney(m_money * 2, true, true);
                            JsonData jd = new JsonData();
                            jd["coin_type"] = "金币";
                            jd["coin_num"] = m_money * 2;
                            jd["method"] = "收到游客小费";
                            jd["coin_left"] = RoomManager.Instance.Money;
                            AppGame.Instance.SendCount("gt_get_coins", jd.ToJson());
                            HintUILayer.Instance.PopMsgBox(string.Format("获取{0}金币", m_money * 2));
                            m_money = 0;
                        }, (int) (VideoPos.GetXiaoFeiXiang), "收到游客小费");
                    }, " 领 取",
                    delegate()
                    {
                        // Plain collection pays the pending amount once and clears it.
                        RoomManager.Instance.ModifyMoney(m_money, true, true);
                        JsonData jd = new JsonData();
                        jd["coin_type"] = "金币";
                        jd["coin_num"] = m_money;
                        jd["method"] = "收到游客小费";
                        jd["coin_left"] = RoomManager.Instance.Money;
                        AppGame.Instance.SendCount("gt_get_coins", jd.ToJson());
                        HintUILayer.Instance.PopMsgBox(string.Format("获取{0}金币", m_money));
                        m_money = 0;
                    });
            }
            else
            {
                string title = "休息室";
              
                {
                    if (m_beginUnLock)
                    {
                        // This needs an entry for id+1, which exists while an upgrade started from
                        // the unlock view is running.
                        m_nextAtt = XiaoFeiXiangAttr.mTemplateList[id + 1];

                        InUpLvView view = MainUILayer.Instance.PushForm("InUplevelView") as InUpLvView;
                        view.Show(
                            m_beginUnLockTime.AddSeconds(m_attri.updateTime),
                            title + "升 级",
                            m_attri.model,
                            delegate()
                            {
                                
                                AppGame.Instance.SeeAdd(delegate()
                                {
                                    // Moves the start time back by the next level's
                                    // seeAddReduceTime, so the end time comes earlier by the same
                                    // amount.
                                    m_beginUnLockTime = m_beginUnLockTime.AddSeconds(-m_nextAtt.seeAddReduceTime);
                                    m_updateTime.gameObject.SetActive(false);
                                }, (int)VideoPos.GetXiaoFeiXiang);

                            },
                            m_attri.des,
                            delegate (ref DateTime dt) {
                                // The love speed-up works only while the end time is still in the
                                // future. It moves both the stored start and the view's dt back 30
                                // s and reports a cost of one love point.
                                if (dt > AppGame.Instance.GetCurrentTime())
                                {
                                    if (RoomManager.Instance.m_visitingGroup.LoveNum > 0)
                                    {
                                        m_beginUnLockTime = m_beginUnLockTime.AddSeconds(-30);
                                        RoomManager.Instance.m_visitingGroup.LoveNum = -1;
                                        JsonData jd = new JsonData();
                                        jd["coin_type"] = "爱心值";
                                        jd["coin_num"] = -1;
                                        jd["method"] = "休息室解锁加速";
                                        jd["coin_left"] = RoomManager.Instance.m_visitingGroup.LoveNum;
                                        AppGame.Instance.SendCount("gt_cost_coins", jd.ToJson());
                                        dt = dt.AddSeconds(-30);
                                        m_updateTime.gameObject.SetActive(false);
                                        InUpLvView.Instance.playAnim();
                                    }
                                    else
                                    {
                                        HintUILayer.Instance.PopMsgBox("爱心值为0");
                                    }
                                }
                            });
                    }
                    else
                    {
                        // An id equal to the number of entries counts as the last level, so only
                        // an info box is shown.
                        if (id == XiaoFeiXiangAttr.mTemplateList.Count)
                        {
                            MessageBox mb1 = MainUILayer.Instance.PushForm("MessageBox3") as MessageBox;
                            mb1.Show(title, "", "", "知道了", 
                                null,
                                m_attri.model, false, "", m_attri.des);
                            return;
                        }
                        
                        m_nextAtt = XiaoFeiXiangAttr.mTemplateList[id + 1];
                        UnLockView view = MainUILayer.Instance.PushForm("UnLockView") as UnLockView;
                        int money = m_nextAtt.needMoney;
                        // Shows the next level's full price and description; the two buttons go to
                        // RunMoneyUnLock and RunSeeAdUnLock.
                        view.Show(
                            title,
                            m_attri.model,
                            "升  级",
                            "八折升级",
                            money,
                            new ExeFun(RunMoneyUnLock),
                            new ExeFun(RunSeeAdUnLock),null,
                            m_nextAtt.des,
                            "消耗");
                    }
                }
                
            }
        }

        /// <summary>
        /// 花钱解锁
        /// </summary>
        /// <param name="room"></param>
        private void RunMoneyUnLock(Room room)
        {
            //出售猪数量
            if (RoomManager.Instance.GetSellPigNum() < m_nextAtt.needSellPig)
            {
                // The pig-sale requirement is checked before money on this path.
                HintUILayer.Instance.PopMsgBox(string.Format("需要出售{0}只猪", m_nextAtt.needSellPig));
                return;
            }

            //金币
            int money = m_nextAtt.needMoney;
            // A shortfall under 6000 offers an ad top-up. At a price of 10000, a balance of 5000
            // is 5000 short and gets the dialog; a balance of 3000 is 7000 short and only gets the
            // message.
            if (RoomManager.Instance.Money < money && (money - RoomManager.Instance.Money) < 6000)
            {
                HintUILayer.Instance.PopMsgBox(string.Format("需要{0}金币", money));
                MessageBox mb1 = MainUILayer.Instance.PushForm("MessageBox4") as MessageBox;
                mb1.Show("广告获取", "", "", "广告", delegate()
                {
                    AppGame.Instance.SeeAdd(delegate()
                    {
                        // After the ad the upgrade starts without charging needMoney. In 30% of
                        // cases the whole current balance is taken instead, and that is reported
                        // as a cost.
                        m_beginUnLockTime = AppGame.Instance.GetCurrentTime();
                        m_beginUnLock = true;
                        MPEventManager.Instance.AddNewEvent(MPETypes.Save);
                        if (UnityEngine.Random.Range(0, 100) < 30)
                        {
                            int cost = RoomManager.Instance.Money;
                            RoomManager.Instance.ModifyMoney(-cost, true, true);
                            
                            JsonData jd = new JsonData();
                            jd["coin_type"] = "金币";
                            jd["coin_num"] = -cost;
                            jd["method"] = "休息室解锁";
                            jd["coin_left"] = RoomManager.Instance.Money;
                            AppGame.Instance.SendCount("gt_cost_coins", jd.ToJson());
                        }

                    }, (int)VideoPos.CoinNotEnought);
                    
                }, "UI_tubiao_zhujiemian_daliangjinbi",false, "", "金币不足，是否需要广告补足");
            }
            else if (RoomManager.Instance.Money < money)
            {
                HintUILayer.Instance.PopMsgBox(string.Format("需要{0}金币", money));
            }
            else
            {
                // Both requirements are met, so the full price is charged.
                UnLock(false);
            }
        }

        /// <summary>
        /// 看視頻解鎖
        /// </summary>
        /// <param name="room"></param>
        private void RunSeeAdUnLock(Room room)
        {
            // On this path money is checked before pigs, and the check uses the same 80% truncated
            // price that UnLock(true) charges.
            int money = m_nextAtt.needMoney;
            money = (int) (money * 0.8);
            //金币
            if (RoomManager.Instance.Money < money)
            {
                HintUILayer.Instance.PopMsgBox(string.Format("需要{0}金币", money));
                return;
            }

            //出售猪数量
            if (RoomManager.Instance.GetSellPigNum() < m_nextAtt.needSellPig)
            {
                HintUILayer.Instance.PopMsgBox(string.Format("需要出售{0}只猪", m_nextAtt.needSellPig));
                return;
            }
            // Neither the timer nor the charge starts until the ad callback runs.
            AppGame.Instance.SeeAdd(
                delegate()
                {
                    UnLock(true);
                }, (int) (VideoPos.GetXiaoFeiXiang));
        }

        /// <summary>
        /// 添加钱
        /// </summary>
        /// <param name="vg"></param>
        public void AddMoney(VisitingGroup vg)
        {
            int rate;
            // ra runs from 0 to 99: 0–5 gives rate 4 (6%), 6–35 gives 3 (30%), 36–80 gives 2 (45%)
            // and 81–99 gives 1 (19%).
            int ra = UnityEngine.Random.Range(0, 100);
            if (ra <= 5)
            {
                rate = 4;
            }
            else if (ra <= 35)
            {
                rate = 3;
            }
            else if (ra <= 80)
            {
                rate = 2;
            }
            else
            {
                rate = 1;
            }

            // Adds the visitor count times the rate, capped at the level's MoneyCapacity. 12
            // visitors with ra 20 add 36; if the box holds 190 with a cap of 200, it becomes 200.
            m_money += vg.GetVisitNum() * rate;
            if (m_money > m_attri.MoneyCapacity)
            {
                m_money = m_attri.MoneyCapacity;
            }
        }
    }
}
