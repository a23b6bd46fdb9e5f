/*
 * Tests the staff dormitory and its workers. It covers the dormitory's gate on pig 3, its
 * 3000-coin unlock and timed build that an ad shortens, hiring and levelling staff, and the
 * unattended work of the feeder, doctor and tax aide, including the feeder's work replayed after
 * an hour offline. OpenStaffList prepares the shared starting point: it upgrades pen 1 through the
 * room view, forces the dormitory unlocked and taps it, so that staff can be clicked by grid id.
 * Each test compares RoomManager.Instance money, employees and rooms before and after its
 * commands.
 */
using System;
using System.Linq;
using ELSANO;
using Xunit;

namespace Game.Tests
{
	public class EmployeeTests
	{
		// The staff list open on an unlocked dormitory, pen 1 built.
		static void OpenStaffList(Farm farm)
		{
			farm.Do("tap fangzi");
			farm.Do("click RoomView OnClickUpLvRoom");
			farm.Do("wait 5");
			farm.Do("click RoomView OnClickClose");
			// bLock is cleared directly here, instead of through the timed unlock that the first
			// test walks through.
			RoomManager.Instance.m_employeeHome.bLock = false;
			farm.Do("tap EmployeeHome");
		}

		[Fact]
		public void TheDormitoryNeedsTheRedPigThenUnlocksForCoinsAndOpensTheStaffList()
		{
			using (Farm farm = new Farm())
			{
				EmployeeHome home = RoomManager.Instance.m_employeeHome;
				farm.Do("tap EmployeeHome");
				Assert.Contains("请先解锁红皮猪", farm.Do("show"));
				// Pig 3 comes as the reward of the first achievement (sell 3 pigs).
				RoomManager.Instance.m_lstunlockPig.Add(3);
				farm.Do("wait 3");
				int money = RoomManager.Instance.Money;
				farm.Do("tap EmployeeHome");
				farm.Do("click UnLockView OnClickFun1");
				Assert.True(home.m_beginUnLock);
				Assert.Equal(money - 3000, RoomManager.Instance.Money);
				farm.Do("wait 3");
				farm.Do("tap EmployeeHome");
				farm.Do("click InUplevelView OnClickReduceTimeByAd");
				// 3 × 3600 − 20 × 60 + 1 = 9601 seconds: three hours less the 20 minutes the ad
				// took off, plus one second so the build has surely finished.
				farm.Do("wait " + (3 * 3600 - 20 * 60 + 1));
				Assert.False(home.bLock);
				farm.Do("tap EmployeeHome");
				Assert.Contains("[Employeeview]", farm.Do("show"));
			}
		}

		[Fact]
		public void HiringChargesThePriceAndTheUpgradeButtonRaisesTheLevel()
		{
			using (Farm farm = new Farm())
			{
				OpenStaffList(farm);
				// The grid ids map to list indexes as 1001 + i. So 1002 is index 1, 1003 is index
				// 2 (the feeder), 1004 is index 3 (the tax aide) and 1005 is index 4 (the doctor).
				Employee repairer = RoomManager.Instance.m_Employee[1];
				int money = RoomManager.Instance.Money;
				farm.Do("click grid/1002 OnClickBuy");
				Assert.True(repairer.BHave);
				Assert.Equal(money - 3000, RoomManager.Instance.Money);
				// On an employee already hired, the ad button raises the level to 2 and costs 1000
				// more coins.
				farm.Do("click grid/1002 OnClickBuyByAd");
				Assert.Equal(2, repairer.m_lv);
				Assert.Equal(money - 3000 - 1000, RoomManager.Instance.Money);
			}
		}

