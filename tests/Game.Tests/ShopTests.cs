/*
 * Covers buying feed, ad purchases, free feed, the lottery and popcorn, played through Farm
 * commands with coins and bag counts read from RoomManager. Bags totals a pen's feed bags of one
 * food id across the entries GetNowFood returns. The cooldown tests play the waits out on the test
 * clock, and one test reloads the save to check a second session.
 */
using System;
using System.Linq;
using ELSANO;
using Xunit;

namespace Game.Tests
{
	public class ShopTests
	{
		static int Bags(Room room, int foodId)
		{
			// Sums num over every FoodEx entry with the given id, so split stacks count together.
			// It returns 0 when there are none.
			return room.GetNowFood().Cast<FoodEx>().Where(f => f.foodId == foodId).Sum(f => f.num);
		}

		[Fact]
		public void BuyingFeedFromTheTroughSlotChargesCoinsUpToWhatTheTroughHolds()
		{
			using (Farm farm = new Farm())
			{
				Room room = farm.BuildFirstPen();
				farm.Do("tap fangzi");
				int money = RoomManager.Instance.Money;
				farm.Do("click gridFood/1001 OnClickItem");
				farm.Do("click gbShop/grid/1001 OnClickBuy");
				// Holding add for 1 s and then pressing it once more goes past the trough's
				// capacity, and the warning tip shows. The purchase is capped at 15 bags.
				farm.Do("hold BuyView/btnAdd 1");
				farm.Do("click BuyView OnClickAdd");
				Assert.Contains("饲料太多了", farm.Do("show"));
				farm.Do("click BuyView OnClickBuy");
				Assert.Equal(15, Bags(room, 1));
				// 15 × 50 = 750 coins, so only the capped amount is charged.
				Assert.Equal(money - 15 * 50, RoomManager.Instance.Money);
			}
		}

		[Fact]
		public void TheMainShopSellsTheTroughsFeedBeforeTheRoomIsOpened()
		{
			using (Farm farm = new Farm())
			{
				farm.BuildFirstPen();
				farm.Do("click MainView OnClickShop");
				farm.Do("click gbShop/grid/1001 OnClickBuy");
				farm.Do("click BuyView OnClickBuy");
			}
			// Reloads the save without visiting the room, then buys again: one bag for 50 coins, 2
			// bags in total.
			using (Farm farm = new Farm(keepSave: true))
			{
				Room room = RoomManager.Instance.GetRoom(0);
				int money = RoomManager.Instance.Money;
				farm.Do("click MainView OnClickShop");
				farm.Do("click gbShop/grid/1001 OnClickBuy");
				farm.Do("click BuyView OnClickBuy");
				Assert.Equal(money - 50, RoomManager.Instance.Money);
				Assert.Equal(2, Bags(room, 1));
				farm.Do("click gbShop/grid/1002 OnClickBuy");
				farm.Do("wait 1");
				// Feed 1002 is refused, because this trough only takes ordinary feed.
				Assert.Contains("当前食槽只能添加普通饲料", farm.Do("show"));
			}
		}

		[Fact]
		public void TheAdPurchasePaysEightyPercent()
		{
			using (Farm farm = new Farm())
			{
				Room room = farm.BuildFirstPen();
				farm.Do("click MainView OnClickShop");
				int money = RoomManager.Instance.Money;
				farm.Do("click gbShop/grid/1002 OnClickBuy");
				farm.Do("click BuyView OnClickBuySeeAd");
				farm.Do("wait 1");
				Assert.Equal(1, Bags(room, 2));
				// An ad purchase of one bag of feed 2 costs 64 coins, which is 80% of 80.
				Assert.Equal(money - 64, RoomManager.Instance.Money);
			}
		}

		[Fact]
		public void ShortOfCoinsByLessThan6000TheAdGivesTheFeed()
		{
			using (Farm farm = new Farm())
			{
				Room room = farm.BuildFirstPen();
				// A balance of 20 leaves the buy short. The shortfall box's ad then delivers the
				// bag while the balance stays at 20.
				RoomManager.Instance.m_money = 20;
				farm.Do("click MainView OnClickShop");
				farm.Do("click gbShop/grid/1001 OnClickBuy");
				farm.Do("click BuyView OnClickBuy");
				Assert.Equal(0, Bags(room, 1));
				farm.Do("click MessageBox4 OnClickFun1");
				farm.Do("wait 1");
				Assert.Equal(1, Bags(room, 1));
				Assert.Equal(20, RoomManager.Instance.Money);
			}
		}

