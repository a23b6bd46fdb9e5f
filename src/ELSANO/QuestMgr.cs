/// <summary>
/// 任务
/// </summary>
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;

namespace ELSANO
{
    /// <summary>
    /// Keeps every quest log of the player in one shared list, saves and restores it, chains and
    /// redraws daily (RiChang) quests, offers reservation (YuYue) quests on a timer, and routes
    /// progress counts to logs by subtype. Game code reaches it only through the static Instance.
    /// </summary>
    public class QuestMgr
    {
        /// <summary>
        /// These numbers are compared as ints with QuestPrototype.subType, so existing values must
        /// not change. The gaps between them are simply numbers this enum does not name.
        /// </summary>
        public enum QUEST_SUB_TYPE
        {
            UNDEF = 0,  // 未知
            SellPigTypeNum = 1,//在工厂销售猪猪
            SellPigNum = 2,
            BuyPigTypeNumAll = 5,// 指定品种的猪总数
            BuyPigTypeNum = 6,// 指定品种的猪总数
            BuyPigNum = 7, // 购买指定数量
            UseMoney = 10,// 使用星星总数
            Money = 11,// 获取指定数量的星星
            FoodTypeNum = 12,// 进行喂食
            FoodNum = 13,// 进行喂食
            SellHuaFei = 16,// 获得猪猪的化肥
            XiuLiNum = 17,// 修理地图
            CleanNum = 18,// 清洁地图
            BBMachine = 19,// 升级迷你猪研磨机
            ChemicalMachine = 20,//升级猪猪传送机
            ShiChao = 21,// 地图实操
            Swim = 22,// 游泳地图
            Run = 23,// 奔跑地图
            RunSwimNum = 24,// 参加运动会
            DaoJuUpLv = 26,// 道具升级
            CureType = 27, // 猪治疗
            CureNum = 28, // 猪治疗
            PigRoom = 32, // 猪入住
            EmployeeNum = 35,// 拥有员工
            EmployeeType = 36,// id为type的员工
            FinishRiChangQuest = 40,// 完成每日任务
            FinishChengJiuQuest = 41,
            Special = 45,
            FinishYuYueQuest = 46,
            XiaoYouXi = 50,// 看猪猪视频
            SeeAd = 60,// 看猪猪视频
            VisitingGroup = 61,// 参观团  完成次数  猪猪类型
            XuanChuan = 62,// 参观团  完成次数  猪猪类型
            Tax = 63,// 交税
            PigOrder = 64, // 订单次数   猪猪类型
            UnlockRoom = 65, // 解锁工厂
            TitleLv = 66, // 职称等级
            PigUnlock = 67, // 解锁猪品种
            AnswerQuest = 68,// 专家问答
            BaoMihu = 69, //保密湖
            GetDripItem = 72,//20%抽奖获得物品
            DaoJuUpLvEmploy = 73,
            DaoJuUpLvBB = 74,// 道具升级
            DaoJuUpLvChemical = 75,// 道具升级
            EmployeeUnlock = 76,
        };
        /*
        任务类型
        */
        public enum QUEST_TYPE
        {
            UNDEF = 0,  // 未知
            ChengJiu = 1,  //  成就任务
            /// <summary>
            /// Implicitly 2, and YuYue is 3; like the subtypes, these ints are matched against
            /// QuestPrototype.type.
            /// </summary>
            RiChang,     // 日常任务
            YuYue,      // 预约任务
        };

        /// <summary>
        /// Holds logs of all three quest types together. Save writes them in list order and Load
        /// restores that order.
        /// </summary>
        public List<QuestLog> m_lstQuest = new List<QuestLog>();
        /// <summary>
        /// Incremented each time UpdateEx shows a reservation offer, reset to 0 at the day
        /// rollover, and persisted by Save.
        /// </summary>
        public int m_popFormCount; // 最多弹出3个形象
        /// <summary>
        /// Doubles as the clock for offers: UpdateEx compares its DayOfYear with today's to detect
        /// a new day, and waits until more than an hour has passed since it before the next offer.
        /// </summary>
        public DateTime m_lastShowQuestTime = DateTime.Now; // 最后一次打开预约窗口的时间

        /// <summary>
        /// Created eagerly when the type is first used, so every caller shares this one instance.
        /// </summary>
        public static QuestMgr Instance = new QuestMgr();
        /// <summary>
        /// Guards the day-rollover block in UpdateEx; once set true, nothing in this class clears
        /// it, so that block runs at most once per instance.
        /// </summary>
        private bool m_setZero = false;

        int m_FrameNum = 100;
        /// <summary>
        /// Holds the form that was on top during the last UpdateEx call.
        /// </summary>
        private Form m_topForm = null;
        /// <summary>
        /// id2 of the current chained daily quest; NextRicheng advances it, while GetCurrentRicheng
        /// and AcceptRichang can reset it. It is saved with the quest list.
        /// </summary>
        public int m_richengId2 = 1;
        /// <summary>
        /// Daily prototypes sorted by ascending id2 in Init; FindRiChengId relies on that order
        /// when picking the first match.
        /// </summary>
        private List<QuestPrototype> m_lstRicheng = new List<QuestPrototype>();

