/*
 * Covers the visitor features: walk-in visitors, ad-paid tours, selling pigs to a tour, flyers,
 * buying from and haggling with visitors, the stats forms, and the xiaofeixiang upgrade. Three
 * helpers build the starting states. PastTheTutorial levels up room 0, which is pen 1. WelcomeTour
 * waits for the door panel and opens it through the ad. Haggling adds a fed pig and opens the buy
 * form. Most checks read RoomManager's m_visitingGroup and the main view straight after a run of
 * Do commands.
 */
using ELSANO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class VisitorTests
	{
		// A farm with pen 1 built whose player is past the tutorial (no guide step showing).
		internal static Farm PastTheTutorial()
		{
			Farm farm = new Farm();
			// The level-up only shows after the wait that follows.
			RoomManager.Instance.GetRoom(0).BeginUpLevel();
			farm.Do("wait 1");
			return farm;
		}

		// Waits for the tour's door panel and opens it by watching the ad.
		static void WelcomeTour(Farm farm)
		{
			// 600 waits give the group time to arrive; the assert stops the test at once if the
			// door panel is not showing.
			farm.Do("wait 600");
			Assert.True(MainView.Instance.m_openDoor.gameObject.activeSelf);
			farm.Do("click MainView/m_openDoor OnClickOpenDoorByAd");
			farm.Do("wait 1");
		}

		[Fact]
		public void WalkInsPayTheTicketWalkAndLeave()
		{
			using (Farm farm = PastTheTutorial())
			{
				// Polls for up to 40 waits until the first walk-in joins the visiting list.
				for (int i = 0; i < 40 && RoomManager.Instance.m_visitingGroup.m_lst.Count == 0; i++)
				{
					farm.Do("wait 1");
				}
				GameObject walker = farm.Session.Find("VisitorOne_TimeLine");
				int money = RoomManager.Instance.Money;
				farm.Do("wait 3");
				// A walk-in pays a ticket of exactly 10 within three waits.
				Assert.Equal(money + 10, RoomManager.Instance.Money);
				// Different home and visitor positions show that the walker has moved.
				Assert.NotEqual(walker.transform.Find("home").position, walker.transform.Find("visitor").position);
				farm.Do("wait 40");
				// Unity's overloaded == returns true for a destroyed object, so this passes once
				// the walker is gone.
				Assert.True(walker == null, "the walker goes when its timeline ends");
			}
		}

		[Fact]
		public void TourByAdPaysCoinsAndLoveAndLeavesTipsInTheLounge()
		{
			using (Farm farm = PastTheTutorial())
			{
				int love = RoomManager.Instance.m_visitingGroup.LoveNum;
				int money = RoomManager.Instance.Money;
				WelcomeTour(farm);
				Assert.Equal(VisitingGroup.GroupState.Visiting, RoomManager.Instance.m_visitingGroup.m_groupState);
				// Opening by ad adds exactly 20 love, and any coin gain from 400 to 600 is
				// accepted.
				Assert.Equal(love + 20, RoomManager.Instance.m_visitingGroup.LoveNum);
				Assert.InRange(RoomManager.Instance.Money - money, 400, 600);
				Assert.Equal(77.7f, Camera.main.fieldOfView);
				farm.Do("wait 60");
				Assert.True(RoomManager.Instance.m_visitingGroup.m_gb == null, "the group left");
				// The tips left in the lounge must come to between 10 and 40.
				Assert.InRange(RoomManager.Instance.m_xiaofeixiang.m_money, 10, 40);
			}
		}

		[Fact]
		public void DoorOpenedWithoutTheAdLetsTheGroupGoWithoutPay()
		{
			using (Farm farm = PastTheTutorial())
			{
				farm.Do("wait 600");
				farm.Do("click MainView/m_openDoor OnClickOpenDoor");
				// Love is read after the click, so equality below means the 16 waits brought no
				// love.
				int love = RoomManager.Instance.m_visitingGroup.LoveNum;
				farm.Do("wait 16");
				Assert.False(MainView.Instance.m_openDoor.gameObject.activeSelf);
				Assert.Equal(VisitingGroup.GroupState.None, RoomManager.Instance.m_visitingGroup.m_groupState);
				Assert.Equal(love, RoomManager.Instance.m_visitingGroup.LoveNum);
				Assert.Equal(0, RoomManager.Instance.m_visitingGroup.m_allVisitingNum);
			}
		}

		[Fact]
		public void TourVisitorsBuyThePigsOnSale()
		{
			using (Farm farm = PastTheTutorial())
			{
				Room room = RoomManager.Instance.GetRoom(0);
				room.CreatePig(1);
				room.CreatePig(1);
				WelcomeTour(farm);
				// The visitors' wish to buy is a dice roll; this seed makes it yes.
				UnityEngine.Random.InitState(2);
				for (int i = 0; i < 60 && !farm.Do("show").Contains("[SellPigView]"); i++)
				{
					farm.Do("wait 1");
				}
				int price = RoomManager.Instance.m_visitingGroup.m_sellPigPrice;
				int money = RoomManager.Instance.Money;
				farm.Do("click SellPigView OnClickDoubleSell");
				farm.Do("wait 1");
				Assert.Empty(room.m_lstPig);
				// Double sell takes both pigs and pays twice m_sellPigPrice.
				Assert.Equal(money + 2 * price, RoomManager.Instance.Money);
			}
		}

		[Fact]
		public void FlyersOpenAfterTwoToursAndBringWalkers()
		{
			using (Farm farm = PastTheTutorial())
			{
				farm.Do("click MainView OnClickXunChuan");
				// Before two tours the flyers button shows only a locked message.
				Assert.Contains("迎接参观团2次后开放", farm.Do("show"));
				WelcomeTour(farm);
				farm.Do("wait 60");
				WelcomeTour(farm);
				farm.Do("wait 60");
				Assert.Equal(30, RoomManager.Instance.m_visitingGroup.m_allVisitingNum);
				farm.Do("click MainView OnClickXunChuan");
				farm.Do("wait 1");
				// After one flyer click the counter reads 49 and the field of view is 70.
				Assert.Equal("49", MainView.Instance.txtChuanDanNum.text);
				Assert.Equal(70f, Camera.main.fieldOfView);
			}
		}

		[Fact]
		public void BuyingAVisitorsPigPutsItInTheEmptiestPen()
		{
			using (Farm farm = PastTheTutorial())
			{
				// A visitor asks to sell at random during a tour; here one is said to have asked.
				RoomManager.Instance.m_visitingGroup.AddSellPigVisitorInfo(VisitorPic.mTemplateList[1]);
				// Raising the Form_Main event refreshes the main view so the visitor icon 1001
				// appears.
				MPEventManager.Instance.AddNewEvent(MPETypes.Form_Main);
				farm.Do("wait 1");
				farm.Do("click MainView/m_gridVisitorIcon/1001 OnCickIcon");
				Assert.Contains("[VisitorSellPigView]", farm.Do("show"));
				int money = RoomManager.Instance.Money;
				farm.Do("click VisitorSellPigView OnClickBuy");
				farm.Do("wait 1");
				Pig pig = Assert.Single(RoomManager.Instance.GetRoom(0).m_lstPig);
				// The buy costs 80% of bPrice, cut to an int: a bPrice of 999 gives 799.2, so 799
				// is taken.
				Assert.Equal(money - (int)(pig.m_attr.bPrice * 0.8f), RoomManager.Instance.Money);
				Assert.Empty(RoomManager.Instance.m_visitingGroup.m_lstVisitor);
			}
		}
	
		// A farm with one grown pig in pen 1 and the visitor's haggling form open on it.
		static Farm Haggling()
		{
			Farm farm = PastTheTutorial();
			RoomManager.Instance.GetRoom(0).CreatePig(1);
			RoomManager.Instance.GetRoom(0).AddFood(1);
			// 130 waits let the fed pig grow before the haggling form is opened.
			farm.Do("wait 130");
			farm.Do("click MainView OnClickVisitorBuyPig");
			return farm;
		}

		[Fact]
		public void SellingToAHagglerPaysTheOfferOnConfirm()
		{
			using (Farm farm = Haggling())
			{
				int offer = VisitorBuyPigView.Instance.m_money;
				int money = RoomManager.Instance.Money;
				farm.Do("click VisitorBuyPigView OnClickShowYuWang");
				// Revealing the wish replaces the placeholder text.
				Assert.NotEqual("???????", VisitorBuyPigView.Instance.m_txtYuWang.text);
				farm.Do("click VisitorBuyPigView OnClickSure");
				farm.Do("click MessageBox21 OnClickFun1");
				farm.Do("wait 1");
				Assert.Equal(money + offer, RoomManager.Instance.Money);
				Assert.Empty(RoomManager.Instance.GetRoom(0).m_lstPig);
			}
		}

		[Fact]
		public void RaisingThePriceTooOftenLosesTheBuyer()
		{
			using (Farm farm = Haggling())
			{
				// Raises the price up to 14 times, closing the form after each raise while it is
				// still open. The loop ends early once a raise makes the form close itself.
				for (int i = 0; i < 14 && VisitorBuyPigView.Instance.isActiveAndEnabled; i++)
				{
					farm.Do("click VisitorBuyPigView OnClickAddPrice");
					if (VisitorBuyPigView.Instance.isActiveAndEnabled)
					{
						farm.Do("click VisitorBuyPigView OnClickClose");
					}
				}
				Assert.Contains("[MessageBox11]", farm.Do("show"));
				Assert.DoesNotContain("[VisitorBuyPigView]", farm.Do("show"));
				// The buyer leaves through MessageBox11, and the pig stays in pen 1.
				Assert.Single(RoomManager.Instance.GetRoom(0).m_lstPig);
			}
		}

		[Fact]
		public void StatsLoveAndGalleryFormsShowTheVisitors()
		{
			using (Farm farm = PastTheTutorial())
			{
				WelcomeTour(farm);
				farm.Do("click MainView OnClickGuanGuangTun");
				// One tour counts 10 visitors and brings 20 love, as the two forms show.
				Assert.Contains("累计接待人数：</size></color>10", farm.Do("show"));
				farm.Do("click GroupVisitingView OnClickGo");
				Assert.Contains("参观团正在参观", farm.Do("show"));
				farm.Do("click GroupVisitingView OnClickClose");
				farm.Do("click MainView OnClickLoveNum");
				Assert.Contains("累计收到爱心值：</size></color>20", farm.Do("show"));
				farm.Do("click LoveNumView OnClickClose");
				farm.Do("click MainView OnClickVisitorPic");
				// The gallery holds one slot for each VisitorPic template.
				Assert.Equal(VisitorPic.mTemplateList.Count, farm.Session.Find("VisitorPicView/grid").GetComponentsInChildren<VisitorPicItemSlot>().Length);
			}
		}

		[Fact]
		public void TheLoungePaysItsTipsAndUpgrades()
		{
			using (Farm farm = PastTheTutorial())
			{
				// Tips are set to 30 directly, so collecting through MessageBox6 must add exactly
				// 30.
				RoomManager.Instance.m_xiaofeixiang.m_money = 30;
				int money = RoomManager.Instance.Money;
				farm.Do("tap xiaofeixiang");
				farm.Do("click MessageBox6 OnClickFun2");
				Assert.Equal(money + 30, RoomManager.Instance.Money);
				farm.Do("wait 5");
				farm.Do("tap xiaofeixiang");
				farm.Do("click UnLockView OnClickFun1");
				// The first unlock is refused for too few pigs sold, and m_beginUnLock stays
				// false.
				Assert.Contains("需要出售5只猪", farm.Do("show"));
				Assert.False(RoomManager.Instance.m_xiaofeixiang.m_beginUnLock);
				// Five pigs sold since (selling is another job).
				RoomManager.Instance.GetRoom(0).AddSellPigNum(1, 5);
				money = RoomManager.Instance.Money;
				farm.Do("tap xiaofeixiang");
				farm.Do("click UnLockView OnClickFun1");
				Assert.True(RoomManager.Instance.m_xiaofeixiang.m_beginUnLock);
				// The next level's price, as the dialog shows it.
				Assert.Equal(money - 5000, RoomManager.Instance.Money);
				int love = RoomManager.Instance.m_visitingGroup.LoveNum;
				farm.Do("tap xiaofeixiang");
				farm.Do("click InUplevelView OnClickReduceTimeByLoveNum");
				// Shortening the upgrade costs one love.
				Assert.Equal(love - 1, RoomManager.Instance.m_visitingGroup.LoveNum);
				farm.Do("wait 300");
				// After 300 waits the upgrade is done and the lounge's id is 2.
				Assert.Equal(2, RoomManager.Instance.m_xiaofeixiang.id);
			}
		}
	}
}
