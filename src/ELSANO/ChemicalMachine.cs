/*
 * Runs one room's fertilizer machine: a timed unlock and level-up, random breakdowns and repairs,
 * turning the room's m_bbMachine stock into fertilizer, and selling it for coins. Init or Load
 * sets the state. ShowModel builds the model and its screen widgets. UpdateEx, run repeatedly,
 * advances the timers and production and keeps the widgets over the machine. Player actions come
 * in through ShowForm, OnClickUplv, ShowSellHuaFeiForm and the repair button, which either charge
 * coins through RoomManager or grant the action after an ad. State changes queue a Save event, and
 * Save and Load share one field order.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace ELSANO
{
public class ChemicalMachine : MonoBehaviour {
    
	/// <summary>
	/// Coins per fertilizer unit. SellHuaFei multiplies this by the stock and by m_sellHuafeiByAd.
	/// </summary>
	public static int HuaFeiPrice = 20;
	/// <summary>
	/// Machine level and ChemicalAttri template key: 0 means not yet unlocked, and UpdateEx raises
	/// it to at most 5.
	/// </summary>
	public int id = 0;
	public bool bLock;
	/// <summary>
	/// True while an unlock or level-up timer runs. It finishes once m_beginUnLockTime plus
	/// m_attri.needTime seconds has passed.
	/// </summary>
	public bool m_beginUnLock = false;
	public DateTime m_beginUnLockTime;
	public int NUM{get{return m_num;}}
	public ChemicalAttri m_attri = null;
	/// <summary>
	/// Baseline for the breakdown roll in UpdateEx, which refreshes it on each check.
	/// </summary>
	public DateTime m_lastCheckTime;
	public bool m_bDamage = false;			//是否坏了
	public DateTime m_lastMakeTime;
	public int m_sellNum = 0;
	public Room m_room = null;
	/// <summary>
	/// Current fertilizer stock. GetCapacity limits production, and SellHuaFei sets it back to
	/// zero.
	/// </summary>
	private int m_num = 0;   //猪BB量
	public GameObject m_gameobject = null;
	public Button m_btnRepairChemical = null;
	public TimeShow m_updateTime = null;
	public Animator m_anim = null;
	public GameObject m_gbFull = null;
	public GameObject m_gb_huaFei = null;
	/// <summary>
	/// Adds rather than assigns: on a stock of 10, SetNum(-3) leaves 7.
	/// </summary>
	public void SetNum(int num)
	{
		m_num += num;
		MPEventManager.Instance.AddNewEvent(MPETypes.Save);
	}

	public bool BHave(){
		return bLock == false;
	}

	public void Init(Room room){
		m_room = room;
		bLock = true;
		m_beginUnLockTime = DateTime.Now;
		m_beginUnLock = false;
		id = 0;
		ChemicalAttri.mTemplateList.TryGetValue(id, out m_attri);
		m_lastCheckTime = AppGame.Instance.GetCurrentTime();
		m_num = 0;
		m_bDamage = false;
		m_lastMakeTime = AppGame.Instance.GetCurrentTime();
	}

	/// <summary>
	/// Reads fields in exactly the order Save writes them, with times stored as Int64 file times.
	/// If no template matches id, m_attri stays null and GetCapacity tries the lookup again.
	/// </summary>
	public void Load(BinaryReader reader)
	{
		bLock = reader.ReadBoolean();
		m_beginUnLockTime = DateTime.FromFileTime(reader.ReadInt64());
		m_beginUnLock = reader.ReadBoolean();
		id = reader.ReadInt32();
		ChemicalAttri.mTemplateList.TryGetValue(id, out m_attri);
		m_lastCheckTime = DateTime.FromFileTime(reader.ReadInt64());
		m_bDamage = reader.ReadBoolean();
		m_num = reader.ReadInt32();
		m_lastMakeTime = DateTime.FromFileTime(reader.ReadInt64());
		m_sellNum = reader.ReadInt32();  //化肥累计数量,计入图鉴里
	}


	/// <summary>
	/// Field order must match Load; moving one field in only one of them makes every later read
	/// come out shifted.
	/// </summary>
	public void Save(BinaryWriter writer)
	{
		writer.Write(bLock);
		writer.Write(m_beginUnLockTime.ToFileTime());
		writer.Write(m_beginUnLock);
		writer.Write(id);
		writer.Write(m_lastCheckTime.ToFileTime());
		writer.Write(m_bDamage);
		writer.Write(m_num);
		writer.Write(m_lastMakeTime.ToFileTime());
		writer.Write(m_sellNum);
	}


	/// <summary>
	/// Deducts the current level's price here; the ad route (bAd) pays 80% of it.
	/// </summary>
	public void UnLock(bool bAd = false){
		// m_attri is the template for the current id, so its needMoney and needTime price the step
		// to id + 1; at id 0 this is the first unlock.
		int needMoney = m_attri.needMoney;
		if (bAd) {
			// The ad route costs 80%, as RunSeeAdUnLock checks.
			needMoney = (int)(needMoney * 0.8);
		}
		m_beginUnLockTime = AppGame.Instance.GetCurrentTime();
		m_beginUnLock = true;
		m_bDamage = false;
		m_lastCheckTime = AppGame.Instance.GetCurrentTime().AddMinutes(10);		//9.11要求不会一解锁就坏了，所以加10分钟
		RoomManager.Instance.ModifyMoney(-needMoney,true);
		//记录金币流出
		LitJson.JsonData jd = new LitJson.JsonData();
		jd["coin_type"] = "金币";
		jd["coin_num"] = -needMoney;
		jd["method"] = ("解锁化肥");
		jd["coin_left"] = RoomManager.Instance.Money;
		AppGame.Instance.SendCount("gt_cost_coins",jd.ToJson());
	}


	/// <summary>
	/// True for an unlocked (id &gt; 0) machine that isn't broken. Unlike BWork, it ignores stock,
	/// capacity and the room's m_bbMachine.
	/// </summary>
	public bool IsRun(){
		if (id > 0 && !m_bDamage) {
			return true;
		}

		return false;
	}


	public void UpdateEx(){
		if (m_beginUnLock) {
			// The timer is done, so the machine unlocks and goes up one level. The UpdateEx calls
			// after this fall into the breakdown branch instead.
			if ((AppGame.Instance.GetCurrentTime() - m_beginUnLockTime).TotalSeconds > m_attri.needTime) {
				bLock = false;
				m_beginUnLock = false;
				// At id 5 a finished timer only reloads the same template; below that, quest
				// counters and analytics record the new level.
				if (id < 5) {
					id++;
					QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.ChemicalMachine, id, 1);
					//当解锁升级为1级后，道具升级里面提示升级数+1，从此为有效值
					if (id > 1) {
						QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.DaoJuUpLv, id, 1);
						QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.DaoJuUpLvChemical, id, 1);
						LitJson.JsonData jd = new LitJson.JsonData();
						jd["type"] = "化肥机";
						jd["name"] = "化肥机" + m_room.m_id.ToString();

						AppGame.Instance.SendCount("gt_levelup", jd.ToJson());
					} else {
						LitJson.JsonData jd = new LitJson.JsonData();
						jd["type"] = "化肥机";
						jd["name"] = "化肥机" + m_room.m_id.ToString();
						AppGame.Instance.SendCount("furniture_new", jd.ToJson());  //道具解锁或者购买
					}
				}
				// Unlike the TryGetValue lookups elsewhere, this indexer throws if no template
				// exists for the new id.
				m_attri = ChemicalAttri.mTemplateList [id];
				ShowModel (true);
				MPEventManager.Instance.AddNewEvent(MPETypes.Save);
				MPEventManager.Instance.AddNewEvent(MPETypes.Form_Room);
			} else {
				// Shows the countdown only once, ending at the unlock start plus needTime.
				if (m_updateTime != null && !m_updateTime.gameObject.activeInHierarchy) {  //显示制造倒计时
					m_updateTime.Show(m_beginUnLockTime.AddSeconds(m_attri.needTime));
				}
			}
		} else {
			if (!m_bDamage && m_room.GetHealthPigCount() > 0) {
				// This runs on every call and m_lastCheckTime is reset just below, so hourDiff is
				// above zero only when at least an hour passes between two checks. For example, 90
				// minutes gives 1 and allows a roll against damageRate percent.
				int hourDiff = (int)(AppGame.Instance.GetCurrentTime () - m_lastCheckTime).TotalHours;
				if (hourDiff > 0 && UnityEngine.Random.Range (0, 100) < m_attri.damageRate) {		//按概率坏
					m_bDamage = true;
					m_btnRepairChemical.gameObject.SetActive (true);
				}
				m_lastCheckTime = AppGame.Instance.GetCurrentTime();
			}
		}

		//状态检查以及计算绿肥
		if (!m_bDamage && id > 0 && m_room.m_bbMachine.NUM >= 2 && m_num < GetCapacity()) {
            // Every frequency seconds, while the machine is working, one batch adds m_attri.num
            // units and uses 2 units of the room's m_bbMachine stock. The capacity check happens
            // before the add, so stock 9, capacity 10 and num 3 give 12.
            if ((AppGame.Instance.GetCurrentTime() - m_lastMakeTime).TotalSeconds > m_attri.frequency)
            {
				m_lastMakeTime = AppGame.Instance.GetCurrentTime();
				m_num += m_attri.num;
				m_room.m_bbMachine.SetBBNum(-2);
				ShowHuaFei(true);
                MPEventManager.Instance.AddNewEvent(MPETypes.Save);
				MPEventManager.Instance.AddNewEvent(MPETypes.Form_RoomBBHF);
            }
		}
			
		//维修按钮
		if (m_btnRepairChemical != null && m_btnRepairChemical.isActiveAndEnabled) {
			// Keeps the repair button over the machine by converting the machine's world anchor to
			// a UI position each frame.
			Vector3 pos = Tools.WorldToUICameraScreenPos(m_room.gb_huafei.transform.position);
			m_btnRepairChemical.transform.position = pos;
		}

		//可出售绿肥上限指示
		if (id > 0 && m_gbFull != null) {
			// Shows the "full" badge two units above the anchor once the stock reaches capacity;
			// clicking it shows a hint.
			if (m_num >= GetCapacity ()) {
				m_gbFull.gameObject.SetActive (true);
				Vector3 pos = Tools.WorldToUICameraScreenPos(m_room.gb_huafei.transform.position + new Vector3(0,2,0));
				m_gbFull.transform.position = pos;
			} else {
				m_gbFull.gameObject.SetActive (false);
			}
		}

		//状态倒计时显示
		if (m_updateTime != null && m_updateTime.isActiveAndEnabled) {
            Vector3 pos = Tools.WorldToUICameraScreenPos(m_room.gb_huafei.transform.position);
            // Raises the countdown by the room's m_diffH above the anchor.
            m_updateTime.transform.position = pos + new Vector3 (0, m_room.m_diffH, 0);
		}

		// The animator plays only while BWork allows production.
		if (BWork ()) {
			if (!m_anim.enabled) {
				m_anim.enabled = true;
			}
		} else {
			m_anim.enabled = false;
		}

		// Keeps the fertilizer pile model present whenever there is stock, including after Load.
		if (m_num > 0) {
			ShowHuaFei (true);
		}
	}

	/// <summary>
	/// True when the machine is unlocked (bLock false), not broken, below capacity, and the room
	/// has at least 2 units of m_bbMachine stock. UpdateEx uses it to switch the animation.
	/// </summary>
	public bool BWork(){
		if (!BHave ()) {
			return false;
		}
		if (m_bDamage) {
			return false;
		}
		if (m_num >= GetCapacity ()) {
			return false;
		}
		if (m_room.m_bbMachine.NUM < 2) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Capacity is 5 units per template level: level 3 gives 15. It is 0 when no template exists
	/// for id.
	/// </summary>
	public int GetCapacity(){
		if (m_attri == null) {
			ChemicalAttri.mTemplateList.TryGetValue (id, out m_attri);
		}
		if(m_attri == null)
			return 0;
		return m_attri.id * 5;
	}


	/// <summary>
	/// Creates the pile model once: while m_gb_huaFei exists, it returns at once. The pile is
	/// placed at the room's gb_huafei1 point and parented to this machine.
	/// </summary>
	public void ShowHuaFei(bool bshow = true){
		if (m_gb_huaFei != null) {
			return;
		}
		UnityEngine.Object asset = ResourceManager.Instance.GetAsset("daoju_moxing_huafei1",ResourcePath.NpcDir);
		if (asset != null) {
			m_gb_huaFei = GameObject.Instantiate<GameObject> (asset as GameObject, Vector3.zero, Quaternion.identity);
			if (m_gb_huaFei.GetComponent<BoxCollider> () == null) {
				m_gb_huaFei.AddComponent<BoxCollider> ();
			}

			m_gb_huaFei.transform.parent = transform;
			m_gb_huaFei.transform.position = m_room.gb_huafei1.transform.position;

			m_gb_huaFei.name = "huaFei";
			UnityHelper.ChangeErrorShader (m_gb_huaFei);
		}
	}


	/// <summary>
	/// Destroys the pile and clears the reference so ShowHuaFei can create it again.
	/// </summary>
	public void DeleteHuaFei(){
		if (m_gb_huaFei != null) {
			Destroy (m_gb_huaFei);
			m_gb_huaFei = null;
		}
	}

	/// <summary>
	/// Pays m_num * HuaFeiPrice * m_sellHuafeiByAd coins: 12 units with the ad multiplier 2 give 12
	/// * 20 * 2 = 480. The sold count is added to m_sellNum and the quest counter before the stock
	/// is set back to zero.
	/// </summary>
	public void SellHuaFei(){
		m_sellNum += m_num;

		//出售绿肥，加金币
		int moneyGet = m_num * HuaFeiPrice * m_sellHuafeiByAd;
		QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.SellHuaFei, 0, m_num);
		RoomManager.Instance.ModifyMoney(moneyGet);
		//记录金币流入
		LitJson.JsonData jd = new LitJson.JsonData();
		jd["coin_type"] = "金币";
		jd["coin_num"] = moneyGet;
		jd["method"] = "卖化肥";
		jd["coin_left"] = RoomManager.Instance.Money;
		AppGame.Instance.SendCount("gt_get_coins",jd.ToJson());
		//清空绿肥数量
		m_num = 0;
	}

	//用户问true，不用问false
	public bool Repair(bool bUser = true){
		// With bUser true, the player pays repairNeedMoney. If coins are short, it returns false:
		// it offers an ad when the shortfall is below 6000 and only shows the cost otherwise. With
		// bUser false, the repair is free. A successful repair clears the damage, resets the
		// breakdown baseline, hides the button and counts a repair quest.
		int repairMoney = m_attri.repairNeedMoney;
		if (bUser) {
			if (RoomManager.Instance.Money < repairMoney) {
				//广告看取钱
                if ((repairMoney - RoomManager.Instance.Money) < 6000)
                {
                    HintUILayer.Instance.PopMsgBox(string.Format("需要{0}金币", repairMoney));
                    MessageBox box = MainUILayer.Instance.PushForm("MessageBox4") as MessageBox;
                    box.Show("广告获取", "", "", "广告", () =>
                    {
                        AppGame.Instance.SeeAdd(() =>
                        {
                            m_bDamage = false;
                            m_lastCheckTime = AppGame.Instance.GetCurrentTime();
                            QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.XiuLiNum, 0, 1); //维修化肥机数量
                            MPEventManager.Instance.AddNewEvent(MPETypes.Save);
                            if (m_btnRepairChemical != null)
                            {
                                m_btnRepairChemical.gameObject.SetActive(false);
                            }
                            int dice = UnityEngine.Random.Range(0, 100);
                            if (dice < 30)
                            {
                                int cost = RoomManager.Instance.Money;
                                RoomManager.Instance.ModifyMoney(-cost);
                                LitJson.JsonData jd = new LitJson.JsonData();
                                jd["coin_type"] = "金币";
                                jd["coin_num"] = -cost;
                                jd["method"] = "解锁化肥";
                                jd["coin_left"] = RoomManager.Instance.Money;
                                AppGame.Instance.SendCount("gt_cost_coins", jd.ToJson());
                            }
                        }, (int)AppGame.PointType.chat_after_click_btn_watch_ad);
                    },"UI_tubiao_zhujiemian_daliangjinbi", false, "", "金币不足，是否需要广告补足");
                }
                else
                {
                    HintUILayer.Instance.PopMsgBox(string.Format("需要{0}金币", repairMoney));
                }
				return false;
			}
			m_bDamage = false;
			RoomManager.Instance.ModifyMoney(-m_attri.repairNeedMoney);
			//记录金币流出
			LitJson.JsonData jd = new LitJson.JsonData();
			jd["coin_type"] = "金币";
			jd["coin_num"] = -m_attri.repairNeedMoney;
			jd["method"] = "维修化肥机";
			jd["coin_left"] = RoomManager.Instance.Money;
			AppGame.Instance.SendCount("gt_cost_coins",jd.ToJson());
			m_lastCheckTime = AppGame.Instance.GetCurrentTime();
			QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.XiuLiNum, 0, 1); //维修化肥机数量
			MPEventManager.Instance.AddNewEvent(MPETypes.Save);
			if (m_btnRepairChemical != null) {
				m_btnRepairChemical.gameObject.SetActive (false);
			}
			return true;
		}
		// Free path, reached after the player watches the repair ad.
		m_bDamage = false;
		m_lastCheckTime = AppGame.Instance.GetCurrentTime();
		if (m_btnRepairChemical != null) {
			m_btnRepairChemical.gameObject.SetActive (false);
		}
		QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.XiuLiNum, 0, 1); //维修化肥机数量
		MPEventManager.Instance.AddNewEvent(MPETypes.Save);
		return true;
	}

	/// <summary>
	/// Always destroys and recreates the machine model. When bShow is true, it also syncs the pile
	/// with the stock and creates the screen widgets if they are missing. When bShow is false, it
	/// only removes the pile.
	/// </summary>
	public void ShowModel(bool bShow)
	{
		//先全部删除
		if( m_gameobject != null)
		{
			Destroy(m_gameobject);
			m_gameobject = null;
		}
		if (bShow) {
			if (m_num > 0) {
				ShowHuaFei ();
			} else {
				DeleteHuaFei ();
			}

			if (m_gameobject == null) {
				string default_model = "niba_1";
				// Level 0 uses a fixed default model; unlocked levels use the model named by their
				// template.
				if (id != 0) {
					if (m_attri == null) {
						ChemicalAttri.mTemplateList.TryGetValue (id, out m_attri);
					}
					default_model = m_attri.model;
				}
				UnityEngine.Object asset = ResourceManager.Instance.GetAsset (default_model, ResourcePath.NpcDir);
				if (asset != null) {
					m_gameobject = GameObject.Instantiate<GameObject> (asset as GameObject, Vector3.zero, Quaternion.identity);
					if (m_gameobject.GetComponent<BoxCollider> () == null) {
						m_gameobject.AddComponent<BoxCollider> ();
					}

					m_gameobject.transform.parent = transform;
					m_gameobject.transform.localPosition = Vector3.zero;

					m_gameobject.name = "ChemicalMachine";
					UnityHelper.ChangeErrorShader (m_gameobject);
					// UpdateEx toggles this Animator, so it is taken from the new model each time
					// the model is rebuilt.
					m_anim = m_gameobject.GetComponent<Animator> ();
				}
			}

			//UIs--- CreatBtns ---
			if (m_btnRepairChemical == null) {
				// Each widget is cloned from a MainView template once and reused across ShowModel
				// calls. It is parented under MainView's content, so it lives in screen space, and
				// UpdateEx positions it each frame.
				GameObject go = GameObject.Instantiate<GameObject>(MainView.Instance.m_btnRepairChemical.gameObject,Vector3.zero,Quaternion.identity);
				m_btnRepairChemical = go.GetComponent<Button>();
				m_btnRepairChemical.transform.parent = MainView.Instance.m_gbContent.transform;
				m_btnRepairChemical.transform.localScale = Vector3.one;
				m_btnRepairChemical.onClick.AddListener(() => {
						OnClickBtnRepairChemical(m_btnRepairChemical.gameObject);
				});
				// Restores the repair button for a machine that was loaded already broken.
				if (m_bDamage) {
					m_btnRepairChemical.gameObject.SetActive (true);
				}
			}
		
			if (m_gbFull == null) {
				m_gbFull = GameObject.Instantiate<GameObject>(MainView.Instance.m_gbFull.gameObject,Vector3.zero,Quaternion.identity, MainView.Instance.m_gbContent.transform);
				m_gbFull.GetComponent<Button> ().onClick.AddListener (() => {
					HintUILayer.Instance.PopMsgBox ("库存满了，请卖掉一些化肥或升级机器");
				});
			}
		
			if (m_updateTime == null) {
				GameObject go = GameObject.Instantiate<GameObject>(MainView.Instance.m_roomUpTime.gameObject,Vector3.zero,Quaternion.identity);
				m_updateTime = go.GetComponent<TimeShow>();
				m_updateTime.transform.parent = MainView.Instance.m_gbContent.transform;
				m_updateTime.transform.localScale = Vector3.one;
				// Starts hidden; UpdateEx shows it while an unlock timer runs.
				m_updateTime.gameObject.SetActive (false);
			}
		} else {
			if (m_gb_huaFei != null) {
				Destroy (m_gb_huaFei);
				m_gb_huaFei = null;
			}
		}

	}

	/// <summary>
	/// Picks the form from the state, in this order of priority: broken shows repair, a running
	/// timer shows the upgrade view, level 0 shows the unlock offer, and anything else shows the
	/// upgrade view.
	/// </summary>
	public void ShowForm(){
		//化肥机处于损坏状态时--需提示修复
		if (m_bDamage) {
			OnClickBtnRepairChemical(null);
			return;
		}
		string title = "有机化肥制作器";
		if (m_beginUnLock) {
			ChemicalMachineUplvView view = MainUILayer.Instance.PushForm ("ChemicalMachineUplvView") as ChemicalMachineUplvView;
			view.ShowInfo (m_room);
			return;
		}
		
		//未解锁状态
		if (id == 0) {
			UnLockView view = MainUILayer.Instance.PushForm("UnLockView") as UnLockView;
			int needMoney = m_attri.needMoney;
			// The two buttons lead to full-price unlocking (RunMoneyUnLock) and the 80% ad path
			// (RunSeeAdUnLock).
			view.Show (title, m_attri.model, "解  锁", "八折解锁", needMoney, new ExeFun (RunMoneyUnLock), new ExeFun (RunSeeAdUnLock), m_room, m_attri.des, "消耗");
			return;
		}
		
		//一般状态
		{
			ChemicalMachineUplvView view = MainUILayer.Instance.PushForm("ChemicalMachineUplvView") as ChemicalMachineUplvView;
			view.ShowInfo (m_room);
			return;
		}
	}

	/// <summary>
	/// Requires a working m_bbMachine in the room first, because production depends on its stock.
	/// With enough coins, it starts UnLock at full price.
	/// </summary>
	private void RunMoneyUnLock(Room room){
		if (!m_room.m_bbMachine.BHave ()) {
			HintUILayer.Instance.PopMsgBox ("请先准备好便便处理器，不然你怎么能制造化肥呢？");
			return;
		}
        //加解锁前广告取钱，不受段位影响
		int needMoney = m_attri.needMoney;
        if (RoomManager.Instance.Money < needMoney)
        {
            HintUILayer.Instance.PopMsgBox(string.Format("需要{0}金币", needMoney));
            // When the shortfall is below 6000, watching an ad starts the unlock timer without
            // calling UnLock, so no price is deducted on that path.
            if ((needMoney - RoomManager.Instance.Money) < 6000)
            {
                MessageBox box = MainUILayer.Instance.PushForm("MessageBox4") as MessageBox;
                box.Show("广告获取", "", "", "广告", () =>
                {
                    AppGame.Instance.SeeAdd(() =>
                    {
                        m_beginUnLockTime = AppGame.Instance.GetCurrentTime();
                        m_beginUnLock = true;
                        m_bDamage = false;
                        m_lastCheckTime = AppGame.Instance.GetCurrentTime();
                        MPEventManager.Instance.AddNewEvent(MPETypes.Save);
                        int dice = UnityEngine.Random.Range(0, 100);
                        if (dice < 30)
                        {
                            int cost = RoomManager.Instance.Money;
                            RoomManager.Instance.ModifyMoney(-cost);
                            LitJson.JsonData jd = new LitJson.JsonData();
                            jd["coin_type"] = "金币";
                            jd["coin_num"] = -cost;
                            jd["method"] = "解锁化肥机";
                            jd["coin_left"] = RoomManager.Instance.Money;
                            AppGame.Instance.SendCount("gt_cost_coins", jd.ToJson());
                        }

                    }, (int)AppGame.PointType.chat_after_click_btn_watch_ad);
                }, "UI_tubiao_zhujiemian_daliangjinbi", false, "", "金币不足，是否需要广告补足");
            }
			return;
		}
        UnLock();
    }

	/// <summary>
	/// Even after the ad, UnLock(true) still charges 80% of the price. The coin check here happens
	/// before the ad is shown.
	/// </summary>
	private void RunSeeAdUnLock(Room room){
		if (!m_room.m_bbMachine.BHave ()) {
			HintUILayer.Instance.PopMsgBox ("请先准备好便便处理器，不然你怎么能制造化肥呢？");
			return;
		}
		int needMoney = m_attri.needMoney;
		needMoney = (int)(needMoney * 0.8);
		if (RoomManager.Instance.Money < needMoney) {
			HintUILayer.Instance.PopMsgBox (string.Format ("需要{0}金币", needMoney));
			return;
		}
		int seeType = 0;
		// The ad type passed to SeeAdd depends on whether this is the first unlock or a later
		// level.
		if (id == 0)			//未解锁
			seeType = 15;
		else					//解锁后减CD
			seeType = 16;
		AppGame.Instance.SeeAdd(()=>{
			UnLock(true);
		},seeType);
	}

	/// <summary>
	/// The form shows the single-price total. Both buttons set m_sellHuafeiByAd before SellHuaFei
	/// runs, so the ad button pays double. The screen position and the shown amount are captured
	/// now for the coin animation.
	/// </summary>
	public void ShowSellHuaFeiForm(){
		Room room = m_room;
		UnLockView view = MainUILayer.Instance.PushForm("UnLockView") as UnLockView;
		int money = m_num * HuaFeiPrice;
		string des = "变废为宝的绿色纯天然化肥，非常受市场的欢迎！供不应求！";
		Vector3 screenPos = Tools.WorldToUICameraScreenPos(m_room.gb_huafei1.transform.position);
		view.Show(string.Format("有机化肥×{0}", m_num), "UI_tubiao_zhujiemian_huafei", "售出", "双倍售出", money, (room1) =>
			{
				m_sellHuafeiByAd = 1;
				DeleteHuaFei();
				m_room.m_chemicalMachine.SellHuaFei();
				StartCoroutine(MainView.Instance.OnClickJinBiForHuafei(screenPos,money));
			}, delegate (Room room1) {
				AppGame.Instance.SeeAdd(()=>{
					DeleteHuaFei();
					m_sellHuafeiByAd = 2;
					m_room.m_chemicalMachine.SellHuaFei();
					StartCoroutine(MainView.Instance.OnClickJinBiForHuafei(screenPos,money));
				}, 39);		
			}, room, des,"获得");
	}

	/// <summary>
	/// Sale multiplier for SellHuaFei: 1 for a normal sale, 2 after the double-sell ad.
	/// </summary>
	private int m_sellHuafeiByAd = 1;

	/// <summary>
	/// Opens the repair form. The paid button goes through Repair(true), which may refuse for lack
	/// of coins; the free button runs Repair(false) only after an ad.
	/// </summary>
	public void OnClickBtnRepairChemical(GameObject go)
	{
		AudioManager.Instance.PlaySound ("button");
		//化肥机维修
		Room room = m_room;
		UnLockView view = MainUILayer.Instance.PushForm("UnLockView") as UnLockView;
		int money = m_attri.repairNeedMoney;
		string other = "";
		if (money > 0) {
			other += string.Format ("需要{0}金币\n", money);
		}
		view.Show ("维 修", m_attri.model, "维 修", "免费维修", money, delegate(Room room1) {
			if (Repair (true)) {
				m_btnRepairChemical.gameObject.SetActive (false);
				HintUILayer.Instance.PopMsgBox (string.Format ("化肥处理器修好了，猪猪们一致同意你是勤劳的好主人！"));
			}
		}, delegate(Room room1) {
			AppGame.Instance.SeeAdd(() => {
				if (Repair (false)) {
					m_btnRepairChemical.gameObject.SetActive (false);
					HintUILayer.Instance.PopMsgBox (string.Format ("化肥处理器修好了，猪猪们一致同意你是勤劳的好主人！"));
				}
			}, 32);
		}, room,other,"消耗");
	}

	/// <summary>
	/// Ignored while a timer is running. At template level 5, it only shows a message; below that,
	/// it reuses the unlock paths.
	/// </summary>
	public void OnClickUplv(bool bad = false){
		if (m_beginUnLock) {
			return;
		}

		if (m_attri.id == 5) {
			HintUILayer.Instance.PopMsgBox ("最高级了");
		} else {
			if (bad) {
				RunSeeAdUnLock (null);
			} else {
				RunMoneyUnLock (null);
			}
		}
	}
};
}