        /// <summary>
        /// Needs QuestPrototype.mTemplateListRichang filled beforehand, and each call appends
        /// again, so a second call would duplicate every entry.
        /// </summary>
        public void Init()
        {
            m_lstRicheng.AddRange(QuestPrototype.mTemplateListRichang.Values.ToList());
            m_lstRicheng.Sort(compare);
        }

        /// <summary>
        /// Sort comparer by ascending id2; equal id2 also returns 1, so it never reports a tie.
        /// </summary>
        int compare( QuestPrototype q1,  QuestPrototype q2)
        {
            if (q1.id2 < q2.id2)
            {
                return -1;
            }
            return 1;
        }

        /// <summary>
        /// Reads exactly what Save writes, in the same order: log count, each log, pop count, time
        /// as an Int64 file time, then the chain id2. The list is cleared first, so loaded logs
        /// replace the current ones. A count of zero or less loads no logs.
        /// </summary>
        public void Load(BinaryReader reader)
        {
            m_lstQuest.Clear();
            int questCount = reader.ReadInt32();
            for (int i = 0; i < questCount; ++i)
            {
                QuestLog pQuest = new QuestLog();
                pQuest.Load(reader);
                m_lstQuest.Add(pQuest);
            }
            m_popFormCount = reader.ReadInt32();
            // Pairs with ToFileTime in Save; the value comes back as local time.
            m_lastShowQuestTime = DateTime.FromFileTime(reader.ReadInt64());
            m_richengId2 = reader.ReadInt32();
        }

        /// <summary>
        /// Any change to this layout needs the matching change in Load, or data saved before the
        /// change will be read out of step.
        /// </summary>
        public void Save(BinaryWriter writer)
        {
            writer.Write(m_lstQuest.Count);
            for (int i = 0; i < m_lstQuest.Count; i++)
            {
                m_lstQuest[i].Save(writer);
            }
            writer.Write(m_popFormCount);
            writer.Write(m_lastShowQuestTime.ToFileTime());
            writer.Write(m_richengId2);
        }

        public QuestLog CreateQuestLog()
        {
            return new QuestLog();
        }
        /// <summary>
        /// 是否有指定任务，（如果需要加上状态
        /// </summary>
        /// <param name="questId"></param>
        /// <returns></returns>
        public bool HaveQuest(int questId)
        {
            //是否有指定任务
            foreach (var quest in m_lstQuest)
            {
                // Matches on prototype id only, so a log in any state counts, including rewarded
                // or finished ones.
                if (quest.GetProto().id == questId)
                    return true;
            }
            return false;
        }

