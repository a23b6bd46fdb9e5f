/*
 * Simulates one pig in a room: its growth toward sale, its disease and starvation, its movement
 * and its model. Each tick, UpdatePig runs CheckState, which derives State from the uncured
 * records in m_lstDiseaseTime and adds death records for starvation or for health running out.
 * While the pig is healthy, GetGrowUpTime then recomputes grown seconds from the room's food
 * windows, minus sick periods. CheckPigModel turns that into one of four model stages and can move
 * the pig to CanSell. Load and Save keep the persistent fields in one fixed order, and the
 * mutating methods queue a save event through MPEventManager.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using System.IO;
using UnityEngine.AI;
using LitJson;
namespace ELSANO
{
    public class Pig : MonoBehaviour
    {
        /// <summary>
        /// Disease id that marks death: GetDiseaseTime reports uncured records with this id as
        /// deadDisease, and any such record makes CheckState set State.Dead.
        /// </summary>
        public const int DeathAttrId = 9;
        /// <summary>
        /// Counter for new pig ids. Init takes the current value and then increments it; Load
        /// restores m_id but does not advance this counter.
        /// </summary>
        public static int PigId = 1;
        /// <summary>
        /// Animation and movement mode, kept apart from State, which is the gameplay condition.
        /// </summary>
        public enum ModelState
        {
            Null,
            Walk,
            Ill,
            Idle,
            Swimming, //游泳
            Run, //跑步
            Eat, //吃饭
            Dead, // 死亡
        }
        /// <summary>
        /// Gameplay condition. CheckPigModel sets CanSell directly once growth is complete, and
        /// from then on UpdatePig stops calling CheckState and stops recomputing growth.
        /// </summary>
        public enum State
        {
            None,
            Health,
            Disease,
            Dead,//死亡
            CanSell,//可以出售
        }

        public int m_id;//id
        public int m_roomId;
        /// <summary>
        /// Save writes this as an int and Load casts it back, so the member order of State must
        /// stay stable.
        /// </summary>
        public State m_state = State.Health;

        public DateTime m_bornTime; //出生时间  
        /// <summary>
        /// Growth-second marks at which a birth disease fires. Init sorts them ascending, and
        /// GetGrowTime removes each mark as it is reached.
        /// </summary>
        public List<int> m_diseaseTime = new List<int>(); //定点触发疾病的时间
        /// <summary>
        /// Every disease episode for this pig. Uncured records decide the current state; cured
        /// records, with their begin and end times, are sick periods that GetGrowTime subtracts
        /// from growth.
        /// </summary>
        public List<DiseaseTime> m_lstDiseaseTime = new List<DiseaseTime>(); //触发的疾病列表
        public GameObject m_gameobject;//当前对象

        public PigAttribute m_attr;
    
        public NavMeshAgent m_navMeshAgent;

        public ModelState m_modelState = ModelState.Idle;

        /// <summary>
        /// Flat seconds that GetGrowUpTime adds after the food loop, so a larger value brings sale
        /// sooner. AddGrowUpTime, SetReduceGrouUpTime and InTreadmill raise it.
        /// </summary>
        private int m_reduceGrowUpTime;//减少成长时间

        public Room m_room;

        /// <summary>
        /// Starvation and the post-revival grace periods are measured from this time. Init sets it
        /// to the birth time and Relive sets it to the current time.
        /// </summary>
        public DateTime m_lastReliveTime;

        /// <summary>
        /// Materials of the current model's skinned renderers. ShowModel fills this list and
        /// UpdateShader feeds it shadow parameters each tick.
        /// </summary>
        private List<Material> mMatList = new List<Material>();

        /// <summary>
        /// UpdatePig returns at once until Init or Load has set this.
        /// </summary>
        public bool bInit = false;

        /// <summary>
        /// These three food totals are rebuilt from zero on every GetGrowUpTime call and are not
        /// saved.
        /// </summary>
        public int m_foodReduceTime;//减少时间
        public int m_foodAddMoney;//加钱
        public int m_foodAddHealth;//加生命值

        /// <summary>
        /// Included in the health pool that CheckState drains during a disease; it is saved.
        /// </summary>
        public int m_trainAddHealth;//加生命值

        public GameObject m_gbDead;
        public GameObject m_gbIll;
        public GameObject m_gbNofood;
        public Animator m_animator;

        /// <summary>
        /// 1440 minutes is 24 hours without food. Disease also uses it as the window after a
        /// revival in which no death record is added.
        /// </summary>
        public const int NoFoodLiveTime = 1440;//饥饿致死时间(分钟)
        public const int ReLiveNotIllTime = 5;//复活后不生病时间(分钟)

        public bool m_bQuest;
        public Vector3 m_desPos;
        /// <summary>
        /// Idle schedules this 15 to 24 seconds ahead, and UpdatePig starts a new Walk once the
        /// current time reaches it.
        /// </summary>
        public DateTime m_nextRunTime;
        /// <summary>
        /// Growth seconds from the last GetGrowUpTime call, compared with m_attr.growupTime by
        /// CheckPigModel and GetShengyuTime. It is not recomputed while the pig is sick, dead or
        /// sellable, so it holds its last value then.
        /// </summary>
        public double m_grouUpTime;
        /// <summary>
        /// Lets the first SetState call run even if the state is unchanged, so the indicators and
        /// animation are applied once after Init or Load.
        /// </summary>
        public bool bfirstCheck;
        /// <summary>
        /// Growth stage from 0 to 3, used as the index into m_attr.model.
        /// </summary>
        public int m_modelIndex;

        /// <summary>
        /// Raises the health pool that delays disease death in CheckState, and queues a save.
        /// </summary>
        public void AddTrainHealth(int num)
        {
            m_trainAddHealth += num;
            MPEventManager.Instance.AddNewEvent(MPETypes.Save);
        }
        public void AddGrowUpTime(int num)
        {
            m_reduceGrowUpTime += num;
            MPEventManager.Instance.AddNewEvent(MPETypes.Save);
        }

        //初始化
        void Awake()
        {
            // Walk, Idle, Ill and the other movement methods use the agent directly, so a missing
            // component is logged and then added.
            m_navMeshAgent = GetComponent<NavMeshAgent>();
            if (m_navMeshAgent == null)
            {
                Debug.LogError("m_navMeshAgent == null");
              m_navMeshAgent = this.gameObject.AddComponent<NavMeshAgent>();
            }

        }
        /// <summary>
        /// Must read fields in exactly the order Save writes them. The food-derived totals, the
        /// room reference and the model state are not stored; the totals are recomputed by
        /// GetGrowUpTime.
        /// </summary>
        public void Load(BinaryReader reader)
        {
            m_id = reader.ReadInt32();
            int attrId = reader.ReadInt32();
            // If the id is unknown, TryGetValue leaves m_attr null; the error is logged and
            // reading continues.
            if (!PigAttribute.mTemplateList.TryGetValue(attrId,out m_attr))
            {
                Debug.LogError("not find pigattri id = "+attrId);
            }
            m_roomId = reader.ReadInt32();
            // Times are stored as Int64 file times through ToFileTime and FromFileTime, which
            // convert to and from local time.
            m_bornTime = DateTime.FromFileTime(reader.ReadInt64());
            m_reduceGrowUpTime = reader.ReadInt32();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                m_diseaseTime.Add(reader.ReadInt32());
            }
            count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                DiseaseTime disease = new DiseaseTime();
                disease.Load(reader);
                m_lstDiseaseTime.Add(disease);
            }
            m_lastReliveTime =    DateTime.FromFileTime(reader.ReadInt64());
            m_trainAddHealth = reader.ReadInt32();
            m_bQuest = reader.ReadBoolean();
            m_state = (Pig.State)reader.ReadInt32();
            // A sellable pig never has its growth recomputed, so it is set to the full time here.
            // CheckPigModel then gets a ratio of exactly 1 and shows stage 3.
            if (m_state == State.CanSell)
            {
                m_grouUpTime = m_attr.growupTime;
            }
            bInit = true;
        }
        /// <summary>
        /// Writes the persistent fields in the order Load reads them, with the template by its id
        /// and every disease record through its own Save.
        /// </summary>
        public void Save(BinaryWriter writer)
        {
            writer.Write(m_id);
            writer.Write(m_attr.id);
            writer.Write(m_roomId);
            writer.Write(m_bornTime.ToFileTime());
            writer.Write(m_reduceGrowUpTime);
            writer.Write(m_diseaseTime.Count);
            for (int i = 0; i < m_diseaseTime.Count;i++)
             writer.Write(m_diseaseTime[i]);
            writer.Write(m_lstDiseaseTime.Count);
            for (int i = 0; i < m_lstDiseaseTime.Count; i++)
                m_lstDiseaseTime[i].Save(writer);
            writer.Write(m_lastReliveTime.ToFileTime());
            writer.Write(m_trainAddHealth);
            writer.Write(m_bQuest);
            writer.Write((int)m_state);
            
        }
        /// <summary>
        /// Template price plus the upPrice bonuses summed by the last GetGrowUpTime call.
        /// </summary>
        public int GetPrice()
        {
            return m_attr.ePrice + m_foodAddMoney;
        }
        //是否可以出售了
        public bool CanSell()
        {
            if (m_state == State.CanSell)
                return true;
            return false;
        }
        //计算成长时间
        public double GetGrowUpTime()
        {
            double growupTime = 0;
            // Reset on each call so that repeated ticks do not pile up the bonuses.
            m_foodAddHealth = 0;
            m_foodAddMoney = 0;
            m_foodReduceTime = 0;
            double outgroupTime = 0f;
            for (int i =0;i< m_room.m_lstFood.Count; i++)
            {
                var food = m_room.m_lstFood[i] as FoodEx;
                if (food.bUse)
                {
                    var temFood = Food.mTemplateList[food.foodId];
                    if (food.endTime <  AppGame.Instance.GetCurrentTime())
                    {
                        if (m_bornTime >= food.startTime && m_bornTime <= food.endTime)
                        {
                           // A false result means a birth-disease mark was reached. The mark
                           // becomes the whole result, and the remaining foods and the flat
                           // reductions are skipped.
                           if( !GetGrowTime(m_bornTime, food.endTime, growupTime,ref outgroupTime))
                              return outgroupTime;
                            growupTime += outgroupTime;
                            m_foodAddHealth += temFood.addHealth;
                            m_foodAddMoney += temFood.upPrice;
                            m_foodReduceTime += temFood.reduceTime;
                        }
                        else if(m_bornTime < food.startTime)
                        {
                            if (!GetGrowTime(food.startTime, food.endTime, growupTime, ref outgroupTime))
                                return outgroupTime;
                            growupTime += outgroupTime;
                            m_foodAddHealth += temFood.addHealth;
                            m_foodAddMoney += temFood.upPrice;
                            m_foodReduceTime += temFood.reduceTime;
                        }

                    }
                    else if ((food.startTime < AppGame.Instance.GetCurrentTime()))
                    {
                        if (m_bornTime >= food.startTime)
                        {
                            if (!GetGrowTime(m_bornTime, AppGame.Instance.GetCurrentTime(), growupTime,ref outgroupTime))
                                return outgroupTime;
                            growupTime += outgroupTime;
                        }
                        else
                        {
                            if (!GetGrowTime(food.startTime, AppGame.Instance.GetCurrentTime(), growupTime,ref outgroupTime))
                                return outgroupTime;
                            growupTime += outgroupTime;
                        }
                    }
                }
            }
            // The flat bonuses are added on top of the food-window growth; lastGrowUpTime in
            // GetGrowTime never includes them.
            growupTime += m_reduceGrowUpTime + m_foodReduceTime;
            return growupTime;
        }
        // 获取对应时间段的成长时间
        bool GetGrowTime(DateTime begin,DateTime end,double lastGrowUpTime,ref double outGrowupTime)
        {
            outGrowupTime = 0;
            TimeSpan ts = end - begin;
            var seconds = ts.TotalSeconds;
            //减去生病用的时间
            double diseaseTime = 0;
            //计算时间内总共的成长时间
            double totalTime = lastGrowUpTime + seconds;
            for (int i = 0; i < m_diseaseTime.Count; i++)
            {
                var mark = m_diseaseTime[i];
                if ( totalTime >= mark)
                {
                   // Dates the disease to when growth hit the mark. Example: prior growth 100, a
                   // span of 300 and a mark of 250 give total 400, so the disease starts 150
                   // seconds before end, which is 150 seconds after begin.
                   Disease(end.AddSeconds(mark - totalTime), DiseaseTime.TriggerType.chuSheng);
                   // The mark is consumed here whether or not Disease actually adds a record.
                   m_diseaseTime.Remove(mark);
                    outGrowupTime = mark;
                    return false;
                }
            }
            for (int i = 0; i < m_lstDiseaseTime.Count; i++)
            {
                var illness = m_lstDiseaseTime[i];
                if (illness.bCure)
                {
                    // The cured episode began inside the span: count its full length, or clip it
                    // at end if it ran past.
                    if (illness.beginTime >= begin)
                    {
                        if (illness.endTime <= end)
                        {
                            diseaseTime += (illness.endTime - illness.beginTime).TotalSeconds;
                        }
                        else
                        {
                            if(illness.beginTime < end)
                                diseaseTime += (end - illness.beginTime).TotalSeconds;
                        }
                      
                    }
                    else
                    {
                        // The episode began before the span, so it is clipped at begin. If it also
                        // lasted past end, the whole span was sick and no growth counts.
                        if (illness.endTime > begin)
                        {
                            if (illness.endTime < end)
                                diseaseTime += (illness.endTime - begin).TotalSeconds;
                            else
                            {
                                outGrowupTime = 0;
                                return true;
                            }
                        }
                    }
                }
                else
                {
                    // An uncured episode is still going on. If it began at or before begin,
                    // nothing in the span counts; if it began inside, the time from its start to
                    // end is removed.
                    if (illness.beginTime <= begin)
                    {
                        outGrowupTime = 0;
                        return true;
                    }
                    else if(illness.beginTime > begin && illness.beginTime < end)
                    {
                        diseaseTime += (end - illness.beginTime).TotalSeconds;
                    }
                }
    
            }

            // Example: a 3600-second span with a cured 600-second illness inside it yields 3000.
            outGrowupTime = seconds - diseaseTime;
            return true;
        }
        //猪初始化
        public void Init(int type,Room  room,bool bquest = false)
        {
            m_id = PigId++;
            m_roomId = room.m_id;
            m_bornTime = AppGame.Instance.GetCurrentTime();
            m_lastReliveTime = m_bornTime;
            m_attr = PigAttribute.mTemplateList[type];
            int illCount = 0;
            int rate = UnityEngine.Random.Range(0, 100);
            if (rate < m_attr.illNumRate)
            {
         
                illCount = m_attr.illNum;
            }
            for (int i = 0; i < illCount; i++)
            {
                rate = UnityEngine.Random.Range(0, m_attr.growupTime);
                m_diseaseTime.Add(rate);
            }

            // Sorted so that GetGrowTime meets the earliest mark first.
            m_diseaseTime.Sort();
            m_room = room;
            m_bQuest = bquest;
            bInit = true;
        }
        //生病
        public void Ill()
        {
            if (m_modelState != ModelState.Ill)
            {
                if (m_modelState == ModelState.Swimming)
                {
                    OutSwimming();
                }
                if (m_modelState == ModelState.Run)
                {
                    OutRuning();
                }
                m_navMeshAgent.isStopped = true;
                m_modelState = ModelState.Ill;
                if (m_animator != null)
                {
                    m_animator.CrossFade("die", 0.1f);
                }
            }
        }
  

        //死亡
        public void Dead()
        {
            if (m_modelState != ModelState.Dead)
            {
                if(m_modelState == ModelState.Swimming)
                {
                    OutSwimming();
                }
                if (m_modelState == ModelState.Run)
                {
                    OutRuning();
                }
                m_navMeshAgent.isStopped = true; 
        
                m_modelState = ModelState.Dead;
                if (m_animator != null)
                {
                    m_animator.CrossFade("die", 0.1f);
                }
            }
        }
        //闲着
        public void Idle(bool bOutSwim = false)
        {

            if (m_modelState != ModelState.Idle)
            {
                m_nextRunTime = AppGame.Instance.GetCurrentTime().AddSeconds(UnityEngine.Random.Range(15, 25));
                // Guarded because Swimming and Runing disable the agent.
                if(m_navMeshAgent.enabled)
                      m_navMeshAgent.isStopped = true;
                m_modelState = ModelState.Idle;
                if (m_animator != null)
                {
                    m_animator.CrossFade("idle", 0.1f);
                    if (UnityEngine.Random.Range(0, 100) < 20)
                    {
                        m_animator.CrossFade("sleep", 0.1f);
                    }
                }
                // Puts the pig back where it was before it jumped into the pool.
                if(bOutSwim)
                    transform.position = m_lastSwimPos;
            }
        }
        //走到
        public void Walk(Vector3 pos,bool bsweam = false)
        {
            try
            {
                if (m_animator == null) return;
                if (m_modelState != ModelState.Walk && m_state != State.Dead)
                {
                    if (!m_navMeshAgent.isOnNavMesh)
                    {
                        Debug.LogWarning(" pig isnot on navMesh id =" + m_id);
                        // The agent is disabled while the transform is set so that the teleport is
                        // not undone by the agent.
                        m_navMeshAgent.enabled = false;
                        this.transform.position = m_room.GetRandomPos(0.3f);
                        m_navMeshAgent.enabled = true;
                    }

                    m_navMeshAgent.isStopped = false;

                    if (bsweam)
                    {
                        m_desPos = pos;
                    }
                    else
                    {
                     
                        if(!m_room.BInHome(this))
                        {
                            m_navMeshAgent.enabled = false;
                            this.transform.position = m_room.GetRandomPos(0.1f);
                            m_navMeshAgent.enabled = true;
                        }

                        for (int i = 0; i < 50; i++)
                        {
                            m_desPos = m_room.GetRandomPos(1f);

                            NavMeshHit hit;
                            // An area mask of -1 accepts every NavMesh area.
                            bool bHit = NavMesh.SamplePosition(m_desPos, out hit, 15, -1);
                            if (bHit)
                            {
                                m_desPos = hit.position;
                                break;
                            }
                        }
                    }

                    m_navMeshAgent.SetDestination(m_desPos);
                    // A zero-length crossfade switches to the walk clip at once.
                    m_animator.CrossFade("walk", 0f,0,0f);
                    m_modelState = ModelState.Walk;
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError("pig walk " + e);
            }
          
        }
        /// <summary>
        /// Per-tick driver. CheckState runs before growth so that new disease records are counted
        /// the same tick, and growth is recomputed only while the pig is healthy. CheckPigModel can
        /// then set CanSell. A walk that ends within 1 unit of its target, or that has an infinite
        /// destination, drops to Idle, and an idle pig walks again once m_nextRunTime passes.
        /// </summary>
        public void UpdatePig()
        {
            try
            {
                if (!bInit) return;
                if (m_animator == null) return;
                
                if (m_state != State.CanSell)
                {
                    CheckState();
                   
                    if(m_state == State.Health)
                         m_grouUpTime = GetGrowUpTime();
                }
                else
                {
                    // Sellable pigs skip CheckState, so the hunger and illness markers are hidden
                    // here instead.
                    if (m_gbNofood.activeInHierarchy)
                        m_gbNofood.SetActive(false);
                    if (m_gbIll.activeInHierarchy)
                        m_gbIll.SetActive(false);
                }
                CheckPigModel();
                if (m_modelState == ModelState.Walk)
                {
                    var ministate = m_animator.GetCurrentAnimatorStateInfo(0);
					if (m_navMeshAgent.destination.x == Mathf.Infinity || m_navMeshAgent.remainingDistance < 1f)
                    {

                        Idle();
                    }
                }
                else if(m_modelState == ModelState.Idle)
                {
                    //随机开始跑
                    if (AppGame.Instance.GetCurrentTime() >= m_nextRunTime)
                         Walk(Vector3.zero);
                }
           
                UpdateShader();
            }
            catch (System.Exception e)
            {
                Debug.LogError(e);
            }

        }
        //获取疾病时间
        public void GetDiseaseTime(out DiseaseTime disease,out DiseaseTime deadDisease)
        {
            disease = null;
            deadDisease = null;
            for (int i = 0; i < m_lstDiseaseTime.Count; i++)
            {
                var record = m_lstDiseaseTime[i];
                if (!record.bCure)
                {
                    if(record.diseaId == DeathAttrId)
                    {
                        deadDisease = record;
                    }
                    else
                    {
                        disease = record;
                    }
                }
            }
     
        }
        /// <summary>
        /// A death record sets Dead whatever else exists; another disease sets Disease; none sets
        /// Health. During a disease the pool of base, food and training health drains at
        /// reduceHealthSpeed per second from the disease start. Example: health 100 and speed 2 put
        /// the death record 50 seconds after the start. After that, the pig's hunger is checked
        /// against the room's food.
        /// </summary>
        public void CheckState()
        {
            DiseaseTime disease;
            DiseaseTime deadDisease;
            GetDiseaseTime(out disease, out deadDisease);
            if (disease != null && deadDisease == null)
            {
                SetState(State.Disease);
                int health = m_attr.health + m_foodAddHealth + m_trainAddHealth;
                int reduceSpeed = Disease_Attribute.mTemplateList[disease.diseaId].reduceHealthSpeed;
                if (health - (AppGame.Instance.GetCurrentTime() - disease.beginTime).TotalSeconds * reduceSpeed < 0)
                {
                    int time = health / reduceSpeed;
                    DateTime deadTime = disease.beginTime.AddSeconds(time);
                    Disease(deadTime, DiseaseTime.TriggerType.healthZero, true, disease.diseaId);


                }
            }
            else if (deadDisease != null)
            {
                SetState(State.Dead);
            }
            else if (deadDisease== null && disease == null)
            {
                SetState(State.Health);
            }
            //判断是否饥饿    1440
            if (m_state == State.Dead)
            {
                m_gbNofood.SetActive(false);
                return;
            }
            // The hunger marker simply shows whether the room currently has food.
            m_gbNofood.SetActive(!m_room.m_haveFood);
            var ts = AppGame.Instance.GetCurrentTime() - m_lastReliveTime;
            //死亡时间
            if ( ts.TotalMinutes > NoFoodLiveTime)
            {
                var dieTime  = m_lastReliveTime.AddMinutes(NoFoodLiveTime);
                // Food that all ended before the last revival counts as none.
                if (m_room.m_lstFood.TrueForAll(f => (f as FoodEx).bUse && m_lastReliveTime > (f as FoodEx).endTime))
                {
                    //饿死
                    //激活 饥荒
                    //激活 疾病
                    Disease(dieTime, DiseaseTime.TriggerType.nofood, true, DeathAttrId);
                }
                else
                {
                    // Adjacent entries are compared as consecutive feeding periods. Foods that
                    // ended before the revival, or that cover the deadline, are skipped. A gap of
                    // more than 1440 minutes to the next food, or more than 1440 minutes since the
                    // last food ended, dates death to that food's end plus 1440 minutes.
                    for (int i = 0; i < m_room.m_lstFood.Count; i++)
                    {
                        var food = m_room.m_lstFood[i] as FoodEx;
                        if(food.bUse)
                        {
                            if (m_lastReliveTime > food.endTime)
                                continue;

                            if (dieTime <= food.endTime && dieTime >= food.startTime)
                                continue;

                            int nextIndex = i + 1;
                            if (nextIndex < m_room.m_lstFood.Count)
                            {
                                var nextFood = m_room.m_lstFood[nextIndex] as FoodEx;
                                if (nextFood.bUse)
                                {
                                    if ((nextFood.startTime - food.endTime).TotalMinutes > NoFoodLiveTime)
                                    {
                                        Disease(food.endTime.AddMinutes(NoFoodLiveTime), DiseaseTime.TriggerType.nofood, true, DeathAttrId);
                                        break;
                                    }
                                }

                            }
                            else
                            {
                                if((AppGame.Instance.GetCurrentTime() -   food.endTime).TotalMinutes > NoFoodLiveTime)
                                {
                                    Disease(food.endTime.AddMinutes(NoFoodLiveTime), DiseaseTime.TriggerType.nofood, true, DeathAttrId);
                                }
                            }
                        }
                      
                    }

                   
                }


             
            }
        }
        /// <summary>
        /// Unlike the pool in CheckState, this does not include m_trainAddHealth.
        /// </summary>
        public int GetHealth()
        {
            return m_attr.health + m_foodAddHealth;
        }
        /// <summary>
        /// Adds at most one uncured record of each kind: a death record only when none is uncured,
        /// and an ordinary disease only when none is uncured. Begin and end both start at beginTime
        /// until Cure or Relive sets the end. Only death records store id, as diaeIdEx. A save is
        /// queued even when nothing was added.
        /// </summary>
        public void AddDisease(DateTime beginTime, int diseaseId,DiseaseTime.TriggerType trigger, int id = 0)
        {
            DiseaseTime disease;
            DiseaseTime deadDisease;
            GetDiseaseTime(out disease, out deadDisease);
            if (diseaseId  == DeathAttrId)
            {
                if (deadDisease == null)
                {
                    DiseaseTime record = new DiseaseTime();
                    record.bCure = false;
                    record.beginTime = beginTime;
                    record.endTime = beginTime;
                    record.diseaId = diseaseId;
                    record.diseaIdEx = id;
                    record.triggerType = trigger;
                    m_lstDiseaseTime.Add(record);
                }
            }
            else
            {
                if (disease == null)
                {
                    DiseaseTime record = new DiseaseTime();
                    record.bCure = false;
                    record.beginTime = beginTime;
                    record.endTime = beginTime;
                    record.diseaId = diseaseId;
                    record.triggerType = trigger;
                    m_lstDiseaseTime.Add(record);
                }
            }
     
            MPEventManager.Instance.AddNewEvent(MPETypes.Save);
        }
        //生病
        public void Disease(DateTime dtTime, DiseaseTime.TriggerType trigger,bool bDead = false,int id = 0)
        {
            if (bDead)
            {
                //复活不死
                if ((AppGame.Instance.GetCurrentTime() - m_lastReliveTime).TotalMinutes < NoFoodLiveTime)
                {
                    return;
                }
                AddDisease(dtTime, DeathAttrId, trigger, id);
                
            }
            else
            {
                if (m_state == State.Disease)
                {
                    return;
                }
                var ts = AppGame.Instance.GetCurrentTime() - m_lastReliveTime;
                //5分钟内复活的不生病
                if (ts.TotalMinutes < ReLiveNotIllTime)
                {
                    return;
                }
                for (int i = 0; i < 100; i++)
                {
                    int gailv = UnityEngine.Random.Range(0, 100);
                    foreach(var entry in Disease_Attribute.mTemplateList)
                    {
                        if (gailv > entry.Value.begin && gailv <= entry.Value.end)
                        {
                            AddDisease(dtTime, entry.Value.id, trigger, 0);
                            return;
                        }
                    }

                }
                Debug.LogError("not find disease");

            }
        }
        /// <summary>
        /// After the first call, repeating the current state does nothing. A real change clears
        /// both markers, shows the one for the new state and switches the animation.
        /// </summary>
        public void SetState(State s)
        {
            if (m_state == s && bfirstCheck) return;
            bfirstCheck = true;
            m_state = s;
            m_gbDead.SetActive(false);
            m_gbIll.SetActive(false);
            if (m_state == State.Disease)
            {
                m_gbIll.SetActive(true);
                if (m_gbNofood.activeSelf)
                    m_gbNofood.SetActive(false);
                Idle();
            }
            else if (m_state == State.Health)
            {
                Idle();
            }
            else if (m_state == State.Dead)
            {
                m_gbDead.SetActive(true);

                Dead();
                // If this death leaves the room with no living pig, the room gets this pig's death
                // time through AlterUseFood.
                if(m_room.GetNoDiePigCount() == 0)
                {
                    DiseaseTime disease;
                    DiseaseTime deadDisease;
                    GetDiseaseTime(out disease, out deadDisease);
                    if(deadDisease != null)
                        m_room.AlterUseFood(deadDisease.beginTime);

                }

            }
        }

        /// <summary>
        /// Remaining growth seconds, clamped at 0. Example: growupTime 7200 and 1800.5 grown give
        /// 5400 seconds, shown as "01:30:00". The "hh" format shows only the hours part, so 24
        /// hours or more lose the days.
        /// </summary>
        public string GetShengyuTime()
        {
            int time = m_attr.growupTime - (int)m_grouUpTime;

            if (time < 0) time = 0;
            //获取剩余时间
            return new TimeSpan(0,0, time).ToString("hh\\:mm\\:ss");
        }

        //检测模型
        public void CheckPigModel()
        {
            //计算成长
            double per = m_grouUpTime / m_attr.growupTime;
            int modeIndex = 0;
            if (per >= 1)
            {
                modeIndex = 3;
                m_state = State.CanSell;
            }
            else if (per > 0.40f)
            {
                modeIndex = 2;
            }
            else if (per > 0.1)
            {
                modeIndex = 1;
            }
            if (modeIndex != m_modelIndex)
            {
                // The treadmill parenting is undone first, so the rebuilt model starts from the
                // pig's room position.
                if(m_modelState == ModelState.Run)
                {
                    OutRuning();
                }
                m_modelIndex = modeIndex;
                ShowModel(true);
            }
            else
            if (m_gameobject == null)
            {
                ShowModel(true);
            }
        }
        public string GetModel()
        {
            return m_attr.model[m_modelIndex];
        }
        //显示模型
        public void ShowModel(bool bShow)
        {
            DeleteModel();

            if (bShow && m_gameobject == null)
            {
                var npc = ResourceManager.Instance.GetAsset(GetModel(), ResourcePath.NpcDir) as GameObject;
                if (npc != null)
                {
                    m_gameobject = GameObject.Instantiate(npc, Vector3.zero, Quaternion.identity);
                    if (m_gameobject != null)
                    {
                       m_gameobject.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                        transform.localRotation = Quaternion.identity;
                        m_gameobject.transform.parent = transform;
                        m_gameobject.transform.localPosition = Vector3.zero;
                        // Only the smallest stage gets a 0.4 collider radius.
                        if(m_modelIndex == 0 && m_gameobject.GetComponent<CapsuleCollider>() !=null)
                        {
                            m_gameobject.GetComponent<CapsuleCollider>().radius = 0.4f;
                        }
                        m_gameobject.name = "pig";
                        m_animator = m_gameobject.GetComponentInChildren<Animator>();

                        var head = UnityHelper.Find(m_gameobject, "head");
                        if (head != null)
                        {
                            m_gbDead.transform.parent.position = head.transform.position;
                        }

                        mMatList.Clear();
                        var mats = m_gameobject.GetComponentsInChildren<SkinnedMeshRenderer>();
                        foreach(var m in mats)
                        {
                            if (m == null)
                                continue;
                            // Reading renderer.material creates a per-renderer material instance,
                            // and those instances are the ones cached for UpdateShader.
                            m.material.shader = Shader.Find("PlanarShadow/Shadow");
                            mMatList.Add(m.material);
                        }
                    }
                }
            }
        }
        public void SetModelActive(bool isShow)
        {
            if (m_gameobject != null)
            {
                m_gameobject.SetActive(isShow);
            }
        }
        //删除模型
        public void DeleteModel()
        {
            if (m_gameobject != null)
            {
                // Destroy is deferred to the end of the frame, but the reference is cleared at
                // once so ShowModel can create a new model right away.
                UnityEngine.Object.Destroy(m_gameobject);
                m_gameobject = null;
            }
        }
        /// <summary>
        /// Has the same effect as AddGrowUpTime.
        /// </summary>
        public void SetReduceGrouUpTime(int num)
        {
            m_reduceGrowUpTime += num;
            MPEventManager.Instance.AddNewEvent(MPETypes.Save);
        }
        public void InTreadmill()
        {
            // Adds a tenth of the full growth time; for growupTime 3600 that is 360 seconds.
            SetReduceGrouUpTime((int)(m_attr.growupTime * 0.1f));
        }
        public void Eat()
        {
            if (m_modelState != ModelState.Eat)
            {
                m_lastEatTime = AppGame.Instance.GetCurrentTime();
                // The agent is stopped but stays enabled; only m_lastEatTime records the start.
                m_navMeshAgent.isStopped = true;
                m_modelState = ModelState.Eat;
                if (m_animator != null)
                {
                    m_animator.CrossFade("eat", 0.1f);
                }
            }
        }
        public DateTime m_lastSwimTime;
        public DateTime m_lastRunTime;
        /// <summary>
        /// Return point for both the pool and the treadmill: Runing also stores into it, and
        /// OutRuning reads it back.
        /// </summary>
        public Vector3 m_lastSwimPos;
        public DateTime m_lastEatTime;
        // 跳入游泳池
        public void Swimming(Vector3 pos)
        {
            if (m_modelState != ModelState.Swimming)
            {
                m_lastSwimTime = AppGame.Instance.GetCurrentTime();
                m_lastSwimPos = this.transform.position;
                m_navMeshAgent.isStopped = true;
                m_navMeshAgent.enabled = false;
               
                m_modelState = ModelState.Swimming;
                if (m_animator != null)
                {
                    m_animator.CrossFade("swim", 0.1f);
                }
                transform.position = pos;
              
            }
        }
        /// <summary>
        /// Teleports back to the saved spot and starts a fresh walk. Walk proceeds because the mode
        /// is Swimming, not Walk.
        /// </summary>
        public void OutSwimming()
        {
            m_navMeshAgent.enabled = false;
            
            transform.position = m_lastSwimPos;
            m_navMeshAgent.enabled = true;
            
            Walk(Vector3.zero);
            
        }

        /// <summary>
        /// Teleports with the agent disabled and plays idle, without changing m_modelState.
        /// </summary>
        public void SetPos( Vector3 pos)
        {
            m_navMeshAgent.enabled = false;
            transform.position = pos;
            m_navMeshAgent.enabled = true;
            if (m_animator != null)
            {
                m_animator.CrossFade("idle", 0.1f);
            }
        }
        /// <summary>
        /// Returns the pig from the treadmill to the room at its saved position and rotation.
        /// m_modelState is left as it is for the caller to set.
        /// </summary>
        public void OutRuning()
        {
            m_navMeshAgent.enabled = false;
            transform.parent = m_room.transform;
            transform.position = m_lastSwimPos;
            transform.rotation = m_lastQuat;
            m_navMeshAgent.enabled = true;
        }


        private Quaternion m_lastQuat;
        public Training m_train;
        // 跑
        public void Runing(Training train)
        {
            m_train = train;
            if (m_modelState != ModelState.Run)
            {
                m_navMeshAgent.isStopped = true;
                m_navMeshAgent.enabled = false;
                m_lastRunTime = AppGame.Instance.GetCurrentTime();
                m_lastSwimPos = this.transform.position;
                m_lastQuat = this.transform.rotation;
                transform.parent = train.transform;

                transform.localPosition = new Vector3(0.66f, 0.24f, 0);
                transform.localRotation = Quaternion.Euler(0, -90f, 0);
                m_modelState = ModelState.Run;
                if (m_animator != null)
                {
                    m_animator.CrossFade("run", 0.1f);
                }
            }
        }
        private BoxCollider m_box;

        //疾病治愈
        public bool Cure()
        {
            foreach(var d in m_lstDiseaseTime)
            {
                if (!d.bCure)
                {
                    d.bCure = true;
                    d.endTime = AppGame.Instance.GetCurrentTime();
                    m_room.AddCurePigIllNum(d.diseaId, 1);
                }
            }
            SetState(State.Health);
            RoomManager.Instance.m_curePigNum++;
            MPEventManager.Instance.AddNewEvent(MPETypes.Save);
            if (CurePigView.Instance != null && CurePigView.Instance.isActiveAndEnabled && CurePigView.Instance.m_pig == this)
            {
                CurePigView.Instance.OnClickClose();
            }
            return true;
        }
      

        // 动物复活
        public bool Relive()
        {
            
            //判断钱够不够
            int cost = m_attr.reliveMoney ;
            if (RoomManager.Instance.Money < cost)
            {
                if(cost - RoomManager.Instance.Money < 6000)
                {
                    HintUILayer.Instance.PopMsgBox("钱不够", false, false);
                    (MainUILayer.Instance.PushForm("MessageBox4")as MessageBox).Show("广告获取", "", "", "广告", () => {

                        AppGame.Instance.SeeAdd(() => {
                            m_lastReliveTime = AppGame.Instance.GetCurrentTime();
                            SetState(State.Health);
                            for (int i = 0; i < m_lstDiseaseTime.Count; i++)
                            {
                                if (!m_lstDiseaseTime[i].bCure)
                                {
                                    m_lstDiseaseTime[i].bCure = true;
                                    m_lstDiseaseTime[i].endTime = AppGame.Instance.GetCurrentTime();
                                }
                            }
                            MPEventManager.Instance.AddNewEvent(MPETypes.Save);
                            // After an ad revival there is a 30 percent roll, 0 to 29, that takes
                            // all current money.
                            int gailv = UnityEngine.Random.Range(0, 100);
                            if (gailv < 30)
                            {
                      
                                int taken = RoomManager.Instance.Money;
                                RoomManager.Instance.ModifyMoney(-taken, true, true);
                                var jsonData = new JsonData();
                                jsonData["coin_type"] = "金币";
                                jsonData["coin_num"] = -taken;
                                jsonData["method"] = "复活猪";
                                jsonData["coin_left"] = RoomManager.Instance.Money;

                                AppGame.Instance.SendCount("gt_cost_coins", jsonData.ToJson());
                            }
                        }, AppGameStatisticsEvent.EvenValue.games_money, "");
                    }, "UI_tubiao_zhujiemian_daliangjinbi",false, "", "金币不足，是否需要广告补足");
                    return false;
                }
                else
                {
                    HintUILayer.Instance.PopMsgBox(string.Format("需要{0}金币", cost), false, false); 
                    return false;
                }
             
                
            }
            // Enough money: revive, cure, charge the cost and report the spend.
            m_lastReliveTime = AppGame.Instance.GetCurrentTime();
            SetState(State.Health);
            for (int i = 0; i < m_lstDiseaseTime.Count; i++)
            {
                if (!m_lstDiseaseTime[i].bCure)
                {
                    m_lstDiseaseTime[i].bCure = true;
                    m_lstDiseaseTime[i].endTime = AppGame.Instance.GetCurrentTime();
                }
            }

            RoomManager.Instance.ModifyMoney(-cost, true, true);
            var jsonData1 = new JsonData();
            jsonData1["coin_type"] = "金币";
            jsonData1["coin_num"] = -cost;
            jsonData1["method"] = "猪复活";
            jsonData1["coin_left"] = RoomManager.Instance.Money;

            AppGame.Instance.SendCount("gt_cost_coins", jsonData1.ToJson());
            return true;
        }
      
   
        /// <summary>
        /// Pushes this tick's world position and light direction into each cached material; the
        /// other shadow values are fixed.
        /// </summary>
        private void UpdateShader()
        {
             var worldPos = (Vector4)transform.position;
             var shadowProjDir = (Vector4)RoomManager.Instance.m_light.transform.forward;
        
            foreach (var m in mMatList)
            {
                if (m == null)
                    continue;
                m.SetVector("_WorldPos", worldPos);
                m.SetVector("_ShadowProjDir", shadowProjDir);
                m.SetVector("_ShadowPlane", new Vector4(0, 1, 0, 0.1f));
                m.SetVector("_ShadowFadeParams", new Vector4(0, 1.5f, 0.7f, 0));
                m.SetFloat("_ShadowFalloff", 1.35f);
                m.SetFloat("_shadowPlanePosY", 0.6f);
            }
        }
    }

}
