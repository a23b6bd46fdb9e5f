/*
 * Tests the pig-racing mini-game. It covers its pen 2 gate, loading a map behind a countdown, the
 * coins and love charged from map 3 on, the ten-minute rest, the ad every ShowAdNum runs, the
 * tutorial guide waiting for a touch, steering, a teleport to a sub-map, and the result view's
 * Again and Exit. Start opens pen 2, sets the map type and presses the two start buttons. Tests
 * then step time with wait and steer with touches on the left (x 100) or right (x 900) half of the
 * screen.
 */
using System;
using ELSANO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class MiniGameTests
	{
		// Pen 2 built (the mini-game's condition), on map type `type`, then the start button.
		static void Start(Farm farm, int type = 1)
		{
			RoomManager.Instance.GetRoom(1).Init(1);
			// The map type is set before the click, so the map loaded is named Map plus this
			// number.
			RoomManager.Instance.m_MapInstanceTypeId = type;
			farm.Do("click MainView OnClickXiaoYouxi");
			farm.Do("click ChoosePigView OnClickLogin");
		}

		[Fact]
		public void TheGameNeedsPenTwoThenLoadsTheMapBehindTheCountdown()
		{
			using (Farm farm = new Farm())
			{
				farm.Do("click MainView OnClickXiaoYouxi");
				Assert.Contains("tipsLabel: 需要解锁2号猪舍！", farm.Do("show"));
				Start(farm);
				string shown = farm.Do("show");
				Assert.Contains("[ReadyView]", shown);
				Assert.DoesNotContain("[MainView]", shown);
				// The farm's own camera is switched off while the map is loaded.
				Assert.False(RoomManager.Instance.m_mainCamera.gameObject.activeSelf);
				Assert.Equal("Map1", MapInstance.Instance.m_scenceRoot.name);
				Assert.Equal(MapInstance.state.wait, MapInstance.Instance.m_state);
				farm.Do("wait 4.5");
				// The countdown ends within 4.5 seconds: the state turns to begin and one run is
				// counted.
				Assert.Equal(MapInstance.state.begin, MapInstance.Instance.m_state);
				Assert.Equal(1, RoomManager.Instance.m_pigGameRunNum);
			}
		}

		[Fact]
		public void FromTheThirdMapARunCostsCoinsAndLoveThenThePigRestsTenMinutes()
		{
			using (Farm farm = new Farm(clockOffset: TimeSpan.FromHours(1)))
			{
				int money = RoomManager.Instance.Money;
				int love = RoomManager.Instance.m_visitingGroup.LoveNum;
				Start(farm, 3);
				Assert.Equal("Map3", MapInstance.Instance.m_scenceRoot.name);
				// Starting map 3 costs 100 coins and 50 love up front.
				Assert.Equal(money - 100, RoomManager.Instance.Money);
				Assert.Equal(love - 50, RoomManager.Instance.m_visitingGroup.LoveNum);
				MapInstance.Instance.Exit();
				farm.Do("wait 1");
				farm.Do("click MainView OnClickXiaoYouxi");
				// Just after exiting, the rest shows about 9 minutes 5x seconds left. After the
				// 600-second wait, the choice view opens with a price of 200.
				Assert.Contains("tipsLabel: 小猪休息中:00:09:5", farm.Do("show"));
				farm.Do("wait 600");
				farm.Do("click MainView OnClickXiaoYouxi");
				Assert.Contains("txtMoney: 200", farm.Do("show"));
				// Drawn back to map 2, the next run is free.
				farm.Do("click ChoosePigView OnClickClose");
				RoomManager.Instance.m_MapInstanceTypeId = 2;
				farm.Do("click MainView OnClickXiaoYouxi");
				Assert.Contains("txtMoney: 0", farm.Do("show"));
			}
		}

		[Fact]
		public void EveryFifthRunShowsTheAdFirst()
		{
			using (Farm farm = new Farm())
			{
				// A counter equal to ShowAdNum makes this run play the ad first. The counter then
				// reads 1.
				RoomManager.Instance.m_runNum = ChoosePigView.ShowAdNum;
				Start(farm);
				farm.Do("wait 1");
				Assert.Contains("[ad] PlayAd", farm.Log.ToString());
				Assert.Equal("Map1", MapInstance.Instance.m_scenceRoot.name);
				Assert.Equal(1, RoomManager.Instance.m_runNum);
			}
		}

		[Fact]
		public void TheTutorialStopsForTheGuideUntilTheRightHalfIsTouchedOnEachRun()
		{
			using (Farm farm = new Farm())
			{
				int money = RoomManager.Instance.Money;
				Start(farm);
				farm.Do("wait 7");
				Assert.Contains("[GuideView]", farm.Do("show"));
				Assert.Equal(MapInstance.state.wait, MapInstance.Instance.m_state);
				// A touch on the left half leaves the guide up. Only a right-half touch lets the
				// run go on.
				farm.Do("touch 100 900");
				Assert.Contains("[GuideView]", farm.Do("show"));
				farm.Do("touch 900 900");
				farm.Do("wait 3");
				Assert.Contains("lblresultTxt: 成功", farm.Do("show"));
				Assert.Equal(money + 20, RoomManager.Instance.Money);
				// The tutorial win pays 20 coins and moves the map type on to 2.
				Assert.Equal(2, RoomManager.Instance.m_MapInstanceTypeId);
				// The tutorial map again: its guide waits for a new touch.
				RoomManager.Instance.m_MapInstanceTypeId = 1;
				farm.Do("click ResultView Again");
				farm.Do("click ChoosePigView OnClickLogin");
				farm.Do("wait 9");
				Assert.Contains("[GuideView]", farm.Do("show"));
				Assert.Equal(MapInstance.state.wait, MapInstance.Instance.m_state);
			}
		}

		[Fact]
		public void SteeringRightCollectsThePickupsAndReachesTheEnd()
		{
			using (Farm farm = new Farm(clockOffset: TimeSpan.FromHours(1)))
			{
				int money = RoomManager.Instance.Money;
				Start(farm, 2);
				farm.Do("wait 5.5");
				farm.Do("touch 900 900");
				farm.Do("wait 0.6");
				// Six seconds after the touch, the pig's speed reads 6.
				Assert.Equal(6f, MapInstance.Instance.m_pig.speed);
				farm.Do("wait 3");
				Assert.Contains("lblresultTxt: 成功", farm.Do("show"));
				Assert.Equal(money + 50, RoomManager.Instance.Money);
				// Map 2's win pays 50 coins and moves the map type to 3.
				Assert.Equal(3, RoomManager.Instance.m_MapInstanceTypeId);
			}
		}

		[Fact]
		public void SteeringOffTheTrackHitsTheWallAndLoses()
		{
			using (Farm farm = new Farm(clockOffset: TimeSpan.FromHours(1)))
			{
				// Map3, turned left before the end point's row: the track's side wall.
				Start(farm, 3);
				// The 8.4-second wait places the left turn just before the end point's row.
				farm.Do("wait 8.4");
				farm.Do("touch 100 900");
				farm.Do("wait 3");
				Assert.Contains("lblresultTxt: 失败", farm.Do("show"));
				Assert.Equal(MapInstance.state.fail, MapInstance.Instance.m_state);
				// A loss leaves the map type at 3.
				Assert.Equal(3, RoomManager.Instance.m_MapInstanceTypeId);
			}
		}

		[Fact]
		public void TheTeleportVisitsTheSubMapAndReversedSteeringTurnsLeft()
		{
			using (Farm farm = new Farm(clockOffset: TimeSpan.FromHours(1)))
			{
				int money = RoomManager.Instance.Money;
				Start(farm, 3);
				farm.Do("wait 5");
				Assert.NotNull(GameObject.Find("Map4"));
				farm.Do("wait 5.2");
				// After the teleport m_direct reads −1, so the right-half touch steers left.
				Assert.Equal(-1, MapInstance.Instance.m_pig.m_direct);
				farm.Do("touch 900 900");
				farm.Do("wait 3");
				Assert.Contains("lblresultTxt: 成功", farm.Do("show"));
				// The run is charged 100 coins at the start and the win pays 30, so the balance
				// ends 70 lower.
				Assert.Equal(money - 100 + 30, RoomManager.Instance.Money);
				// The == null check is Unity's test for a destroyed object, so the sub-map is gone
				// once the run ends.
				Assert.True(MapInstance.Instance.m_subMapInstanc.m_scenceRoot == null);
			}
		}

		[Fact]
		public void UnderTheMoneyBuffTheWinPaysDoubleAgainReopensTheChoiceAndExitRestoresTheFarm()
		{
			using (Farm farm = new Farm(clockOffset: TimeSpan.FromHours(1)))
			{
				int money = RoomManager.Instance.Money;
				// A lottery win time five minutes ahead keeps the money buff active, so map 2's
				// 50-coin win pays 100.
				RoomManager.Instance.m_lastChouJiangWinTime = AppGame.Instance.GetCurrentTime().AddMinutes(5);
				Start(farm, 2);
				farm.Do("wait 5.5");
				farm.Do("touch 900 900");
				farm.Do("wait 3");
				Assert.Equal(money + 100, RoomManager.Instance.Money);
				// The win also leaves four items of kind 36 in the bag.
				Assert.Equal(4, RoomManager.Instance.GetBagItemNum(ShopItemType.ShuiPian, 36));
				farm.Do("click ResultView Again");
				Assert.Contains("[ChoosePigView]", farm.Do("show"));
				farm.Do("click ChoosePigView OnClickExit");
				farm.Do("wait 1");
				Assert.Contains("[MainView]", farm.Do("show"));
				Assert.True(RoomManager.Instance.m_mainCamera.gameObject.activeSelf);
				Assert.True(RoomManager.Instance.m_bshow);
				// Exit restores the farm view and camera and destroys the map's root.
				Assert.True(MapInstance.Instance.m_scenceRoot == null);
			}
		}
	}
}
