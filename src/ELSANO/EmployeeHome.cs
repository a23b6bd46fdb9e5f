/*
 * A scene component for the employee home building. Starting the unlock charges coins and starts a
 * 3-hour wait, and UpdateEx finishes the unlock once that wait has passed. While waiting, UpdateEx
 * keeps a countdown label over the building, and ShowForm opens the unlock offer, the countdown
 * view with ad or love speed-ups, or the employee list, depending on state. Speed-ups work by
 * moving m_beginUnLockTime earlier. ShowModel swaps between a placeholder and the unlocked model.
 * Save and Load persist the locked flag, the start time and the waiting flag.
 */
using System.IO;
using UnityEngine;
namespace ELSANO {
    public class EmployeeHome : MonoBehaviour
    {
        /// <summary>
        /// Full price is 3000 coins; the ad price is 80% of it, 2400.
        /// </summary>
        public const int UnLockNeedMoney = 3000;//解锁需要钱
        /// <summary>
        /// 3 hours, that is 10800 seconds.
        /// </summary>
        public const int UnLockNeedTime = 3 * 3600;//解锁等待时间
        /// <summary>
        /// True while the home is still locked; UpdateEx clears it when the wait ends.
        /// </summary>
        public bool bLock;//是否解锁
        public bool m_beginUnLock;//开始解锁
        /// <summary>
        /// The unlock completes once more than 10800 seconds of game time have passed since this
        /// moment, so moving it earlier shortens the wait.
        /// </summary>
        public System.DateTime m_beginUnLockTime;//解锁开始时间
        public GameObject m_gameobject;
        public TimeShow m_updateTime;
        public void Init()
        {
            bLock = true;
            // Only a placeholder: nothing reads the start time until UnLock sets it from game
            // time.
            m_beginUnLockTime = System.DateTime.Now;
            m_beginUnLock = false;
        }
        public void Load(BinaryReader reader)
        {
            // Same field order as Save: locked flag, start time as file time, waiting flag.
            bLock = reader.ReadBoolean();
            m_beginUnLockTime = System.DateTime.FromFileTime(reader.ReadInt64());
            m_beginUnLock = reader.ReadBoolean();
        }
        public void Save(BinaryWriter writer)
        {
            writer.Write(bLock);
            writer.Write(m_beginUnLockTime.ToFileTime());
            writer.Write(m_beginUnLock);
        }
        //解锁
        public void UnLock(bool bAd=false)
        {
            // No coin check happens here; RunMoneyUnLock and RunSeeAdUnLock check coins first.
            // With bAd the charge is 2400 instead of 3000.
            int need = UnLockNeedMoney;
            if(bAd){
                need  = (int)(need*0.8);
            }
            m_beginUnLockTime = AppGame.Instance.GetCurrentTime();
            m_beginUnLock = true;
            RoomManager.Instance.ModifyMoney(-need,true,true);
            {
                LitJson.JsonData dic = new LitJson.JsonData();
                dic["coin_type"] = "金币";
                dic["coin_num"] = -need;
                dic["method"] = "员工宿舍解锁";
                dic["coin_left"] = RoomManager.Instance.Money;
                AppGame.Instance.SendCount("gt_cost_coins", dic.ToJson());
            }
        }
        //更新时
        public void UpdateEx()
        {
            if (m_beginUnLock)
            {//如果处于解锁状态
                // Strictly more than 10800 seconds: the unlock completes on the first UpdateEx
                // after the full 3 hours.
                if ((AppGame.Instance.GetCurrentTime() - m_beginUnLockTime).TotalSeconds > UnLockNeedTime)
                {//计算解锁时间到了，就可以解锁
                    bLock = false; m_beginUnLock = false;
                    ShowModel(true);
                    QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.EmployeeUnlock, 0, 1);
                    MPEventManager.Instance.AddNewEvent(MPETypes.Save);
                    {
                        LitJson.JsonData dic = new LitJson.JsonData();
                        dic["type"] = "员工宿舍";
                        dic["name"] = "员工宿舍";
                        AppGame.Instance.SendCount("furniture_new", dic.ToJson());
                    }
                }
                else if (m_updateTime != null && m_updateTime.gameObject.activeInHierarchy == false)
                {
                    m_updateTime.Show(m_beginUnLockTime.AddSeconds(UnLockNeedTime));
                }
                
            }
            // Each update, an active label is placed at the building's UI-screen position so it
            // follows the building.
            if (m_updateTime != null&&m_updateTime.isActiveAndEnabled) {
                Vector3 newpos = Tools.WorldToUICameraScreenPos(this.transform.position);//转换成UI坐标
                m_updateTime.transform.position = newpos;
            }
        }
        //显示模型
        private string m_model = "daoju_moxing_yuangongshushe";//模型
        /// <summary>
        /// Always destroys the current model first. With bShow it loads niba_2 while locked or the
        /// home model once unlocked, parents it here at 1.5 scale and adds a BoxCollider if the
        /// prefab lacks one. The countdown label is created once, hidden, and kept even by
        /// ShowModel(false).
        /// </summary>
        public void ShowModel( bool bShow)
        {
            if (m_gameobject != null)
            {
                GameObject.Destroy(m_gameobject);
                m_gameobject = null;
            }
            if (bShow)
            {
                if (m_gameobject == null)
                {
                    string name = "niba_2";
                    if (!bLock)
                    {
                        name = m_model;
                    }
                    Object prefab = ResourceManager.Instance.GetAsset(name,ResourcePath.NpcDir);
                    if (prefab != null)
                    {
                        m_gameobject = Instantiate(prefab as GameObject, Vector3.zero, Quaternion.identity);
                        if (m_gameobject.GetComponent<BoxCollider>() == null)
                        {
                            m_gameobject.AddComponent<BoxCollider>();
                        }
                        m_gameobject.transform.parent = this.transform;
                        m_gameobject.transform.localPosition = Vector3.zero;
                        m_gameobject.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                        m_gameobject.name = "EmployeeHome";
                        UnityHelper.ChangeErrorShader(m_gameobject);
                    }
                }
                if(m_updateTime==null){
                    m_updateTime = GameObject.Instantiate(MainView.Instance.m_roomUpTime.gameObject, Vector3.zero, Quaternion.identity).GetComponent<TimeShow>();
                    m_updateTime.transform.parent = MainView.Instance.m_gbContent.transform;
                    m_updateTime.transform.localScale = Vector3.one;
                    m_updateTime.gameObject.SetActive(false);
                }
            }

        }
        //UI加速
        void ReduceTimeByLove(ref System.DateTime dt) {
           if(dt <= AppGame.Instance.GetCurrentTime()){
                return;
            }
			if (RoomManager.Instance.m_visitingGroup.LoveNum > 0)
			{
				this.m_beginUnLockTime = this.m_beginUnLockTime.AddSeconds(-30);
				RoomManager.Instance.m_visitingGroup.LoveNum = -1;
				{
					LitJson.JsonData dic = new LitJson.JsonData();
					dic["coin_type"] = "爱心值";
					dic["coin_num"] = -1;
					dic["method"] = "解锁员工宿舍";
					dic["coin_left"] = RoomManager.Instance.m_visitingGroup.LoveNum;
					AppGame.Instance.SendCount("gt_cost_coins", dic.ToJson());
				}
                dt = dt.AddSeconds(-30);
				this.m_updateTime.gameObject.SetActive(false);
                InUpLvView.Instance.playAnim();
				MPEventManager.Instance.AddNewEvent(MPETypes.Save);
			}
			else
			{
				HintUILayer.Instance.PopMsgBox("爱心值为0");
			}
		}
        //显示UI
        public void ShowForm()
        {
            // Three states: locked and not started opens the unlock offer; locked and waiting
            // opens the countdown; unlocked opens the employee list.
            if (bLock)
            {//处于锁定状态
                string homeName = "员工宿舍";
                if (m_beginUnLock)
                {//已经处于解锁等待时间
                    var inupLv = MainUILayer.Instance.PushForm("InUplevelView") as InUpLvView;
                    // Completion time is start plus 10800 seconds, the same test UpdateEx uses.
                    var dt = m_beginUnLockTime.AddSeconds(UnLockNeedTime);//升级完成时间
                    inupLv.Show(dt, homeName + "解锁", m_model,
                        () =>
                        {
                            //广告处理
                            AppGame.Instance.SeeAdd(() =>
                            {
                                // An ad moves the start 1200 seconds earlier, so the wait is 20
                                // minutes shorter.
                                m_beginUnLockTime = this.m_beginUnLockTime.AddSeconds(-20 * 60);
                                if (m_updateTime != null) m_updateTime.gameObject.SetActive(false);
                                MPEventManager.Instance.AddNewEvent(MPETypes.Save);
                            }, 24, "");
                        }, "解锁员工雇佣店，雇佣员工为你处理琐事。",
                       ReduceTimeByLove);
                }
                else
                {
                    (MainUILayer.Instance.PushForm("UnLockView") as UnLockView).Show(homeName, m_model, "解  锁", "八折解锁", UnLockNeedMoney, RunMoneyUnLock, RunSeeAdUnLock, null, "解锁员工雇佣店，雇佣员工为你处理琐事。", "消耗");
                }
               
            }
            else
            {
                MainUILayer.Instance.PushForm("Employeeview");
            }
        }
        /// <summary>
        /// Needs pig 3 in the unlocked list first. For the shortfall rule, need - 6000 is -3000, so
        /// with a non-negative balance any shortfall leads to the ad offer instead of the bare
        /// message. After the ad the wait starts without charging, and there is a 30% chance all
        /// coins are taken.
        /// </summary>
        private void RunMoneyUnLock(Room room)
        {//金币解锁
            int need = UnLockNeedMoney;
            if (! RoomManager.Instance.m_lstunlockPig.Contains(3))
            {
                HintUILayer.Instance.PopMsgBox("请先解锁红皮猪");
                return;
            }
            if (RoomManager.Instance.Money < need) {//钱不够
                if (RoomManager.Instance.Money <= need - 6000)
                {//金币不够
                    HintUILayer.Instance.PopMsgBox(string.Format("需要{0}金币", need));
                    return;
                }
                else {
                    HintUILayer.Instance.PopMsgBox(string.Format("需要{0}金币", need));
                    (MainUILayer.Instance.PushForm("MessageBox4") as MessageBox).Show("广告获取", "", "", "广告", () => {//捕捉广告
                        AppGame.Instance.SeeAdd(() => {
                            {
                                this.m_beginUnLockTime = AppGame.Instance.GetCurrentTime();
                                this.m_beginUnLock = true;
                                MPEventManager.Instance.AddNewEvent(MPETypes.Save);

                                if (Random.Range(0, 100) < 30)
                                {
                                    int cost = RoomManager.Instance.Money;
                                    RoomManager.Instance.ModifyMoney(-cost, true, true);
                                    {
                                        LitJson.JsonData dic = new LitJson.JsonData();
                                        dic["coin_type"] = "金币";
                                        dic["coin_num"] = -cost;
                                        dic["method"] = "解锁员工宿舍";
                                        dic["coin_left"] = RoomManager.Instance.Money;
                                        AppGame.Instance.SendCount("gt_cost_coins", dic.ToJson());
                                    }
                                }
                            }
                        }, AppGameStatisticsEvent.EvenValue.games_money, "");


                    }, "UI_tubiao_zhujiemian_daliangjinbi", false, "", "金币不足，是否需要广告补足");
                }
               
            }
            else
            {
                this.UnLock(false);
            }
        }
        /// <summary>
        /// The player must already hold 2400 coins before the ad is offered. The coins are charged
        /// only when UnLock(true) runs inside the ad callback.
        /// </summary>
        private void RunSeeAdUnLock(Room room)
        {//广告解锁
            if (!RoomManager.Instance.m_lstunlockPig.Contains(3))
            {
                HintUILayer.Instance.PopMsgBox("请先解锁红皮猪");
                return;
            }
            int need = UnLockNeedMoney;
            need = (int)(need*0.8);
            if (RoomManager.Instance.Money < need)
            {//钱不够
                HintUILayer.Instance.PopMsgBox(string.Format("需要{0}金币", need));
                return;
            }
            else
            {
                //看广告的处理
                AppGame.Instance.SeeAdd(() =>
                {
                    this.UnLock(true);
                }, 24, "");

            }
        }
    }
}
