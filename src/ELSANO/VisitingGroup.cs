/*
 * Runs the visiting-group cycle, its rewards and the pigs sold to visitors, and keeps the totals
 * that Save and Load persist. UpdateEx is polled repeatedly and moves m_groupState from Leave to
 * None to Wait on timers, then shows the door in Wait. ShowTimeLine starts a visit, pays coins and
 * love, and sets the times that later UpdateEx calls use to open the buy-pig form and mark
 * sell-pig visitors. When the group timeline pauses, Leave ends the visit. BuyPig sets per-visit
 * purchase caps that GetCanSellPig and SellPig both read, so it must run before either.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Playables;

namespace ELSANO
{
    //##############################################################################
    /// <summary>
    /// 参观团
    /// </summary>
    public class VisitingGroup
    {
        /// <summary>
        /// Cycle order driven by UpdateEx and ShowTimeLine: Leave, then None (waiting for
        /// m_nextVisitTime), then Wait (door offered), then Visiting, then back to Leave.
        /// </summary>
        public enum GroupState //游客团的状态
        {
            None,
            Wait,
            Visiting,          //游客正在参观中
            Leave,
        }
        public int m_allVisitingNum;   //一共已经来了多少游客
        public int m_maxNumOnce; //单次最多游客数
       
        public int m_allIncoming; //所有收入
        public int m_MaxIncomingOnce; //订票最高收入

        public DateTime m_nextVisitTime;

        public int m_allNumByAd; //通过看广告来的客户数

        /// <summary>
        /// Fixed part of each visit's head count; GetVisitNum adds addNum to it.
        /// </summary>
        public int m_baseNum = 10;

        int m_xuanChuanNum; //宣传单的数量
        /// <summary>
        /// Starts as Leave so the first UpdateEx schedules a visit.
        /// </summary>
        public GroupState m_groupState = GroupState.Leave;
        public const int TicketPrice = 20; //一张机票价格
       

        public DateTime m_lastVisitTime; //最近一次添加买猪游客的时间，超过5分钟则清空

        /// <summary>
        /// Directors of the single-visitor timelines spawned in UpdateEx; each is destroyed and
        /// dropped once its state reads Paused.
        /// </summary>
        public List<PlayableDirector> m_lst = new List<PlayableDirector>();

        /// <summary>
        /// Pending single visitors; UpdateEx spawns one per interval of more than 2 seconds and
        /// decrements this.
        /// </summary>
        public int m_numPerson;   //参观组的人数

        public int m_loveAdd;
        public int m_loveReduce;
        int addNum; //本次来的人数的增加

        /// <summary>
        /// RemoveSellPigVisitorInfo casts entries to VisitorPic, so only VisitorPic objects are
        /// expected here.
        /// </summary>
        public List<UIItemData> m_lstVisitor = new List<UIItemData>();

        /// <summary>
        /// Instance of the group timeline for the visit in progress; UpdateEx runs the buy and sell
        /// steps only while this is non-null.
        /// </summary>
        public GameObject m_gb;
        public PlayableDirector m_director;
        public Transform old;

        public DateTime m_beginTime; //开始进入的时间
        public DateTime m_buyPigTime; //买猪的时间

        /// <summary>
        /// Once-per-visit guards that ShowTimeLine resets, so the buy form and the sell markers
        /// each fire a single time per visit.
        /// </summary>
        bool m_ShowBuyForm;
        bool m_ShowSellForm;
        int m_ShowSellFormNum;

        /// <summary>
        /// Accumulated love, 150 before any Load.
        /// </summary>
        public int m_loveNum = 150;
        /// <summary>
        /// Assignment adds a delta instead of replacing: LoveNum = 20 raises m_loveNum by 20 and
        /// m_loveAdd by 20. Any value of 0 or less goes to m_loveReduce, so m_loveReduce is never
        /// positive. Each assignment also queues a main-form refresh and a save.
        /// </summary>
        public int LoveNum
        {
            get
            {
                return m_loveNum;
            }
            set
            {
                if (value > 0)
                {
                    m_loveAdd += value;
                }
                else
                {
                    m_loveReduce += value;
                }

                m_loveNum += value;
                MPEventManager.Instance.AddNewEvent(MPETypes.Form_Main);
                MPEventManager.Instance.AddNewEvent(MPETypes.Save);
            }
        }

        /// <summary>
        /// Refreshes m_lastVisitTime, which restarts the 5-minute window after which UpdateEx
        /// clears the list.
        /// </summary>
        public void AddSellPigVisitorInfo(VisitorPic pic)
        {
            m_lstVisitor.Add(pic);

            m_lastVisitTime = AppGame.Instance.GetCurrentTime();
        }

        /// <summary>
        /// Matches by id, hides the marker object, removes the first match only, and refreshes the
        /// main form even when nothing matched.
        /// </summary>
        public void RemoveSellPigVisitorInfo(VisitorPic pic)
        {
            if (pic == null)
                return;

            for (int i = 0; i < m_lstVisitor.Count; ++i)
            {
                VisitorPic visitorPic = m_lstVisitor[i] as VisitorPic;
                if (visitorPic.id == pic.id)
                {
                    if (visitorPic.go != null)
                    {
                        visitorPic.go.SetActive(false);
                    }

                    m_lstVisitor.RemoveAt(i);
                    break;
                }
            }

            MPEventManager.Instance.AddNewEvent(MPETypes.Form_Main);
        }



        /// <summary>
        /// The assigned value is ignored: every set consumes one from a positive count and, when
        /// Random.Range(0,100) returns 51..99 (49 of 100 outcomes), queues one more single visitor.
        /// It also advances the quest counter. At zero it only shows a message.
        /// </summary>
        public int XuanChuanNum
        {
            get
            {
                return m_xuanChuanNum;
            }
            set
            {
                if (m_xuanChuanNum > 0)
                {
                    m_xuanChuanNum--;
                    if(UnityEngine.Random.Range(0,100) > 50)
                    {
                        m_numPerson++;
                    }

                    QuestMgr.Instance.AddQuestNum(
                        QuestMgr.QUEST_SUB_TYPE.XuanChuan, 62, 1);
                    MPEventManager.Instance.AddNewEvent(MPETypes.Save);
                }
                else
                {
                    HintUILayer.Instance.PopMsgBox("传单用完了，新的传单会由参观团司机送来。",false, false);
                }
            }
        }



        /// <summary>
        /// Reads fields in exactly the order Save writes them; a change to either method must be
        /// mirrored in the other or later fields load shifted.
        /// </summary>
        public void Load(BinaryReader reader)
        {
            m_allVisitingNum = reader.ReadInt32();
            m_maxNumOnce = reader.ReadInt32();
            
            m_allIncoming = reader.ReadInt32();
            m_MaxIncomingOnce = reader.ReadInt32();
            // Stored as a Windows file time, so FromFileTime yields local time, matching
            // ToFileTime in Save.
            m_nextVisitTime = DateTime.FromFileTime(reader.ReadInt64());

            m_allNumByAd = reader.ReadInt32();
            m_xuanChuanNum = reader.ReadInt32();
            m_groupState = (GroupState)(reader.ReadInt32());
            m_loveNum = reader.ReadInt32();

            m_loveAdd = reader.ReadInt32();
            m_loveReduce = reader.ReadInt32();

            // The group timeline object is not restored by Load, so a saved Visiting state is
            // turned back into Leave and the cycle restarts.
            if (m_groupState == GroupState.Visiting)
            {
                m_groupState = GroupState.Leave;   //bug类型处理
            }
        }
        public void Save(BinaryWriter writer)
        {
            writer.Write(m_allVisitingNum);
            writer.Write(m_maxNumOnce);

            writer.Write(m_allIncoming);
            writer.Write(m_MaxIncomingOnce);
            // Written as a 64-bit file time; ToFileTime throws for dates before 1601, so
            // m_nextVisitTime must hold a real time when saving.
            writer.Write(m_nextVisitTime.ToFileTime());

            writer.Write(m_allNumByAd);
            writer.Write(m_xuanChuanNum);
            writer.Write((int)m_groupState);
            writer.Write(m_loveNum);
            writer.Write(m_loveAdd);
            writer.Write(m_loveReduce);
        }
        
        /// <summary>
        /// Deterministic from m_xuanChuanNum. 50 gives 50 % 5 = 0, so 50 / 5 = 10; 48 gives
        /// remainder 3 &gt; 2, so 1; 47 gives remainder 2, so 47 / 5 = 9.
        /// </summary>
        private void RandomVisitNum()
        {
            addNum = m_xuanChuanNum % 5 > 2? 1:(m_xuanChuanNum/5);
        }

        /// <summary>
        /// With the count at 50 this is 10 + 10 = 20 visitors; the value can go stale until
        /// RandomVisitNum runs again when the door is offered.
        /// </summary>
        public int GetVisitNum()
        {
            return m_baseNum + addNum;
        }

        public void BeginVisit()
        {
            SetGroupState(GroupState.Visiting);
        }

        /// <summary>
        /// Also refills m_xuanChuanNum to 50, as ShowTimeLine and Leave do.
        /// </summary>
        public void EndVisit()
        {
            m_xuanChuanNum = 50;
            SetGroupState(GroupState.Leave);
        }

        /// <summary>
        /// Every state change queues a save.
        /// </summary>
        public void SetGroupState(GroupState state)
        {
            m_groupState = state;
            MPEventManager.Instance.AddNewEvent(MPETypes.Save);
        }

        /// <summary>
        /// Setting the next visit 10 minutes in the past lets the first Leave check in UpdateEx
        /// pass at once.
        /// </summary>
        public void Init()
        {
            m_nextVisitTime = AppGame.Instance.GetCurrentTime().AddMinutes(-10);
            m_lastGenPersonTimeline = AppGame.Instance.GetCurrentTime();
            m_lastGenTimeline = AppGame.Instance.GetCurrentTime();
        }

        public void XingYunBi()
        {
        }

        /// <summary>
        /// Nothing runs until room 0 has a level above 0.
        /// </summary>
        public void UpdateEx()
        {
            if (RoomManager.Instance.GetRoom(0).m_roomLv == 0)
            {
                return;
            }

            DateTime current = AppGame.Instance.GetCurrentTime();

            // Sell-pig visitors expire together once 5 minutes pass without a new one being added.
            if ((current - m_lastVisitTime).TotalMinutes > 5 && m_lstVisitor.Count > 0)
            {
                m_lstVisitor.Clear();
                MPEventManager.Instance.AddNewEvent(MPETypes.Form_Main);
            }

            if (m_numPerson > 0)
            {
                if ((current - m_lastGenPersonTimeline).TotalSeconds > 2)
                {
                    m_numPerson--;
                    m_lastGenPersonTimeline = AppGame.Instance.GetCurrentTime();
                    GameObject go = UnityEngine.GameObject.Instantiate(ResourceManager.Instance.GetModel("VisitorOne_TimeLine") as UnityEngine.GameObject, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity);
                    go.transform.name = "VisitorOne_TimeLine";
                    go.transform.parent = AppGame.Instance._ObjectRoot.transform;

                    PlayableDirector director = go.GetComponentInChildren<PlayableDirector>();
                    m_lst.Add(director);
                }
            }
            
            // Set by SetVgWait; if the door wait runs past 15 seconds without ShowTimeLine
            // clearing it, the visit is ended and the door hidden.
            if (m_bsetWait)
            {
                if ((current - m_waitBeginTime).TotalSeconds > 15)
                {
                    m_bsetWait = false;
                    //关门
                    EndVisit();
                    MainView.Instance.m_openDoor.gameObject.SetActive(false);
                    MPEventManager.Instance.AddNewEvent(MPETypes.Form_Main);
                }

            }

            if (m_groupState == GroupState.Leave)
            {
                if (m_nextVisitTime < current)
                {
                    // Random.Range(0,100) gives 0..99. Values 0..20 (21 outcomes) give 10 minutes,
                    // then 14, 18 and 22 for 20 outcomes each, and 81..99 (19 outcomes) give 26.
                    int time = 0;
                    int ran = UnityEngine.Random.Range(0, 100);

                    if(ran <= 20)
                    {
                        time = 10;
                    }
                    else if(ran <= 40)
                    {

                        time = 14;
                    }
                    else if(ran <= 60)
                    {

                        time = 18;
                    }
                    else if (ran <= 80)
                    {

                        time = 22;
                    }
                    else
                    {
                        time = 26;
                    }

                    // Overrides the random delay: the very first visit comes after 10 minutes and
                    // later ones after 5 until 20 visitors in total have come.
                    if (m_allVisitingNum == 0)
                    {
                        time = 10;
                    }
                    else if(m_allVisitingNum < 20)
                    {
                        time = 5;
                    }

                    m_nextVisitTime = current.AddMinutes(time);
                    SetGroupState(GroupState.None);
                }
            }
            else if(m_groupState == GroupState.None)
            {
                if(m_nextVisitTime < current)
                {
                    SetGroupState(GroupState.Wait);
                }
            }
            else if (m_groupState == GroupState.Wait)
            {
                // The door is offered only when it is not already showing and no guide is on
                // screen; RandomVisitNum fixes the head count at that moment.
                if ((MainView.Instance != null) && 
                    !MainView.Instance.m_openDoor.gameObject.activeSelf &&
                    !RoomManager.Instance.m_CGuide.m_bShowGuid)
                {
                    RoomManager.Instance.m_visitingGroup.RandomVisitNum();
                    MainView.Instance.m_openDoor.show();
                    MainView.Instance.m_openDoor.gameObject.SetActive(true);
                }
            }
            // Hides the door in every state other than Wait.
            if (m_groupState != GroupState.Wait)
            {
                if (MainView.Instance != null)
                {
                    MainView.Instance.m_openDoor.gameObject.SetActive(false);
                }
            }

            if (m_gb != null)
            {
                // m_buyPigTime lies 30–79% into the group timeline. BuyPig sets the caps, and the
                // sell view opens only if some cap is positive and a pig qualifies.
                if (!m_ShowBuyForm &&  AppGame.Instance.GetCurrentTime() > m_buyPigTime )
                {
                    m_ShowBuyForm = true;

                    BuyPig();

                    if ((m_buyBigNum + m_buyNotBigNum) > 0 && (RoomManager.Instance.m_visitingGroup.GetCanSellPig().Count > 0))
                    {
                        SellPigView form = (MainUILayer.Instance.PushForm("SellPigView") as SellPigView);
                        form.SellToVisitor();
                    }
                }

                // Five seconds into the visit, up to 3 templates whose condition the current title
                // id meets pass a per-template rate roll (rate is out of 100). The counter grows
                // even when no model or Visitor is found, so failed lookups still use up picks.
                if (!m_ShowSellForm && AppGame.Instance.GetCurrentTime() > m_beginTime.AddSeconds(5))
                {
                    m_ShowSellForm = true;
                    TitleAttri title = TitleAttri.GetTitle();

                    foreach (KeyValuePair<int, VisitorPic> kv in VisitorPic.mTemplateList)
                    {
                        if (m_ShowSellFormNum >= 3)
                            continue;
                        if ((title.id >= kv.Value.condition) && (UnityEngine.Random.Range(0, 100) < kv.Value.rate))
                        {
                            GameObject target = UnityHelper.Find(m_gb, kv.Value.model, true);
                            if (target != null)
                            {
                                Visitor visitor = target.transform.parent.GetComponent<Visitor>();
                                if (visitor != null)
                                {
                                    // The marker is parented to the visitor, raised 5 units, and
                                    // given a BoxCollider. Its name carries the template id.
                                    GameObject mark = GameObject.Instantiate(ResourceManager.Instance.GetModel("gantanhao") as GameObject, Vector3.zero, Quaternion.identity, visitor.transform);

                                    mark.name = "vgsellpg_" + kv.Value.id;
                                    mark.AddComponent<BoxCollider>();
                                    mark.transform.localPosition = new Vector3(0, 5, 0);
                                    kv.Value.go = mark;

                                    RoomManager.Instance.m_visitingGroup.AddSellPigVisitorInfo(kv.Value);
                                }
                            }
                            m_ShowSellFormNum++;
                        }
                    }
                    MPEventManager.Instance.AddNewEvent(MPETypes.Form_Main);
                }

                // A paused director marks the end of the group timeline. Unity's Destroy is
                // deferred, and a destroyed object then compares equal to null, which stops this
                // block in later calls.
                if (m_director.state == PlayState.Paused)
                {
                    UnityEngine.GameObject.Destroy(m_gb);
                    Leave();
                }
            }

            // Adds one background single visitor every 30 seconds, independent of m_numPerson.
            if ((current - m_lastGenTimeline).TotalSeconds > 30)
            {
                GameObject go = UnityEngine.GameObject.Instantiate(ResourceManager.Instance.GetModel("VisitorOne_TimeLine") as UnityEngine.GameObject, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity);
                go.transform.name = "VisitorOne_TimeLine";
                go.transform.parent = AppGame.Instance._ObjectRoot.transform;

                PlayableDirector director = go.GetComponentInChildren<PlayableDirector>();
                m_lst.Add(director);
                m_lastGenTimeline = AppGame.Instance.GetCurrentTime();
            }

            // Removes at most one finished single visitor per call, destroying the parent of the
            // director's transform.
            for (int i = 0; i < m_lst.Count; ++i)
            {
                if (m_lst[i].state == PlayState.Paused)
                {
                    UnityEngine.GameObject.Destroy(m_lst[i].transform.parent.gameObject);
                    m_lst.RemoveAt(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Inline initializers give DateTime.Now; Init replaces both with the game clock.
        /// </summary>
        public DateTime m_lastGenTimeline = DateTime.Now;
        public DateTime m_lastGenPersonTimeline = DateTime.Now;

        /// <summary>
        /// Starts a visit. Coins are 20 × GetVisitNum and love is GetVisitNum: with 20 visitors
        /// that is 400 coins and 20 love, doubled to 800/40 when bad is true. A pending
        /// m_CJVisitingGroupNum triples the result to 2400/120 and consumes one.
        /// </summary>
        public void ShowTimeLine(bool bad = false)
        {
            // Cancels the 15-second door wait so UpdateEx does not end the visit just started.
            m_bsetWait = false;

            m_ShowBuyForm = false;
            m_ShowSellForm = false;
            m_ShowSellFormNum = 0;

            UnityEngine.GameObject prefab = ResourceManager.Instance.GetModel("VisitorGroup_TimeLine") as UnityEngine.GameObject;
            m_gb = UnityEngine.GameObject.Instantiate(prefab, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity);
            m_gb.transform.name = "VisitorGroup_TimeLine";
            m_gb.transform.parent = AppGame.Instance._ObjectRoot.transform;

            m_director = m_gb.GetComponentInChildren<PlayableDirector>();

            int getCoin = TicketPrice * GetVisitNum();
            int loveNum = GetVisitNum();
            if (bad)
            {
                getCoin *= 2;
                loveNum *= 2;
            }

            if(RoomManager.Instance.m_CJVisitingGroupNum >0)
            {
                RoomManager.Instance.m_CJVisitingGroupNum--;
                getCoin *= 3;
                loveNum *= 3;
                MPEventManager.Instance.AddNewEvent(MPETypes.Form_Main);
            }

            // Adds loveNum through the setter, so the coin_left sent below is the new total.
            LoveNum = loveNum;
           
            
            JsonData args = new JsonData();
            args["coin_type"] = "爱心值";
            args["coin_num"] = loveNum;
            args["method"] = "迎接参观团";
            args["coin_left"] = LoveNum;
            AppGame.Instance.SendCount("gt_get_coins", args.ToJson());
            HintUILayer.Instance.PopMsgBox(string.Format("获取{0}爱心值", loveNum),false,false);

            RoomManager.Instance.ModifyMoney(getCoin, true, true);

            JsonData args1 = new JsonData();
            args1["coin_type"] = "金币";
            args1["coin_num"] = getCoin;
            args1["method"] = "迎接参观团";
            args1["coin_left"] = RoomManager.Instance.Money;
            AppGame.Instance.SendCount("gt_get_coins", args1.ToJson());
            HintUILayer.Instance.PopMsgBox(string.Format("获取{0}金币", getCoin), false, false);

            SetGroupState(GroupState.Visiting);
            m_beginTime = AppGame.Instance.GetCurrentTime();
            // Random.Range(30,80) returns 30..79; for a 20-second timeline the buy step lands 6 to
            // 15.8 seconds after m_beginTime.
            m_buyPigTime = m_beginTime.AddSeconds(m_director.duration * UnityEngine.Random.Range(30, 80)*0.01);
            
            MainCameraController.Instance.SetCameraToDoor();

            // m_allNumByAd accumulates addNum, the count-derived part of the head count.
            m_allVisitingNum += GetVisitNum();
            m_allIncoming += getCoin;
            m_allNumByAd += addNum;
            if (GetVisitNum() > m_maxNumOnce)
            {
                m_maxNumOnce = GetVisitNum();
            }

            if (getCoin > m_MaxIncomingOnce)
            {
                m_MaxIncomingOnce = getCoin;
            }
            m_xuanChuanNum = 50;
            MPEventManager.Instance.AddNewEvent(MPETypes.Save);
        }

        /// <summary>
        /// Called by UpdateEx when the group timeline pauses; it hands this group to
        /// m_xiaofeixiang.AddMoney before switching to Leave.
        /// </summary>
        public void Leave()
        {
            m_xuanChuanNum = 50;
            RoomManager.Instance.m_xiaofeixiang.AddMoney(this);
            SetGroupState(GroupState.Leave);
        }

        /// <summary>
        /// Per-visit caps set by BuyPig: how many sellable and how many other healthy pigs visitors
        /// will take.
        /// </summary>
        public int m_buyBigNum;
        public int m_buyNotBigNum;
        public int m_sellPigPrice;

        /// <summary>
        /// Rolls two independent chances: values 0..24 (25%) allow 6 non-sellable healthy pigs, and
        /// values 0..34 (35%) allow 6 sellable ones. Any sellable special pig forces the second cap
        /// to 6.
        /// </summary>
        public void BuyPig()
        {
            int ran = UnityEngine.Random.Range(0, 100);

            m_buyBigNum = 0;
            m_buyNotBigNum = 0;

            if (ran < 25)
            {
                m_buyNotBigNum = 6;
            }
            if (UnityEngine.Random.Range(0, 100) < 35)
            {
                m_buyBigNum = 6;
            }

            if (RoomManager.Instance.GetCanSellSpecialPigNum() > 0)
            {
                m_buyBigNum = 6;
            }
        }

        /// <summary>
        /// Preview only: applies the same caps and prices as SellPig but removes nothing. Pigs are
        /// grouped per attribute id into SellPigDate entries with counts, and m_sellPigPrice is
        /// recomputed as a side effect.
        /// </summary>
        public List<UIItemData> GetCanSellPig()
        {
            m_sellPigPrice = 0;
            int bigNum = 0, notBigNum = 0;

            List<UIItemData> lst = new List<UIItemData>();

            for (int i = 0; i < RoomManager.Instance.m_lstRoom.Count; i++)
            {
                for (int j = 0; j < RoomManager.Instance.m_lstRoom[i].m_lstPig.Count; j++)
                {
                    Pig pig = RoomManager.Instance.m_lstRoom[i].m_lstPig[j];

                    if (pig.m_bQuest)
                    {
                        continue;
                    }

                    // Pigs that can be sold pay full price, up to m_buyBigNum. Other healthy pigs
                    // outside room id 5 pay 70%, truncated (a price of 15 gives 10), up to
                    // m_buyNotBigNum.
                    if (pig.CanSell() || (pig.m_state == Pig.State.Health && !pig.m_attr.roomId.Contains(5)))
                    {
                        if (pig.CanSell())
                        {
                            if (bigNum >= m_buyBigNum)
                            {
                                continue;
                            }
                            m_sellPigPrice += pig.GetPrice();
                            bigNum++;
                        }
                        else
                        {
                            if (notBigNum >= m_buyNotBigNum) continue;
                            m_sellPigPrice += (int)(pig.GetPrice() * 0.7f );
                            notBigNum++;
                        }

                        bool bFind = false;
                        for (int m = 0; m < lst.Count; m++)
                        {
                            SellPigDate sellPig = lst[m] as SellPigDate;
                            if (sellPig.p.m_attr.id == pig.m_attr.id)
                            {
                                sellPig.num++;
                                bFind = true;
                                break;
                            }
                        }
                        if (!bFind)
                        {
                            SellPigDate sellPig = new SellPigDate();
                            sellPig.p = pig;
                            sellPig.num = 1;
                            lst.Add(sellPig);
                        }
                    }
                }
            }

            return lst;
        }

        /// <summary>
        /// Sells under the same rules and caps as GetCanSellPig, but walks each room's pigs from
        /// last to first so deleting the current pig leaves lower indices unchanged. bAd doubles
        /// the payout before it is credited.
        /// </summary>
        public void SellPig(bool bAd = false)
        {
            int bigNum = 0, notBigNum = 0;
            m_sellPigPrice = 0;

            for (int i = 0; i < RoomManager.Instance.m_lstRoom.Count; i++)
            {
                for (int j = RoomManager.Instance.m_lstRoom[i].m_lstPig.Count - 1 ; j >= 0; j--)
                {
                    Pig pig = RoomManager.Instance.m_lstRoom[i].m_lstPig[j];

                    if (pig.m_bQuest)
                    {
                        continue;
                    }

                    // Same eligibility as in GetCanSellPig, with the room-5 exclusion checked
                    // first.
                    if (pig.m_attr.roomId.Contains(5) && !pig.CanSell()) continue;
                    if (pig.CanSell() || pig.m_state == Pig.State.Health)
                    {
                        if (pig.CanSell())
                        {
                            if (bigNum >= m_buyBigNum)
                            {
                                continue;
                            }
                            m_sellPigPrice += pig.GetPrice();
                            bigNum++;
                        }
                        else
                        {
                            if (notBigNum >= m_buyNotBigNum) continue;
                            m_sellPigPrice += (int)(pig.GetPrice() * 0.7f);
                            notBigNum++;
                        }

                        if (!pig.m_bQuest)
                        {
                            RoomManager.Instance.m_lstRoom[i].AddSellPigNum(pig.m_attr.id, 1);
                        }
                        else
                        {
                            QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.Special, pig.m_attr.id, 1);
                        }

                        RoomManager.Instance.m_lstRoom[i].DeletePig(pig);
                    }
                }
            }

            if (bAd)
            {
                m_sellPigPrice = m_sellPigPrice * 2;
            }
            HintUILayer.Instance.PopMsgBox(string.Format("获取{0}金币", m_sellPigPrice), false, false);
            RoomManager.Instance.ModifyMoney(m_sellPigPrice, true, true);

            JsonData args = new JsonData();
            args["coin_type"] = "金币";
            args["coin_num"] = m_sellPigPrice;
            args["method"] = "游客买猪";
            args["coin_left"] = RoomManager.Instance.Money;
            AppGame.Instance.SendCount("gt_get_coins", args.ToJson());

            MPEventManager.Instance.AddNewEvent(MPETypes.Form_Main);
            MainView.Instance.SetHidebuyPigbtn();
        }
        //添加开门的等待
        public bool m_bsetWait;
        public DateTime m_waitBeginTime;
        /// <summary>
        /// Starts the 15-second door timer that UpdateEx watches; ShowTimeLine clears it.
        /// </summary>
        public void SetVgWait()
        {
            m_bsetWait = true;
            m_waitBeginTime = AppGame.Instance.GetCurrentTime();

        }

    }
}
