/*
 * Exercises the game's start-up path end to end through the Farm harness: boot and table loading,
 * login with a shifted server clock, saving and reloading, the free-feed ad, and picking up a
 * dropped coin. Each test opens a Farm in a using block and drives it with text commands through
 * Do ("show", "click", "wait", "tap"). It then checks the results on the game's static singletons
 * and template lists. The reload test opens a second Farm with keepSave so it reads what the first
 * Farm saved.
 */
using System;
using System.IO;
using System.Linq;
using ELSANO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class StartTests
	{
		[Fact]
		public void BootLoadsTheTablesAndShowsTheLoginAndAFirstLaunchFinishesLoading()
		{
			using (Farm farm = new Farm(login: false))
			{
				Assert.Contains("[LoginView]", farm.Do("show"));
				// The exact template count is pinned, so adding or removing PigAttribute rows
				// means updating this number.
				Assert.Equal(38, PigAttribute.mTemplateList.Count);
				Assert.True(Visitorpricetalk.mTemplateList.Count > 0, "the last table in the file is loaded too");
				// Cleared by hand before the login click, so the assertion below passes only if
				// the login path sets the flag again.
				GameSaving.Instance.m_loadFinish = false;
				farm.Do("click LoginView OnClickLogin");
				farm.Do("wait 20");
				Assert.True(GameSaving.Instance.m_loadFinish, "no save file yet, and loading is done");
			}
		}

		[Fact]
		public void LoginTakesTheServerClockAndBuildsTheFarm()
		{
			using (Farm farm = new Farm(clockOffset: TimeSpan.FromHours(5)))
			{
				string shown = farm.Do("show");
				Assert.Contains("[MainView]", shown);
				Assert.Contains("lblMoney: 5000K", shown);
				Assert.Contains("txtAixinZhi: 150", shown);
				// With a five-hour clockOffset, GetCurrentTime should run about five hours ahead
				// of the local clock; the 4.9 to 5.1 window allows for the time the test itself
				// takes.
				Assert.InRange((AppGame.Instance.GetCurrentTime() - DateTime.Now).TotalHours, 4.9, 5.1);
				Assert.NotNull(RoomManager.Instance.GetRoom(3));
				Assert.NotEmpty(QuestMgr.Instance.m_lstQuest);
				Assert.NotEmpty(RoomManager.Instance.m_gameOrder.m_lstdata);
				Assert.Contains("[analytics] gt_log_in", farm.Log.ToString());
			}
		}

		[Fact]
		public void SaveAndReloadKeepTheFarm()
		{
			int money;
			using (Farm farm = new Farm())
			{
				Room room = RoomManager.Instance.GetRoom(0);
				room.BeginUpLevel();
				farm.Do("wait 1");
				room.CreatePig(2);
				for (int i = 0; i < 3; i++)
				{
					room.AddFood(1);
				}
				// Money is read after the level-up and the three feeds, so the reload must restore
				// it exactly, with no change from the two hours spent offline.
				money = RoomManager.Instance.Money;
				farm.Do("wait 1");
			}
			// Two hours later the three bags (ten minutes each) were eaten one after another.
			using (Farm farm = new Farm(keepSave: true, clockOffset: TimeSpan.FromHours(2)))
			{
				Room room = RoomManager.Instance.GetRoom(0);
				Assert.Equal(money, RoomManager.Instance.Money);
				Assert.Equal(1, room.m_roomLv);
				Assert.Single(room.m_lstPig);
				// The cast to FoodEx is needed to read bUse; every bag must be marked used after
				// reload.
				Assert.All(room.m_lstFood, f => Assert.True(((FoodEx)f).bUse));
			}
		}

		[Fact]
		public void FreeFeedAdRewardsThroughThePhoneAndReportsToTheServer()
		{
			using (Farm farm = new Farm())
			{
				RoomManager.Instance.GetRoom(0).BeginUpLevel();
				farm.Do("wait 1");
				farm.Do("click MainView OnClickShop");
				farm.Do("click ShopView OnClickSeeAd");
				farm.Do("wait 1");
				Assert.Contains("[ad] PlayAd", farm.Log.ToString());
				Assert.NotEmpty(RoomManager.Instance.GetRoom(0).m_lstFood);
				Assert.Contains("[analytics] gt_get_item", farm.Log.ToString());
				// The trailing space in "shop " is part of the expected report text.
				Assert.Contains(farm.Session.Server.AdReports, r => r.EndsWith("shop "));
			}
		}

		[Fact]
		public void ADroppedCoinsFlyingCoinIsGoneOnceItLands()
		{
			using (Farm farm = new Farm())
			{
				farm.BuildFirstPen();
				// Polls for up to 300 waits until a root object named DropOutJinBi exists; if none
				// appears, the tap below has nothing to hit.
				for (int i = 0; i < 300 && !Host.Roots().Any(r => r.name == "DropOutJinBi"); i++)
				{
					farm.Do("wait 1");
				}
				// The child count is taken before the tap, so the flying coin added by the tap
				// must be removed once it lands.
				int shown = MainView.Instance.m_gbContent.transform.childCount;
				farm.Do("tap DropOutJinBi");
				farm.Do("wait 1");
				Assert.Equal(shown, MainView.Instance.m_gbContent.transform.childCount);
				Assert.Empty(AppGame.Instance.m_lstjb);
			}
		}
	}
}