        //获取当前日常任务
        public QuestLog GetCurrentRicheng()
        {
            // With no logs at all this returns null without creating a chain log.
            if (QuestMgr.Instance.m_lstQuest.Count == 0)
                 return null;
            for (int i = 0; i < QuestMgr.Instance.m_lstQuest.Count; i++)
            {
                QuestLog log = QuestMgr.Instance.m_lstQuest[i];
                // A candidate must be a daily quest marked as a chain log whose id2 equals the
                // current chain position.
                if (log != null && log.m_pQuestPrototype != null && log.m_pQuestPrototype.type == (int)QUEST_TYPE.RiChang && log.m_isRiCheng && log.m_pQuestPrototype.id2 == m_richengId2)
                {
                    // A room requirement is met when roomid is 0 or below, or when that room's
                    // level is non-zero; logs already rewarded are passed over, so the first
                    // matching unrewarded log is returned.
                    if (log.m_pQuestPrototype.roomid <= 0 || RoomManager.Instance.GetRoom(log.m_pQuestPrototype.roomid).m_roomLv != 0 )
                    {                        
                        if (log.m_questState != QuestLog.QuestState.GetReward)
                        {
                            return log;
                        }
                    }
                } 
              
            }
            QuestLog ret = null;
            QuestPrototype pro = QuestPrototype.GetRichengQuest(m_richengId2);
            // If no prototype exists for the current id2, or its room is still level 0, the chain
            // restarts at 1. Example: id2 is 4 and its prototype needs room 2 at level 0, so pro
            // becomes null, m_richengId2 becomes 1, and this call returns null; the next call
            // looks for id2 1.
            if(pro ==null || (pro!=null  && pro.roomid >0 &&  RoomManager.Instance.GetRoom(pro.roomid).m_roomLv == 0))
            {
                pro = null;
                m_richengId2 = 1;
            }
            if (pro != null)
            {
                // This reaches here only when the reset above did not happen, so m_richengId2 is
                // unchanged and the same prototype is fetched again.
                pro = QuestPrototype.GetRichengQuest(m_richengId2);
                ret = new QuestLog();
                ret.Init(pro, 1);
                ret.m_questState = QuestLog.QuestState.Accept;
                ret.m_isRiCheng = true;
                // Adding the new log to the list lets the scan above find it on later calls
                // instead of creating another.
                m_lstQuest.Add(ret);
            }
            return ret;
        }
        //检测任务是否可用
        bool CheckQuest(QuestPrototype quest)
        {
            // Decides whether a prototype is still achievable in the current room and employee
            // state. Subtypes not handled below always pass.
            bool bAdd = false;
            if (quest.subType == (int)QUEST_SUB_TYPE.BBMachine)
            {
                for (int i = 0; i < RoomManager.Instance.m_lstRoom.Count; i++)
                {
                    // needNumType[0] is treated as a room index: this passes only if that room is
                    // built (level above 0) and its grinder machine is still locked. An empty
                    // needNumType never passes.
                    if (quest.needNumType.Count > 0 && quest.needNumType[0] == i && RoomManager.Instance.m_lstRoom[i].m_roomLv > 0 && RoomManager.Instance.m_lstRoom[i].m_bbMachine.bLock)
                    {
                        bAdd = true;
                    }
                }
            }
            else if (quest.subType == (int)QUEST_SUB_TYPE.PigRoom)
            {
                for (int i = 0; i < RoomManager.Instance.m_lstRoom.Count; i++)
                {
                    // Passes while the room at index needNumType[0] has a level of at most
                    // needNum[0]. Example: needNum[0] is 2, so level 2 gives 2 < 3 and passes,
                    // while level 3 fails.
                    if (quest.needNumType.Count > 0 && quest.needNumType[0] == i && RoomManager.Instance.m_lstRoom[i].m_roomLv < quest.needNum[0] + 1)
                    {
                        bAdd = true;
                    }
                }
            }
            else if (quest.subType == (int)QUEST_SUB_TYPE.ChemicalMachine)
            {
                for (int i = 0; i < RoomManager.Instance.m_lstRoom.Count; i++)
                {
                    // Any built room with a locked chemical machine is enough, so the scan stops
                    // at the first one.
                    if (RoomManager.Instance.m_lstRoom[i].m_roomLv > 0 && RoomManager.Instance.m_lstRoom[i].m_chemicalMachine.bLock)
                    {
                        bAdd = true;
                        break;
                    }
                }
            }
           else if (quest.subType == (int)QUEST_SUB_TYPE.DaoJuUpLvBB)
            {
                for (int i = 0; i < RoomManager.Instance.m_lstRoom.Count; i++)
                { 
                        // Passes if any room's grinder attribute id is below 5, whether or not
                        // that room is built.
                        if (RoomManager.Instance.m_lstRoom[i].m_bbMachine.m_attri.id < 5)
                        {
                            bAdd = true;
                        }
                }
            }
            else if (quest.subType == (int)QUEST_SUB_TYPE.DaoJuUpLvChemical)
            {
                for (int i = 0; i < RoomManager.Instance.m_lstRoom.Count; i++)
                {
                    if (RoomManager.Instance.m_lstRoom[i].m_chemicalMachine.m_attri.id < 5)
                    {
                        bAdd = true;
                    }
                }
            }
            else if (quest.subType == (int)QUEST_SUB_TYPE.EmployeeUnlock)
            {
                // Only offered while the employee home is still locked.
                if (RoomManager.Instance.m_employeeHome.bLock)
                {
                    bAdd = true;
                }

            }
            else if (quest.subType == (int)QUEST_SUB_TYPE.EmployeeType)
            {
                for (int i = 0; i < RoomManager.Instance.m_Employee.Length; i++)
                {
                    // Passes if at least one employee is not yet owned.
                    if (!RoomManager.Instance.m_Employee[i].BHave)
                    {
                        bAdd = true;
                    }
                }
            }
            else if (quest.subType == (int)QUEST_SUB_TYPE.EmployeeNum)
            {
                for (int i = 0; i < RoomManager.Instance.m_Employee.Length; i++)
                {
                    // Passes if at least one employee is below level 5.
                    if (RoomManager.Instance.m_Employee[i].m_lv <5)
                    {
                        bAdd = true;
                    }
                }
            }
            else
            {
                bAdd = true;
            }
            return bAdd;
        }
        //下一个日常
        public void NextRicheng()
        {
            // Searches from the next id2 upward over at most 100 candidates, skipping ids with no
            // prototype, ids that fail CheckQuest, and ids whose room is unbuilt; the first
            // acceptable id2 is kept.
            int idx = m_richengId2;
            idx++;
            for (int i = 0; i<100; i++) { 
                QuestPrototype pro = QuestPrototype.GetRichengQuest(idx);
                if (pro != null)
                {
                    bool bAdd = CheckQuest(pro);
                    if (pro.roomid > 0 && RoomManager.Instance.GetRoom(pro.roomid).m_roomLv == 0)
                        bAdd = false;
                    if (bAdd)
                    {
                        break;
                    }
                    else
                    {
                        idx++;
                    }
                }
                else
                {
                    idx++;
                }
            }
            // Example: id2 is 3, there is no prototype for 4, and 5 passes, so the result is 5. If
            // all 100 tries fail, idx ends at 104 and wraps to 1 when that is above MaxId2.
            if (idx > QuestPrototype.MaxId2)
            {
                idx = 1;
            }
           
            m_richengId2 = idx;
        }

