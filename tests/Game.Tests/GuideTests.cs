/*
 * Tests the tutorial guide: which step shows, which player action finishes it, and that finishing
 * is recorded once in m_lstFinish and reported to analytics. FinishedUpTo builds a farm before
 * login, marks every GuideAttr template with an id up to done as finished, then logs in and waits
 * 20 seconds, so the guide resumes as if from a save at that point. The steps covered run from the
 * first pen view through the pig, speed-up, dung and order-coin steps, ending with the F3 key that
 * brings the first step back once all are done.
 */
using System;
using ELSANO;
using Xunit;

namespace Game.Tests
{
	public class GuideTests
	{
		// A farm on which the guide steps up to `done` were finished before (their save).
		static Farm FinishedUpTo(int done)
		{
			Farm farm = new Farm(login: false, tutorial: true);
			foreach (GuideAttr guide in GuideAttr.mTemplateList.Values)
			{
				// The flags are set before the login click, so the farm starts as if these steps
				// had been saved as finished.
				guide.m_bFinish = guide.id <= done;
			}
			farm.Do("click LoginView OnClickLogin");
			farm.Do("wait 20");
			return farm;
		}

		[Fact]
		public void FirstStepShowsOnTheFarmAndItsButtonFinishesIt()
		{
			using (Farm farm = new Farm(tutorial: true))
			{
				Assert.True(RoomManager.Instance.m_CGuide.m_bShowGuid);
				farm.Do("wait 3");
				Assert.Contains("m_txt: 欢迎来到猪猪农场！先去看看1号猪舍吧", farm.Do("show"));
				farm.Do("click MainView/Guide");
				Assert.True(GuideAttr.mTemplateList[1].m_bFinish);
				Assert.Contains(1, RoomManager.Instance.m_CGuide.m_lstFinish);
				// Finishing step 1 must also write the analytics event carrying guide_id 1 to the
				// log.
				Assert.Contains("[analytics] gt_guide {\"guide_id\":1", farm.Log.ToString());
				farm.Do("wait 3");
				string shown = farm.Do("show");
				Assert.Contains("[RoomView]", shown);
				Assert.Contains("m_txt: 点击解锁，建好你的第一个猪舍", shown);

				farm.Do("click RoomView/m_btnUproom OnClickUpLvRoom");
				Assert.True(GuideAttr.mTemplateList[2].m_bFinish);
				// The one click both finishes step 2 and builds pen 1 to level 1.
				Assert.Equal(1, RoomManager.Instance.GetRoom(0).m_roomLv);
			}
		}

		[Fact]
		public void AFinishedStepsButtonDoesNotFinishItAgain()
		{
			using (Farm farm = new Farm(login: false, tutorial: true))
			{
				foreach (GuideAttr guide in GuideAttr.mTemplateList.Values)
				{
					// Every step except 2 is marked finished, so only step 2 can be recorded
					// during this test.
					guide.m_bFinish = guide.id != 2;
				}
				farm.Do("click LoginView OnClickLogin");
				farm.Do("wait 20");
				farm.Do("tap fangzi");
				farm.Do("wait 3");
				Assert.Contains("m_txt: 点击解锁，建好你的第一个猪舍", farm.Do("show"));
				farm.Do("click RoomView/m_btnUproom OnClickUpLvRoom");
				farm.Do("wait 1");
				farm.Do("click RoomView/m_btnUproom OnClickUpLvRoom");
				// Comparing the whole list proves the second click did not add step 2 a second
				// time.
				Assert.Equal(new[] { 2 }, RoomManager.Instance.m_CGuide.m_lstFinish);
			}
		}

		[Fact]
		public void PigStepIsFinishedOnlyByTappingThePig()
		{
			using (Farm farm = FinishedUpTo(5))
			{
				RoomManager.Instance.GetRoom(0).BeginUpLevel();
				RoomManager.Instance.GetRoom(0).CreatePig(2);
				farm.Do("wait 1");
				Assert.Contains("m_txt: 点击小猪，看看它的状态", farm.Do("show"));
				// The guide's mask keeps a tap from the farm: the house opens nothing.
				farm.Do("tap fangzi");
				Assert.DoesNotContain("[RoomView]", farm.Do("show"));
				// The house tap leaves step 9 unfinished. Only the pig tap below finishes it.
				Assert.False(GuideAttr.mTemplateList[9].m_bFinish);
				farm.Do("tap pig");
				Assert.True(GuideAttr.mTemplateList[9].m_bFinish);
				// Splitting on the view name gives two pieces when it appears exactly once, so the
				// pig tap opens exactly one AccelerateView.
				Assert.Equal(2, farm.Do("show").Split("[AccelerateView]").Length);
			}
		}

