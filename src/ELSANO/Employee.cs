/*
 * Models one worker slot: hiring, levelling, a timed work/rest cycle, and chores done during play
 * or for the time since the last save. Have charges coins, or finishes the hire inside an ad
 * callback, and starts the first work window from level data. UpdateEx acts on every 30th call
 * and, while the current time is before m_workEndTime, passes each room to Work. Work and
 * OffLineWork branch on m_attri.type and add finished chores to m_workCount[0], which GetText
 * turns into the away report. Save and Load keep one fixed field order.
 */
using System.IO;
using UnityEngine;
namespace ELSANO {
    public class Employee
    {
        public int m_id;
        /// <summary>
        /// Owned flag, set true by both hire paths in Have and persisted by Save and Load.
        /// </summary>
        private bool bHave;//是否解锁
        /// <summary>
        /// End of the current work window; UpdateEx lets the employee work only before this time,
        /// then waits resttime seconds past it before opening a new window.
        /// </summary>
        public System.DateTime m_workEndTime;
        public EmployeeAttri m_attri;
        /// <summary>
        /// Cached level data. Uplv refreshes it, and UpdateEx fills it lazily when it is null, for
        /// example after Load.
        /// </summary>
        public EmployeeUpLv m_emUplv;
        public int m_lv = 1;
        /// <summary>
        /// m_workCount has one slot, read as m_workCount[0] everywhere; Save and Load loop over its
        /// length, so changing the size changes the save layout.
        /// </summary>
        public int[] m_workCount = new int[1];
        /// <summary>
        /// Call counter that UpdateEx uses to do real work only on every 30th call.
        /// </summary>
        private int m_FrameNum;
        /// <summary>
        /// Time of the cleaner's last pass; Work lets a cleaner act again only after more than 2
        /// seconds.
        /// </summary>
        public System.DateTime m_lastdeletTime;
        /// <summary>
        /// Once set, the tax-shortage message is not shown again by this object.
        /// </summary>
        private bool m_bshowTips;
        public enum NumIndex
        {
            Default=0,
        }
        public bool BHave { get {
                double t = (AppGame.Instance.GetCurrentTime() - this.m_workEndTime).TotalHours;
                return this.bHave;
            } }
        /// <summary>
        /// Clears the slot to id 0, which UpdateEx and Load treat as empty, and starts the window
        /// clock at the current game time. Owned flag and level are left unchanged.
        /// </summary>
        public void Init()
        {
            m_id = 0;
            m_workEndTime = AppGame.Instance.GetCurrentTime();
        }
        /// <summary>
        /// Field order must match Save exactly: id, work end time as file time, owned flag, each
        /// m_workCount entry, level.
        /// </summary>
        public void Load(BinaryReader reader)
        {
            m_id = reader.ReadInt32();
            // Id 0 marks an empty slot, so no template lookup happens for it and m_attri keeps its
            // previous value (null on a fresh object). Work and OffLineWork then return at once.
            if (m_id > 0) {
                m_attri = EmployeeAttri.mTemplateList[m_id];
            }
            m_workEndTime = System.DateTime.FromFileTime(reader.ReadInt64());
            bHave = reader.ReadBoolean();
            for (int i = 0; i < m_workCount.Length; i++)
            {
                m_workCount[i] = reader.ReadInt32();
            }
            m_lv = reader.ReadInt32();
        }
        public void Save(BinaryWriter writer)
        {
            writer.Write(m_id);
            writer.Write(m_workEndTime.ToFileTime());
            writer.Write(bHave);
            for (int i = 0; i < m_workCount.Length; i++)
            {
                writer.Write(m_workCount[i]);
            }
            writer.Write(m_lv);
        }
        /// <summary>
        /// Raising the level also refreshes m_emUplv so the next work and rest times come from the
        /// new level. The event name joins the template name and level, for example name + "2"
        /// after the first upgrade.
        /// </summary>
        public void Uplv() {
            m_lv+=1;
            m_emUplv = GetUpLvAtt();
            QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.EmployeeNum, 35, 1);
            MPEventManager.Instance.AddNewEvent(MPETypes.Save);
            {
                LitJson.JsonData dic = new LitJson.JsonData();
                dic["type"] = "员工";
                dic["name"] = m_attri.name + m_lv;
                AppGame.Instance.SendCount("gt_levelup", dic.ToJson());
            }
        }
        /// <summary>
        /// Level data is keyed by employee id and current level; the ad hire path checks the result
        /// for null before using worktime.
        /// </summary>
        public EmployeeUpLv GetUpLvAtt() {
            return EmployeeUpLv.GetData(this.m_id, m_lv);
        }
        /// <summary>
        /// m_attri is replaced before any check, so even a refused hire leaves the new template in
        /// place. Only the direct purchase returns true. The ad path returns false at once and
        /// completes the hire later inside the ad callback, without charging the price.
        /// </summary>
        public bool Have(int id,bool bAd=false) {
            this.m_attri = EmployeeAttri.mTemplateList[id];
            // Short of the love requirement the hire stops at the message.
            if (RoomManager.Instance.m_visitingGroup.m_loveNum < this.m_attri.loveNum) {
                HintUILayer.Instance.PopMsgBox(string.Format("需要{0}爱心值", this.m_attri.loveNum), false);
                return false;
            }
           
           int price = m_attri.price;
            // The ad discount is 20%, truncated: price 5000 becomes 4000, price 999 becomes 799.
            if(bAd)price = (int)(m_attri.price*0.8);
            if (RoomManager.Instance.Money < price) {//钱不够
                // Being short by 6000 or more gets only a message; a smaller shortfall also offers
                // the ad. For example, price 10000 with 4000 coins is short 6000 and gets the
                // message only, while 4001 coins gets the ad offer.
                if (RoomManager.Instance.Money <= price-6000)
                {
                    HintUILayer.Instance.PopMsgBox(string.Format("需要{0}金币", price), false);
                    return false;
                }
                else {
                    HintUILayer.Instance.PopMsgBox(string.Format("需要{0}金币", price), false);
                    (MainUILayer.Instance.PushForm("MessageBox4") as MessageBox).Show("广告获取", "", "", "广告", () => {//捕捉广告
                        AppGame.Instance.SeeAdd(() => {
                            {
                                // This callback repeats the direct hire setup, resetting level to
                                // 1 and counters to 0, but spends no coins apart from the random
                                // take below.
                                m_id = id;
                                bHave = true;
                                EmployeeUpLv el;
                                {
                                    m_lv = 1;
                                    LitJson.JsonData dic = new LitJson.JsonData();
                                    dic["type"] = "员工";
                                    dic["name"] = m_attri.name + m_lv;
                                    AppGame.Instance.SendCount("furniture_new", dic.ToJson());
                                }
                                for (int i = 0; i < m_workCount.Length; ++i) {
                                    m_workCount[i] = 0;
                                }
                                el = GetUpLvAtt();
                                if (el != null) {
                                    // The first work window is set only when level data exists;
                                    // otherwise m_workEndTime keeps its previous value.
                                    m_workEndTime = AppGame.Instance.GetCurrentTime().AddSeconds(el.worktime);
                                }
                                QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.EmployeeType, id, id);
                                // After the ad there is a 30% chance all current coins are taken;
                                // the log line records the amount taken and what is left.
                                if (Random.Range(0, 100) < 30)
                                {
                                    int cost = RoomManager.Instance.Money;
                                    RoomManager.Instance.ModifyMoney(-cost,true,true);
                                    {
                                        LitJson.JsonData dic = new LitJson.JsonData();
                                        dic["coin_type"] = "金币";
                                        dic["coin_num"] = -cost;
                                        dic["method"] = "解锁员工宿舍";
                                        dic["coin_left"] = RoomManager.Instance.Money;
                                        AppGame.Instance.SendCount("gt_cost_coins", dic.ToJson());
                                    }
                                }

                                // The employee view may not be open when the ad finishes, so it is
                                // refreshed only when an instance exists.
                                if (EmployeeView.Instance != null) {
                                    EmployeeView.Instance.Dirty(true);
                                }
                            }
                        }, AppGameStatisticsEvent.EvenValue.games_money, "");


                    }, "UI_tubiao_zhujiemian_daliangjinbi", false, "", "金币不足，是否需要广告补足");
                    return false;
                }
               
            }
            else {
                // Direct purchase: the slot is filled and the first work window of worktime
                // seconds starts now, before the coins are charged.
                m_id = id;
                bHave = true;
                int i;
                {
                    m_lv = 1;
                    LitJson.JsonData dic = new LitJson.JsonData();
                    dic["type"] = "员工";
                    dic["name"] = m_attri.name + m_lv;
                    AppGame.Instance.SendCount("furniture_new", dic.ToJson());
                }
                m_workEndTime = AppGame.Instance.GetCurrentTime().AddSeconds(GetUpLvAtt().worktime);
                for (i = 0; i < m_workCount.Length; ++i) {
                    m_workCount[i] = 0;
                }

                // Two quest counters advance on a direct hire, while the ad path advances only
                // EmployeeType.
                QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.EmployeeNum, id,1);
                QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.EmployeeType, id, id);
                RoomManager.Instance.ModifyMoney(-price, true, true);
                {
                    LitJson.JsonData dic = new LitJson.JsonData();
                    dic["coin_type"] = "金币";
                    dic["coin_num"] = -price;
                    dic["method"] = "雇佣员工";
                    dic["coin_left"] = RoomManager.Instance.Money;
                    AppGame.Instance.SendCount("gt_cost_coins", dic.ToJson());
                }
                return true;
            }
        }
        /// <summary>
        /// Called repeatedly; each call only counts up until the 30th. On that call the employee
        /// either rests or works. Example: worktime 600 and resttime 300 with the window ending at
        /// T. Between T and T+300 nothing happens. The first check after T+300 sets a new end of
        /// now+600, and work resumes on the next check that finds the time before that end.
        /// </summary>
        public void UpdateEx()
        {
			if (this.m_id != 0)
			{
                m_FrameNum++;
                if (m_FrameNum < 30)
                {
                    return;
                }
                m_FrameNum = 0;
                if (m_emUplv == null) {
                    m_emUplv = GetUpLvAtt();
                }
				if (AppGame.Instance.GetCurrentTime() > this.m_workEndTime)
				{
                    if (m_emUplv == null) {
                        m_emUplv = GetUpLvAtt();
                    }
                    // After the rest period a fresh window starts from now, not from the old end,
                    // so time spent beyond the rest period is not carried over.
                    if (AppGame.Instance.GetCurrentTime() > this.m_workEndTime.AddSeconds(m_emUplv.resttime)) {
                        this.m_workEndTime = AppGame.Instance.GetCurrentTime().AddSeconds(m_emUplv.worktime);
                        
                    }
					return;
				}
				else
				{
					// While inside the window, every room in the list is handed to Work on the
					// same pass.
					for (int i = 0; i < RoomManager.Instance.m_lstRoom.Count; i++)
					{
                        this.Work(RoomManager.Instance.m_lstRoom[i]);
					}
				}
			}
		}
        /// <summary>
        /// Branches on the template type. Repair and Clean return from their branches, and Food and
        /// doctor end at the final return. Clean ignores the passed room and doctor scans every
        /// room.
        /// </summary>
        public void Work(Room r)
        {
            if (m_attri == null) return;
            if (m_attri.type==(int)EmployeeType.Repair) {//养猪场职员
                // The chemical machine is repaired when owned and not running, and each successful
                // Repair adds one to the counter. The same holds for a damaged bb machine and for
                // each of the three runs below.
                if (r.m_chemicalMachine.BHave() && !r.m_chemicalMachine.IsRun() && r.m_chemicalMachine.Repair(false))
                {
                    m_workCount[0] = m_workCount[0]+1;
                }
                if (r.m_bbMachine.BHave() && r.m_bbMachine.m_bDamage && r.m_bbMachine.Repair(false))
                {
                    m_workCount[0] = m_workCount[0]+1;
                }
                // Runs 0 to 2 are checked, and only those with a training id above zero and marked
                // damaged are repaired.
                for (int j = 0; j < 3; j++)
                {
                    if (r.m_run[j].m_trainingId > 0 && r.m_run[j].m_bDamage && r.m_run[j].Repair(false))
                    {
                        m_workCount[0] = m_workCount[0]+1;
                    }
                }
                return;
            }
            if(m_attri.type==(int)EmployeeType.Clean){
                // Because UpdateEx calls Work once per room on the same pass, the first call moves
                // m_lastdeletTime and the calls for the remaining rooms fail this 2-second test. A
                // cleaner therefore acts once per pass at most.
                if ((AppGame.Instance.GetCurrentTime()- m_lastdeletTime).TotalSeconds>2) 
                {
                    m_lastdeletTime = AppGame.Instance.GetCurrentTime();
                    // Only the first object named DropOutJinBi that Find returns is removed on
                    // each pass.
                    var jinbi = GameObject.Find("DropOutJinBi");//滴液删除
                    if (jinbi != null) {
                        AppGame.Instance.DeleteJinbi(jinbi);
                        QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.GetDripItem, 0, 1);
                    }

                    // Rooms 1 to 3 are fetched by number; rooms with level 0 are skipped.
                    for (int i = 1; i < 4; i++)
                    {
                        Room r1 = RoomManager.Instance.GetRoom(i);
                        if (r1.m_roomLv > 0)
                        {
                            // The tax interval is one hour plus taxTimeDiff seconds. For example,
                            // taxTimeDiff 1800 gives 1.5 hours, and a room taxed 1.2 hours ago is
                            // skipped.
                            float taxDlethTime = 1f + r1.Attr.taxTimeDiff/3600f;
                            if ((AppGame.Instance.GetCurrentTime() - r1.m_lastTaxTime).TotalHours < taxDlethTime) continue;
                            int taxMoney = r1.Attr.taxMoney;
                            // Money must be strictly greater than the tax, so holding exactly the
                            // tax amount does not pay it.
                            if (RoomManager.Instance.Money > taxMoney)
                            {
                                r1.GiveTax(false);
                                m_workCount[0] = m_workCount[0] + 1;
                            }
                            else if (!this.m_bshowTips) {
                                HintUILayer.Instance.PopMsgBox("报告老板，金币不足，无法缴纳税金");
                                this.m_bshowTips = true;
                            }
                        }
                    }
                    return;
                } 
            }

            if (this.m_attri.type == (int)EmployeeType.Food)
            {
                // Rooms with no living pigs are not fed.
                if (r.m_nodiePigCount == 0)
                {
                    return;
                }
                // The loop buys at most one food per call, because its body ends in break. It
                // stops earlier when coins are below the food price or the trough cannot take
                // another unit.
                while (!r.HaveFood())
                {
                    int price = Food.mTemplateList[1].price;
                    if (RoomManager.Instance.Money < price)
                    {
                        break;
                    }
                    if (!r.m_SiChao.CanAddFood(new BagItem(ShopItemType.Food, 1, 1)))
                    {
                        break;
                    }
                    r.AddFood(1);
                    RoomManager.Instance.ModifyMoney(-price,true,true);
                    {
                        LitJson.JsonData dic = new LitJson.JsonData();
                        dic["coin_type"] = "金币";
                        dic["coin_num"] = -price;
                        dic["method"] = "员工买饲料";
                        dic["coin_left"] = RoomManager.Instance.Money;
                        AppGame.Instance.SendCount("gt_cost_coins", dic.ToJson());
                    }
                    RoomManager.Instance.AddBuyFoodNum(1, 1);
                    m_workCount[0]++;
                    break;
                }
            }
            else if (m_attri.type == (int)EmployeeType.doctor)
            {//治疗生病的猪
                // Every room is scanned, whatever room was passed in. Walking each pig list from
                // the end, the first diseased pig found in each room is cured, so one call cures
                // at most one pig per room.
                for (int j = 0; j < RoomManager.Instance.m_lstRoom.Count; j++) {
                    for (int pigInd = RoomManager.Instance.m_lstRoom[j].m_lstPig.Count - 1; pigInd >= 0; pigInd--)
                    {
                        Pig pig = RoomManager.Instance.m_lstRoom[j].m_lstPig[pigInd];
                        if (pig.m_state == Pig.State.Disease)
                        {
                            pig.Cure();
                            m_workCount[0]++;
                            break;
                        }
                    }
                }
            }
            return;
        }
		/// <summary>
		/// Subtracts without a lower bound, so the counter can go below zero.
		/// </summary>
		public void ReduceNum(int num)
		{
            m_workCount[0] = m_workCount[0]-num;
		}
        /// <summary>
        /// Applies work for the time between RoomManager.m_lastSaveTime and now, branching on the
        /// same employee types as Work. Repair and Food add to m_workCount[0], and Cleaner does
        /// not.
        /// </summary>
        public void OffLineWork(Room r) {
            if (m_attri == null) return;
            if (m_attri.type == (int)EmployeeType.Repair) {//养猪场职员
                // Whole hours since the last save times a random 10 to 49 percent, truncated. For
                // example, 5 hours at 30 gives 150 / 100 = 1.5, so 1. Less than one hour gives 0.
                int repairCount = (int)((int)(AppGame.Instance.GetCurrentTime() - RoomManager.Instance.m_lastSaveTime).TotalHours * Random.Range(10,50) / 100f);
                // Unlike the live version, these machines are repaired without checking that they
                // are damaged, and each success adds the same repairCount.
                if (r.m_chemicalMachine.BHave() && r.m_chemicalMachine.Repair(false))
                {
                    m_workCount[0] = m_workCount[0] + repairCount;
                }
                if (r.m_bbMachine.BHave() && r.m_bbMachine.Repair(false))
                {
                    m_workCount[0] = m_workCount[0] + repairCount;
                }
                for (int j = 0; j < 3; j++)
                {
                    if (r.m_run[j].m_trainingId > 0 && r.m_run[j].m_bDamage && r.m_run[j].Repair(false))
                    {
                        m_workCount[0] = m_workCount[0] + repairCount;
                    }
                }
                return;
            }
            if (m_attri.type == (int)EmployeeType.Clean)
            {//清洁员
                // Cleaners only act on rooms with pigs and do not add to m_workCount.
                if (r.m_lstPig.Count == 0) return;
                r.m_bbMachine.BHave();
                r.m_bbMachine.Clean(false);
                r.CleanRoom(false);
                return;
            }
            if (this.m_attri.type == (int)EmployeeType.Food)
            {
                if (r.GetNoDiePigCount() == 0)
                {
                    return;
                }
                System.DateTime startTime = RoomManager.Instance.m_lastSaveTime;
                int addTime = Food.mTemplateList[1].useTime;
                // Steps from the last save time in useTime-second steps, buying and stamping one
                // food per step, until now is reached. Example: useTime 3600 and a save exactly 3
                // hours ago gives steps at +0, +1h and +2h, so three buys. Fewer happen if coins
                // run out or the trough fills.
                while (startTime < AppGame.Instance.GetCurrentTime())
                {
                    // Feeding stops at the first step that falls after the current work window
                    // ends.
                    if (startTime > m_workEndTime) return;
                    int pri = Food.mTemplateList[1].price;
                    if (RoomManager.Instance.Money < pri)
                    {//钱不够
                        return;
                    }
                    if (!r.m_SiChao.CanAddFood(new BagItem(ShopItemType.Food, 1, 1)))
                    {//猪槽满了
                        return;
                    }
                    RoomManager.Instance.ModifyMoney(-pri,true,true);
                    {
                        LitJson.JsonData dic = new LitJson.JsonData();
                        dic["coin_type"] = "金币";
                        dic["coin_num"] = -pri;
                        dic["method"] = "员工买饲料";
                        dic["coin_left"] = RoomManager.Instance.Money;
                        AppGame.Instance.SendCount("gt_cost_coins", dic.ToJson());
                    }
                    m_workCount[0]++;
                    r.AddFoodOffLine(1, startTime);
                    startTime = startTime.AddSeconds(addTime);
                }
                // If no valid food remains, the loop keeps buying, stamping each unit with the
                // last save time. It stops when the last food's start time is earlier than 24
                // hours after m_workEndTime, when coins run short, or when the trough is full.
                // Unlike the stepping loop above, this one also counts the purchase with
                // AddBuyFoodNum.
                while (!r.HaveValidFood())
                {
                    if (r.m_lstFood.Count > 0) {
                        FoodEx f=(r.m_lstFood[r.m_lstFood.Count-1] as FoodEx);
                        if (this.m_workEndTime.AddHours(24) > f.startTime)
                        { break; }
                    }
                    int pri = Food.mTemplateList[1].price;
                    if (RoomManager.Instance.Money < pri)
                    {//钱不够
                        return;
                    }
                    if (!r.m_SiChao.CanAddFood(new BagItem(ShopItemType.Food, 1, 1)))
                    {//猪槽满了
                        return;
                    }
                    RoomManager.Instance.AddBuyFoodNum(1, 1);
                    RoomManager.Instance.ModifyMoney(-pri,true,true);
                    {
                        LitJson.JsonData dic = new LitJson.JsonData();
                        dic["coin_type"] = "金币";
                        dic["coin_num"] = -pri;
                        dic["method"] = "员工买饲料";
                        dic["coin_left"] = RoomManager.Instance.Money;
                        AppGame.Instance.SendCount("gt_cost_coins", dic.ToJson());
                    }
                    m_workCount[0]++;
                    r.AddFoodOffLine(1, RoomManager.Instance.m_lastSaveTime);
                }
			}
        }

		/// <summary>
		/// Builds the rich-text away report from m_workCount[0] for the employee's type. It returns
		/// an empty string when the count is zero or the type has no case here.
		/// </summary>
		public string GetText()
		{
            string result = "";
            int num = 0;
            switch (m_attri.type)
            {
                case (int)EmployeeType.Sell:
                    if (m_workCount[0] != 0)
                    {
                        result = string.Format("<color=#FFFFFF>报告老板，你不在的时候，我们为你:</color><color=#69FBFF>售出有机化肥</color><size=40><color=#FFF708>{0}</color></size><color=#69FBFF>包</color>", m_workCount[0]);
                    }
                    
                    break;
                case (int)EmployeeType.Repair:
                    num = m_workCount[0];
                    if (num != 0)
                    {
                        result = string.Format("<color=#FFFFFF>报告老板，你不在的时候，我们为你:</color><color=#69FBFF>维修设备</color><size=40><color=#FFF708>{0}</color></size><color=#69FBFF>次</color>", num);
                    }
                    
                    break;
                case (int)EmployeeType.Food:
                    if(m_workCount[0] != 0)
                    {
                        result = string.Format("<color=#FFFFFF>报告老板，你不在的时候，我们为你:</color><color=#69FBFF>投喂饲料</color><size=40><color=#FFF708>{0}</color></size><color=#69FBFF>袋</color>", m_workCount[0]);
                    }
                    break;

                case (int)EmployeeType.Clean :
                    num = m_workCount[0];
                    if (num != 0)
                    { 
                      result = string.Format("<color=#FFFFFF>报告老板，你不在的时候，我们为你:</color><color=#69FBFF>缴纳税金</color><size=40><color=#FFF708>{0}</color></size><color=#69FBFF>次</color>", num);
                    }
                    break;
                case (int)EmployeeType.doctor:
                    num = m_workCount[0];
                    if (num != 0)
                    {
                        result = string.Format("<color=#FFFFFF>报告老板，你不在的时候，我们为你:</color><color=#69FBFF>医治病猪</color><size=40><color=#FFF708>{0}</color></size><color=#69FBFF>次</color>", num);
                    }
                    break;
            }
            return result;
		}
	}
}
