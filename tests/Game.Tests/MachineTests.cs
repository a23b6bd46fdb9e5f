using System;
using ELSANO;
using Xunit;

namespace Game.Tests
{
	public class MachineTests
	{
		// Room 1 unlocked with two pigs and food; the dung collector wants the breed 15 unlocked
		// (a quest reward).
		static Room FarmWithPigs(Farm farm)
		{
			Room room = RoomManager.Instance.GetRoom(0);
			farm.Do("tap fangzi");
			farm.Do("click RoomView OnClickUpLvRoom");
			farm.Do("wait 1");
			farm.Do("click btnbuy0 OnClickBuy");
			farm.Do("click btnbuy0 OnClickBuy");
			room.AddFood(1);
			room.AddFood(1);
			farm.Do("click RoomView OnClickClose");
			return room;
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
				Assert.Equal(money - 2000, RoomManager.Instance.Money);
				farm.Do("wait 65");
				Assert.Equal(1, room.m_bbMachine.id);
				farm.Do("wait 180");
				Assert.True(room.m_bbMachine.NUM > 0);
				farm.Do("tap room_0/BBParent/BBMachine");
				farm.Do("click BBUplvView OnClickClean");
				Assert.Equal(0, room.m_bbMachine.NUM);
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
				Assert.Equal(money - 1600, RoomManager.Instance.Money);
				Assert.True(room.m_bbMachine.m_beginUnLock);
				Assert.DoesNotContain("[UnLockView]", farm.Do("show"));
			}
		}

		[Fact]
		public void ADamagedCollectorIsRepairedForCoins()
		{
			using (Farm farm = new Farm())
			{
				Room room = FarmWithPigs(farm);
				RoomManager.Instance.m_lstunlockPig.Add(15);
				farm.Do("tap room_0/BBParent/BBMachine");
				farm.Do("click UnLockView OnClickFun1");
				farm.Do("wait 65");
				// Damage is an hourly dice roll (damageRate); here it has come up.
				room.m_bbMachine.m_bDamage = true;
				int money = RoomManager.Instance.Money;
				farm.Do("tap room_0/BBParent/BBMachine");
				Assert.Contains("m_name: 维 修", farm.Do("show"));
				farm.Do("click UnLockView OnClickFun1");
				Assert.False(room.m_bbMachine.m_bDamage);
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

				RoomManager.Instance.m_lstunlockPig.Add(15);
				farm.Do("tap room_0/BBParent/BBMachine");
				farm.Do("click UnLockView OnClickFun1");
				farm.Do("wait 65");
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
				Assert.True(RoomManager.Instance.Money >= money + made * 40);
			}
		}
	}
}
