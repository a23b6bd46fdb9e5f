/*
 * Runs one room's treadmill or swimming pool, picked by m_type, which pigs use to gain growth time
 * or health. m_trainingId indexes TrainingAttri templates and -1 means nothing is built; UpLv and
 * SetId set it, and Save and Load persist it with the lock, damage and time fields in one fixed
 * order. Each UpdateEx call first rolls, once an hour, whether a treadmill breaks, then lets
 * CheckRun or CheckSwim move pigs in and out, then keeps the repair button and timer over the
 * object on screen. A broken treadmill stops pig handling until Repair clears m_bDamage, either
 * paid or after an ad. m_inNum, m_CallNum and m_pig are shared by the check methods and Repair,
 * and Repair resets them when it sends a running pig away.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace ELSANO
{
    public class Training : MonoBehaviour
    {
        public bool bLock;
        public bool m_beginUnLock;
        public DateTime m_beginUnLockTime;
        public bool m_bDamage;
        public TrainingType m_type;
        public TrainingAttri m_attri;
        /// <summary>
        /// Start of the current damage-check hour; reset on build, upgrade and repair so each of
        /// those restarts the hour.
        /// </summary>
        public DateTime m_lastCheckTime;
        public GameObject m_gameobject;
        public Room m_room;
        public int m_id;
        /// <summary>
        /// -1 until built; then a TrainingAttri key (Run starts at 1, Swim at 6).
        /// </summary>
        public int m_trainingId = -1;
        private const int UnlockTime  = 20*60;
        public const int UnLockMoneySwim = 3000;
        public const int UnLockMoneyRun = 3000;
        /// <summary>
        /// Starts at 100 so the first CheckRun call does its work instead of waiting 100 calls.
        /// </summary>
        private int m_num = 100;
        /// <summary>
        /// Pigs using the facility now, compared against m_attri.maxNum.
        /// </summary>
        public int m_inNum = 0;
        Bounds m_bounds;
        public const float RangeRun = 2f;
        public const float RangeSwim = 2f;


        public UnityEngine.UI.Button m_btnRepairRun;
        public TimeShow m_updateTime;

        
        /// <summary>
        /// m_attri is resolved only if an id is already set, since -1 has no template.
        /// </summary>
        public void Init(TrainingType type,Room room,int id)
        {
            m_type = type;
            bLock = true;
            m_beginUnLockTime = DateTime.Now;
            m_beginUnLock = false;
            m_bDamage = false;
            m_lastCheckTime  = AppGame.Instance.GetCurrentTime();
            m_room = room;
            if (m_trainingId != -1)
            {
                m_attri = TrainingAttri.mTemplateList[m_trainingId];
            }
            m_id = id;
        }

        /// <summary>
        /// Field order must match Save exactly: bool, file-time long, int, bool, file-time long,
        /// bool.
        /// </summary>
        public void Load(BinaryReader reader)
        {
            bLock = reader.ReadBoolean();
            m_beginUnLockTime = DateTime.FromFileTime(reader.ReadInt64());
            m_trainingId = reader.ReadInt32();
            m_beginUnLock = reader.ReadBoolean();
            m_lastCheckTime = DateTime.FromFileTime(reader.ReadInt64());
            if (m_trainingId != -1)
            {
                m_attri = TrainingAttri.mTemplateList[m_trainingId];
            }
            m_bDamage = reader.ReadBoolean();
        }

        public void Save(BinaryWriter writer)
        {
            writer.Write(bLock);
            writer.Write(m_beginUnLockTime.ToFileTime());
            writer.Write(m_trainingId);
            writer.Write(m_beginUnLock);
            writer.Write(m_lastCheckTime.ToFileTime());
            writer.Write(m_bDamage);
        }

        /// <summary>
        /// No money check here; RunMoneyUnLock and RunSeeAdUnLock check first. The price is 3000
        /// for either type, or 2400 with bAd. The message shows m_room.m_id + 1, a room number
        /// counted from 1.
        /// </summary>
        public void UnLock(bool bAd = false)
        {
            int _money = m_type == TrainingType.Run ? UnLockMoneyRun : UnLockMoneySwim;
            if (bAd)
            {
                _money = (int) (_money * 0.8);
            }
            
            m_beginUnLockTime = AppGame.Instance.GetCurrentTime();
            m_beginUnLock = true;
            RoomManager.Instance.ModifyMoney(-_money,true,true);
            
            
            if (m_type == TrainingType.Run)
            {
                HintUILayer.Instance.PopMsgBox(String.Format("{0}号猪舍跑步机可以用啦，猪猪们很期待跑步喔",m_room.m_id+1));
            }
            else
            {
                HintUILayer.Instance.PopMsgBox(String.Format("{0}号猪舍游泳池可以用啦，猪猪们很期待游泳喔",m_room.m_id+1));
            }
        }

        public void UpLv()
        {
            // The first build picks the base tier of the type. Later upgrades advance only if the
            // next id exists in the template dictionary, so the top tier stays put.
            if (m_trainingId == -1)
            {
                if (m_type == TrainingType.Run)
                {
                    m_trainingId = 1;
                }
                else
                {
                    m_trainingId = 6;
                }
            }
            else
            {
                if (TrainingAttri.mTemplateList.ContainsKey(m_trainingId + 1))
                {
                    m_trainingId++;
                }
            }
            m_attri = TrainingAttri.mTemplateList[m_trainingId];
            bLock = false;
            ShowModel(true);
            m_lastCheckTime = AppGame.Instance.GetCurrentTime();
        }
        

        public void UpdateEx()
        {
            // Only a built, undamaged treadmill can break; pools never roll.
            if ((m_trainingId > 0) && m_type == TrainingType.Run && !m_bDamage)
            {
                if ((AppGame.Instance.GetCurrentTime() - m_lastCheckTime).TotalMinutes > 60)
                {
                    m_lastCheckTime = AppGame.Instance.GetCurrentTime();

                    // Random.Range with ints returns 0 to 99, so a damageRate of 10 breaks the
                    // treadmill on about 10% of hourly checks.
                    if (Random.Range(0, 100) < m_attri.damageRate)
                    {
                        //设备损坏
                        if (m_pig != null && m_pig.m_modelState == Pig.ModelState.Run)
                        {
                            m_pig.Idle(false);
                            m_pig.OutRuning();
                        }

                        m_bDamage = true;

                        m_btnRepairRun.gameObject.SetActive(true);

                        MPEventManager.Instance.AddNewEvent(MPETypes.Save);
                    }
                }
            }


            UpdateCheckPig();

            // Each call the buttons follow the object's projection on the UI camera; the timer is
            // raised by the room's m_diffH.
            if (m_btnRepairRun != null && m_btnRepairRun.isActiveAndEnabled)
            {
                Vector3 screenPos = Tools.WorldToUICameraScreenPos(transform.position);
                this.m_btnRepairRun.transform.position = screenPos;
            }

            if (m_updateTime != null&& m_updateTime.isActiveAndEnabled)
            {
               Vector3 screenPos = Tools.WorldToUICameraScreenPos(transform.position)+new Vector3(0,m_room.m_diffH,0);
               this.m_updateTime.transform.position = screenPos;
            }
        }

        /// <summary>
        /// Sets a tier directly, skipping UpLv's first-build and next-exists rules; the id must
        /// exist in the template list.
        /// </summary>
        public void SetId(int id)
        {
            m_trainingId = id;
            m_attri = TrainingAttri.mTemplateList[m_trainingId];
            ShowModel(true);

            m_lastCheckTime = AppGame.Instance.GetCurrentTime();

            MPEventManager.Instance.AddNewEvent(MPETypes.Save);
        }

        /// <summary>
        /// With bUser the player pays m_attri.repairNeedMoney. If money is short by less than 6000
        /// (need 5000, have 1000: short 4000), an ad dialog is offered and false returns at once,
        /// and the repair happens later in the ad callback. A shortfall of 6000 or more only shows
        /// a message. With enough money the cost is taken, a spend event and a quest count are
        /// recorded, the counters are reset and any running pig is sent off. Without bUser the
        /// repair is free and leaves m_inNum and m_CallNum as they are.
        /// </summary>
        public bool Repair(bool bUser = true)
        {
            if (bUser)
            {
                int needMoney = m_attri.repairNeedMoney;
                if (RoomManager.Instance.Money < needMoney && needMoney - RoomManager.Instance.Money<6000  )
                {
                    HintUILayer.Instance.PopMsgBox(string.Format("需要{0}金币", needMoney));
                    MessageBox box = MainUILayer.Instance.PushForm("MessageBox4") as MessageBox;
                    box.Show("广告获取", "", "", "广告", delegate
                    {
                        AppGame.Instance.SeeAdd((() =>
                        {
                            m_bDamage = false;

										m_lastCheckTime = AppGame.Instance.GetCurrentTime();
										
										QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.XiuLiNum,0,1);

										MPEventManager.Instance.AddNewEvent(MPETypes.Save);
                            
                                        m_CallNum = 0;
                                        m_inNum = 0;

                                        if (m_pig != null && m_pig.m_modelState == Pig.ModelState.Run)
                                        {
                                            m_pig.Idle(false);
                                            m_pig.OutRuning();

                                        }
                            
                                        if (m_btnRepairRun != null)
                                        {
                                            m_btnRepairRun.gameObject.SetActive(false);
                                        }
                            
                                        MPEventManager.Instance.AddNewEvent(MPETypes.Save);

                                        //30%几率花光钱
                                        if (Random.Range(0, 100) < 30)
                                        {
                                            int cost = RoomManager.Instance.Money;
                                            RoomManager.Instance.ModifyMoney(-cost, true, true);
                                            LitJson.JsonData _data = new LitJson.JsonData();
                                            _data["coin_type"] = ("金币");
                                            _data["coin_num"] = (-cost);
                                            _data["method"] = ("维修跑步机");
                                            _data["coin_left"] = (RoomManager.Instance.Money);
                                            AppGame.Instance.SendCount("gt_cost_coins", _data.ToJson());
                                        }
                        }),(int)AppGame.PointType.chat_after_click_btn_watch_ad);

                    }, "UI_tubiao_zhujiemian_daliangjinbi", false, "", "金币不足，是否需要广告补足");
                    return false;

                }
                else
                {
                    if (RoomManager.Instance.Money < needMoney)
                    {
                        HintUILayer.Instance.PopMsgBox(string.Format("需要{0}金币", needMoney));
                        return false;

                    }

                    // Damage is cleared and the hourly clock restarted before paying, so the next
                    // break roll is a full hour away.
                    m_bDamage = false;

                    m_lastCheckTime = AppGame.Instance.GetCurrentTime();
                
                    RoomManager.Instance.ModifyMoney(-needMoney, true, true);

                    
                    LitJson.JsonData _data = new LitJson.JsonData();
                    _data["coin_type"] = "金币";
                    _data["coin_num"] = (-needMoney);
                    _data["method"] = "维修跑步机";
                    _data["coin_left"] = (RoomManager.Instance.Money);
				    AppGame.Instance.SendCount("gt_cost_coins",_data.ToJson());
                    
                    QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.XiuLiNum,0,1);
                    
                    


					MPEventManager.Instance.AddNewEvent(MPETypes.Save);
                            
                    // The running session is ended, so the counters start from zero again.
                    m_CallNum = 0;
                    m_inNum = 0;

                    if (m_pig != null && m_pig.m_modelState == Pig.ModelState.Run)
                    {
                        m_pig.Idle(false);
                        m_pig.OutRuning();

                    }
                            
                    if (m_btnRepairRun != null)
                    {
                        m_btnRepairRun.gameObject.SetActive(false);
                    }
                            
                    MPEventManager.Instance.AddNewEvent(MPETypes.Save);
                }

                return true;
            }

            m_bDamage = false;
            m_lastCheckTime = AppGame.Instance.GetCurrentTime();

            if (m_btnRepairRun != null)
            {
                m_btnRepairRun.gameObject.SetActive(false);
            }
            
            QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.XiuLiNum,0,1);
            MPEventManager.Instance.AddNewEvent(MPETypes.Save);


            return true;
        }

        /// <summary>
        /// True only for a built facility that is neither broken nor in the middle of unlocking.
        /// </summary>
        public bool IsRun()
        {
            if (m_trainingId > 0 && !m_bDamage && !m_beginUnLock)
            {
                return true;
            }

            return false;
        }

        public void ShowModel(bool bShow)
        {
            if (m_gameobject != null)
            {
                GameObject.Destroy(m_gameobject);
                m_gameobject = null;
            }
            if (bShow && m_gameobject == null)
            {
                // Asset choice: the type's default model; a "zhulanlock" model when nothing is
                // built but bLock is false; otherwise the tier template's model.
                string assetStr = m_type == TrainingType.Run ? "niba_2" : "niba_3";
              
                
                if (m_trainingId == -1)
                {
                    if (bLock == false)
                    {
                        assetStr = "zhulanlock";
                    }
                }
                else
                {
                    if (m_attri == null)
                    {
                        m_attri = TrainingAttri.mTemplateList[m_trainingId];
                    }
                    assetStr = m_attri.model;
                }
                Object asset = ResourceManager.Instance.GetAsset(assetStr,ResourcePath.NpcDir);
                if (asset != null)
                {
                    
                    m_gameobject = Instantiate(asset as GameObject, Vector3.zero, Quaternion.identity);
                          Renderer[] rs = m_gameobject.GetComponentsInChildren<Renderer>();
                    for (int k = 0; k < rs.Length; k++)
                    {
                        // Renderers using the "Autodesk Interactive" shader are switched to
                        // Standard.
                        if (rs[k].material != null && rs[k].material.shader != null && "Autodesk Interactive" == (rs[k].material.shader.name) )
                        {
                            Debug.Log((rs[k].material.shader.name));
                            rs[k].material.shader = Shader.Find("Standard");

                        }
                    }
                    if (m_gameobject.GetComponent<BoxCollider>() == null)
                    {
                        m_gameobject.AddComponent<BoxCollider>();
                    }
                
                    m_gameobject.transform.parent = transform;
                    m_gameobject.transform.localPosition = Vector3.zero;
                    m_gameobject.name = "Training";
                    
                    UnityHelper.ChangeErrorShader(m_gameobject);
                    
                    // Bounds start empty at the origin and take in the local mesh bounds of every
                    // MeshFilter under this object; GetRandomPos uses the size.
                    MeshFilter[] meshes = GetComponentsInChildren<MeshFilter>();
                    m_bounds = new Bounds();
                    for (int i = 0; i < meshes.Length; i++)
                    {
                        m_bounds.Encapsulate(meshes[i].mesh.bounds);
                    }

                    // The repair button is cloned from MainView's one just once and kept across
                    // model rebuilds; it starts hidden unless the facility is already broken.
                    if (m_btnRepairRun == null)
                    {
                       GameObject  go = GameObject.Instantiate(MainView.Instance.m_btnRepairChemical.gameObject,Vector3.zero,Quaternion.identity);
                        m_btnRepairRun = go.GetComponent<Button>();
                        m_btnRepairRun.transform.parent = MainView.Instance.m_gbContent.transform;
                        m_btnRepairRun.transform.localScale = Vector3.one;
                        
                        m_btnRepairRun.gameObject.SetActive(false);
                        m_btnRepairRun.onClick.AddListener((() => { OnClickBtnRepairRun(m_btnRepairRun.gameObject);}));
                          
                        if (m_bDamage)
                        {
                            m_btnRepairRun.gameObject.SetActive(true);
                        }
                    }
                                    
                    
                }
            }
        }

        public void ShowForm()
        {
        }

        /// <summary>
        /// Checks the full price before unlocking; RunSeeAdUnLock checks 80% of it (2400) and
        /// unlocks only in the ad callback.
        /// </summary>
        void RunMoneyUnLock(Room room)
        {
            int needMoney = m_type == TrainingType.Run ? UnLockMoneyRun : UnLockMoneySwim;
            if (RoomManager.Instance.Money < needMoney)
            {
                HintUILayer.Instance.PopMsgBox(string.Format("需要{0}金币", needMoney));
            }
            else
            {
                UnLock();
            }   
        }

        void RunSeeAdUnLock(Room room)
        {
            int needMoney = m_type == TrainingType.Run ? UnLockMoneyRun : UnLockMoneySwim;
            needMoney = (int) (needMoney * 0.8);
            if (RoomManager.Instance.Money < needMoney)
            {
                HintUILayer.Instance.PopMsgBox(string.Format("需要{0}金币", needMoney));
               
            }
            else
            {
                int index = m_type == TrainingType.Run ? 8: 19;
                
                AppGame.Instance.SeeAdd((() =>
                {
                    UnLock(true);
                    
                }),index);
            }
        }
        
        /// <summary>
        /// Nothing is built or the treadmill is broken: no pig is called, started or finished.
        /// </summary>
        protected void UpdateCheckPig()
        {
            if (m_trainingId == -1 || m_bDamage)
            {
                return;
            }
            if (m_type == TrainingType.Swim)
            {
                CheckSwim();
            }
            else
            {
                CheckRun();
            }
            
            

        }

        private DateTime m_dateLastRun = new DateTime();
        private int m_CallNum;
        private Pig m_pig;
        /// <summary>
        /// m_num throttles the work: it counts 1 to 99 and returns, and on reaching 100 it resets
        /// to 0 and proceeds, so the body runs on one call in 100.
        /// </summary>
        private void CheckRun()
        {
            try
            {
                m_num++;
                if (m_num >= 100)
                {
                    m_num = 0;
                }
                else
                {
                    return;
                }

                // If nothing completed within twice the interval (intervaTime 60 gives 120
                // seconds), the current runner is forced off and the counters are cleared, so an
                // unfinished session cannot hold the treadmill.
                if (AppGame.Instance.GetCurrentTime() > m_dateLastRun.AddSeconds(m_attri.intervaTime * 2))
                {
                    if (m_inNum > 0 && m_pig != null && m_pig.m_modelState == Pig.ModelState.Run)
                    {
                        m_pig.Idle(false);
                        m_pig.OutRuning();
                    }

                    m_CallNum = 0;
                    m_inNum = 0;

                    m_dateLastRun = AppGame.Instance.GetCurrentTime();
                }
                    

                for (int i = 0; i < m_room.m_lstPig.Count; i++)
                {
                    Pig pig = m_room.m_lstPig[i];
                    // Admits healthy or sellable pigs and any pig not running; a running pig in
                    // another state is skipped.
                    if (pig.m_state == Pig.State.Health || pig.m_state == Pig.State.CanSell ||
                        pig.m_modelState != Pig.ModelState.Run)
                    {
                        // A pig running on this machine is finished once it has run longer than
                        // inTime: the count drops, never below 0, the quest counts one and the pig
                        // gains m_attri.add growth time. The scan then ends, so pigs after it wait
                        // for the next pass.
                        if (pig.m_modelState == Pig.ModelState.Run && pig.m_train == this)
                        {
                            if ((AppGame.Instance.GetCurrentTime() - pig.m_lastRunTime).TotalSeconds > m_attri.inTime )
                            {
                                m_inNum--;
                                if (m_inNum < 0)
                                {
                                    m_inNum = 0;
                                }
                                
                                
                                QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.RunSwimNum,0,1);
                                
                                
                                pig.Idle(false);
                                pig.OutRuning();
                                pig.AddGrowUpTime(m_attri.add);
                                m_CallNum--;
                                m_dateLastRun = AppGame.Instance.GetCurrentTime();
                            }
                            break;
                        }
                    
                        // Within about 1.41 units (2 squared) of this machine's entry point, with
                        // a place free and the pig cooled down for intervaTime + inTime, the pig
                        // starts running here.
                        if ((m_room.gb_paobujiJRW[m_id].transform.position - pig.transform.position).sqrMagnitude < RangeRun  &&
                            m_inNum < m_attri.maxNum )
                        {
                            if (AppGame.Instance.GetCurrentTime() > pig.m_lastRunTime.AddSeconds(m_attri.intervaTime +m_attri.inTime))
                            {
                                m_inNum++;
                                pig.Runing(this);
                                m_pig = pig;

                            }
                        }

                        else if (m_inNum == 0&& m_CallNum<1 && AppGame.Instance.GetCurrentTime() > pig.m_lastRunTime.AddSeconds(m_attri.intervaTime + m_attri.inTime) &&
                                 pig.m_modelState == Pig.ModelState.Idle)
                        {
                            pig.Walk(transform.position);
                            m_CallNum++;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);

            }
        }

        /// <summary>
        /// Picks a point in the middle 30% of the bounds around this object at its height: a width
        /// of 4 gives x = 1.2, so an offset between -0.6 and 0.6.
        /// </summary>
        public Vector3 GetRandomPos()
        {
            float x = 0;
            float z = 0;
            float range = 0.3f;
            x = (m_bounds.size.x * range);
            z = (m_bounds.size.z * range);

            return new Vector3(transform.position.x + (Random.Range( - x / 2f, x / 2f)),transform.position.y,transform.position.z + Random.Range( - z / 2f,z / 2f));
        }

        DateTime m_dateLastSwim = new DateTime();
        /// <summary>
        /// Runs on every call, with no throttle as in CheckRun. It scans all pigs without stopping
        /// at the first swimmer, and several pigs may be called, up to maxNum.
        /// </summary>
        void CheckSwim()
        {
            try
            {
			

                // The swim window is 1.5 times the interval (intervaTime 60 gives 90 seconds);
                // once it passes, the calls are cleared and the tracked swimmer is pulled out.
                if (AppGame.Instance.GetCurrentTime() > m_dateLastSwim.AddSeconds(m_attri.intervaTime * 1.5f))
                {
                    m_CallNum = 0;

                    m_dateLastSwim = AppGame.Instance.GetCurrentTime(); 
                    if (m_inNum > 0 && m_pig != null && m_pig.m_modelState == Pig.ModelState.Swimming)
                    {
                        m_pig.OutSwimming();
                        m_pig.Idle(false);
                    }
                    m_inNum = 0;
                }

                for (int i = 0; i < m_room.m_lstPig.Count; i++)
                {
                    Pig pig = m_room.m_lstPig[i];
                    if (pig.m_state == Pig.State.Health || pig.m_state == Pig.State.CanSell ||
                        pig.m_modelState == Pig.ModelState.Run)
                    {

                        if (pig.m_modelState == Pig.ModelState.Swimming)
                        {
                            // A finished swimmer frees both a place and a call slot, counts for
                            // the quest and gains m_attri.add training health.
                            if ((AppGame.Instance.GetCurrentTime() - pig.m_lastSwimTime).TotalSeconds > m_attri.inTime )
                            {
                                m_inNum--;
                                m_CallNum--;
                                

                                QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.RunSwimNum,0,1);
                                
                                
                                
                                pig.OutSwimming();
                                pig.AddTrainHealth(m_attri.add);

                                m_dateLastSwim = AppGame.Instance.GetCurrentTime();
                            }
                        }
                    
                        else if ((m_room.gb_youyongchiInPos.transform.position - pig.transform.position).sqrMagnitude < RangeSwim  &&
                            m_inNum < m_attri.maxNum )
                        {
                            if (AppGame.Instance.GetCurrentTime() > pig.m_lastSwimTime.AddSeconds(m_attri.intervaTime +m_attri.inTime))
                            {
                                m_inNum++;
                                m_pig = pig;
                                // The swimmer is placed at a random point inside the pool bounds.
                                pig.Swimming(GetRandomPos());

                            }
                        }

                        else if (m_inNum < m_attri.maxNum && m_CallNum < m_attri.maxNum && AppGame.Instance.GetCurrentTime() > pig.m_lastSwimTime.AddSeconds(m_attri.intervaTime +m_attri.inTime) &&
                                 pig.m_modelState == Pig.ModelState.Idle)
                        {
                            pig.Walk(transform.position);
                            m_CallNum++;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);

            }
        }

        /// <summary>
        /// Opens the repair dialog showing the price. The paid choice calls Repair(); the free
        /// choice calls Repair(false) only after an ad. On success each hides the button and shows
        /// a message.
        /// </summary>
        public void OnClickBtnRepairRun(GameObject go)
        {
            AudioManager.Instance.PlaySound("button");
            Room _room = m_room;
            string tip = "";
            UnLockView view = MainUILayer.Instance.PushForm("UnLockView") as UnLockView;

            int needMoney = m_attri.repairNeedMoney;
            if (needMoney > 0)
            {
                tip += string.Format("需要{0}金币\n", needMoney);
            }
       
            view.Show("维 修", m_attri.icon, "维 修","免费维修",needMoney, (Room room1) =>
            {

                if (Repair() == true)
                {
                    m_btnRepairRun.gameObject.SetActive(false);
                    HintUILayer.Instance.PopMsgBox(string.Format("跑步机修好了，猪猪们一致同意你是勤劳的好主人！"));
                }

            },(Room room1) =>
            {
                AppGame.Instance.SeeAdd((() =>
                {
                    if (Repair(false) == true)
                    {
                        m_btnRepairRun.gameObject.SetActive(false);
                        HintUILayer.Instance.PopMsgBox(string.Format("跑步机修好了，猪猪们一致同意你是勤劳的好主人！"));
                    }
                }),30);
            }, _room,tip,"消耗");
        }
    }
}
