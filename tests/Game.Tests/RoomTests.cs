/*
 * Covers pen building, unlocking and upgrading, tax, the growth ad, spawning and the love button,
 * driven through Farm commands and checked against RoomManager's rooms. Pen 0 starts at level 0,
 * and pen 1 only unlocks after enough pigs are sold in pen 0, which several tests set up with
 * AddSellPigNum. The times asserted are checked against waits on the test clock, so the order of
 * waits matters.
 */
using System;
using System.Linq;
using ELSANO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class RoomTests
	{
		[Fact]
		public void TappingTheHouseOpensTheRoomWithItsCatalogue()
		{
			using (Farm farm = new Farm())
			{
				farm.Do("tap fangzi");
				string shown = farm.Do("show");
				Assert.Contains("[RoomView]", shown);
				Assert.Contains("txtName: 小花猪", shown);
				Assert.Contains("m_txtShuiPian: 0/20", shown);
				Assert.Contains("txtbb: 2000", shown);
				// Both counts come from the catalogue text of a level-0 pen: none can be adopted
				// now, four can be at the next level.
				Assert.Contains("可领养:0头         可领养:4头", shown);
			}
		}

		[Fact]
		public void TheRoomButtonUnlocksALevelZeroRoom()
		{
			using (Farm farm = new Farm())
			{
				int money = RoomManager.Instance.Money;
				farm.Do("tap fangzi");
				farm.Do("click RoomView OnClickUpLvRoom");
				farm.Do("wait 1");
				Assert.Equal(1, RoomManager.Instance.GetRoom(0).m_roomLv);
				// Raising pen 0 from level 0 to 1 costs 1000 coins and turns the button text into
				// an upgrade button.
				Assert.Equal(money - 1000, RoomManager.Instance.Money);
				Assert.Contains("升 级", farm.Do("show"));
			}
		}

		[Fact]
		public void ALockedFloorOpensTheUnlockFormWhichNamesTheMissingSales()
		{
			using (Farm farm = new Farm())
			{
				// The floor's tap collider is scene content: asking for it makes its placeholder.
				GameObject.Find("gbroomContent").transform.Find("zhushediban02/daoju_moxing_weigengxindiban_1");
				farm.Do("tap zhushediban02/daoju_moxing_weigengxindiban_1");
				Assert.Contains("[UnlockRoom]", farm.Do("show"));
				farm.Do("click UnlockRoom OnClickUpLvRoom");
				// Unlocking pen 1 needs two sales of the first breed, so the attempt fails and no
				// upgrade starts.
				Assert.Contains("tipsLabel: 需要出售2只小花猪猪！", farm.Do("show"));
				Assert.False(RoomManager.Instance.GetRoom(1).m_beginUpLv);
			}
		}

		[Fact]
		public void UpgradeNeedsSalesThenRunsAndLoveShortensIt()
		{
			using (Farm farm = new Farm())
			{
				Room room = RoomManager.Instance.GetRoom(0);
				farm.Do("tap fangzi");
				farm.Do("click RoomView OnClickUpLvRoom");
				farm.Do("wait 1");
				farm.Do("click RoomView OnClickUpLvRoom");
				// The next level also needs two sales. Adding them with AddSellPigNum lets the
				// upgrade begin.
				Assert.Contains("tipsLabel: 需要出售2只猪", farm.Do("show"));
				Assert.False(room.m_beginUpLv);

				room.AddSellPigNum(1, 2);
				farm.Do("click RoomView OnClickUpLvRoom");
				Assert.True(room.m_beginUpLv);
				// 504 s: (0 + 1 + 11) * 6 * (1 + 6 + 0); five loves in 2 s take 150 s off.
				Assert.Equal(504, room.UpGradeTime());
				farm.Do("hold m_btnuselovenum 2.1");
				Assert.Equal(145, RoomManager.Instance.m_visitingGroup.LoveNum);
				// Timeline: 1 s + 2.1 s + 340 s = 343 s is short of 504 - 150 = 354 s, so the pen
				// is still level 1. After another 20 s, 363 s have passed and it is level 2.
				farm.Do("wait 340");
				Assert.Equal(1, room.m_roomLv);
				farm.Do("wait 20");
				Assert.Equal(2, room.m_roomLv);
				// The upgrade also raises the trough to attribute id 2.
				Assert.Equal(2, room.m_SiChao.attr.id);
			}
		}

		[Fact]
		public void TheMapUnlocksARoomWithTheCountdownAndItsAd()
		{
			using (Farm farm = new Farm())
			{
				Room room = RoomManager.Instance.GetRoom(1);
				farm.Do("click MainView OnClickMap");
				farm.Do("click grid/1002 OnClickGo");
				farm.Do("click UnLockView OnClickFun1");
				Assert.Contains("tipsLabel: 需要出售2只小花猪猪！", farm.Do("show"));

				// Three sales in pen 0 meet the two-sale condition. The unlock itself then costs
				// 20000 coins.
				RoomManager.Instance.GetRoom(0).AddSellPigNum(1, 3);
				int money = RoomManager.Instance.Money;
				farm.Do("click grid/1002 OnClickGo");
				farm.Do("click UnLockView OnClickFun1");
				Assert.True(room.m_beginUpLv);
				Assert.Equal(money - 20000, RoomManager.Instance.Money);
				// Unlocking: the countdown form; its ad takes 30% of the 120 s off.
				farm.Do("click grid/1002 OnClickGo");
				// The ad takes 30% off 120 s, leaving 84 s. So the pen is still level 0 after 75 s
				// and is level 1 after 90 s.
				farm.Do("click InUplevelView OnClickReduceTimeByAd");
				farm.Do("wait 75");
				Assert.Equal(0, room.m_roomLv);
				farm.Do("wait 15");
				Assert.Equal(1, room.m_roomLv);
				// m_RoomInUnLock stays set after the unlock has finished.
				Assert.True(room.m_RoomInUnLock);
				// Opened again, the map shows the pen as it is now.
				farm.Do("click MapView OnClickClose");
				farm.Do("click MainView OnClickMap");
				// The map has to be reopened before it shows the new level.
				Assert.Contains("txtlv: 1级建筑", farm.Do("show"));
			}
		}

		[Fact]
		public void TaxWaitsAnHourThenPaysFromTheOverview()
		{
			using (Farm farm = new Farm())
			{
				Room room = RoomManager.Instance.GetRoom(1);
				RoomManager.Instance.GetRoom(0).AddSellPigNum(1, 3);
				room.BeginRoomInUnLock();
				// 125 s of play finish pen 1's unlock. The tax timer starts from that point.
				farm.Do("wait 125");
				farm.Do("tap fangzi");
				farm.Do("click RoomView OnClickLock");
				farm.Do("wait 1");
				farm.Do("click m_gridRoom/1002 OnClickTax");
				// The countdown runs to the end of the hour since the unlock paid.
				Assert.Contains("tipsLabel: 下次纳税时间:00.00:59:", farm.Do("show"));
				// Nothing is collected before the hour is up.
				Assert.Equal(0, room.m_allTax);

				farm.Do("wait 3600");
				int money = RoomManager.Instance.Money;
				// After 3600 s more, tax is available. The balance falls by 100 and the pen
				// records 100 of tax.
				farm.Do("click m_gridRoom/1002 OnClickTax");
				Assert.Equal(money - 100, RoomManager.Instance.Money);
				Assert.Equal(100, room.m_allTax);
			}
		}

		[Fact]
		public void TheGrowthAdDoublesGrowthOncePerHour()
		{
			using (Farm farm = new Farm())
			{
				Room room = RoomManager.Instance.GetRoom(0);
				farm.Do("tap fangzi");
				farm.Do("click RoomView OnClickUpLvRoom");
				farm.Do("wait 1");
				room.CreatePig(1);
				room.AddFood(1);
				Pig pig = room.m_lstPig[0];
				farm.Do("click RoomView OnClickJiaShuByAd");
				farm.Do("wait 30");
				// With the growth ad, 30 s of play gives about 60 s of growth, so the asserted
				// window is 55..65.
				Assert.InRange(pig.GetGrowUpTime(), 55, 65);
				farm.Do("click RoomView OnClickJiaShuByAd");
				// A second ad within the hour shows a tip instead.
				Assert.Contains("tipsLabel: 拔苗助长也需要注意火候哦！过会儿再来吧", farm.Do("show"));
			}
		}

		[Fact]
		public void AnUpgradedPenKeepsItsTaxTimeOnTheGamesClock()
		{
			// The game's clock (the server's) runs five hours ahead of the phone's.
			using (Farm farm = new Farm(clockOffset: TimeSpan.FromHours(5)))
			{
				Room room = RoomManager.Instance.GetRoom(1);
				RoomManager.Instance.GetRoom(0).AddSellPigNum(1, 3);
				room.BeginRoomInUnLock();
				farm.Do("wait 125");
				room.AddSellPigNum(1, 2);
				// The upgrade is started right after the unlock, and 630 s are allowed for it. The
				// pen must reach level 2 and be able to work even with the clock offset.
				room.BeginUpLevel();
				farm.Do("wait 630");
				Assert.Equal(2, room.m_roomLv);
				Assert.True(room.CanWork());
			}
		}

		[Fact]
		public void PigsSpawnOnTheirPensOwnPlaneAndAHiddenPenStillUpdates()
		{
			using (Farm farm = new Farm())
			{
				// Pen 1's plane in the scene is twice the others' size: 4 units across.
				GameObject plane = GameObject.Find("navPlane1");
				plane.transform.localScale = new Vector3(2, 1, 2);
				Room room = farm.BuildFirstPen();
				// Twenty samples, at least one more than 1 unit from the centre. That is only
				// possible if spawning follows the plane's scale, since at scale 1 every point is
				// within 1 unit.
				Assert.Contains(Enumerable.Range(0, 20), i => Math.Abs(room.GetRandomPos(1f).x - plane.transform.position.x) > 1);

				// A hidden pen keeps updating, so one second of play must not log a
				// NullReferenceException.
				room.ShowModel(false);
				farm.Do("wait 1");
				Assert.DoesNotContain("NullReferenceException", farm.Log.ToString());
			}
		}

		[Fact]
		public void AnOrdersFertiliserEmptiesTheRoomsInTurn()
		{
			using (Farm farm = new Farm())
			{
				farm.BuildFirstPen();
				(RoomManager.Instance.m_gameOrder.m_lstdata[0] as Gameorder).needHuafei = 6;
				RoomManager.Instance.GetRoom(0).m_chemicalMachine.SetNum(3);
				RoomManager.Instance.GetRoom(1).m_chemicalMachine.SetNum(5);
				farm.Do("click MainView OnClickSellPig1");
				farm.Do("click GameOrderView/m_gridOrderNeed/1002 OnClickFinish");
				// Worked case: the order needs 6 and the first two pens hold 3 and 5. All 3 come
				// from pen 0, and the other 3 from pen 1 leave it 2.
				Assert.Equal(new[] { 0, 2, 0, 0 }, RoomManager.Instance.m_lstRoom.Select(r => r.m_chemicalMachine.NUM).ToArray());
			}
		}

		[Fact]
		public void ALovePressReleasedAndPressedAgainRunsOneLoop()
		{
			using (Farm farm = new Farm())
			{
				RoomManager.Instance.GetRoom(0).AddSellPigNum(1, 3);
				RoomManager.Instance.GetRoom(1).BeginRoomInUnLock();
				farm.Do("click MainView OnClickMap");
				farm.Do("click grid/1002 OnClickGo");
				int love = RoomManager.Instance.m_visitingGroup.LoveNum;
				// Each hold is one press that spends one love. The first loop stops on release, so
				// two presses leave exactly 2 less.
				farm.Do("hold InUplevelView/m_btnuselovenum 0.1");
				farm.Do("hold InUplevelView/m_btnuselovenum 0.3");
				// One love at each press; the first loop ended with its release.
				Assert.Equal(love - 2, RoomManager.Instance.m_visitingGroup.LoveNum);
			}
		}
	}
}