        //领取一个任务
        public bool AcceptQuest( QuestPrototype pro, int popCount, QuestLog.QuestState state = QuestLog.QuestState.Accept) // 接受任务
        {
            // Appends without checking for an existing log with the same prototype, and the method
            // always returns true.
            QuestLog pQuestLog = new QuestLog();
            pQuestLog.Init(pro, popCount);
            pQuestLog.m_questState = state;
            m_lstQuest.Add(pQuestLog);
            if(state == QuestLog.QuestState.Accept)
            {
                // Only accepted quests hand out pigs: sendNum pigs of sendType are created in the
                // room that currently has the fewest pigs.
                Room room = RoomManager.Instance.GetMinPigCountRoom();
                for (int i = 0; i < pQuestLog.m_pQuestPrototype.sendNum; i++)
                {
                    room.CreatePig(pQuestLog.m_pQuestPrototype.sendType, true);
                }
            }
          
            // Queues a save event so the new log is persisted.
            MPEventManager.Instance.AddNewEvent(MPETypes.Save);
            return true;
        }
        //领取所有任务，测试用
        public void AcceptAllQuest() // 接受任务
        {
            // Runs only on an empty list. It adds accepted logs for every prototype that is
            // neither daily nor YuYue; YuYue logs are initialised but never added. Daily quests
            // are then set up by AcceptRichang.
            if (m_lstQuest.Count > 0)
                return;
            foreach (KeyValuePair<int, QuestPrototype> item in QuestPrototype.mTemplateList)
            {
                if ( item.Value.type != (int)QUEST_TYPE.RiChang)
                {
                    QuestLog pQuestLog = new QuestLog();
                    pQuestLog.Init(item.Value, 1);
                    if (item.Value.type != (int)QUEST_TYPE.YuYue)
                    {
                        pQuestLog.m_questState = QuestLog.QuestState.Accept;
                        m_lstQuest.Add(pQuestLog);
                    }
                  
                }
            }
            AcceptRichang();

        }

        public int FindRiChengId()
        { 
            int roomId = 0;
            // The loop keeps overwriting roomId, so it ends as the highest room index with a level
            // above 0, or 0 if no room is built.
            for (int i = 0; i < RoomManager.MaxRoomNum; i++)
            {
                if (RoomManager.Instance.GetRoom(i).m_roomLv > 0)
                {
                    roomId = i;
                }
            }
            // Returns the id2 of the first prototype, in ascending id2 order, that belongs to that
            // room; if none belongs to it, the chain starts at 1.
            foreach (QuestPrototype pro in m_lstRicheng)
            {
                if (pro.roomid == roomId)
                {
                    return pro.id2;
                }
            }
            return 1;
            
        }
        //初始化随机日常任务
        public void AcceptRichang()
        {
            m_richengId2 = FindRiChengId();
            // Removes every existing daily log, walking backwards so RemoveAt does not shift
            // entries still to be visited.
            for (int i = m_lstQuest.Count-1; i >=0 ; i--)
            {
                if (m_lstQuest[i].m_pQuestPrototype.type == (int)QUEST_TYPE.RiChang)
                {
                    m_lstQuest.RemoveAt(i); 
                }
            }

            QuestPrototype[] pros = QuestPrototype.mTemplateListRichang.Values.ToArray();
            int iNum = 0;
            int roll = 0;
            // Draws random daily prototypes until 8 non-chain logs (id2 at or below 0) are added.
            // Draws are skipped for locked rooms, for id 9, for failed CheckQuest, and for ids
            // already in the list. roll counts only draws that passed CheckQuest; after more than
            // 2000 of them the loop stops with fewer than 8 added.
            while (iNum< 8)
            {
                // Integer Random.Range excludes its maximum, so index lies in [0, pros.Length).
                var index = UnityEngine.Random.Range(0,  pros.Length);
                QuestPrototype pro = pros[index];
                if (pro.id2 <= 0)
                {
                    if (pro.roomid > 0 && RoomManager.Instance.GetRoom(pro.roomid).m_roomLv == 0)
                        continue;
                    if (pro.id == 9)
                        continue;
                    bool bAdd = CheckQuest(pro);
                    if (bAdd)
                    {
                        if (GetQuestLog(pro.id) == null)
                        {
                            QuestLog item = new QuestLog();
                            item.Init(pro, 1);
                            item.m_questState = QuestLog.QuestState.Accept;
                            m_lstQuest.Add(item);
                            iNum++;
                        }
                        roll++;
                        if (roll> 2000)
                        {
                         break;
                        }
                        
                    }
                }

            }
            QuestLog pQuestLog = new QuestLog();
            // Quest 9 is kept out of the random draw and added here as an accepted log whenever it
            // is defined.
            if (QuestPrototype.mTemplateList.ContainsKey(9))
            {

                pQuestLog.Init(QuestPrototype.mTemplateList[9], 1);
                pQuestLog.m_questState = QuestLog.QuestState.Accept;
                m_lstQuest.Add(pQuestLog);
            }
            //设计问题需要开始
            for (int i = 0; i < pros.Length; i++)
            {
                // Every chain prototype (id2 above 0) gets an accepted log flagged m_isRiCheng,
                // which is what GetCurrentRicheng searches for.
                if (pros[i].id2 > 0)
                {
                    pQuestLog = new QuestLog();
                    pQuestLog.Init(pros[i], 1);
                    pQuestLog.m_questState = QuestLog.QuestState.Accept;
                    pQuestLog.m_isRiCheng = true;
                    m_lstQuest.Add(pQuestLog);
                }
            }
            // Raises the main form event so the UI reflects the new logs.
            MPEventManager.Instance.AddNewEvent(MPETypes.Form_Main); // 增加任务的时候 刷新界面
        }