		[Fact]
		public void ShortOfCoinsTheAdHires()
		{
			using (Farm farm = new Farm())
			{
				OpenStaffList(farm);
				// 1000 coins is below the 3000 price, so the buy click hires no one, and the offer
				// box's first button completes the hire instead.
				RoomManager.Instance.m_money = 1000;
				farm.Do("click grid/1005 OnClickBuy");
				Assert.False(RoomManager.Instance.m_Employee[4].BHave);
				farm.Do("click MessageBox4 OnClickFun1");
				farm.Do("wait 1");
				Assert.True(RoomManager.Instance.m_Employee[4].BHave);
			}
		}

		[Fact]
		public void TheFeederBuysFoodForAnEmptyTroughAndReportsIt()
		{
			using (Farm farm = new Farm())
			{
				OpenStaffList(farm);
				Room room = RoomManager.Instance.GetRoom(0);
				room.CreatePig(1);
				farm.Do("click Employeeview OnClickTongji");
				// Before the feeder is hired, the statistics view has no entries.
				Assert.Contains("没有信息", farm.Do("show"));
				farm.Do("click grid/1003 OnClickBuy");
				int money = RoomManager.Instance.Money;
				farm.Do("wait 5");
				// Within five seconds the feeder puts exactly one food item into the empty trough
				// and takes its 50-coin price.
				Assert.Single(room.m_lstFood);
				Assert.Equal(money - 50, RoomManager.Instance.Money);
				farm.Do("click Employeeview OnClickTongji");
				Assert.Contains("投喂饲料", farm.Do("show"));
			}
		}

		[Fact]
		public void TheDoctorCuresASickPig()
		{
			using (Farm farm = new Farm())
			{
				OpenStaffList(farm);
				Room room = RoomManager.Instance.GetRoom(0);
				room.CreatePig(1);
				farm.Do("click grid/1005 OnClickBuy");
				farm.Do("key F6");
				farm.Do("wait 5");
				// After key F6, the doctor's first work counter must read one, and the pen's only
				// pig must be out of Disease.
				Assert.Equal(1, RoomManager.Instance.m_Employee[4].m_workCount[0]);
				Assert.NotEqual(Pig.State.Disease, room.m_lstPig[0].m_state);
			}
		}

		[Fact]
		public void TheTaxAidePaysADueTaxOnlyWithMoreCoinsThanTheTax()
		{
			using (Farm farm = new Farm())
			{
				OpenStaffList(farm);
				// Pen 2 unlocked (the map's path is RoomTests') and its tax due: 1 h + taxTimeDiff 2 h.
				Room room = RoomManager.Instance.GetRoom(1);
				room.Init(1);
				room.m_lastTaxTime = AppGame.Instance.GetCurrentTime().AddHours(-3);
				farm.Do("click grid/1004 OnClickBuy");
				// At 50 coins, below the 100-coin tax, the aide only reports the shortfall and
				// pays nothing. At 1000 coins it pays the full 100 and counts one job.
				RoomManager.Instance.m_money = 50;
				farm.Do("wait 3");
				Assert.Contains("金币不足，无法缴纳税金", farm.Do("show"));
				Assert.Equal(0, room.m_allTax);
				RoomManager.Instance.m_money = 1000;
				farm.Do("wait 3");
				Assert.Equal(100, room.m_allTax);
				Assert.Equal(1, RoomManager.Instance.m_Employee[3].m_workCount[0]);
			}
		}

		[Fact]
		public void OfflineTheFeederReplaysTheFeeding()
		{
			using (Farm farm = new Farm())
			{
				OpenStaffList(farm);
				RoomManager.Instance.GetRoom(0).CreatePig(1);
				farm.Do("click grid/1003 OnClickBuy");
				farm.Do("wait 1");
			}
			// The second Farm keeps the first one's save and starts an hour later. So the food and
			// the feeder's counter can only come from work replayed for the offline hour.
			using (Farm farm = new Farm(keepSave: true, clockOffset: TimeSpan.FromHours(1)))
			{
				Assert.NotEmpty(RoomManager.Instance.GetRoom(0).m_lstFood);
				Assert.True(RoomManager.Instance.m_Employee[2].m_workCount[0] > 0);
			}
		}
	}
}
