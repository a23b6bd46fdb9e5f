/*
 * Models a room's collector device that is built, upgraded on a timer, can break down at random,
 * can be repaired, and gathers items from the room into a stock counter until full. Its state
 * lives in the public fields: Save and Load persist it in one fixed field order, and Init sets a
 * fresh, locked level-0 state. UpdateEx drives the machine. It finishes a running upgrade once its
 * time passes, rolls hourly damage, and keeps the widgets over the model. While BWork allows, it
 * also moves one item per second into the stock through SetBBNum.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
namespace ELSANO
{
    public class BBMachine : MonoBehaviour {
        /// <summary>
        /// Level of the machine and index into BianBianMaAttri.mTemplateList. 0 means not built
        /// yet, each finished unlock adds 1, and Load caps it at 5.
        /// </summary>
        public int  id;
        /// <summary>
        /// True until the first timed unlock completes; BHave, and through it BWork, return false
        /// while it is set.
        /// </summary>
        public bool bLock;

        /// <summary>
        /// Set while an unlock or upgrade timer runs from m_beginUnLockTime. UpdateEx clears it
        /// after m_attri.needTime seconds, and OnClickUplv refuses to start another one meanwhile.
        /// </summary>
        public bool m_beginUnLock;
        public DateTime m_beginUnLockTime;
        /// <summary>
        /// Template of the current level, replaced whenever id changes; capacity, needMoney,
        /// needTime, damageRate, repairNeedMoney and model are all read from it.
        /// </summary>
        public BianBianMaAttri m_attri = null;

        /// <summary>
        /// Start of the window used for hourly damage rolls. It is reset after a roll, on repair
        /// and on unlock.
        /// </summary>
        public DateTime m_lastCheckTime;
        public bool     m_bDamage;

        public Room m_room;
        /// <summary>
        /// Current stock; SetBBNum adds to it and Clean sets it to 0.
        /// </summary>
        int m_num;
        public int NUM
        {
            get
            {
                return m_num;
            }
        }

        /// <summary>
        /// Collects nothing while the machine is not running (id 0 or damaged), but the fertiliser
        /// machine can still take from the stock. Reaching capacity sets m_needClean. The count
        /// itself is not capped, so it can go past capacity.
        /// </summary>
        public void SetBBNum(int num)
        {
            if(!IsRun() && num > 0)
            {
                return;
            }
            m_num += num;
            // With capacity 10, stock 9 plus 1 gives 10 and sets the flag; a later call with -3
            // gives 7 and clears it again.
            if(m_num >= m_attri.capacity)
            {
                this.m_needClean = true;
            }
            else
            {
                this.m_needClean = false;
            }
            // Every accepted change, positive or negative, queues a save event.
            MPEventManager.Instance.AddNewEvent(MPETypes.Save);

        }

        /// <summary>
        /// Only the lock flag counts here; damage and a full stock are checked separately in BWork.
        /// </summary>
        public bool BHave()
        {
            if (bLock)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Empties the stock and clears the flag; with bUser false no save event is queued.
        /// </summary>
        public void Clean(bool bUser = true)
        {
            m_num = 0;
            m_needClean = false;
            if(bUser)
            {
                MPEventManager.Instance.AddNewEvent(MPETypes.Save);
            }
            
        }

        /// <summary>
        /// Fresh state: locked, level 0, empty, undamaged, timer off. The damage window starts at
        /// the game's current time, while m_beginUnLockTime takes DateTime.Now.
        /// </summary>
        public void Init(Room room)
        {
            m_room = room;
            bLock = true;
            m_beginUnLockTime = DateTime.Now;
            m_beginUnLock = false;
            id = 0;
            m_attri = BianBianMaAttri.mTemplateList[id];
            m_lastCheckTime = AppGame.Instance.GetCurrentTime();
            m_num = 0;
            m_bDamage = false;
        }

        /// <summary>
        /// Reads fields in exactly the order Save writes them, so a change to one must be mirrored
        /// in the other or later fields come from the wrong bytes. Times are stored as Int64
        /// file-time values.
        /// </summary>
        public void Load(BinaryReader reader)
        {

            bLock = reader.ReadBoolean();
            m_beginUnLockTime = DateTime.FromFileTime(reader.ReadInt64());
            m_beginUnLock = reader.ReadBoolean();
            id = reader.ReadInt32();
            // Levels above 5 are clamped so the template lookup lands on level 5.
            if (id > 5)
            {
                id = 5;
            }
            m_attri = BianBianMaAttri.mTemplateList[id];
            m_lastCheckTime = DateTime.FromFileTime(reader.ReadInt64());
            m_bDamage = reader.ReadBoolean();
            m_num = reader.ReadInt32();
            m_attri = BianBianMaAttri.mTemplateList[id];

        }

        /// <summary>
        /// Both DateTime fields must hold values that ToFileTime accepts (after 1601 UTC), which
        /// Init and Load provide. m_attri is not written; Load rebuilds it from id.
        /// </summary>
        public void Save(BinaryWriter writer)
        {
            writer.Write(bLock);
            writer.Write(m_beginUnLockTime.ToFileTime());
            writer.Write(m_beginUnLock);
            writer.Write(id);
            writer.Write(m_lastCheckTime.ToFileTime());
            writer.Write(m_bDamage);
            writer.Write(m_num);
        }

        /// <summary>
        /// Starts the timer for the next level and charges the current level's needMoney, or 80% of
        /// it truncated when bAd is set (1005 becomes 804). No balance check happens here; the
        /// callers do it first.
        /// </summary>
        public void UnLock(bool bAd = false)
        {
            int needmoney = this.m_attri.needMoney;
            if(bAd)
            {
                needmoney = (int)(needmoney * 0.8);
            }
            m_beginUnLockTime = AppGame.Instance.GetCurrentTime();
            m_beginUnLock = true;
            m_bDamage = false;
            // Moves the damage window 10 minutes past now, so after the upgrade finishes the first
            // hourly roll is counted from that later point.
            m_lastCheckTime = AppGame.Instance.GetCurrentTime().AddMinutes(10);

            // Coins are deducted before the report is built, so coin_left carries the new balance.
            RoomManager.Instance.ModifyMoney(-needmoney);

            JsonData jd = new LitJson.JsonData();

            jd["coin_type"] = "金币";
            jd["coin_num"] = -needmoney;
            jd["method"] = "解锁bb";
            jd["coin_left"] = RoomManager.Instance.Money;
            AppGame.Instance.SendCount("gt_cost_coins", jd.ToJson());
        }


        /// <summary>
        /// Running means built (id above 0) and not damaged; SetBBNum uses this to reject incoming
        /// items.
        /// </summary>
        public bool IsRun()
        {
            if (id > 0)
            {
                if(!m_bDamage)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Each call updates, in order: the full marker, then either the unlock timer or the damage
        /// rolls, then the repair button and countdown placement, and finally collection.
        /// </summary>
        public void UpdateEx()
        {
            if(id > 0)
            {
                if (m_gbFull != null)
                {
                    // The full marker is shown once the stock reaches capacity and is placed on
                    // screen 3 units above the model.
                    if (m_num >= m_attri.capacity)
                    {
                        m_gbFull.gameObject.SetActive(true);

                        Vector3 screenPos = Tools.WorldToUICameraScreenPos(m_gameobject.transform.position + new Vector3(0.0f, 3f, 0.0f));
                        m_gbFull.transform.position = screenPos;
                    }
                    else
                    {
                        m_gbFull.gameObject.SetActive(false);
                    }
                }

            }
          

            if (m_beginUnLock)
            {
                // Elapsed seconds are compared with needTime of the level being left. With
                // needTime 600 and a start at time t, the level rises on the first call after
                // t+600 s.
                if((AppGame.Instance.GetCurrentTime() - m_beginUnLockTime).TotalSeconds > m_attri.needTime)
                {
                    bLock = false;
                    m_beginUnLock = false;
                    // id rises before the quest calls, the report and the template reload, so all
                    // of them see the new level; reaching 1 is reported as a new build and
                    // anything above 1 as a level-up.
                    id += 1;


                    QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.BBMachine, id, 1);
                    if (id > 1)
                    {
                        QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.DaoJuUpLv, id, 1);
                        QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.DaoJuUpLvBB, id, 1);

                        JsonData jd = new LitJson.JsonData();
                        jd["type"] = "便便收集器";
                        jd["name"] = "便便收集器" + m_room.m_id.ToString();
                        AppGame.Instance.SendCount("gt_levelup",jd.ToJson());
                    }
                    else
                    {
                        JsonData jd = new LitJson.JsonData();
                        jd["type"] = "便便收集器";
                        jd["name"] = "便便收集器" + m_room.m_id.ToString();
                        AppGame.Instance.SendCount("furniture_new", jd.ToJson());
                    }


                    // The template for the new level is loaded before ShowModel, because the model
                    // name comes from it.
                    m_attri = BianBianMaAttri.mTemplateList[id];

                    ShowModel(true);
                    MPEventManager.Instance.AddNewEvent(MPETypes.Save);
                    MPEventManager.Instance.AddNewEvent(MPETypes.Form_Room);
                }
                else
                {
                    // While waiting, the countdown is shown once with the finish time; later calls
                    // leave it alone while it stays active.
                    if (this.m_updateTime != null)
                    {
                        if(this.m_updateTime.gameObject.activeInHierarchy == false)
                        {
                            this.m_updateTime.Show(this.m_beginUnLockTime.AddSeconds(this.m_attri.needTime));
                        }
                    }
                }
            }
            else
            {
                // Damage rolls run only when no upgrade is in progress, the machine is not already
                // damaged and the room has at least one healthy pig.
                if(!m_bDamage && m_room.GetHealthPigCount() > 0)
                {
                    // Counts whole hours since m_lastCheckTime, truncated. Under one hour gives 0,
                    // so no roll runs and the window keeps growing.
                    int hours = (int)((AppGame.Instance.GetCurrentTime() - m_lastCheckTime).TotalHours);
                    for(int i = 0; i < hours ;i++)
                    {
                        // One roll per elapsed hour. Random.Range(0, 100) yields 0..99, so
                        // damageRate acts as a percent per hour. With damageRate 10 and 3 hours,
                        // up to three 10% rolls run, stopping at the first hit.
                        int rand = UnityEngine.Random.Range(0, 100);
                        if(rand < m_attri.damageRate)
                        {
                            m_bDamage = true;
                            m_btnRepairBB.gameObject.SetActive(true);
                            MPEventManager.Instance.AddNewEvent(MPETypes.Save);
                            m_lastCheckTime = AppGame.Instance.GetCurrentTime();
                            break;
                        }
                        // After each roll the window restarts at now, so any leftover part of an
                        // hour is dropped.
                        m_lastCheckTime = AppGame.Instance.GetCurrentTime();
                    }


                }
            }
            // Keeps the repair button visible while damaged, for example after a damaged save is
            // loaded.
            if(m_bDamage)
            {
                if(m_btnRepairBB != null)
                {
                    if(!m_btnRepairBB.isActiveAndEnabled)
                    {
                        m_btnRepairBB.gameObject.SetActive(true);
                    }
                }
             
            }
            if (m_btnRepairBB != null)
            {
                if (m_btnRepairBB.isActiveAndEnabled)
                {
                    // The repair button follows the room's gb_bbsjq object rather than this
                    // machine's transform.
                    Vector3 screenPos = Tools.WorldToUICameraScreenPos(m_room.gb_bbsjq.transform.position);
                    m_btnRepairBB.transform.position = screenPos;
                }
            }

            if (this.m_updateTime != null)
            {
                if(this.m_updateTime.isActiveAndEnabled)
                {
                    // The countdown sits over this machine, raised by the room's m_diffH in screen
                    // units.
                    var screenPos = Tools.WorldToUICameraScreenPos(this.transform.position) + new Vector3(0, this.m_room.m_diffH, 0);
                    this.m_updateTime.transform.position = screenPos;
                }
            }
            // Collection runs only while BWork holds, and the animator is switched on or off to
            // match.
            if (this.BWork())
            {
                if(this.m_anim.enabled == false)
                {
                    this.m_anim.enabled = true;
                }
                if(this.m_room.m_lstgbBB.Count > 0)
                {
                    // At most one item moves per second: SetBBNum(1) runs, the room's first item
                    // is removed, and the timestamp restarts the one-second gap.
                    if((AppGame.Instance.GetCurrentTime() - this.m_lastDelBBDateTime).TotalSeconds > 1)
                    {
                        this.SetBBNum(1);
                        m_room.RemoveBB(m_room.m_lstgbBB[0]);
                        this.m_lastDelBBDateTime = AppGame.Instance.GetCurrentTime();
                    }
                }
               
            }
            else
            {
                this.m_anim.enabled = false;
            }
        }


        /// <summary>
        /// True when unlocked, undamaged and below capacity.
        /// </summary>
        public bool BWork()
        {
            if(!this.BHave())
            {
                return false;
            }

            if(this.m_bDamage)
            {
                return false;
            }

            if(this.m_num >= m_attri.capacity)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Set when SetBBNum brings the stock to capacity or above; cleared by Clean or when the
        /// stock drops below capacity.
        /// </summary>
        public bool m_needClean = false;

        /// <summary>
        /// With bUser set the player pays repairNeedMoney; with it false, damage is cleared at no
        /// cost. Returns true when the damage was cleared within this call.
        /// </summary>
        public bool Repair(bool bUser = true)
        {
            if (bUser)
            {
                int needmoney = m_attri.repairNeedMoney;
                // A shortfall under 6000 coins offers an ad instead. Needing 8000 with 3000 held
                // (shortfall 5000) opens the ad box and returns false; with 1000 held (shortfall
                // 7000) the next check shows only the message.
                if (RoomManager.Instance.Money < needmoney && needmoney - RoomManager.Instance.Money < 6000)
                {
                    HintUILayer.Instance.PopMsgBox(string.Format("需要{0}金币", needmoney));
                    MessageBox form = MainUILayer.Instance.PushForm("MessageBox4") as MessageBox;

                    form.Show("广告获取", "", "", "广告", () =>
                    {
                        AppGame.Instance.SeeAdd(() =>
                        {
                            // After the ad, damage is cleared without charging repairNeedMoney,
                            // the window restarts and a repair is counted for quests.
                            m_bDamage = false;
                            m_lastCheckTime = AppGame.Instance.GetCurrentTime();
                            QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.XiuLiNum, 0, 1);
                            MPEventManager.Instance.AddNewEvent(MPETypes.Save);

                            if (m_btnRepairBB != null)
                            {
                                m_btnRepairBB.gameObject.SetActive(false);
                            }

                            if (UnityEngine.Random.Range(0, 100) < 30)
                            {
                                int cost = RoomManager.Instance.Money;
                                RoomManager.Instance.ModifyMoney(-cost);

                                JsonData jd = new LitJson.JsonData();

                                jd["coin_type"] = "金币";
                                jd["coin_num"] = -cost;
                                jd["method"] = "维修bb";
                                jd["coin_left"] = RoomManager.Instance.Money;
                                AppGame.Instance.SendCount("gt_cost_coins", jd.ToJson());
                            }
                            MPEventManager.Instance.AddNewEvent(MPETypes.Save);
                        }, (int)AppGame.PointType.chat_after_click_btn_watch_ad);
                    }, "UI_tubiao_zhujiemian_daliangjinbi", false, "", "金币不足，是否需要广告补足");



                    return false;
                }

                if (RoomManager.Instance.Money < needmoney)
                {
                    HintUILayer.Instance.PopMsgBox(string.Format("需要{0}金币", needmoney));
                    return false;
                }

                // Paid path: damage is cleared and coins taken, followed by the report, window
                // restart, quest count and save.
                m_bDamage = false;
                RoomManager.Instance.ModifyMoney(-m_attri.repairNeedMoney);

                JsonData jd2 = new LitJson.JsonData();

                jd2["coin_type"] = "金币";
                jd2["coin_num"] = -m_attri.repairNeedMoney;
                jd2["method"] = "维修bb";
                jd2["coin_left"] = RoomManager.Instance.Money;
                AppGame.Instance.SendCount("gt_cost_coins", jd2.ToJson());

                m_lastCheckTime = AppGame.Instance.GetCurrentTime();

                QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.XiuLiNum, 0, 1);
                MPEventManager.Instance.AddNewEvent(MPETypes.Save);

                if(m_btnRepairBB != null)
                {
                    m_btnRepairBB.gameObject.SetActive(false);
                }
                  

                return true;
            }
            else
            {
                // Free path: damage is cleared, the window restarts, the repair button is hidden
                // and the quest count and save follow, with no charge.
                m_bDamage = false;
                m_lastCheckTime = AppGame.Instance.GetCurrentTime();

                if (m_btnRepairBB != null)
                {
                    m_btnRepairBB.gameObject.SetActive(false);
                }
                QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.XiuLiNum, 0, 1);
                MPEventManager.Instance.AddNewEvent(MPETypes.Save);
            }
            return true;
        }

        /// <summary>
        /// Model instance created by ShowModel as a child of this object; it is destroyed and
        /// rebuilt on every ShowModel call.
        /// </summary>
        public GameObject m_gameobject;

        /// <summary>
        /// The current model is destroyed first, so with bShow false the machine ends up with no
        /// model while the UI widgets are kept.
        /// </summary>
        public void ShowModel(bool bShow)
        {
            if (m_gameobject != null)
            {
                GameObject.Destroy(m_gameobject);
                m_gameobject = null;
            }

            if (bShow)
            {
                if (m_gameobject == null)
                {
                    // Level 0 uses a fixed model name. Other levels take the model from the
                    // template, which is loaded here if still null.
                    string model = "niba_1";
                    if (id != 0)
                    {
                        if (m_attri == null)
                        {
                            m_attri = BianBianMaAttri.mTemplateList[id];
                        }
                        model = m_attri.model;
                    }


                    UnityEngine.Object asset = ResourceManager.Instance.GetAsset(model, ResourcePath.NpcDir);
                    if (asset != null)
                    {
                        m_gameobject = UnityEngine.Object.Instantiate(asset as GameObject, Vector3.zero, Quaternion.identity);
                        // A BoxCollider is added when the prefab has none.
                        if (m_gameobject.GetComponent<BoxCollider>() == null)
                        {
                            m_gameobject.AddComponent<BoxCollider>();
                        }

                        m_gameobject.transform.parent = this.transform;
                        m_gameobject.transform.localPosition = Vector3.zero;
                        m_gameobject.name = "BBMachine";


                        UnityHelper.ChangeErrorShader(m_gameobject);
                        // m_anim is taken from the new model, so the animation toggling in
                        // UpdateEx depends on ShowModel having found an asset.
                        m_anim = m_gameobject.GetComponent<Animator>();
                    }
                }
                // The repair button, full marker and countdown are each cloned once from MainView
                // templates into MainView's content area and then reused across model rebuilds.
                if (m_btnRepairBB == null)
                {
                    GameObject gb = UnityEngine.Object.Instantiate(MainView.Instance.m_btnRepairBB.gameObject, Vector3.zero, Quaternion.identity);
                    m_btnRepairBB = gb.GetComponent<Button>();
                    m_btnRepairBB.transform.parent = MainView.Instance.m_gbContent.transform;
                    m_btnRepairBB.transform.localScale = Vector3.one;
                    m_btnRepairBB.onClick.AddListener(() => OnClickBtnRepairBB(m_btnRepairBB.gameObject));


                    // A machine that is already damaged when its widgets are created shows the
                    // repair button at once.
                    if (m_bDamage)
                    {
                        m_btnRepairBB.gameObject.SetActive(true);
                    }
                }
                if (this.m_gbFull == null)
                {
                    m_gbFull = UnityEngine.Object.Instantiate(MainView.Instance.m_gbFull.gameObject, Vector3.zero, Quaternion.identity, MainView.Instance.m_gbContent.transform);
                
                    m_gbFull.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        HintUILayer.Instance.PopMsgBox("库存满了");
                    });
                }
                if (m_updateTime == null)
                {
                    GameObject gb = UnityEngine.Object.Instantiate(MainView.Instance.m_roomUpTime.gameObject, Vector3.zero, Quaternion.identity, MainView.Instance.m_gbContent.transform);
                    m_updateTime = gb.GetComponent<TimeShow>();

                    m_updateTime.transform.parent = MainView.Instance.m_gbContent.transform;
                    m_updateTime.transform.localScale = Vector3.one;
                    // The countdown starts hidden; UpdateEx shows it while an upgrade runs.
                    m_updateTime.gameObject.SetActive(false);
                }
            }
        }

        public Button m_btnRepairBB;
        public TimeShow m_updateTime;
        public Animator m_anim;

        public GameObject m_gbFull;

        /// <summary>
        /// Upgrade entry point. It requires 15 in RoomManager's m_lstunlockPig, refuses at template
        /// id 5 or while an upgrade runs, then takes either the ad-discount path or the coin path.
        /// </summary>
        public void OnClickUplv(bool bad = false)
        {
            if (!RoomManager.Instance.m_lstunlockPig.Contains(15))
            {
                HintUILayer.Instance.PopMsgBox("需要解锁藏猪");
                return;
            }
            if (this.m_attri.id == 5)
            {
                HintUILayer.Instance.PopMsgBox("最高级了");
                return;
            }
            if (this.m_beginUnLock)
            {
                return;
            }
            if(bad)
            {
                this.RunSeeAdUnLock(null);
                return;
            }
            else
            {
                this.RunMoneyUnLock(null);
            }
        }

        /// <summary>
        /// Routes a tap. A damaged machine opens the repair form, a running upgrade or a built
        /// machine opens BBUplvView, and an unbuilt one (id 0) opens the unlock form.
        /// </summary>
        public void ShowForm()
        {
            if(this.m_bDamage)
            {
                OnClickBtnRepairBB(null);
                return;
            }
            string title = "便便收集器";
            if (this.m_beginUnLock)
            {
         
                (MainUILayer.Instance.PushForm("BBUplvView") as BBUplvView).ShowInfo(m_room);
            }
            else
            {
              
                    if (this.id == 0)
                    {
                        UnLockView form = MainUILayer.Instance.PushForm("UnLockView") as UnLockView;
                        int needmoney = m_attri.needMoney;

                        // The form receives RunMoneyUnLock and RunSeeAdUnLock as ExeFun callbacks;
                        // both ignore their Room argument.
                        form.Show(title, this.m_attri.model, "解  锁", "八折解锁", needmoney, new ExeFun(RunMoneyUnLock), new ExeFun(this.RunSeeAdUnLock), this.m_room, m_attri.des, "消耗");


                    }
                    else
                    {
                        (MainUILayer.Instance.PushForm("BBUplvView") as BBUplvView).ShowInfo(m_room);
                    }
            }
        }

        /// <summary>
        /// Coin path for unlock and upgrade, using the same 15 and 6000-coin shortfall rules as
        /// above. When the balance covers needMoney it calls UnLock(false).
        /// </summary>
        void RunMoneyUnLock(Room room)
        {
            
                if (!RoomManager.Instance.m_lstunlockPig.Contains(15))
                {
                    HintUILayer.Instance.PopMsgBox("需要解锁藏猪");
                    return;
                }
                int needmoney = m_attri.needMoney;
                if (RoomManager.Instance.Money < needmoney && needmoney - RoomManager.Instance.Money < 6000)
                {
                    HintUILayer.Instance.PopMsgBox(string.Format("需要{0}金币", needmoney));
                    MessageBox form = MainUILayer.Instance.PushForm("MessageBox4") as MessageBox;

                    form.Show("广告获取", "", "", "广告", () =>
                    {
                        AppGame.Instance.SeeAdd(() =>
                        {
                            // After the ad the timer starts without needMoney being charged.
                            m_beginUnLockTime = AppGame.Instance.GetCurrentTime();
                            m_beginUnLock = true;
                            m_bDamage = false;
                            m_lastCheckTime = AppGame.Instance.GetCurrentTime();

                            if (UnityEngine.Random.Range(0, 100) < 30)
                            {
                                int cost = RoomManager.Instance.Money;
                                RoomManager.Instance.ModifyMoney(-cost);

                                JsonData jd = new LitJson.JsonData();

                                jd["coin_type"] = "金币";
                                jd["coin_num"] = -cost;
                                jd["method"] = "解锁bb";
                                jd["coin_left"] = RoomManager.Instance.Money;
                                AppGame.Instance.SendCount("gt_cost_coins", jd.ToJson());
                            }
                        }, (int)AppGame.PointType.chat_after_click_btn_watch_ad);
                    }, "UI_tubiao_zhujiemian_daliangjinbi", false, "", "金币不足，是否需要广告补足");



                    return;
                }

                // With a shortfall of 6000 or more only the message appears, with no ad.
                if (RoomManager.Instance.Money < needmoney)
                {
                    HintUILayer.Instance.PopMsgBox(string.Format("需要{0}金币", needmoney));
                    return;
                }
            this.UnLock(false);

 
        }

        /// <summary>
        /// Checks the balance against 80% of needMoney before the ad, then UnLock(true) charges
        /// that same 80% once the ad finishes. For needMoney 1000, 800 is both required and
        /// charged.
        /// </summary>
        void RunSeeAdUnLock(Room room)
        {
            int needmoney = m_attri.needMoney;
            needmoney = (int)(needmoney * 0.8);
            if (RoomManager.Instance.Money < needmoney)
            {
                HintUILayer.Instance.PopMsgBox(string.Format("需要{0}金币", needmoney));
                return;
            }

            int adid;
            // The ad type differs between the first build (id 0) and later upgrades.
            if (this.id == 0)
            {
                adid = (int)AppGame.PointType.unlock_niba_cost;
            }
            else
            {
                adid = (int)AppGame.PointType.upgrade_niba_cost;
            }

            AppGame.Instance.SeeAdd(() =>
            {
                this.UnLock(true);

            }, adid);
        }

        /// <summary>
        /// Counts a clean for quests and cleans the room's m_bbMachine with a save event, rather
        /// than calling Clean on this instance directly.
        /// </summary>
        public void OnClickCleanBBBtn(GameObject go)
        {
            AudioManager.Instance.PlaySound("button");
            QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.CleanNum, 0, 1);
            m_room.m_bbMachine.Clean(true);

        }

        /// <summary>
        /// Time the last item was collected; UpdateEx keeps a gap of more than one second from it.
        /// </summary>
        public DateTime m_lastDelBBDateTime;

        /// <summary>
        /// Opens the repair form. Its first button pays through Repair(true), and the second plays
        /// an ad and then repairs for free with Repair(false). On success either one hides the
        /// repair button and shows a message.
        /// </summary>
        public void OnClickBtnRepairBB(GameObject go)
        {
            AudioManager.Instance.PlaySound("button");


            Room room = this.m_room;

            {
                UnLockView form = MainUILayer.Instance.PushForm("UnLockView") as UnLockView;
                int needmoney = this.m_attri.repairNeedMoney;
                string des = "";
                // The cost text is added only when a repair costs more than 0.
                if(needmoney > 0)
                {
                    des += string.Format("让设备保持好的状态，猪猪们会感谢你的！本次设备维修需要{0}金币" + "\n", needmoney);
                }

 


                form.Show("维 修", this.m_attri.model, "维 修", "免费维修", needmoney, (Room room1) =>
                {
                    if (this.Repair(true))
                    {
                        m_btnRepairBB.gameObject.SetActive(false);
                        HintUILayer.Instance.PopMsgBox(string.Format("便便处理器处理器修好了，猪猪们一致同意你是勤劳的好主人！"), false, false);
                    }
                    
                }, (Room room1) =>
                {
                    AppGame.Instance.SeeAdd(() =>
                    {
                        if (this.Repair(false))
                        {
                            m_btnRepairBB.gameObject.SetActive(false);
                            HintUILayer.Instance.PopMsgBox(string.Format("便便处理器处理器修好了，猪猪们一致同意你是勤劳的好主人！"), false, false);
                        }


                    }, (int)AppGame.PointType.repair_down_100_per);


                }, room, des, "消耗");
            }
        }

    }
}