		[Fact]
		public void FreeFeedTopsUpTheFeedInUse()
		{
			using (Farm farm = new Farm())
			{
				Room room = farm.BuildFirstPen();
				room.CreatePig(1);
				room.AddFood(2);
				farm.Do("wait 1");
				// One second of feeding makes feed 2 the pen's current food, which the free ad
				// then tops up.
				Assert.Equal(2, room.m_currentFood.foodId);
				farm.Do("click MainView OnClickShop");
				farm.Do("click ShopView OnClickBag");
				// The bag tab hides the shop grid. Switching back to the food tab is needed before
				// the ad button is used.
				Assert.False(ShopView.Instance.gbShop.activeSelf);
				farm.Do("click ShopView OnClickFood");
				farm.Do("click ShopView OnClickSeeAd");
				farm.Do("wait 1");
				// The free ad adds 5 to 19 bags on top of the one already there.
				Assert.InRange(Bags(room, 2), 1 + 5, 1 + 19);
			}
		}

		[Fact]
		public void TheLotteryNeedsAPenThenSpinsFiveMinutesApart()
		{
			using (Farm farm = new Farm())
			{
				farm.Do("click MainView OnClickChouJiang");
				// Without a built pen the lottery refuses to open.
				Assert.Contains("请先建造猪舍", farm.Do("show"));
				farm.BuildFirstPen();
				farm.Do("click MainView OnClickChouJiang");
				// A fingerprint of everything a prize can change: coins, love, win time, visitor
				// count, pigs and bag total. Whatever the prize, the spin must change it.
				Func<string> state = () => string.Join(",", RoomManager.Instance.Money, RoomManager.Instance.m_visitingGroup.m_loveNum,
					RoomManager.Instance.m_lastChouJiangWinTime, RoomManager.Instance.m_CJVisitingGroupNum,
					RoomManager.Instance.m_lstRoom.Sum(r => r.m_lstPig.Count), RoomManager.Instance.m_bag.Cast<BagItem>().Sum(b => b._num));
				string before = state();
				farm.Do("click ChouJianView OnClickChouJiangNoAd");
				farm.Do("wait 5");
				Assert.Equal(1, RoomManager.Instance.m_ChouJiangNum);
				Assert.NotEqual(before, state());
				farm.Do("click ChouJianView OnClickChouJiang");
				// A second spin within five minutes is refused. After 300 s it runs and plays
				// ad07.
				Assert.Contains("休息一下，马上回来！", farm.Do("show"));
				farm.Do("wait 300");
				farm.Do("click ChouJianView OnClickChouJiang");
				farm.Do("wait 5");
				Assert.Equal(2, RoomManager.Instance.m_ChouJiangNum);
				Assert.Contains("[ad] PlayAd ad07", farm.Log.ToString());
			}
		}

		[Fact]
		public void TheLotteryPigIsOneThatAnOrderStillLacks()
		{
			using (Farm farm = new Farm())
			{
				farm.BuildFirstPen();
				farm.Do("tap fangzi");
				// Buying from the second catalogue slot gives the pen a type-2 pig, which meets
				// the first order.
				farm.Do("click btnbuy1 OnClickBuy");
				farm.Do("click RoomView OnClickClose");
				// The first order (one pig of type 2) is met, the second is not.
				Gameorder second = (Gameorder)RoomManager.Instance.m_gameOrder.m_lstdata[1];
				farm.Do("click MainView OnClickChouJiang");
				ChouJiangItemSlot slot = ChouJiangView.Instance.grid.GetComponentsInChildren<ChouJiangItemSlot>().First(s => s.item.type == ChouJiangAttr.RewardType.Pig);
				// The lottery's pig prize has the icon and count of the second order's first need.
				Assert.Equal(PigAttribute.mTemplateList[second.lstType[0]].icon, slot.icon.sprite.name);
				Assert.Equal("×" + second.lstNum[0], slot.txtNum.text);
			}
		}

		[Fact]
		public void PopcornGives1000CoinsThenWaitsTwoHours()
		{
			using (Farm farm = new Farm())
			{
				// 7300 s of play is past the two-hour wait. The second popcorn ad right after pays
				// nothing, so the coins rise by 1000 only once.
				farm.Do("wait 7300");
				int money = RoomManager.Instance.Money;
				farm.Do("click MainView OnclickBaoMIhua");
				farm.Do("click BaoMihuaView OnClickSeeAdd");
				farm.Do("wait 1");
				farm.Do("click MainView OnclickBaoMIhua");
				farm.Do("click BaoMihuaView OnClickSeeAdd");
				farm.Do("wait 1");
				Assert.Contains("休息一下，马上回来！", farm.Do("show"));
				Assert.Equal(money + 1000, RoomManager.Instance.Money);
				Assert.Equal(1, RoomManager.Instance.m_BaoMiHuaNum);
			}
		}
	}
}