		[Fact]
		public void SpeedUpStepAfterThePigTapGrowsThePigAtOnce()
		{
			using (Farm farm = FinishedUpTo(5))
			{
				Room room = RoomManager.Instance.GetRoom(0);
				room.BeginUpLevel();
				room.CreatePig(2);
				farm.Do("wait 1");
				farm.Do("tap pig");
				farm.Do("wait 1");
				Assert.Contains("m_txt: 点击免费加速，长白猪马上就长大了", farm.Do("show"));
				farm.Do("click \"AccelerateView/Button (1)\"");
				farm.Do("wait 1");
				Assert.True(GuideAttr.mTemplateList[10].m_bFinish);
				// The free speed-up finishes step 10 and makes the pig sellable at once.
				Assert.True(room.m_lstPig[0].CanSell());
			}
		}

		[Fact]
		public void DungStepIsFinishedOnlyByTappingTheDung()
		{
			using (Farm farm = FinishedUpTo(12))
			{
				Room room = RoomManager.Instance.GetRoom(0);
				room.BeginUpLevel();
				room.CreatePig(2);
				room.AddFood(1);
				farm.Do("wait 120");
				Assert.Contains("m_txt: 猪猪拉便便了，点击便便清理干净", farm.Do("show"));
				int dung = room.m_lstgbBB.Count;
				farm.Do("tap pig");
				// During the dung step, tapping the pig opens no speed-up view and leaves step 20
				// open.
				Assert.DoesNotContain("[AccelerateView]", farm.Do("show"));
				Assert.False(GuideAttr.mTemplateList[20].m_bFinish);
				int money = RoomManager.Instance.Money;
				farm.Do("tap zhubb");
				Assert.True(GuideAttr.mTemplateList[20].m_bFinish);
				Assert.Equal(dung - 1, room.m_lstgbBB.Count);
				// The dung tap removes exactly one dung and pays 5 coins.
				Assert.Equal(money + 5, RoomManager.Instance.Money);
			}
		}

		[Fact]
		public void OrderCoinStepIsFinishedByCollectingTheTruck()
		{
			using (Farm farm = FinishedUpTo(20))
			{
				Room room = RoomManager.Instance.GetRoom(0);
				room.BeginUpLevel();
				room.CreatePig(2);
				room.AddFood(1);
				farm.Do("wait 200");
				farm.Do("click MainView OnClickSellPig1");
				farm.Do("click GameOrderView/m_gridOrderNeed/1001 OnClickFinish");
				farm.Do("click GameOrderView OnClickSend");
				farm.Do("wait 12");
				Assert.Contains("m_txt: 订单送到了，点击金币领取收入", farm.Do("show"));
				int money = RoomManager.Instance.Money;
				farm.Do("tap ordergold");
				Assert.True(GuideAttr.mTemplateList[61].m_bFinish);
				// Once the truck's coins are collected, step 61 is finished and the guide no
				// longer shows. The collection pays 900 coins.
				Assert.False(RoomManager.Instance.m_CGuide.m_bShowGuid);
				Assert.Equal(money + 900, RoomManager.Instance.Money);
			}
		}

		[Fact]
		public void KeyF3ShowsTheFirstGuideAgain()
		{
			using (Farm farm = FinishedUpTo(100))
			{
				// With every step up to 100 finished, the guide starts hidden. F3 shows the first
				// step's text again after a three-second wait.
				Assert.False(RoomManager.Instance.m_CGuide.m_bShowGuid);
				farm.Do("key F3");
				farm.Do("wait 3");
				Assert.True(RoomManager.Instance.m_CGuide.m_bShowGuid);
				Assert.Contains("m_txt: 欢迎来到猪猪农场！先去看看1号猪舍吧", farm.Do("show"));
			}
		}
	}
}
