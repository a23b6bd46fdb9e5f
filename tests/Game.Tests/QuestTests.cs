/*
 * Drives orders, achievements, daily and schedule quests, login days and timed offers through the
 * same Farm command interface. GrowPig places a fed pig of a given type in pen 0 so that orders
 * can be loaded. Quest reads a quest log by id. Several tests change RoomManager or QuestMgr state
 * directly to skip long play, and the day tests restart the same save with a shifted clock.
 */
using System;
using System.Linq;
using ELSANO;
using Xunit;

namespace Game.Tests
{
	public class QuestTests
	{
		// One grown pig of the type in pen 1, fed so that it grows.
		static void GrowPig(Farm farm, int type)
		{
			Room room = RoomManager.Instance.GetRoom(0);
			// CreatePig and AddFood bypass the catalogue and shop, so no coins are spent. The 200
			// s wait gives the pig time to grow.
			room.CreatePig(type);
			room.AddFood(1);
			farm.Do("wait 200");
		}

		static QuestLog Quest(int id)
		{
			return QuestMgr.Instance.GetQuestLog(id);
		}

		[Fact]
		public void OrderIsLoadedSentAndPaidWhenTheTruckIsBack()
		{
			using (Farm farm = new Farm())
			{
				farm.BuildFirstPen();
				farm.Do("click MainView OnClickSellPig1");
				// Sending an order that is not yet complete shows a tip and leaves the send id at
				// -1.
				farm.Do("click GameOrderView OnClickSend");
				Assert.Contains("还未完成", farm.Do("show"));
				Assert.Equal(-1, RoomManager.Instance.m_gameOrder.m_bSendId);
				farm.Do("click GameOrderView OnClickClose");

				GrowPig(farm, 2);
				farm.Do("click MainView OnClickSellPig1");
				// Loading requirement 1001 with the grown type-2 pig takes that pig out of the
				// pen, as the Empty check after sending confirms.
				farm.Do("click GameOrderView/m_gridOrderNeed/1001 OnClickFinish");
				farm.Do("click GameOrderView OnClickSend");
				Assert.Equal(1, RoomManager.Instance.m_gameOrder.m_bSendId);
				Assert.Empty(RoomManager.Instance.GetRoom(0).m_lstPig);
				int money = RoomManager.Instance.Money;
				// After 12 s the truck is back. The coins are only paid when the order gold is
				// tapped.
				farm.Do("wait 12");
				farm.Do("tap ordergold");
				// The order pays 900 coins, counts once for quest 102, clears the send id and puts
				// order id 2 into slot 0.
				Assert.Equal(money + 900, RoomManager.Instance.Money);
				Assert.Equal(-1, RoomManager.Instance.m_gameOrder.m_bSendId);
				Assert.Equal(1, Quest(102).GetNum());
				Assert.Equal(2, (RoomManager.Instance.m_gameOrder.m_lstdata[0] as Gameorder).id);
			}
		}

		[Fact]
		public void DeletingALoadedOrderAsksFirstAndANewOneComesTenMinutesLater()
		{
			using (Farm farm = new Farm())
			{
				farm.BuildFirstPen();
				CGameOrder orders = RoomManager.Instance.m_gameOrder;
				Gameorder second = orders.m_lstdata[1] as Gameorder;
				// The pig grown here matches the first type that the second order needs, so that
				// order can be loaded.
				GrowPig(farm, second.lstType[0]);
				farm.Do("click MainView OnClickSellPig1");
				farm.Do("click GameOrderView/m_gridOrder/1002 OnClickItem");
				farm.Do("click GameOrderView/m_gridOrderNeed/1001 OnClickFinish");
				// Deleting a loaded order asks first (MessageBox10). Confirming it marks the order
				// for refresh and clears every loaded flag.
				farm.Do("click GameOrderView OnClickDel");
				Assert.Contains("[MessageBox10]", farm.Do("show"));
				farm.Do("click MessageBox10 OnClickFun1");
				Assert.True(second.m_bNeedRefresh);
				Assert.DoesNotContain(true, second.m_lstBfinish);
				farm.Do("click GameOrderView OnClickDel");
				// A second delete before the replacement has arrived is refused with a tip.
				Assert.Contains("新的订单未到", farm.Do("show"));
				// 601 s is just past ten minutes, after which slot 1 holds an order with a
				// different id.
				farm.Do("wait 601");
				Assert.NotEqual(second.id, (orders.m_lstdata[1] as Gameorder).id);

				farm.Do("click GameOrderView OnClickDouble");
				farm.Do("wait 1");
				// The double-reward button sets six doubled orders.
				Assert.Equal(6, orders.m_bDoubleNum);
				Assert.Contains("当前6个订单双倍奖励！", farm.Do("show"));
			}
		}