        public QuestLog GetQuestLog( int id)
        {
            // Returns the first log whose prototype id matches, or null if there is none.
            foreach (var item in m_lstQuest)
            {
                if (item.GetProto().id == id)
                    return item;
            }
            return null;
        }
        //设置任务数量
        public  void AddQuestNum(QUEST_SUB_TYPE subType, int dateType, int num)
        {
            // Pig type 7 being unlocked is the gate: before that, only non-daily logs and daily
            // logs with a non-zero id2 receive progress.
            bool bunlockRiChang = RoomManager.Instance.m_lstunlockPig.Contains(7);
            foreach (var quest in m_lstQuest)
            {
                if (quest.m_pQuestPrototype == null)
                {
                    continue;
                }
                if (quest.m_pQuestPrototype.subType == (int)subType)
                {
                    if (bunlockRiChang || quest.m_pQuestPrototype.type != (int)QUEST_TYPE.RiChang || quest.m_pQuestPrototype.id2 != 0)
                    {
                        // These subtypes accumulate num. An empty needNumType, or a first entry of
                        // 0, accepts any dateType; otherwise dateType must equal it. Example:
                        // needNumType[0] is 3, so AddQuestNum(SellPigNum, 3, 2) adds 2, while
                        // dateType 4 adds nothing.
                        if (quest.m_pQuestPrototype.subType == (int)QUEST_SUB_TYPE.SellPigNum ||
                            quest.m_pQuestPrototype.subType == (int)QUEST_SUB_TYPE.BuyPigNum ||
                            quest.m_pQuestPrototype.subType == (int)QUEST_SUB_TYPE.CureNum ||
                            quest.m_pQuestPrototype.subType == (int)QUEST_SUB_TYPE.EmployeeNum ||
                            quest.m_pQuestPrototype.subType == (int)QUEST_SUB_TYPE.PigUnlock ||
                            quest.m_pQuestPrototype.subType == (int)QUEST_SUB_TYPE.FoodNum ||
                            quest.m_pQuestPrototype.subType == (int)QUEST_SUB_TYPE.UseMoney ||
                            quest.m_pQuestPrototype.subType == (int)QUEST_SUB_TYPE.Money ||
                            quest.m_pQuestPrototype.subType == (int)QUEST_SUB_TYPE.Swim ||
                            quest.m_pQuestPrototype.subType == (int)QUEST_SUB_TYPE.Run ||
                            quest.m_pQuestPrototype.subType == (int)QUEST_SUB_TYPE.SellHuaFei ||
                            quest.m_pQuestPrototype.subType == (int)QUEST_SUB_TYPE.XiuLiNum ||
                            quest.m_pQuestPrototype.subType == (int)QUEST_SUB_TYPE.CleanNum ||
                            quest.m_pQuestPrototype.subType == (int)QUEST_SUB_TYPE.BBMachine ||
                            quest.m_pQuestPrototype.subType == (int)QUEST_SUB_TYPE.ChemicalMachine ||
                              quest.m_pQuestPrototype.subType == (int)QUEST_SUB_TYPE.RunSwimNum ||
                              quest.m_pQuestPrototype.subType == (int)QUEST_SUB_TYPE.XiaoYouXi ||
                              quest.m_pQuestPrototype.subType == (int)QUEST_SUB_TYPE.SeeAd ||
                              quest.m_pQuestPrototype.subType == (int)QUEST_SUB_TYPE.VisitingGroup ||
                              quest.m_pQuestPrototype.subType == (int)QUEST_SUB_TYPE.XuanChuan ||
                              quest.m_pQuestPrototype.subType == (int)QUEST_SUB_TYPE.Tax ||
                              quest.m_pQuestPrototype.subType == (int)QUEST_SUB_TYPE.PigOrder ||
                              quest.m_pQuestPrototype.subType == (int)QUEST_SUB_TYPE.UnlockRoom ||
                              quest.m_pQuestPrototype.subType == (int)QUEST_SUB_TYPE.AnswerQuest ||
                              quest.m_pQuestPrototype.subType == (int)QUEST_SUB_TYPE.BaoMihu ||
                              quest.m_pQuestPrototype.subType == (int)QUEST_SUB_TYPE.GetDripItem ||
                              quest.m_pQuestPrototype.subType == (int)QUEST_SUB_TYPE.DaoJuUpLvEmploy ||
                              quest.m_pQuestPrototype.subType == (int)QUEST_SUB_TYPE.DaoJuUpLvBB ||
                              quest.m_pQuestPrototype.subType == (int)QUEST_SUB_TYPE.DaoJuUpLvChemical ||
                              quest.m_pQuestPrototype.subType == (int)QUEST_SUB_TYPE.EmployeeUnlock
                          )
                        {
                            if (quest.m_pQuestPrototype.needNumType.Count == 0)
                            {
                                quest.AddMobCount(num);
                            }
                            else if (quest.m_pQuestPrototype.needNumType[0] == 0)
                            {
                                quest.AddMobCount(num);
                            }
                            else if (quest.m_pQuestPrototype.needNumType[0] == dateType)
                            {
                                quest.AddMobCount(num);
                            }
                        }
                        else if (quest.m_pQuestPrototype.subType == (int)QUEST_SUB_TYPE.BuyPigTypeNum ||
                              quest.m_pQuestPrototype.subType == (int)QUEST_SUB_TYPE.SellPigTypeNum ||
                              quest.m_pQuestPrototype.subType == (int)QUEST_SUB_TYPE.CureType ||
                              quest.m_pQuestPrototype.subType == (int)QUEST_SUB_TYPE.EmployeeType ||
                              quest.m_pQuestPrototype.subType == (int)QUEST_SUB_TYPE.FoodTypeNum ||
                              quest.m_pQuestPrototype.subType == (int)QUEST_SUB_TYPE.DaoJuUpLv ||
                              quest.m_pQuestPrototype.subType == (int)QUEST_SUB_TYPE.BuyPigTypeNumAll
                            )
                        {
                            // Type-tracking subtypes record dateType itself through AddDate, and
                            // num is ignored.
                            quest.AddDate(dateType);
                        }

                        else if (quest.m_pQuestPrototype.subType == (int)QUEST_SUB_TYPE.TitleLv)
                        {
                            // Title level is absolute, so the count is overwritten with num rather
                            // than added to.
                            quest.SetMobCount(num);
                        }
                        else if (quest.m_pQuestPrototype.subType == (int)QUEST_SUB_TYPE.PigRoom)
                        {
                            // Counts only for the room whose index matches needNumType[0], passing
                            // num to AddDate.
                            if (dateType == quest.m_pQuestPrototype.needNumType[0])
                                quest.AddDate(num);
                        }
                        else if (quest.m_pQuestPrototype.subType == (int)QUEST_SUB_TYPE.Special)
                        {
                            // Special quests accumulate num only when their first needNumType
                            // entry equals dateType.
                            if(quest.m_pQuestPrototype.needNumType[0] == dateType)
                                quest.AddMobCount(num);
                        }
                    }
                }
            }

           
        }
        /// <summary>
        /// Returns at once while the guide is showing or a form other than the main view is on top,
        /// so day rollover and offers wait until the main view is visible.
        /// </summary>
        public void UpdateEx()
        {
            if (RoomManager.Instance.m_CGuide.m_bShowGuid)
                return;
            m_topForm = MainUILayer.Instance.TopForm();
            if (m_topForm != null && m_topForm.GetFormType() != FormType.FORM_TYPE_MAINVIEW)
                return;
            // Runs first so that m_acceptYuYue is current before the offer limit is checked below.
            CheckQuest();
            // Only DayOfYear is compared, so the same calendar day in another year does not count
            // as a new day.
            if (AppGame.Instance.GetCurrentTime().DayOfYear != m_lastShowQuestTime.DayOfYear && m_setZero == false)
            {
                // Resets the run count, adds one login day, and reports the new total through
                // SendCount.
                RoomManager.Instance.m_pigGameRunNum = 0;
                RoomManager.Instance.m_logindays = RoomManager.Instance.m_logindays + 1;
                JsonData jd = new JsonData();
                jd["total_days"] = RoomManager.Instance.m_logindays;
                AppGame.Instance.SendCount("gt_log_in", jd.ToJson());

                m_setZero = true;
                m_popFormCount = 0;
                // Marks the day as done for later launches; an offer still falls due an hour past
                // midnight.
                m_lastShowQuestTime = AppGame.Instance.GetCurrentTime().Date;
                // Daily quests are redrawn only after pig type 7 is unlocked; AcceptRichang then
                // removes all daily logs and rebuilds them.
                if (RoomManager.Instance.m_lstunlockPig.Contains(7))
                {
                    for (int i = m_lstQuest.Count - 1; i > 0; i--)
                    {
                        if (m_lstQuest[i].m_pQuestPrototype.type == (int)QUEST_TYPE.RiChang)
                        {
                            m_lstQuest[i].ReInit();
                        }
                    }
                    AcceptRichang();
                }
                // Queues a save so the rollover state persists.
                MPEventManager.Instance.AddNewEvent(MPETypes.Save);
            }

            // No offers while three or more YuYue quests are accepted, or before pig type 7 is
            // unlocked.
            if ( m_acceptYuYue >= 3 || !RoomManager.Instance.m_lstunlockPig.Contains(7))
                return;
            // Online time is the stored minutes plus this session's seconds divided by 60.
            // Example: 150 stored minutes plus 2400 seconds gives 190, which is above 180, so the
            // room 1 and daily-limit checks decide.
            if (RoomManager.Instance.GetRoom(1).m_roomLv > 0 && m_popFormCount < 3 && RoomManager.Instance.m_totalOnlineMinite + UnityEngine.Time.realtimeSinceStartup / 60f > 180.0)
            {
                if ((AppGame.Instance.GetCurrentTime() - m_lastShowQuestTime).TotalHours > 1)
                {
                    // The timestamp is taken before a quest is chosen, so even when nothing is
                    // shown the next attempt waits another hour.
                    m_lastShowQuestTime = AppGame.Instance.GetCurrentTime();
                    List<QuestPrototype> mTemplateListYuYue = new List<QuestPrototype>();
                    foreach (KeyValuePair<int, QuestPrototype> item in QuestPrototype.mTemplateList)
                    {
                        // Candidates are YuYue prototypes other than the Special subtype.
                        if (item.Value.type == (int)QUEST_TYPE.YuYue && item.Value.subType != (int)QUEST_SUB_TYPE.Special)
                        {
                            mTemplateListYuYue.Add(item.Value);
                        }
                    }

                    // With an empty list Range(0, 0) returns 0, and the Count check below keeps
                    // that index from being used.
                    var index = UnityEngine.Random.Range(0, mTemplateListYuYue.Count);

                    // If the drawn quest is already held, no view appears, but the timer and
                    // online minutes are still reset below.
                    if (mTemplateListYuYue.Count > 0 && !HaveQuest(mTemplateListYuYue[index].id))
                    {
                        AcceptQuestView view = MainUILayer.Instance.PushForm("AcceptQuestView") as AcceptQuestView;
                        view.ShowQuest(mTemplateListYuYue[index].id, m_popFormCount + 1);
                        m_popFormCount++;
                    }
                    // Clearing the stored minutes means the next offer needs another 180 minutes
                    // online.
                    RoomManager.Instance.m_totalOnlineMinite = 0;
                    MPEventManager.Instance.AddNewEvent(MPETypes.Save);

                }
            }

            if (RoomManager.Instance.GetRoom(1).m_roomLv > 0)
            {
                // Each special quest gets one chance: bsend is set before the roll, once session
                // time passes triggerTime. Example: Probability 30 shows the view for rolls 0 to
                // 29 out of 0 to 99.
                foreach (var q in QuestPrototype.m_specialQuest)
                {
                    if (q.bsend == false)
                    {
                        if ( !HaveQuest(q.id))
                        {
                            if (UnityEngine.Time.realtimeSinceStartup > q.triggerTime)
                            {
                                q.bsend = true;
                                if (UnityEngine.Random.Range(0, 100) < q.Probability)
                                {
                                    AcceptQuestView view = MainUILayer.Instance.PushForm("AcceptQuestView") as AcceptQuestView;
                                    view.ShowQuest(q.id, 1);
                                }
                            }
                        }
                    }
                }
            }
        }
      
