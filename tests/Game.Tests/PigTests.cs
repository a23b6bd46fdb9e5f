/*
 * Drives the pig features of the game end to end: buying, breed unlocks and fragment exchange,
 * illness and cure, growth, death and revival, quizzes, dung and the debug keys. Each test opens a
 * Farm, plays it through text commands (tap, click, hold, key, wait) and asserts on the game
 * singletons and on the text that "show" prints. Two helpers set up the usual starting points:
 * OpenRoom builds pen 0 and opens its catalogue, and IllPigTapped adds a sick pig with its cure
 * panel open. Tests that span a day close the first Farm, then reopen the same save with the clock
 * moved ahead.
 */
using System;
using System.Linq;
using ELSANO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class PigTests
	{
		// Builds room 0 (level 1, four places) and opens its catalogue.
		static Room OpenRoom(Farm farm)
		{
			// BuildFirstPen hands back the pen that the later "tap fangzi" opens, so callers can
			// assert on the same Room object.
			Room room = farm.BuildFirstPen();
			farm.Do("tap fangzi");
			return room;
		}

		[Fact]
		public void BuyingFillsTheRoomAndTheAdBuyPaysHalf()
		{
			using (Farm farm = new Farm())
			{
				Room room = OpenRoom(farm);
				int money = RoomManager.Instance.Money;
				// Three coin purchases of the first catalogue breed, then one ad purchase of the
				// second, fill the four places. The fifth purchase is refused, and the test reads
				// the refusal as a tip.
				for (int i = 0; i < 3; i++)
				{
					farm.Do("click btnbuy0 OnClickBuy");
				}
				// The ad purchase only completes after the one-second wait on the next line, so
				// the money and pig-list checks come after that wait.
				farm.Do("click btnbuy1 OnClickBuyByAd");
				farm.Do("wait 1");
				farm.Do("click btnbuy0 OnClickBuy");
				Assert.Contains("tipsLabel: 猪舍满了，升级猪舍可以养更多猪", farm.Do("show"));
				Assert.Equal(4, room.m_lstPig.Count);
				// Worked sum: 3 × 200 = 600 for the coin buys plus 300 / 2 = 150 for the ad buy,
				// 750 in all. The refused fifth click must charge nothing.
				Assert.Equal(money - 3 * 200 - 300 / 2, RoomManager.Instance.Money);
				// Pigs are listed in the order they were bought: three of breed 1, then the ad pig
				// of breed 2.
				Assert.Equal(new[] { 1, 1, 1, 2 }, room.m_lstPig.Select(p => p.m_attr.id).ToArray());
				// The first pig carries an "icons/ill" child in its hierarchy.
				Assert.NotNull(room.m_lstPig[0].transform.Find("icons/ill"));
			}
		}

		[Fact]
		public void UnlockingABreedNeedsItsFragmentsThenItCanBeBought()
		{
			using (Farm farm = new Farm())
			{
				Room room = OpenRoom(farm);
				// The first attempt must fail with the fragments tip, because no fragments for
				// breed 36 are owned yet.
				farm.Do("click 1010/PigUnlockItemSlot OnClickUnlock");
				Assert.Contains("tipsLabel: 碎片不足哦，亲！", farm.Do("show"));
				// After F1 the same unlock succeeds and 380 fragments of breed 36 remain, so this
				// key is relied on to supply fragments.
				farm.Do("key F1");
				int money = RoomManager.Instance.Money;
				farm.Do("click 1010/PigUnlockItemSlot OnClickUnlock");
				Assert.Contains("m_name: 恭喜解锁金猪", farm.Do("show"));
				Assert.Contains(36, RoomManager.Instance.m_lstunlockPig);
				// The unlock uses up only part of the stock: 380 fragments are still left
				// afterwards.
				Assert.Equal(380, RoomManager.Instance.GetBagItemNum(ShopItemType.ShuiPian, 36));
				farm.Do("click MessageBox9 OnClickClose");
				farm.Do("click 1010/PigUnlockItemSlot OnClickBuyPig");
				// Slot 1011 holds breed 38, which is unlocked here through its ad button rather
				// than with fragments.
				farm.Do("click 1011/PigUnlockItemSlot OnClickUnlockByAd");
				Assert.Equal(36, room.m_lstPig.Single().m_attr.id);
				Assert.Contains(38, RoomManager.Instance.m_lstunlockPig);
				// Worked sum: 5000 + 1000 + 8000 × 7 / 10 = 5000 + 1000 + 5600 = 11600 taken from
				// the balance across the unlock, the purchase and the ad unlock.
				Assert.Equal(money - 5000 - 1000 - 8000 * 7 / 10, RoomManager.Instance.Money);
			}
		}

		[Fact]
		public void TheAdUnlockCountsForTheRareBreedQuest()
		{
			using (Farm farm = new Farm())
			{
				OpenRoom(farm);
				farm.Do("key F1");
				// Quest 119's count starts at 0, so the single ad unlock below must add exactly
				// one.
				Assert.Equal(0, QuestMgr.Instance.GetQuestLog(119).GetNum());
				farm.Do("click 1011/PigUnlockItemSlot OnClickUnlockByAd");
				Assert.Contains(38, RoomManager.Instance.m_lstunlockPig);
				Assert.Equal(1, QuestMgr.Instance.GetQuestLog(119).GetNum());
			}
		}

		[Fact]
		public void ExchangingFragmentsPaysTheirPriceOnce()
		{
			using (Farm farm = new Farm())
			{
				OpenRoom(farm);
				farm.Do("key F1");
				int money = RoomManager.Instance.Money;
				// The exchange dialog shows the coins on offer before anything is paid.
				farm.Do("click 1011/PigUnlockItemSlot OnClickExchange");
				Assert.Contains("txtJingbi: 4000", farm.Do("show"));
				farm.Do("click ExchangeView OnClickExchange");
				// 400 × 10 = 4000, the same value the dialog displayed. After the exchange, breed
				// 38 has no fragments left.
				Assert.Equal(money + 400 * 10, RoomManager.Instance.Money);
				Assert.Equal(0, RoomManager.Instance.GetBagItemNum(ShopItemType.ShuiPian, 38));
				farm.Do("wait 1");
				// A second exchange with no fragments shows only a tip and does not open the
				// dialog, so it cannot pay twice.
				farm.Do("click 1011/PigUnlockItemSlot OnClickExchange");
				Assert.Contains("tipsLabel: 没有碎片", farm.Do("show"));
				Assert.DoesNotContain("[ExchangeView]", farm.Do("show"));
			}
		}

		[Fact]
		public void AnIllPigIsCuredForItsDiseasePrice()
		{
			using (Farm farm = new Farm())
			{
				Pig pig = IllPigTapped(farm);
				Assert.Contains("m_name: 感冒", farm.Do("show"));
				int money = RoomManager.Instance.Money;
				// The cure by coins sets the pig healthy, takes 100 coins and adds one to the cure
				// counter. The panel then closes.
				farm.Do("click CurePigView OnClickCureBuyMoney");
				Assert.Equal(Pig.State.Health, pig.m_state);
				Assert.Equal(money - 100, RoomManager.Instance.Money);
				Assert.Equal(1, RoomManager.Instance.m_curePigNum);
				Assert.DoesNotContain("[CurePigView]", farm.Do("show"));
			}
		}

		[Fact]
		public void ACureShortOfCoinsOffersTheAdWhichCures()
		{
			using (Farm farm = new Farm())
			{
				Pig pig = IllPigTapped(farm);
				// ModifyMoney is given the difference, so the balance lands at exactly 50, below
				// the 100-coin cure.
				RoomManager.Instance.ModifyMoney(50 - RoomManager.Instance.Money);
				farm.Do("click CurePigView OnClickCureBuyMoney");
				Assert.Contains("tipsLabel: 金币不够", farm.Do("show"));
				// A cure refused for lack of coins must leave the pig ill. The shortfall box
				// (MessageBox4) then offers the ad.
				Assert.Equal(Pig.State.Disease, pig.m_state);
				// The ad takes a second to pay out, which is why the next line waits before the
				// pig is checked.
				farm.Do("click MessageBox4 OnClickFun1");
				farm.Do("wait 1");
				Assert.Equal(Pig.State.Health, pig.m_state);
				Assert.DoesNotContain("[CurePigView]", farm.Do("show"));
			}
		}

		[Fact]
		public void AHealthyPigIsSpedUpAndLoveGrowsItIntoTheGrownView()
		{
			using (Farm farm = new Farm())
			{
				OpenRoom(farm);
				farm.Do("click btnbuy0 OnClickBuy");
				// The room view is closed so that "tap pig" reaches the pig and not the catalogue.
				farm.Do("click RoomView OnClickClose");
				Pig pig = RoomManager.Instance.GetRoom(0).m_lstPig[0];
				farm.Do("tap pig");
				farm.Do("click AccelerateView OnClickUpSpeedSeeAd");
				farm.Do("wait 1");
				// Integer bounds: 120 × 30 / 100 = 36 and 120 × 39 / 100 = 46, so the remaining
				// grow time must fall in 36..46 s after the speed-up ad.
				Assert.InRange(pig.GetGrowUpTime(), 120 * 30 / 100, 120 * 39 / 100);
				farm.Do("tap pig");
				// Holding the love button for 3 s spends love until the pig is grown. The grown
				// view then opens showing a sell value of 600.
				farm.Do("hold AccelerateView/m_btnuselovenum 3");
				string shown = farm.Do("show");
				Assert.Contains("[Shengzhangview]", shown);
				Assert.Contains("m_Money: 600", shown);
				Assert.Equal(Pig.State.CanSell, pig.m_state);
				Assert.Equal(147, RoomManager.Instance.m_visitingGroup.LoveNum);
				// From the grown view the first button leads on to the order view.
				farm.Do("click Shengzhangview OnClickFun1");
				Assert.Contains("[GameOrderView]", farm.Do("show"));
			}
		}

		[Fact]
		public void ADayLaterTheDeadPigsAreRevivedForCoinsOrCleanedAway()
		{
			using (Farm farm = new Farm())
			{
				OpenRoom(farm);
				farm.Do("click btnbuy0 OnClickBuy");
				farm.Do("click btnbuy0 OnClickBuy");
				// F6 with one second of play sets up the state that the existing comment below
				// describes for the second session.
				farm.Do("key F6");
				farm.Do("wait 1");
			}
			// One pig was ill, the other had no food: after a day both are dead.
			using (Farm farm = new Farm(keepSave: true, clockOffset: TimeSpan.FromHours(25)))
			{
				Room room = RoomManager.Instance.GetRoom(0);
				Assert.All(room.m_lstPig, p => Assert.Equal(Pig.State.Dead, p.m_state));
				int money = RoomManager.Instance.Money;
				farm.Do("tap dead");
				// Reviving costs 100 coins, as the relive panel shows.
				Assert.Contains("m_needMoney: 100", farm.Do("show"));
				farm.Do("click ReliveView OnClickRelive");
				farm.Do("wait 1");
				farm.Do("tap dead");
				// The second dead pig is cleaned away rather than revived. Cleaning costs nothing,
				// since the balance falls only by the 100 paid for the first revival.
				farm.Do("click ReliveView OnClickClean");
				farm.Do("wait 1");
				Assert.Equal(Pig.State.Health, room.m_lstPig.Single().m_state);
				Assert.Equal(money - 100, RoomManager.Instance.Money);
			}
		}

		[Fact]
		public void APigBornAfterTheLastFoodRanOutStarvesADayLater()
		{
			using (Farm farm = new Farm())
			{
				OpenRoom(farm);
				farm.Do("click btnbuy0 OnClickBuy");
				farm.Do("click RoomView OnClickClose");
				farm.Do("click MainView OnClickShop");
				// Exactly one bag of feed is bought, so the trough runs dry while the first pig
				// eats.
				farm.Do("click gbShop/grid/1001 OnClickBuy");
				farm.Do("click BuyView OnClickBuy");
				farm.Do("click ShopView OnClickClose");
				// 610 s of play is enough for the first pig to finish that bag before the second
				// pig is bought.
				farm.Do("wait 610");
				// The first pig ate the bag; the second comes after it is gone.
				farm.Do("tap fangzi");
				farm.Do("click btnbuy0 OnClickBuy");
				farm.Do("wait 1");
			}
			using (Farm farm = new Farm(keepSave: true, clockOffset: TimeSpan.FromHours(25)))
			{
				Room room = RoomManager.Instance.GetRoom(0);
				// The pen's food list still holds one entry. Even so, the pig bought after the
				// food ran out (index 1) is dead a day later.
				Assert.Single(room.m_lstFood);
				Assert.Equal(Pig.State.Dead, room.m_lstPig[1].m_state);
			}
		}

		[Fact]
		public void AnotherRoomsViewShowsItsCollectorUpgradeAfterATopTierOne()
		{
			using (Farm farm = new Farm())
			{
				Room room = farm.BuildFirstPen();
				// Setting both the id and the template by hand makes pen 0's collector top tier
				// (id 5) without buying upgrades.
				room.m_bbMachine.id = 5;
				room.m_bbMachine.m_attri = BianBianMaAttri.mTemplateList[5];
				// Three sales in pen 0 let pen 1 start unlocking. The 125 s wait lets that unlock
				// finish.
				room.AddSellPigNum(1, 3);
				RoomManager.Instance.GetRoom(1).BeginRoomInUnLock();
				farm.Do("wait 125");
				farm.Do("tap room_0/fangzi");
				// The collector upgrade button stays hidden for the top-tier pen itself.
				Assert.False(RoomView.Instance.gbBBup.activeSelf);
				farm.Do("click RoomView OnClickClose");
				farm.Do("tap room_1/fangzi");
				// The RoomView is shared, so the test first checks that it now shows pen 1. It
				// then checks that pen 1's upgrade button is visible.
				Assert.Equal(1, RoomManager.Instance.m_currentShowRoom);
				Assert.True(RoomView.Instance.gbBBup.activeSelf);
			}
		}

		[Fact]
		public void APigDyingUnderTheOpenCurePanelIsHandedToRelive()
		{
			using (Farm farm = new Farm())
			{
				Pig pig = IllPigTapped(farm);
				// A day passes for this pig: it was born and fell ill a day earlier.
				pig.m_lastReliveTime = pig.m_lastReliveTime.AddDays(-1);
				pig.m_lstDiseaseTime[0].beginTime = pig.m_lstDiseaseTime[0].beginTime.AddDays(-1);
				farm.Do("wait 1");
				Assert.Equal(Pig.State.Dead, pig.m_state);
				// The pig died while the cure panel was open, and the relive panel has replaced
				// it. Its revival below restores the pig to health.
				Assert.Contains("m_info: ", farm.Do("show"));
				farm.Do("click ReliveView OnClickRelive");
				Assert.Equal(Pig.State.Health, pig.m_state);
			}
		}

		// Waits until the quiz marker is on a pig and taps it; returns the right answer's index.
		// A pig bought in pen 1, made ill with F6, tapped: the cure panel is open.
		static Pig IllPigTapped(Farm farm)
		{
			OpenRoom(farm);
			farm.Do("click btnbuy0 OnClickBuy");
			farm.Do("click RoomView OnClickClose");
			Pig pig = RoomManager.Instance.GetRoom(0).m_lstPig[0];
			farm.Do("key F6");
			farm.Do("wait 1");
			farm.Do("tap ill");
			return pig;
		}

		/// <summary>
		/// Polls in one-second steps, at most 150 times, for a QuestAnswer child on the pig. The
		/// tap that follows fails if the marker never appears.
		/// </summary>
		static int TapQuiz(Farm farm, Pig pig)
		{
			for (int i = 0; i < 150 && pig.transform.Find("QuestAnswer") == null; i++)
			{
				farm.Do("wait 1");
			}
			farm.Do("tap QuestAnswer");
			// The question is found by matching the displayed text against every template's
			// description. Single throws unless exactly one template has that text.
			return Quest_Answer.mTemplateList.Values.Single(q => q.des == QuestAnswerView.Instance.txtdes.text).rightId;
		}

		[Fact]
		public void TheQuizMarkerAsksAndOnlyARightAnswerPays()
		{
			using (Farm farm = new Farm())
			{
				OpenRoom(farm);
				farm.Do("click btnbuy0 OnClickBuy");
				farm.Do("click RoomView OnClickClose");
				Pig pig = RoomManager.Instance.GetRoom(0).m_lstPig[0];
				int right = TapQuiz(farm, pig);
				// 1 - right assumes the answers are indexed 0 and 1, so this always picks the
				// wrong one first.
				farm.Do("click QuestAnswerView OnClick" + (1 - right));
				// The right answer clicked after a wrong one pays nothing. It only marks the right
				// choice, and the marker is already gone from the pig.
				farm.Do("click QuestAnswerView OnClick" + right);
				string shown = farm.Do("show");
				Assert.Contains("tipsLabel: 回答错误", shown);
				Assert.DoesNotContain("回答正确", shown);
				Assert.True(QuestAnswerView.Instance.gbRight[right].activeSelf);
				Assert.Null(pig.transform.Find("QuestAnswer"));
				farm.Do("click QuestAnswerView OnClickClose");
				// A new quiz marker has to appear again before the next answer can be tried.
				right = TapQuiz(farm, pig);
				farm.Do("click QuestAnswerView OnClick" + right);
				Assert.Contains("tipsLabel: 回答正确", farm.Do("show"));
				Assert.DoesNotContain("[QuestAnswerView]", farm.Do("show"));
			}
		}

		[Fact]
		public void TappingDungAndADroppedCoinPaysAndAnEmptyTroughOnlyHints()
		{
			using (Farm farm = new Farm())
			{
				Room room = OpenRoom(farm);
				farm.Do("click btnbuy0 OnClickBuy");
				farm.Do("click RoomView OnClickClose");
				// Plays up to 300 s until the pen holds dung and a dropped coin object exists at
				// the scene root, so both can be tapped.
				for (int i = 0; i < 300 && (room.m_bbNum == 0 || !Host.Roots().Any(r => r.name == "DropOutJinBi")); i++)
				{
					farm.Do("wait 1");
				}
				int dung = room.m_bbNum;
				int money = RoomManager.Instance.Money;
				// Taps the first dung object by its name. That removes one piece and pays 5 coins.
				farm.Do("tap " + room.m_lstgbBB[0].name);
				Assert.Equal(dung - 1, room.m_bbNum);
				Assert.Equal(money + 5, RoomManager.Instance.Money);
				farm.Do("tap DropOutJinBi");
				// The dropped coin adds 1, so the total gain is 5 + 1 = 6. The empty-trough tap
				// after it must add nothing.
				Assert.Equal(money + 5 + 1, RoomManager.Instance.Money);
				farm.Do("wait 1");
				farm.Do("tap nofood");
				Assert.Contains("tipsLabel: 食槽没粮，只能饿着了！", farm.Do("show"));
				Assert.Equal(money + 5 + 1, RoomManager.Instance.Money);
			}
		}

		[Fact]
		public void APigGrowsOnlyWhileFedThroughItsModelsToSellable()
		{
			using (Farm farm = new Farm())
			{
				OpenRoom(farm);
				farm.Do("click btnbuy0 OnClickBuy");
				farm.Do("click RoomView OnClickClose");
				Pig pig = RoomManager.Instance.GetRoom(0).m_lstPig[0];
				// No feed yet, so 30 s of play leaves the grow time at 0.
				farm.Do("wait 30");
				Assert.Equal(0, pig.m_grouUpTime);
				farm.Do("click MainView OnClickShop");
				// The shop's ad gives free feed, which starts the growth measured below.
				farm.Do("click ShopView OnClickSeeAd");
				farm.Do("click ShopView OnClickClose");
				farm.Do("wait 15");
				// Model stages at 15, 55 and 125 s of feeding: stage 2, stage 3 while still
				// healthy, then stage 4, which is sellable.
				Assert.Equal("pig_moxing_zhu01_2", pig.GetModel());
				farm.Do("wait 40");
				Assert.Equal("pig_moxing_zhu01_3", pig.GetModel());
				Assert.Equal(Pig.State.Health, pig.m_state);
				farm.Do("wait 70");
				Assert.Equal("pig_moxing_zhu01_4", pig.GetModel());
				Assert.Equal(Pig.State.CanSell, pig.m_state);
			}
		}

		[Fact]
		public void DungPilingUpMakesAPigIllWithTheDirtIllness()
		{
			using (Farm farm = new Farm())
			{
				Room room = OpenRoom(farm);
				for (int i = 0; i < 4; i++)
				{
					farm.Do("click btnbuy0 OnClickBuy");
				}
				farm.Do("click RoomView OnClickClose");
				// Plays in one-minute steps, up to an hour, until one of the four pigs is no
				// longer healthy.
				for (int i = 0; i < 60 && room.GetHealthPigCount() == 4; i++)
				{
					farm.Do("wait 60");
				}
				// More than 10 pieces of dung have built up by the time the illness strikes.
				Assert.True(room.m_bbNum > 10);
				farm.Do("tap ill");
				Assert.Contains("m_name: 脏乱病", farm.Do("show"));
			}
		}

		[Fact]
		public void KeyF2DeletesEveryPig()
		{
			using (Farm farm = new Farm())
			{
				Room room = OpenRoom(farm);
				farm.Do("click btnbuy0 OnClickBuy");
				farm.Do("click btnbuy1 OnClickBuy");
				// F2 must clear both the pen's pig list and every Pig component under the pen.
				farm.Do("key F2");
				farm.Do("wait 1");
				Assert.Empty(room.m_lstPig);
				Assert.Empty(room.GetComponentsInChildren<Pig>());
			}
		}
	}
}