		[Fact]
		public void AnOrderWithOnlyItsFertilizerLoadedIsKeptWhenTheViewOpens()
		{
			using (Farm farm = new Farm())
			{
				Room room = farm.BuildFirstPen();
				CGameOrder orders = RoomManager.Instance.m_gameOrder;
				farm.Do("click MainView OnClickSellPig1");
				// Rerolls order slot 1 until it needs fertiliser.
				while ((orders.m_lstdata[1] as Gameorder).needHuafei == 0)
				{
					orders.RefreshOrder(1);
				}
				Gameorder second = orders.m_lstdata[1] as Gameorder;
				// The pen's fertiliser machine is given exactly what the order needs, so only the
				// fertiliser part can be loaded.
				room.m_chemicalMachine.SetNum(second.needHuafei);
				farm.Do("wait 1");
				farm.Do("click GameOrderView/m_gridOrder/1002 OnClickItem");
				farm.Do("click GameOrderView/m_gridOrderNeed/1002 OnClickFinish");
				Assert.True(second.m_bHuafeiFinish);
				farm.Do("click GameOrderView OnClickClose");
				farm.Do("click MainView OnClickSellPig1");
				// Reopening the order view must keep the same Gameorder object, not refresh it
				// away.
				Assert.Same(second, orders.m_lstdata[1]);
			}
		}

		[Fact]
		public void ClaimedAchievementRaisesTheTitleAndUnlocksItsPig()
		{
			using (Farm farm = new Farm())
			{
				farm.BuildFirstPen();
				// Two orders delivered (CGameOrder.FinishOrder counts them so).
				QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.PigOrder, (int)QuestMgr.QUEST_SUB_TYPE.PigOrder, 2);
				farm.Do("click MainView OnClickChengjiu");
				Assert.Contains("txtlv: LV1", farm.Do("show"));
				int money = RoomManager.Instance.Money;
				farm.Do("click ChengJiuTaskView/grid/1001 OnClickGet");
				// The reward may come with a double offer. Its second button declines the ad,
				// which keeps the expected gain at 1500.
				if (farm.Do("show").Contains("[MessageBox1]"))
				{
					farm.Do("click MessageBox1 OnClickFun2");
				}
				Assert.Equal(QuestLog.QuestState.GetReward, Quest(102).m_questState);
				Assert.Equal(money + 1500, RoomManager.Instance.Money);
				// Claiming gives one experience, raises the title from LV1 to LV2 and unlocks
				// breed 7.
				Assert.Equal(1, RoomManager.Instance.m_expNum);
				Assert.Contains(7, RoomManager.Instance.m_lstunlockPig);
				farm.Do("wait 1");
				Assert.Contains("txtlv: LV2", farm.Do("show"));

				farm.Do("click ChengJiuTaskView OnClickTuJian");
				// The catalogue tab is checked through the view tree, because its condition text
				// has to be present there.
				Assert.Contains("txtCondition", farm.Do("tree ChengJiuTaskView/gbtuijian"));
			}
		}
		[Fact]
		public void TaskViewOpensOnlyWith荣昌猪AndClaimsAFinishedDaily()
		{
			using (Farm farm = new Farm())
			{
				farm.Do("click MainView OnClickTask");
				string shown = farm.Do("show");
				// Without breed 7 unlocked, the task view refuses to open.
				Assert.Contains("需要解锁荣昌猪！", shown);
				Assert.DoesNotContain("[TaskView]", shown);

				// Unlocked as the achievement test does it, by claiming quest 102.
				RoomManager.Instance.m_lstunlockPig.Add(7);
				// Picks the first daily quest that is not a schedule entry, skipping id 9.
				QuestLog daily = QuestMgr.Instance.m_lstQuest.First(q => q.m_pQuestPrototype.type == (int)QuestMgr.QUEST_TYPE.RiChang && !q.m_isRiCheng && q.m_pQuestPrototype.id != 9);
				QuestPrototype p = daily.m_pQuestPrototype;
				// The count is filled to needNum[0], which the view then shows as complete, for
				// example "3/3".
				QuestMgr.Instance.AddQuestNum((QuestMgr.QUEST_SUB_TYPE)p.subType, 0, p.needNum[0]);
				farm.Do("click MainView OnClickTask");
				shown = farm.Do("show");
				Assert.Contains("txtname: 每日任务", shown);
				Assert.Contains("txtRate: " + p.needNum[0] + "/" + p.needNum[0], shown);

				int money = RoomManager.Instance.Money;
				farm.Do("click TaskView/grid/1001 OnClickGet");
				int paid = p.rewardNum;
				// When the double offer appears, its first button plays the ad, and the coin
				// reward is counted twice.
				if (farm.Do("show").Contains("[MessageBox1]"))
				{
					// The double offer: the ad pays twice.
					farm.Do("click MessageBox1 OnClickFun1");
					farm.Do("wait 1");
					paid *= 2;
				}
				Assert.Equal(QuestLog.QuestState.GetReward, daily.m_questState);
				// A quest with rewardType 8 pays no coins, so the expected change in money is 0.
				int got = p.rewardType == 8 ? 0 : paid;
				Assert.Equal(money + got, RoomManager.Instance.Money);
			}
		}