        public void ReduceQuestNum(QuestLog questLog)
        {
            // Subtracts questLog's number from every unfinished other log. List == compares
            // references, so only logs whose prototype shares the same needNumType list object are
            // affected.
            foreach (var quest in m_lstQuest)
            {
                if (quest.m_questState != QuestLog.QuestState.Finish )
                {
                    if (quest.m_pQuestPrototype.id != questLog.m_pQuestPrototype.id && quest.m_pQuestPrototype.needNumType == questLog.m_pQuestPrototype.needNumType)
                    {
                        quest.AddMobCount(-questLog.GetNum());
                    }
                }
            }
            // Raises the quest form event so the quest form can show the reduced counts.
            MPEventManager.Instance.AddNewEvent(MPETypes.Form_Quest);
        }
        
        public void ShowForm(string des)
        {
            // Pushes the MessageBox2 form and shows des as its body text.
            MessageBox form = MainUILayer.Instance.PushForm("MessageBox2") as MessageBox;
            form.Show("任务失败", "", "", "知 道 了", null, "gananhao", false, "", des);
        }
        
        public void CheckQuest()
        {
            bool bCheckRedPoint = false;
            bool bChengJiuCheck = false;
            // Walks backwards because expired YuYue logs are removed during the scan.
            for (int i = m_lstQuest.Count - 1; i >= 0; i--)
            {
                // Achievement logs only feed their own red point and skip the expiry and task
                // checks that follow.
                if (m_lstQuest[i].m_pQuestPrototype.type == (int)QUEST_TYPE.ChengJiu)
                {
                    if (m_lstQuest[i].m_questState == QuestLog.QuestState.Finish)
                        bChengJiuCheck = true;
                    continue;
                }
                //判断任务是否有效
                if (m_lstQuest[i].m_pQuestPrototype.type == (int)QUEST_TYPE.YuYue && !m_lstQuest[i].BValid())
                {
                    if (m_lstQuest[i].m_pQuestPrototype.sendNum > 0)
                    {
                        RoomManager.Instance.DellPig(m_lstQuest[i].m_pQuestPrototype.sendNum, m_lstQuest[i].m_pQuestPrototype.sendType);
                    }

                    ShowForm(m_lstQuest[i].m_pQuestPrototype.des + "\n" + m_lstQuest[i].m_pQuestPrototype.desFail);
                    m_lstQuest.RemoveAt(i);
                    continue;
                }

                // Finished logs that are not chain daily logs light the task red point.
                if (m_lstQuest[i].GetQuestState() == QuestLog.QuestState.Finish && m_lstQuest[i].m_isRiCheng == false )
                {
                    bCheckRedPoint = true;
                }
            }
            MainView.Instance.m_gbChengRedPoint.SetActive(bChengJiuCheck);
            MainView.Instance.m_redTask.SetActive(bCheckRedPoint);


            // 更新累积任务
            numRichangFinish = 0;
            numChengJuFinish = 0;
            numYuYueFinish = 0;
            m_acceptYuYue = 0;
            foreach (var quest in m_lstQuest)
            {
                if (quest.m_pQuestPrototype.type == (int)QUEST_TYPE.YuYue && quest.m_questState == QuestLog.QuestState.Accept)
                    m_acceptYuYue++;
                if (quest.NeedCheck())
                    continue;
                // Chain daily logs are left out of the daily total; only randomly drawn daily logs
                // count.
                if (quest.m_pQuestPrototype.type == (int)QUEST_TYPE.RiChang && quest.m_isRiCheng == false)
                {
                    numRichangFinish++;
                }
                else if (quest.m_pQuestPrototype.type == (int)QUEST_TYPE.ChengJiu)
                {
                    numChengJuFinish++;
                }
                else if (quest.m_pQuestPrototype.type == (int)QUEST_TYPE.YuYue)
                {
                    numYuYueFinish++;
                }
            }
            // Aggregate quests receive absolute totals through SetMobCount, so repeated calls do
            // not add up.
            foreach (var quest in m_lstQuest)
            {
                if (quest.m_pQuestPrototype.subType == (int)QUEST_SUB_TYPE.FinishRiChangQuest)
                {
                    quest.SetMobCount(numRichangFinish);
                }
                else if (quest.m_pQuestPrototype.subType == (int)QUEST_SUB_TYPE.FinishChengJiuQuest)
                {
                    quest.SetMobCount(numChengJuFinish);
                }
                else if (quest.m_pQuestPrototype.subType == (int)QUEST_SUB_TYPE.FinishYuYueQuest)
                {
                    quest.SetMobCount(numYuYueFinish);
                }
                
            }
        }

        /// <summary>
        /// Public totals rewritten by each CheckQuest call.
        /// </summary>
        public int numRichangFinish = 0;
        public int numChengJuFinish = 0;
        public int numYuYueFinish = 0;
        /// <summary>
        /// Count of accepted YuYue logs; UpdateEx stops offering once it reaches 3.
        /// </summary>
        public int m_acceptYuYue = 0;

        void OnQuestAccepted( QuestLog pQuest )
        {
        }

        void OnQuestFinish(QuestLog pQuest)
        {
        }

        bool IsNeedQuestItem(QuestPrototype pQuestProto)
        {
            return false;
        }

        //结束任务
        public bool FinishQuest(QuestPrototype pQuest)
        {
           return true;
        }

        //领取任务奖励
        public float RewardQuest(QuestPrototype pQuest)
        {
            return 1;
        }
    }
}
