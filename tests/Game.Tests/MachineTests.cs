/*
 * Tests the machines of a pen. It covers the dung collector and fertiliser machine with their
 * unlock order, prices, ad discount, damage and repair, the treadmills and pool that rise with the
 * room level, and the trough's eating slots and food kind. FarmWithPigs builds pen 1 with two pigs
 * and two food, and BuildCollector unlocks breed 15 and waits out the collector's 65-second build;
 * most tests start from these. Damage is either set straight on m_bDamage, or brought about by
 * pushing a machine's last check time two hours back and stepping until the roll comes up, capped
 * at 500 tries.
 */
using System;
using ELSANO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class MachineTests
	{
		// Room 1 unlocked with two pigs and food; the dung collector wants the breed 15 unlocked
		// (a quest reward).
		static Room FarmWithPigs(Farm farm)
		{
			Room room = farm.BuildFirstPen();
			farm.Do("tap fangzi");
			farm.Do("click btnbuy0 OnClickBuy");
			farm.Do("click btnbuy0 OnClickBuy");
			room.AddFood(1);
			room.AddFood(1);
			farm.Do("click RoomView OnClickClose");
			return room;
		}

		// Pen 1's dung collector built, its breed unlocked first.
		static void BuildCollector(Farm farm)
		{
			// Breed 15 must be in the unlocked list before the tap, or the collector refuses to
			// build, as the first test shows.
			RoomManager.Instance.m_lstunlockPig.Add(15);
			farm.Do("tap room_0/BBParent/BBMachine");
			farm.Do("click UnLockView OnClickFun1");
			// 65 seconds outlasts a machine's build; the tests wait the same after every unlock.
			farm.Do("wait 65");
		}

		[Fact]
		public void TheCollectorNeedsTheBreedThenBuildsAndCollectsDung()
		{
			using (Farm farm = new Farm())
			{
				Room room = FarmWithPigs(farm);
				farm.Do("tap room_0/BBParent/BBMachine");
				Assert.Contains("m_name: 便便收集器", farm.Do("show"));
				farm.Do("click UnLockView OnClickFun1");
				Assert.Contains("tipsLabel: 需要解锁藏猪", farm.Do("show"));
				Assert.DoesNotContain("[UnLockView]", farm.Do("show"));

				RoomManager.Instance.m_lstunlockPig.Add(15);
				int money = RoomManager.Instance.Money;
				farm.Do("tap room_0/BBParent/BBMachine");
				farm.Do("click UnLockView OnClickFun1");
				// The unlock price of 2000 coins is taken at the click, before the build time has
				// passed.
				Assert.Equal(money - 2000, RoomManager.Instance.Money);
				farm.Do("wait 65");
				// id 1 after the wait means the build has completed.
				Assert.Equal(1, room.m_bbMachine.id);
				farm.Do("wait 180");
				Assert.True(room.m_bbMachine.NUM > 0);
				int love = RoomManager.Instance.m_visitingGroup.LoveNum;
				farm.Do("tap room_0/BBParent/BBMachine");
				farm.Do("click BBUplvView OnClickClean");
				Assert.Equal(0, room.m_bbMachine.NUM);
				// The love the hint announces is given.
				Assert.InRange(RoomManager.Instance.m_visitingGroup.LoveNum - love, 30, 59);
			}
		}

		[Fact]
		public void TheUnlockDialogsAdButtonPaysEightyPercent()
		{
			using (Farm farm = new Farm())
			{
				Room room = FarmWithPigs(farm);
				RoomManager.Instance.m_lstunlockPig.Add(15);
				int money = RoomManager.Instance.Money;
				farm.Do("tap room_0/BBParent/BBMachine");
				farm.Do("click UnLockView OnClickFun2");
				farm.Do("wait 1");
				// The ad button pays 80 percent of the price: 2000 × 0.8 = 1600.
				Assert.Equal(money - 1600, RoomManager.Instance.Money);
				Assert.True(room.m_bbMachine.m_beginUnLock);
				Assert.DoesNotContain("[UnLockView]", farm.Do("show"));

				// The fertiliser machine's dialog, once the collector stands, the same: 3000 less 20%.
				farm.Do("wait 65");
				money = RoomManager.Instance.Money;
				farm.Do("tap room_0/ChemicalParent/ChemicalMachine");
				farm.Do("click UnLockView OnClickFun2");
				farm.Do("wait 0.2");
				// 3000 × 0.8 = 2400 for the fertiliser machine.
				Assert.Equal(money - 2400, RoomManager.Instance.Money);
				Assert.True(room.m_chemicalMachine.m_beginUnLock);
			}
		}

		[Fact]
		public void ADamagedCollectorIsRepairedForCoins()
		{
			using (Farm farm = new Farm())
			{
				Room room = FarmWithPigs(farm);
				BuildCollector(farm);
				// Damage is an hourly dice roll (damageRate); here it has come up.
				room.m_bbMachine.m_bDamage = true;
				int money = RoomManager.Instance.Money;
				farm.Do("tap room_0/BBParent/BBMachine");
				Assert.Contains("m_name: 维 修", farm.Do("show"));
				farm.Do("click UnLockView OnClickFun1");
				Assert.False(room.m_bbMachine.m_bDamage);
				// The repair clears the damage at once for 200 coins.
				Assert.Equal(money - 200, RoomManager.Instance.Money);
			}
		}

		[Fact]
		public void TheFertiliserMachineNeedsTheCollectorThenMakesFertiliserThatSells()
		{
			using (Farm farm = new Farm())
			{
				Room room = FarmWithPigs(farm);
				farm.Do("tap room_0/ChemicalParent/ChemicalMachine");
				farm.Do("click UnLockView OnClickFun1");
				Assert.Contains("tipsLabel: 请先准备好便便处理器，不然你怎么能制造化肥呢？", farm.Do("show"));

				BuildCollector(farm);
				farm.Do("tap room_0/ChemicalParent/ChemicalMachine");
				farm.Do("click UnLockView OnClickFun1");
				farm.Do("wait 65");
				Assert.Equal(1, room.m_chemicalMachine.id);
				farm.Do("wait 300");
				int made = room.m_chemicalMachine.NUM;
				Assert.True(made > 0);

				int money = RoomManager.Instance.Money;
				farm.Do("tap huaFei");
				farm.Do("click UnLockView OnClickFun2");
				farm.Do("wait 0.2");
				Assert.True(room.m_chemicalMachine.NUM < made);
				// Each bag sold pays at least 40 coins. For example, 3 bags must raise the balance
				// by 120 or more.
				Assert.True(RoomManager.Instance.Money >= money + made * 40);

				// A broken collector still gives up the two dung each bag takes.
				room.m_bbMachine.SetBBNum(2);
				room.m_bbMachine.m_bDamage = true;
				int dung = room.m_bbMachine.NUM, bags = room.m_chemicalMachine.NUM;
				farm.Do("wait 65");
				Assert.True(room.m_chemicalMachine.NUM > bags);
				// Each new bag must take exactly two dung. With one bag made, the collector drops
				// from 2 to 0.
				Assert.Equal(dung - 2 * (room.m_chemicalMachine.NUM - bags), room.m_bbMachine.NUM);
			}
		}

		[Fact]
		public void TheCollectorViewShowsTheUpgradeCostAfterAMaxedCollector()
		{
			using (Farm farm = new Farm())
			{
				Room room = FarmWithPigs(farm);
				RoomManager.Instance.m_lstunlockPig.Add(15);
				room.AddSellPigNum(1, 3);
				// Pen 2 is opened too, and after the 125-second wait both pens' collectors are
				// built in one loop.
				RoomManager.Instance.GetRoom(1).BeginRoomInUnLock();
				farm.Do("wait 125");
				foreach (string collector in new[] { "room_0/BBParent/BBMachine", "room_1/BBParent/BBMachine" })
				{
					farm.Do("tap " + collector);
					farm.Do("click UnLockView OnClickFun1");
				}
				farm.Do("wait 65");
				// Pen 1's collector at the top level, as four upgrades leave it.
				room.m_bbMachine.id = 5;
				room.m_bbMachine.m_attri = BianBianMaAttri.mTemplateList[5];
				farm.Do("tap room_0/BBParent/BBMachine");
				Assert.DoesNotContain("txtneedMoney", farm.Do("show"));
				farm.Do("click BBUplvView OnClickClose");
				farm.Do("tap room_1/BBParent/BBMachine");
				// The top-level collector shows no upgrade cost, while pen 2's fresh collector
				// shows 4000.
				Assert.Contains("txtneedMoney: 4000", farm.Do("show"));
			}
		}

		[Fact]
		public void ABrokenFertiliserMachineShortOfCoinsKeepsItsRepairButton()
		{
			using (Farm farm = new Farm())
			{
				Room room = FarmWithPigs(farm);
				BuildCollector(farm);
				farm.Do("tap room_0/ChemicalParent/ChemicalMachine");
				farm.Do("click UnLockView OnClickFun1");
				farm.Do("wait 65");
				ChemicalMachine machine = room.m_chemicalMachine;
				// Damage is an hourly dice roll (damageRate 5) while a pig is healthy (not yet grown).
				room.CreatePig(1);
				// Each pass pushes m_lastCheckTime two hours back, so an hourly check is due on
				// the next step. The 500-pass cap ends the loop even if the roll never comes up.
				for (int i = 0; i < 500 && !machine.m_bDamage; i++)
				{
					machine.m_lastCheckTime = AppGame.Instance.GetCurrentTime().AddHours(-2);
					farm.Do("wait 0.1");
				}
				// Adding 50 minus the current balance sets it to exactly 50. For example, 3200
				// plus −3150 gives 50.
				RoomManager.Instance.ModifyMoney(50 - RoomManager.Instance.Money, true, true);
				farm.Do("tap room_0/ChemicalParent/ChemicalMachine");
				farm.Do("click UnLockView OnClickFun1");
				farm.Do("wait 1");
				Assert.Contains("[MessageBox4]", farm.Do("show"));
				Assert.DoesNotContain("修好了", farm.Do("show"));
				Assert.True(machine.m_bDamage);
				// Short of coins, the repair click opens the offer box instead, so the machine
				// stays broken and its repair button stays visible.
				Assert.True(machine.m_btnRepairChemical.gameObject.activeSelf);
			}
		}

		// The pen's walkable area is scene content (blank here), so pigs idle at its centre; they
		// are walked to a machine as their wandering would take them.
		static void WalkTo(Pig pig, GameObject point)
		{
			// Idle(false) comes before Walk, so the walk starts from a pig taken out of idling.
			pig.Idle(false);
			pig.Walk(point.transform.position, true);
		}

		[Fact]
		public void TreadmillsAndPoolRiseWithTheRoomAndPigsUseThem()
		{
			using (Farm farm = new Farm())
			{
				Room room = FarmWithPigs(farm);
				// At room level 1 the treadmill's training id is 1 and the pool's is 6. After the
				// 510-second upgrade to level 2 they read 2 and 7.
				Assert.Equal(1, room.m_run[2].m_trainingId);
				Assert.Equal(6, room.m_swim.m_trainingId);
				room.AddSellPigNum(1, 2);
				farm.Do("tap fangzi");
				farm.Do("click RoomView OnClickUpLvRoom");
				farm.Do("wait 510");
				Assert.Equal(2, room.m_roomLv);
				Assert.Equal(2, room.m_run[2].m_trainingId);
				Assert.Equal(7, room.m_swim.m_trainingId);

				Pig swimmer = room.m_lstPig[0], runner = room.m_lstPig[1];
				WalkTo(swimmer, room.gb_youyongchiInPos);
				WalkTo(runner, room.gb_paobujiJRW[0]);
				farm.Do("wait 12");
				Assert.Equal(Pig.ModelState.Swimming, swimmer.m_modelState);
				Assert.Equal(Pig.ModelState.Run, runner.m_modelState);
				// While running, the pig is parented to treadmill 0's transform. After the run it
				// is parented to the room again.
				Assert.Same(room.m_run[0].transform, runner.transform.parent);
				farm.Do("wait 20");
				// The level 2 pool adds 10 health; the runner is back in the pen.
				Assert.Equal(10, swimmer.m_trainAddHealth);
				Assert.NotEqual(Pig.ModelState.Run, runner.m_modelState);
				Assert.Same(room.transform, runner.transform.parent);
			}
		}

		[Fact]
		public void ABrokenTreadmillShowsItsRepairButtonAndIsRepairedForCoins()
		{
			using (Farm farm = new Farm())
			{
				Room room = FarmWithPigs(farm);
				Training runner = room.m_run[0];
				// Damage is an hourly dice roll (damageRate 5); the clock is put an hour back
				// until it comes up.
				for (int i = 0; i < 500 && !runner.m_bDamage; i++)
				{
					runner.m_lastCheckTime = AppGame.Instance.GetCurrentTime().AddHours(-2);
					farm.Do("wait 0.1");
				}
				Assert.True(runner.m_btnRepairRun.gameObject.activeSelf);

				// Too little money: the ad offer instead, still broken.
				RoomManager.Instance.ModifyMoney(50 - RoomManager.Instance.Money, true, true);
				// The treadmill's repair button is found by this clone name.
				farm.Do("click m_btnRepairChemical(Clone)");
				Assert.Contains("m_name: 维 修", farm.Do("show"));
				farm.Do("click UnLockView OnClickFun1");
				Assert.Contains("[MessageBox4]", farm.Do("show"));
				Assert.True(runner.m_bDamage);
				farm.Do("click MessageBox4 OnClickClose");

				RoomManager.Instance.ModifyMoney(1000, true, true);
				farm.Do("click m_btnRepairChemical(Clone)");
				farm.Do("click UnLockView OnClickFun1");
				Assert.False(runner.m_bDamage);
				Assert.False(runner.m_btnRepairRun.gameObject.activeSelf);
				// 50 + 1000 = 1050, less the 100-coin repair, leaves 950.
				Assert.Equal(950, RoomManager.Instance.Money);
			}
		}

		[Fact]
		public void TwoPigsEatAtATimeAndOnlyWhileTheRoomHasFood()
		{
			using (Farm farm = new Farm())
			{
				Room room = RoomManager.Instance.GetRoom(0);
				farm.Do("tap fangzi");
				farm.Do("click RoomView OnClickUpLvRoom");
				farm.Do("wait 1");
				for (int i = 0; i < 3; i++)
				{
					farm.Do("click btnbuy0 OnClickBuy");
				}
				farm.Do("click RoomView OnClickClose");
				foreach (Pig pig in room.m_lstPig)
				{
					pig.SetPos(room.gb_shiChao.transform.position);
				}
				farm.Do("wait 1");
				// With no food, none of the three pigs enters the trough, although all stand at
				// it.
				Assert.Equal(0, room.m_SiChao.m_inNum);

				room.AddFood(1);
				farm.Do("wait 1");
				// Once food is added, only two of the three pigs eat: the trough admits two at a
				// time.
				Assert.Equal(2, room.m_SiChao.m_inNum);
				Assert.Equal(2, room.m_lstPig.FindAll(p => p.m_modelState == Pig.ModelState.Eat).Count);
			}
		}

		[Fact]
		public void ATroughSlotTakesOnlyTheFoodAlreadyInIt()
		{
			using (Farm farm = new Farm())
			{
				FarmWithPigs(farm);
				farm.Do("tap fangzi");
				farm.Do("click gridFood/1001 OnClickItem");
				farm.Do("click ShopView/gbShop/grid/1002 OnClickBuy");
				// Slot 1001 already holds a food kind, so buying kind 1002 for it shows a tip and
				// opens no BuyView.
				Assert.Contains("tipsLabel: 当前食槽只能添加普通饲料", farm.Do("show"));
				Assert.DoesNotContain("[BuyView]", farm.Do("show"));
			}
		}
	}
}