		[Fact]
		public void ScheduleClaimsTheStepAndShowsTheNext()
		{
			using (Farm farm = new Farm())
			{
				farm.BuildFirstPen();
				farm.Do("click MainView OnClickriCheng");
				string shown = farm.Do("show");
				Assert.Contains("txtdes: 领养小猪", shown);
				// Step one of the schedule asks for two pigs and starts at 0/2. Claiming it while
				// unfinished only closes the view.
				Assert.Contains("txtRate: 0/2", shown);
				farm.Do("click RichengView OnClickGet");
				Assert.DoesNotContain("[RichengView]", farm.Do("show"));

				RoomManager.Instance.GetRoom(0).CreatePig(1);
				RoomManager.Instance.GetRoom(0).CreatePig(1);
				farm.Do("click MainView OnClickriCheng");
				// With two pigs created, the button reads as ready to claim. Claiming pays 300 and
				// moves to schedule step 2.
				Assert.Contains("Text: 领取", farm.Do("show"));
				int money = RoomManager.Instance.Money;
				farm.Do("click RichengView OnClickGet");
				Assert.Equal(money + 300, RoomManager.Instance.Money);
				Assert.Contains("txtdes: 买饲料", farm.Do("show"));
				Assert.Equal(2, QuestMgr.Instance.m_richengId2);
			}
		}

		[Fact]
		public void ARestartOnTheSameDayCountsNoNewLoginDay()
		{
			int days;
			using (Farm farm = new Farm())
			{
				// The quests were last looked at yesterday: today's first pass counts a login day.
				QuestMgr.Instance.m_lastShowQuestTime = AppGame.Instance.GetCurrentTime().AddDays(-1);
				days = RoomManager.Instance.m_logindays;
				farm.Do("wait 2");
				Assert.Equal(days + 1, RoomManager.Instance.m_logindays);
			}
			// Reopening the save with no clock offset is still the same day, so the login count
			// must not rise again.
			using (Farm farm = new Farm(keepSave: true))
			{
				Assert.Equal(days + 1, RoomManager.Instance.m_logindays);
			}
		}

		[Fact]
		public void NewDayRenewsTheDailiesAndOffersATimedQuestThatExpires()
		{
			int days;
			using (Farm farm = new Farm())
			{
				farm.BuildFirstPen();
				// Session one builds a pen, starts pen 1's upgrade, unlocks breed 7, sets 200
				// online minutes and counts one pig bought. No offer may appear during its two
				// seconds.
				RoomManager.Instance.GetRoom(1).BeginUpLevel();
				RoomManager.Instance.m_lstunlockPig.Add(7);
				RoomManager.Instance.m_totalOnlineMinite = 200;
				QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.BuyPigNum, 0, 1);
				days = RoomManager.Instance.m_logindays;
				farm.Do("wait 2");
				Assert.DoesNotContain("[AcceptQuestView]", farm.Do("show"));
			}
			// Noon the next day: the day's first offer falls due an hour past midnight.
			using (Farm farm = new Farm(keepSave: true, clockOffset: DateTime.Today.AddDays(1).AddHours(12) - DateTime.Now))
			{
				Assert.Equal(days + 1, RoomManager.Instance.m_logindays);
				// Every daily quest has been reset to a count of 0 by the new day.
				Assert.All(QuestMgr.Instance.m_lstQuest.Where(q => q.m_pQuestPrototype.type == (int)QuestMgr.QUEST_TYPE.RiChang),
					q => Assert.Equal(0, q.GetNum()));
				Assert.Contains("[AcceptQuestView]", farm.Do("show"));
				int pigs = RoomManager.Instance.GetAllRoomCurrentPigNum();
				farm.Do("click AcceptQuestView OnClickAccept");
				QuestLog offer = QuestMgr.Instance.m_lstQuest.Single(q => q.m_pQuestPrototype.type == (int)QuestMgr.QUEST_TYPE.YuYue);
				// Accepting the timed offer adds sendNum pigs to the pens.
				Assert.Equal(pigs + offer.m_pQuestPrototype.sendNum, RoomManager.Instance.GetAllRoomCurrentPigNum());

				// Plays the offer's whole time limit plus a minute, so it must expire.
				farm.Do("wait " + (offer.m_pQuestPrototype.limitTime + 60));
				// Later offers (hourly, and the special buyer) wait on top of the farm: turned down.
				while (farm.Do("show").Contains("[AcceptQuestView]"))
				{
					// Each later offer is closed, and then 10 s pass, until none is left showing.
					farm.Do("click AcceptQuestView OnClickClose");
					farm.Do("wait 10");
				}
				Assert.DoesNotContain(offer, QuestMgr.Instance.m_lstQuest);
				Assert.Contains("任务失败", farm.Do("show"));
				// The expired quest is gone, a failure message shows, and the pen total is back to
				// what it was before the offer added its pigs.
				Assert.Equal(pigs, RoomManager.Instance.GetAllRoomCurrentPigNum());
			}
		}
	}
}
