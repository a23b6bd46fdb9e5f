/*
 * Keeps the single running RoomManager, which holds all of the farm's live state: the four rooms,
 * money, bag items, employees, timers and unlocked pig ids. InitPos finds scene markers,
 * CreateWorld builds the rooms and helper objects at those markers, and then UpdateEx drives them
 * each time it is called, once m_init is set. Save and Load stream the same fields in the same
 * order through a binary writer and reader, so any field added to one must be added at the same
 * place in the other. The remaining methods are queries and edits that walk every room and combine
 * the results for the UI and the quests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DG.Tweening;
using LitJson;
using UnityEngine;

namespace ELSANO
{
    /// <summary>
    /// Unity component whose Awake stores itself in the static Instance, so other classes reach the
    /// rooms, bag and money through RoomManager.Instance.
    /// </summary>
    public class RoomManager : MonoBehaviour
    {
        /// <summary>
        /// InitPos sets the light's culling mask to 1 &lt;&lt; 9 = 512, so the directional light
        /// affects only objects on layer 9.
        /// </summary>
        public const int ModelLayer = 9;
        /// <summary>
        /// Sets the length of gb_roomPoint, the number of rooms CreateWorld adds and the number of
        /// rooms Load reads back.
        /// </summary>
        public const int MaxRoomNum = 4;
        /// <summary>
        /// Assigned in Awake, so if several components exist the last one to wake replaces the
        /// earlier ones.
        /// </summary>
        public static RoomManager Instance;
        public List<Room>   m_lstRoom = new List<Room>();
        /// <summary>
        /// GetMakeMoney subtracts this from m_money. CreateWorld sets both to AppGame's InitMoney,
        /// and Load restores only m_money, so the base stays at InitMoney.
        /// </summary>
        public int          m_BaseMoney = 30000;
        public int          m_money     = 30000;

        /// <summary>
        /// Declared as UIItemData, but every method here casts entries to BagItem, and AddBagItem
        /// and Load add only BagItem objects.
        /// </summary>
        public List<UIItemData> m_bag = new List<UIItemData>();

        /// <summary>
        /// InitPos fills this by looking up scene objects named "room1" through "room4"; the first
        /// entry decides whether the other markers are looked up.
        /// </summary>
        public GameObject[] gb_roomPoint = new GameObject[MaxRoomNum];

        public GameObject gb_yuangongHomePos;

        public GameObject gb_XiaoFeiXiangPos;
        public GameObject gb_gameorderPos;

        public int m_MapInstanceTypeId = 1;
        /// <summary>
        /// Set by Load from the first value in the stream, which Save takes from AppGame's current
        /// time at the moment of writing.
        /// </summary>
        public DateTime m_lastSaveTime;
        /// <summary>
        /// Set by Load from the second value in the stream, which Save writes from m_LoginTime.
        /// </summary>
        public DateTime m_lastLoginTime;
        public DateTime m_LoginTime;
        /// <summary>
        /// Running total of minutes online, advanced by each Load by the span between the saved
        /// login time and the save time.
        /// </summary>
        public double   m_totalOnlineMinite;

        /// <summary>
        /// Awake seeds these timestamps so a new game, which has nothing to load, still has values
        /// to compare against.
        /// </summary>
        public DateTime m_lastBaoMiHuaTime;
        public int      m_BaoMiHuaNum;
        public DateTime m_lastChouJiangTime;
        public DateTime m_lastChouJiangWinTime;
        public int      m_ChouJiangNum;
        public int      m_CJVisitingGroupNum;
        public int      m_runNum;
        public int      m_pigGameRunNum;
        public int      m_expNum;

        /// <summary>
        /// UpdateEx does nothing until this is true. Load and CreateWorld set it at their end, and
        /// DeleteRoom clears it before destroying the rooms.
        /// </summary>
        public bool          m_init;
        public EmployeeHome  m_employeeHome;
        public XiaoFeiXiang  m_xiaofeixiang;
        public VisitingGroup m_visitingGroup;
        public CGuide        m_CGuide;
        public CGameOrder    m_gameOrder;
        public bool          m_bshow = true;

        /// <summary>
        /// Five employee slots. CreateWorld fills all of them, and Save, Load and UpdateEx use
        /// every slot without null checks, so they expect CreateWorld to have run first.
        /// </summary>
        public Employee[] m_Employee = new Employee[5];
        /// <summary>
        /// Index into m_lstRoom. ShowNextRoom and ShowPreRoom keep it between 0 and Count - 1,
        /// ShowRoomInfo sets it unchecked, and GetCurrentRoom returns null when it is out of range.
        /// </summary>
        public int m_currentShowRoom;

        public int      m_logindays;
        public DateTime m_lastPlayGameTime;
        public int      m_curePigNum;

        public CQuest m_quest = new CQuest();

        /// <summary>
        /// Pig ids that GetAllCanBuyPigType accepts for templates that PigAttribute.NeedUnlock
        /// marks as locked; saved with a count prefix.
        /// </summary>
        public List<int> m_lstunlockPig = new List<int>();
        /// <summary>
        /// 离线信息
        /// </summary>
        public List<UIItemData> m_lstOffLinedata = new List<UIItemData>();
        public Light            m_light;
        public Camera           m_mainCamera;
        /// <summary>
        /// Counts UpdateEx calls so that QuestMgr.UpdateEx runs only once every 51 calls.
        /// </summary>
        private int             m_updateCount = 0;
        /// <summary>
        /// Recomputed on each UpdateEx pass from every visible room's GetCanSellPig list; it
        /// decides whether the main view's sell button is shown.
        /// </summary>
        private bool            m_bhavesellPig;
        public int Money
        {
            get { return m_money; }
        }

        /// <summary>
        /// Profit over the starting balance. For example, base 30000 and money 42500 give 12500;
        /// the result is negative when the player has spent below the base.
        /// </summary>
        public int GetMakeMoney()
        {
            return m_money - m_BaseMoney;
        }

        /// <summary>
        /// Bounds check guards against an index set through ShowRoomInfo that lies outside the
        /// list.
        /// </summary>
        public Room GetCurrentRoom()
        {
            if (m_currentShowRoom >= 0 && m_currentShowRoom < m_lstRoom.Count)
                return m_lstRoom[m_currentShowRoom];
            return null;
        }

        /// <summary>
        /// Returns the first room in list order whose level is above zero, or null when every room
        /// is still at level 0.
        /// </summary>
        public Room GetUnlockRoom()
        {
            for (int i = 0; i < m_lstRoom.Count; i++)
            {
                if (m_lstRoom[i].m_roomLv > 0)
                    return m_lstRoom[i];
            }

            return null;
        }

        /// <summary>
        /// Must run before CreateWorld, which reads the home and shop markers' transforms. The
        /// other markers, the light, the camera and the room parent are looked up only when "room1"
        /// exists in the scene.
        /// </summary>
        public void InitPos()
        {
            for (int i = 0; i < MaxRoomNum; i++)
            {
                gb_roomPoint[i] = GameObject.Find("room" + (i + 1));
            }

            if (gb_roomPoint[0] != null)
            {
                gb_yuangongHomePos = GameObject.Find("yuangongshusheweizhi");
                gb_XiaoFeiXiangPos = GameObject.Find("xiaofeixiang");
                gb_gameorderPos    = GameObject.Find("changjing_moxing_renwupai");

                // The light is found by its exact object name, including the trailing space.
                GameObject gbLight = GameObject.Find("_Directional light ");
                m_light = gbLight.GetComponent<Light>();
                m_light.shadows = LightShadows.None;
                m_light.cullingMask = 1 << ModelLayer;

                // Adds MainCameraController to the main camera only when it does not already have
                // one, so repeated calls do not stack components.
                if (Camera.main != null && Camera.main.gameObject.GetComponent<MainCameraController>() == null)
                    Camera.main.gameObject.AddComponent<MainCameraController>();

                m_mainCamera = Camera.main;

                m_gbRoomContentPa = GameObject.Find("gbroomContent");
            }
        }

        /// <summary>
        /// Runs before any Load, so these defaults hold only for a game that has no saved data.
        /// </summary>
        void Awake()
        {
            Instance = this;
            
            m_lastBaoMiHuaTime = DateTime.Now;
            // The draw timestamp starts 25 hours back and the win timestamp 10 minutes back, so on
            // a new game both already lie that far in the past.
            m_lastChouJiangTime = DateTime.Now.AddHours(-25);
            m_lastChouJiangWinTime = DateTime.Now.AddMinutes(-10);
            m_lastPlayGameTime = DateTime.Now;
        }

        void Start()
        {
        }

        public GameObject m_gbRoomContentPa;

        /// <summary>
        /// Writes the save stream. The order of writes is the format, and Load reads the values
        /// back in exactly this sequence. Times are stored as Int64 file times.
        /// </summary>
        public void Save(BinaryWriter writer)
        {
            writer.Write( AppGame.Instance.GetCurrentTime().ToFileTime());
            writer.Write(m_LoginTime.ToFileTime());
            writer.Write(m_money);

            // Bag items are count-prefixed so Load knows how many BagItem records follow.
            writer.Write(m_bag.Count);
            for (int i = 0; i < m_bag.Count; i++)
            {
               (m_bag[i] as BagItem).Save(writer);
            }

            // Rooms are written without a count. Load reads exactly MaxRoomNum rooms, which
            // matches the list CreateWorld builds by adding MaxRoomNum rooms.
            for (int i = 0; i < m_lstRoom.Count; i++)
            {
                m_lstRoom[i].Save(writer);
            }

            QuestMgr.Instance.Save(writer);

            writer.Write(m_lastBaoMiHuaTime.ToFileTime());
            writer.Write(m_BaoMiHuaNum);

            writer.Write(m_lastChouJiangTime.ToFileTime());
            writer.Write(m_lastChouJiangWinTime.ToFileTime());
            writer.Write(m_ChouJiangNum);
            writer.Write(m_CJVisitingGroupNum);

            // The employee home's record comes first, then one record for each of the five
            // employee slots.
            m_employeeHome.Save(writer);
            for (int i = 0; i < m_Employee.Length; i++)
            {
                m_Employee[i].Save(writer);
            }

            m_xiaofeixiang.Save(writer);
            m_visitingGroup.Save(writer);
            m_CGuide.Save(writer);
            writer.Write(m_MapInstanceTypeId);
            m_gameOrder.Save(writer);
            writer.Write(m_runNum);
            writer.Write(m_pigGameRunNum);
            writer.Write(m_expNum);
            writer.Write(m_logindays);
            writer.Write(m_lastPlayGameTime.ToFileTime());
            // Unlocked pig ids are written as a count followed by each int.
            writer.Write(m_lstunlockPig.Count);
            for (int i = 0; i < m_lstunlockPig.Count; i++)
            {
                writer.Write(m_lstunlockPig[i]);
            }

            // The online total is written last, as a double.
            writer.Write(m_totalOnlineMinite);
        }

        /// <summary>
        /// Reads values in the order Save wrote them. The room and employee objects must already
        /// exist because Load fills them in place rather than creating them, and it runs offline
        /// catch-up work partway through without reading from the stream.
        /// </summary>
        public void Load(BinaryReader reader)
        {
            m_lastSaveTime = DateTime.FromFileTime(reader.ReadInt64());
            m_lastLoginTime = DateTime.FromFileTime(reader.ReadInt64());
            m_money = reader.ReadInt32();

            // The bag is cleared first so that loading over an existing bag does not leave
            // duplicate entries.
            m_bag.Clear();
            int len = reader.ReadInt32();

            for (int i = 0; i < len; i++)
            {
                BagItem t = new BagItem();
                t.Load(reader);
                m_bag.Add(t);
            }

            // Indexes rooms 0 to MaxRoomNum - 1 directly, so m_lstRoom must already hold at least
            // four rooms.
            for (int i = 0; i < MaxRoomNum; i++)
            {
                m_lstRoom[i].Load(reader);
            }

            QuestMgr.Instance.Load(reader);

            m_lastBaoMiHuaTime = DateTime.FromFileTime(reader.ReadInt64());
            m_BaoMiHuaNum      = reader.ReadInt32();

            m_lastChouJiangTime = DateTime.FromFileTime(reader.ReadInt64());
            m_lastChouJiangWinTime = DateTime.FromFileTime(reader.ReadInt64());
            m_ChouJiangNum = reader.ReadInt32();
            m_CJVisitingGroupNum = reader.ReadInt32();

            m_employeeHome.Load(reader);
            for (int i = 0; i < m_Employee.Length; i++)
            {
                m_Employee[i].Load(reader);
            }

            // Each room checks its food only after the employees are loaded. This step reads
            // nothing, so the stream position is unchanged.
            for (int i = 0; i < MaxRoomNum; i++)
            {
                m_lstRoom[i].CheckFoodInLogin();
            }

            m_xiaofeixiang.Load(reader);
            m_visitingGroup.Load(reader);
            m_CGuide.Load(reader);
            m_MapInstanceTypeId = reader.ReadInt32();
            m_gameOrder.Load(reader);

            // Offline employee work runs after the rooms, employees and game order are restored.
            // It consumes no data, so the reads that follow still line up with Save.
            EmployeeOffLine();

            m_runNum = reader.ReadInt32();
            m_pigGameRunNum = reader.ReadInt32();
            m_expNum = reader.ReadInt32();
            m_logindays = reader.ReadInt32();
            m_lastPlayGameTime = DateTime.FromFileTime(reader.ReadInt64());
            len = reader.ReadInt32();
            for (int i = 0; i < len; i++)
            {
                m_lstunlockPig.Add(reader.ReadInt32());
            }

            // Adds the gap between the previous login and the previous save. For example, a login
            // at 10:00 and a save at 10:45 add 45 minutes to the stored total.
            m_totalOnlineMinite = reader.ReadDouble();
            m_totalOnlineMinite += (m_lastSaveTime - m_lastLoginTime).TotalMinutes;

            m_init = true;
        }

        /// <summary>
        /// Applies a signed change and feeds the quests. A spend of -500 adds 500 to UseMoney,
        /// while a gain of 500, or a change of 0, adds that amount to Money. bRefreshMain queues a
        /// main-form refresh, and bUser queues a save event.
        /// </summary>
        public void ModifyMoney(int num, bool bUser = true,bool bRefreshMain = true)
        {
            m_money += num;
            if (num < 0)
                QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.UseMoney, 0, Mathf.Abs(num));
            else
                QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.Money, 0, num);
            if(bRefreshMain)
               MPEventManager.Instance.AddNewEvent(MPETypes.Form_Main);
            if (bUser)
                MPEventManager.Instance.AddNewEvent(MPETypes.Save);
        }

        /// <summary>
        /// Builds the world in dependency order. The game objects, rooms, money, employee home,
        /// employees and shop are all created before GameSaving.Instance.Load() is called, and the
        /// game order, quests and display are set up after it. Analytics events are sent last.
        /// </summary>
        public void CreateWorld()
        {
            AudioManager.Instance.PlayMusic("Rec0001");
            m_visitingGroup = new VisitingGroup();
            m_visitingGroup.Init();
            m_CGuide = new CGuide();
            m_gameOrder = new CGameOrder();

            MainUILayer.Instance.PushForm("MainView");

            for (int i = 0; i < MaxRoomNum; i++)
            {
                AddRoom(i);
            }

            // Both values start at InitMoney, so GetMakeMoney is 0 until money changes.
            m_money = AppGame.Instance.InitMoney;
            m_BaseMoney = AppGame.Instance.InitMoney;
            // Reads the marker transforms, so InitPos must have found them already.
            m_employeeHome = AddEmployeeHome(gb_yuangongHomePos.transform.position);
            m_employeeHome.Init();
            for (int i = 0; i < m_Employee.Length; i++)
            {
                m_Employee[i] = new Employee();
                m_Employee[i].Init();
            }
            m_xiaofeixiang = AddXiaoFeiXiang(gb_XiaoFeiXiangPos.transform.position);
            m_xiaofeixiang.Init();

            GameSaving.Instance.Load();
            m_gameOrder.Init();

            m_quest.Init();
            // ShowRoom shows every room whatever id it is given; here it also displays the
            // employee home and shop that were just created.
            ShowRoom(0);
            MPEventManager.Instance.AddNewEvent(MPETypes.Form_Main);
            QuestMgr.Instance.Init();
            QuestMgr.Instance.AcceptAllQuest();
            m_bshow = true;
            m_init = true;
            // Sends three gt_init_info events, carrying the title level, the love-value balance
            // and the gold-coin balance, followed by a gt_log_in success event. Each one is a
            // separate JSON object.
            TitleAttri title = TitleAttri.GetTitle();
            {
                JsonData jsonModel = new JsonData();
                jsonModel["lev"] = title.id;
                AppGame.Instance.SendCount("gt_init_info", jsonModel.ToJson());
            }
            {
                JsonData jsonModel = new JsonData();
                jsonModel["coin_type"] = "爱心值";
                jsonModel["coin_left"] = RoomManager.Instance.m_visitingGroup.LoveNum;
                AppGame.Instance.SendCount("gt_init_info", jsonModel.ToJson());
            }
            {
                JsonData jsonModel = new JsonData();
                jsonModel["coin_type"] = "金币";
                jsonModel["coin_left"] = RoomManager.Instance.Money;
                AppGame.Instance.SendCount("gt_init_info", jsonModel.ToJson());
            }
            {
                JsonData jsonModel = new JsonData();
                jsonModel["status"] = "success";
                AppGame.Instance.SendCount("gt_log_in", jsonModel.ToJson());
            }
        }

        /// <summary>
        /// Main tick. It returns early while uninitialised, while there are no rooms or while
        /// hidden. It then updates the guide, shows or hides each room, recomputes the sell button,
        /// and calls the quest, employee, shop, visiting-group, main-view, game-order and quest
        /// updates.
        /// </summary>
        public void UpdateEx()
        {
            if (!m_init)
                return;

            if (m_lstRoom.Count == 0)
                return;
            if (!m_bshow)
                return;
            if (AppGame.Instance.m_gameguid)
            {
                m_CGuide.UpdateEx();
            }

            m_bhavesellPig = false;

            for (int roomID = 0; roomID < m_lstRoom.Count; ++roomID)
            {
                Room room = m_lstRoom[roomID];

                // 如果一个房间还没开锁 且 没有开锁中
                if (roomID > 0 && room.m_roomLv == 0)
                {
                    if (room.gameObject.activeSelf)
                    {                      
                        room.gameObject.SetActive(false);
                    }

                    // A locked room stays hidden but is still updated while m_beginUpLv is set.
                    if (room.m_beginUpLv)
                    {
                        room.UpdateRoom();
                    }
                }
                else
                {
                    if (!room.gameObject.activeSelf)
                    {
                        room.gameObject.SetActive(true);
                    }

                    // Only rooms that are visible here can set m_bhavesellPig, so sellable pigs in
                    // a hidden room never turn the button on.
                    room.UpdateRoom();

                    if (room.GetCanSellPig().Count > 0)
                        m_bhavesellPig = true;
                }
            }
            // The button is activated only when it is not already active and enabled, but it is
            // deactivated on every pass where no room has pigs to sell.
            if (m_bhavesellPig)
            {
                if (!MainView.Instance.btnSell.isActiveAndEnabled)
                    MainView.Instance.btnSell.gameObject.SetActive(true);
            }
            else
                MainView.Instance.btnSell.gameObject.SetActive(false);

            // The count rises to 51 before it exceeds 50 and resets, so QuestMgr.UpdateEx runs on
            // every 51st call.
            m_updateCount++;
            if (m_updateCount > 50)
            {
                m_updateCount = 0;
                QuestMgr.Instance.UpdateEx();
            }

            // The employee home, the employees, the shop and the visiting group are used without
            // null checks, while MainView and the game order are checked first.
            m_employeeHome.UpdateEx();
            for (int i = 0; i < m_Employee.Length; i++)
            {
                m_Employee[i].UpdateEx();
            }
            m_xiaofeixiang.UpdateEx();
            m_visitingGroup.UpdateEx();

            if (MainView.Instance != null)
                MainView.Instance.UpdateEx();

            if (m_gameOrder != null)
                m_gameOrder.UpdateEx();
            m_quest.Update();
            
        }

        /// <summary>
        /// Instantiates the shared "TrainingParent" model under this manager, moves it to pos in
        /// world space, and copies the home marker's local rotation; the added component shares g's
        /// transform.
        /// </summary>
        public EmployeeHome AddEmployeeHome(Vector3 pos)
        {
            var g = Instantiate(ResourceManager.Instance.GetModel("TrainingParent") as GameObject,
                                Vector3.zero,
                                Quaternion.identity);
            g.transform.name = "EmployeeHomeParent";
            g.transform.parent = transform;
            g.transform.localPosition = Vector3.zero;

            EmployeeHome home = g.AddComponent<EmployeeHome>();
            home.transform.position = pos;
            home.transform.localRotation = gb_yuangongHomePos.transform.localRotation;
            return home;
        }

        /// <summary>
        /// Same construction as AddEmployeeHome, but it takes the rotation from the shop marker
        /// instead.
        /// </summary>
        public XiaoFeiXiang AddXiaoFeiXiang(Vector3 pos)
        {
            var g = Instantiate(ResourceManager.Instance.GetModel("TrainingParent") as GameObject,
                                Vector3.zero,
                                Quaternion.identity);
            g.transform.name = "xiaofeixiang";
            g.transform.parent = transform;
            g.transform.localPosition = Vector3.zero;

            XiaoFeiXiang xf = g.AddComponent<XiaoFeiXiang>();
            xf.transform.position = pos;

            xf.transform.localRotation = gb_XiaoFeiXiangPos.transform.localRotation;

            return xf;
        }

        /// <summary>
        /// Matches on m_id rather than on list position. In CreateWorld the two are the same,
        /// because AddRoom(i) is called with the index i.
        /// </summary>
        public Room GetRoom(int id)
        {
            foreach (var r in m_lstRoom)
            {
                if (r.m_id == id)
                    return r;
            }
            return null;
        }

        /// <summary>
        /// Creates an empty object under AppGame's _ObjectRoot, names it after the current list
        /// count (room_0 to room_3 in CreateWorld), and calls SetId, then Init at level 0, then
        /// AddModel before appending it.
        /// </summary>
        public Room AddRoom(int id)
        {
            var g = new GameObject();
            g.transform.parent = AppGame.Instance._ObjectRoot.transform;
            g.transform.name = "room_" + m_lstRoom.Count;

            Room r = g.AddComponent<Room>();

            r.SetId(id);
            r.Init(0, false);
            r.AddModel();
            m_lstRoom.Add(r);

            return r;
        }

        #region bag物品
        /// <summary>
        /// 添加背包物品
        /// </summary>
        /// <param name="typ"></param>
        /// <param name="id"></param>
        /// <param name="num"></param>
        public void AddBagItem(ShopItemType typ, int id, int num)
        {
            for (int i = 0; i < m_bag.Count; i++)
            {
                var item = m_bag[i] as BagItem;
                if (item._id == id && item._type == typ)
                {
                    item._num += num;
                    MPEventManager.Instance.AddNewEvent(MPETypes.Save);
                    return;
                }
            }

            BagItem nBagItem = new BagItem(typ, id, num);
            m_bag.Add(nBagItem);
            MPEventManager.Instance.AddNewEvent(MPETypes.Save);
        }

        /// <summary>
        /// 背包中是否有该物品
        /// </summary>
        /// <param name="type"></param>
        /// <param name="id"></param>
        public bool BagHaveItem(ShopItemType type, int id)
        {
            for (int i = 0; i < m_bag.Count; i++)
            {
                var item = m_bag[i] as BagItem;
                if (item._id == id && item._type == type)
                {
                    return true;
                }
            }

 
            return false;
        }
        /// <summary>
        /// 获取对应种类的物品1
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public BagItem GetBagItem(ShopItemType type)
        {
            for (int i = 0; i < m_bag.Count; i++)
            {
                var item = m_bag[i] as BagItem;
                if (item._type == type)
                {
                    return item;
                }
                
            }
            return null;
        }
        /// <summary>
        /// 获取对应种类的物品2
        /// </summary>
        /// <param name="type"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public BagItem GetBagItem(ShopItemType type, int id)
        {
            for (int i = 0; i < m_bag.Count; i++)
            {
                var item = m_bag[i] as BagItem;
                if (item._type == type && item._id == id)
                {
                    return item;
                }

            }
            return null;
        }
        /// <summary>
        /// 获取剩余上物品个数
        /// </summary>
        /// <param name="type"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public int GetBagItemNum(ShopItemType type, int id)
        {
            for (int i = 0; i < m_bag.Count; i++)
            {
                var item = m_bag[i] as BagItem;
                if (item._type == type && item._id == id)
                {
                    return item._num;
                }

            }
            return 0;
        }

        /// <summary>
        /// 删除背包物品
        /// </summary>
        /// <param name="type"></param>
        /// <param name="id"></param>
        /// <param name="num"></param>
        public bool RemoveBagItem(ShopItemType type, int id, int num,bool buser = true)
        {
            for (int i = 0; i < m_bag.Count; i++)
            {
                var item = m_bag[i] as BagItem;
                if (item._type == type && item._id == id)
                {
                    if (item._num > num)
                    {
                        item._num -= num;
                        if (buser)
                            MPEventManager.Instance.AddNewEvent(MPETypes.Save);
                        return true;
                    }
                    else if (item._num == num)
                    {
                        m_bag.Remove(item);
                        if (buser)
                            MPEventManager.Instance.AddNewEvent(MPETypes.Save);
                        return true;
                    }
                }
            }
            //bag item出问题了
            if(buser)
               MPEventManager.Instance.AddNewEvent(MPETypes.Save);
            return false;
        }
        #endregion

        /// <summary>
        /// Stops at the last room; ShowRoom ignores the id and shows every room.
        /// </summary>
        public void ShowNextRoom()
        {
            if (m_currentShowRoom < m_lstRoom.Count - 1)
            {
                m_currentShowRoom++;
            }
            ShowRoom(m_currentShowRoom);
        }

        /// <summary>
        /// Stops at room 0; like ShowNextRoom, it then redraws every room through ShowRoom.
        /// </summary>
        public void ShowPreRoom()
        {
            if (m_currentShowRoom > 0)
            {
                m_currentShowRoom--;
            }
            ShowRoom(m_currentShowRoom);
        }

        /// <summary>
        /// Also shows the employee home and the shop, so it must not be called before CreateWorld
        /// has created them.
        /// </summary>
        public void ShowRoom(int id)
        {
            for (int i = 0; i < m_lstRoom.Count; i++)
            {
                m_lstRoom[i].ShowModel(true, false);
            }
            m_employeeHome.ShowModel(true);

            m_xiaofeixiang.ShowModel(true);
        }

        /// <summary>
        /// 获取可售出猪总数
        /// </summary>
        public int GetSellPigNum()
        {
            int num = 0;
            for (int i = 0; i < m_lstRoom.Count; i++)
            {
                num += m_lstRoom[i].GetSellPigCount();
            }
            return num;
        }

        /// <summary>
        /// 获取可售出猪种类总数
        /// </summary>
        public int GetSellPigType()
        {
            int num = 0;
            for (int i = 0; i < m_lstRoom.Count; i++)
            {
                num += m_lstRoom[i].m_lstSellPigNum.Count;
            }
            return num;
        }

        /// <summary>
        /// Merges the rooms' per-type counts into one SIcon per type. For example, type 2 with 3 in
        /// room 0 and 4 in room 1 becomes one SIcon(2, 7).
        /// </summary>
        public List<UIItemData> GetAllSellPig()
        {
            List<UIItemData> lst = new List<UIItemData>();
            for (int i = 0; i < m_lstRoom.Count; i++)
            {
                Room r = m_lstRoom[i];

                for (int j = 0; j < r.m_lstSellPigNum.Count; j++)
                {
                    bool bjia = false;
                    for (int k = 0; k < lst.Count; k++)
                    {
                        SIcon icon = lst[k] as SIcon;
                        if (icon._type == r.m_lstSellPigNum[j].type)
                        {
                            icon._num += r.m_lstSellPigNum[j].num;
                            bjia = true;
                            break;
                        }
                    }
                    if (!bjia)
                    {
                        SIcon icon = new SIcon(r.m_lstSellPigNum[j].type,r.m_lstSellPigNum[j].num);
                        lst.Add(icon);
                    }
                }
              
            }

            return lst;
        }

        /// <summary>
        /// Sums, over all rooms, the m_lstSellPigNum entries of one type. Sell adds to these lists
        /// through AddSellPigNum.
        /// </summary>
        public int GetSellPigNumByType(int type)
        {
            int num = 0;
            for (int i = 0; i < m_lstRoom.Count; i++)
            {
                Room r = m_lstRoom[i];
                for (int j = 0; j < r.m_lstSellPigNum.Count; j++)
                {
                    if (r.m_lstSellPigNum[j].type == type)
                    {
                        num += r.m_lstSellPigNum[j].num;
                    }
                }

            }

            return num;
        }

        /// <summary>
        /// Counts Training bag entries whose template type is Run, one per entry regardless of its
        /// _num, plus every run slot in any room whose m_id is above 0.
        /// </summary>
        public int GetRunNum()
        {
            int num = 0;
            foreach (var i in m_bag)
            {
                var item = i as BagItem;
                if (item._type == ShopItemType.Training)
                {
                    if (TrainingAttri.mTemplateList[item._id].type == (int)TrainingType.Run)
                    {
                        num++;
                    }
                } 
            }
            for (int i = 0; i < m_lstRoom.Count; i++)
            {
                Room r = m_lstRoom[i];
                for (int j = 0; j < r.m_run.Length; j++)
                {
                    if (r.m_run[j].m_id > 0)
                    {
                        num++;

                    }
                }
            }
            return num;
        }

        /// <summary>
        /// Same count for Swim, except that each room has a single swim slot, which counts when its
        /// m_id is not -1.
        /// </summary>
        public int GetSwimNum()
        {
            int num = 0;
            foreach (var i in m_bag)
            {
                var item = i as BagItem;
                if (item._type == ShopItemType.Training)
                {
                    if (TrainingAttri.mTemplateList[item._id].type == (int)TrainingType.Swim)
                    {
                        num++;
                    }
                }
            }
            for (int i = 0; i < m_lstRoom.Count; i++)
            {
                if (m_lstRoom[i].m_swim.m_id != -1)
                {
                    num++;
                }
            }
            return num;
        }
        

        /// <summary>
        /// Counts rooms whose baby machine's id equals lv.
        /// </summary>
        public int GetBBByLv(int lv)
        {
            int num = 0;
            for (int i = 0; i < m_lstRoom.Count; i++)
            {
                if (lv == m_lstRoom[i].m_bbMachine.id)
                {
                    num ++;
                }
            }
            return num;
        }

        /// <summary>
        /// Counts rooms whose chemical machine's id equals lv.
        /// </summary>
        public int GetChemicalNumByLv(int lv)
        {
            int num = 0;
            for (int i = 0; i < m_lstRoom.Count; i++)
            {
                if (lv == m_lstRoom[i].m_chemicalMachine.id)
                {
                    num++;
                }
            }
            return num;
        }

        /// <summary>
        /// 获取大于等于lv级的猪栏数
        /// </summary>
        /// <param name="lv"></param>
        /// <returns></returns>
        public int GetRoomNumByLv(int lv)
        {
            int num = 0;
            foreach (var r in m_lstRoom)
            {
                if (r.m_roomLv >= lv)
                {
                    num++;
                }
            }
            return num;
        }

        /// <summary>
        /// 获取所有化肥机可卖出化肥数
        /// </summary>
        /// <returns></returns>
        public int GetSellHuaFeiNum()
        {
            int num = 0;
            foreach (var r in Instance.m_lstRoom)
            {
                num += r.m_chemicalMachine.m_sellNum;
            }
            return num;
        }

        /// <summary>
        /// 获取所有化肥机的库存量
        /// </summary>
        /// <returns></returns>
        public int GetHuaFeiNum()
        {
            int nNum = 0;
            foreach (var r in Instance.m_lstRoom)
            {
                nNum += r.m_chemicalMachine.NUM;
            }
            return nNum;
        }

        /// <summary>
        /// 从化肥机中删除下肥料
        /// </summary>
        /// <param name="num"></param>
        public void DelHuaFeiNum(int num)
        {
            int remaining = num;
            foreach (var r in Instance.m_lstRoom)
            {
                // When a room holds less than is still needed, it is emptied, and the rest is taken
                // from the next rooms.
                if (remaining > r.m_chemicalMachine.NUM)
                {
                    remaining -= r.m_chemicalMachine.NUM;
                    r.m_chemicalMachine.SetNum(-r.m_chemicalMachine.NUM);
                    r.m_chemicalMachine.DeleteHuaFei();
                }
                else
                {
                    r.m_chemicalMachine.SetNum(-remaining);
                    r.m_chemicalMachine.DeleteHuaFei();
                    break;
                }
            }
        }

        #region 物品任务进度更新
        /// <summary>
        /// Each food purchase adds num to both the overall food quest and the per-type food quest.
        /// </summary>
        public void AddBuyFoodNum(int type,int num)
        {
            QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.FoodNum,0, num);
            QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.FoodTypeNum,type, num);
        }
        #endregion
        /// <summary>
        /// 获取所有可以购买的猪栏
        /// </summary>
        /// <returns></returns>
        public List<int> GetAllCanBuyPigType()
        {
            List<int> lst = new List<int>();
            if (Instance.m_lstRoom.Count == 0)
                return lst;
            lst.Clear();
            foreach (var r in Instance.m_lstRoom)
            {
                if (r.m_roomLv == 0)  continue;
                foreach (var t in PigAttribute.mTemplateList)
                {
                    if (r.m_roomLv < t.Value.roomLv || !t.Value.roomId.Contains(r.m_id + 1))
                        continue;
                    // 判断猪之间的关系
                    if (t.Value.m_needPigNum > 0)
                    {
                        if (t.Value.m_bAllroom)
                        {
                            if(Instance.GetSellPigNumByType(t.Value.m_needPigtype) < t.Value.m_needPigNum)
                                continue;
                        }
                        else
                        {
                            if (r.GetSellPigCount(t.Value.m_needPigtype) < t.Value.m_needPigNum)
                                continue;
                        }                      
                    }
                    // Templates that need unlocking are offered only once their id is in
                    // m_lstunlockPig.
                    if (PigAttribute.NeedUnlock(t.Value.id))
                    {
                        if (Instance.m_lstunlockPig.Contains(t.Value.id))
                        {
                            lst.Add(t.Value.id);
                        }
                    }
                    else
                    {
                        lst.Add(t.Value.id);
                    }
                }
            }

            return lst;
        }
        /// <summary>
        /// 所有猪栏最大猪数量
        /// </summary>
        /// <returns></returns>
        public int GetAllRoomMaxPigNum()
        {
            int num = 0;
            foreach (var r in Instance.m_lstRoom)
            {
                if (r.m_roomLv > 0)
                    num += r.GetMaxPigNum();
            }
            return num;
        }
        /// <summary>
        /// 所有猪栏猪当前数量
        /// </summary>
        /// <returns></returns>
        public int GetAllRoomCurrentPigNum()
        {
            int num = 0;
            foreach (var r in Instance.m_lstRoom)
            {
                if (r.m_roomLv > 0)
                    num += r.m_lstPig.Count;
            }
            return num;
        }
        /// <summary>
        /// 所有猪栏当前猪种类
        /// </summary>
        /// <returns></returns>
        public List<int> GetAllRoomCurrentPigType(ref bool bcanSell)
        {
            List<int> lst = new List<int>();
            foreach (var r in Instance.m_lstRoom)
            {
                if (r.m_roomLv > 0)
                {
                    for (int j = 0; j < r.m_lstPig.Count; j++)
                    {
                        if (r.m_lstPig[j].m_bQuest)  continue;
                        if (r.m_lstPig[j].CanSell() && !lst.Contains(r.m_lstPig[j].m_attr.id))
                        {
                            lst.Add(r.m_lstPig[j].m_attr.id);
                        }
                    }
                }
            }

            if (lst.Count == 0)
            {
                foreach (var r in Instance.m_lstRoom)
                {
                    if (r.m_roomLv > 0)
                    {
                        for (int j = 0; j < r.m_lstPig.Count; j++)
                        {
                            if (r.m_lstPig[j].m_bQuest)
                                continue;
                            if (!lst.Contains(r.m_lstPig[j].m_attr.id))
                            {
                                lst.Add(r.m_lstPig[j].m_attr.id);
                            }
                        }
                    }
                }
                bcanSell = false;
                return lst;
            }
            bcanSell = true;
            return lst;

        }
        /// <summary>
        /// 所有猪栏猪当前数量
        /// </summary>
        /// <returns></returns>
        public int GetAllRoomCurrentPigNum(int type, bool bhavequest = false)
        {
            int num = 0;
            foreach (var r in Instance.m_lstRoom)
            {
                if (r.m_roomLv > 0)
                    num += r.GetPigNum(type,bhavequest);
            }
            return num;
        }

        /// <summary>
        /// Clears m_init first, so UpdateEx stops touching the rooms before they are destroyed.
        /// Destroy takes effect at the end of the frame; the list is emptied at once.
        /// </summary>
        public void DeleteRoom()
        {
            m_init = false;
            for (int i = 0; i < m_lstRoom.Count; i++)
            {
                Destroy(m_lstRoom[i].gameObject);
            }
            m_lstRoom.Clear();
            Resources.UnloadUnusedAssets();

            System.GC.Collect();
        }



        /// <summary>
        /// Sets the room index without a range check and queues a main-form refresh.
        /// </summary>
        public void ShowRoomInfo(int id)
        {
            m_currentShowRoom = id;
            MPEventManager.Instance.AddNewEvent(MPETypes.Form_Main);
        }

        /// <summary>
        /// Ensures the offline food check is scheduled only once during this component's lifetime.
        /// </summary>
        private bool m_bShowTips = false;
        /// <summary>
        /// 离线更新（1）
        /// </summary>
        void EmployeeOffLine()
        {
            m_lstOffLinedata.Clear();
            for (int i = 0; i < m_Employee.Length; i++)
            {
                if(m_Employee[i].BHave)
                {
                    for (int j = 0; j < m_lstRoom.Count; j++)
                    {
                        m_Employee[i].OffLineWork(m_lstRoom[j]);
                    }
                }          
            }
            if (!m_bShowTips)
            {
                // Invoke looks the method up by its name string, so renaming ShowOffLineTips
                // without updating this string stops the call.
                Invoke("ShowOffLineTips",0.3f);
                m_bShowTips = true;
            }
        }

        /// <summary>
        /// 显示物品过期提示（2）
        /// </summary>
        public void ShowOffLineTips()
        {
            for (int i = 0; i < m_lstRoom.Count; i++)
            {
                m_lstRoom[i].CheckNowFood();
            }
        }

        /// <summary>
        /// Gathers the non-empty text from each employee slot whose m_id is not 0, and opens the
        /// employee tips form with it. When there is nothing to show, it pops a "no information"
        /// message box instead.
        /// </summary>
        public void ShowEmployeeTips()
        {
            m_lstOffLinedata.Clear();
            for (int i = 0; i < m_Employee.Length; i++)
            {
                if (m_Employee[i].m_id != 0)
                {
                    string strtext = m_Employee[i].GetText();
                    if (!string.IsNullOrEmpty(strtext))
                        m_lstOffLinedata.Add(new EmployeeData(m_Employee[i], strtext));
                }              
            }
            if (m_lstOffLinedata.Count > 0)
            {
                EmployeeTips ui = MainUILayer.Instance.PushForm("Employeetips") as EmployeeTips;
                ui.ShowContent(m_lstOffLinedata);
            }
            else
                HintUILayer.Instance.PopMsgBox("没有信息", false, false);
        }
        /// <summary>
        /// 获取可出售的猪
        /// </summary>
        /// <returns></returns>
        public List<UIItemData> GetCanSellPig()
        {
            List<UIItemData> lst = new List<UIItemData>();
            for (int i = 0; i < m_lstRoom.Count; i++)
            {
                for (int j = 0; j < m_lstRoom[i].m_lstPig.Count; j++)
                {
                    Pig p = m_lstRoom[i].m_lstPig[j];
                    if (p.m_bQuest)
                        continue;
                    if (p.CanSell())
                    {
                        bool bjia = false;
                        for (int k = 0; k < lst.Count; k++)
                        {
                            SellPigDate sellEntry = lst[k] as SellPigDate;
                            if (sellEntry.p.m_attr.id == p.m_attr.id)
                            {
                                sellEntry.num++;
                                bjia = true;
                                break;
                            }
                        }
                        if (!bjia)
                        {
                            SellPigDate sellEntry = new SellPigDate();
                            sellEntry.p = p;
                            sellEntry.num = 1;
                            lst.Add(sellEntry);
                        }

                    }
                }
            }
            return lst;
        }

        /// <summary>
        /// 某一种猪可以出售的数量
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public int GetCanSellPigNum(int type,bool bquest = false)
        {
            int num = 0;
            for (int i = 0; i < m_lstRoom.Count; i++)
            {
                for (int j = 0; j < m_lstRoom[i].m_lstPig.Count; j++)
                {
                    Pig p = m_lstRoom[i].m_lstPig[j];
                    if (bquest)
                    {
                        if (p.m_attr.id == type &&  p.m_bQuest && p.CanSell())
                        {
                            num++;
                        } 
                    }
                    else
                    {
                        if (p.m_attr.id == type && !p.m_bQuest && p.CanSell())
                        {
                            num++;
                        }
                    }

                }
            }
            return num;
        }

        /// <summary>
        /// Counts sellable non-quest pigs whose template roomId list contains 5.
        /// </summary>
        public int GetCanSellSpecialPigNum()
        {
            int num = 0;
            for (int i = 0; i < m_lstRoom.Count; i++)
            {
                for (int j = 0; j < m_lstRoom[i].m_lstPig.Count; j++)
                {
                    Pig p = m_lstRoom[i].m_lstPig[j];

                    if (p.m_attr.roomId.Contains(5) && !p.m_bQuest && p.CanSell())
                    {
                        num++;
                    }

                }
            }
            return num;
        }

        /// <summary>
        /// 出售猪
        /// </summary>
        /// <param name="num">数量</param>
        /// <param name="type">猪的类型</param>
        /// <param name="bQuest">是否是任务猪</param>
        /// <returns></returns>
        public int Sell(int num,int type, bool bQuest = false,bool bdel = false,bool m_bAddQuestCount = true)
        {
            int kenum = num;
            int total = 0;
            for (int i = 0; i < m_lstRoom.Count; i++)
            {
                //删除猪  与结算分开
                for (int j = m_lstRoom[i].m_lstPig.Count - 1; j >= 0; j--)
                {
                    Pig p = m_lstRoom[i].m_lstPig[j];
                    if (bQuest)
                    {
                        if (kenum > 0 && p.m_bQuest && p.m_attr.id == type && p.CanSell())
                        {
                            kenum--;
                            if (m_bAddQuestCount)
                                m_lstRoom[i].AddSellPigNum(p.m_attr.id,1);
                            // The price is read before DeletePig removes the pig.
                            total += p.GetPrice();
                            m_lstRoom[i].DeletePig(p);
                        }
                    }
                    else
                    {
                        if (kenum > 0 && !p.m_bQuest && p.m_attr.id == type && p.CanSell())
                        {
                            kenum--;
                            if (m_bAddQuestCount)
                                m_lstRoom[i].AddSellPigNum(p.m_attr.id, 1);
                            total += p.GetPrice();
                            m_lstRoom[i].DeletePig(p);
                        }
                    }

                }
            }

            MainView.Instance.SetHidebuyPigbtn();

            MPEventManager.Instance.AddNewEvent(MPETypes.Form_Main);
            return total;
        }

        /// <summary>
        /// 删除任务猪
        /// </summary>
        /// <param name="num">数量</param>
        /// <param name="type">猪的类型</param>
        /// <returns></returns>
        public int DellPig(int num, int type)
        {
            int kenum = num;

            for (int i = 0; i < m_lstRoom.Count; i++)
            {
                for (int j = m_lstRoom[i].m_lstPig.Count-1; j >= 0 ; j--)
                {
                    Pig p = m_lstRoom[i].m_lstPig[j];
                    if (kenum > 0 && p.m_bQuest && p.m_attr.id == type)
                    {
                        kenum--;
                        m_lstRoom[i].DeletePig(p);
                    }

                }
            }
            MPEventManager.Instance.AddNewEvent(MPETypes.Form_Main);
            return 0;
        }

        /// <summary>
        /// 获取猪最少的房间
        /// </summary>
        public Room GetMinPigCountRoom()
        {
            Room min = m_lstRoom[0];
            for (var i = 1; i < m_lstRoom.Count; i++)
            {
                if (m_lstRoom[i].m_roomLv > 0 && min.m_lstPig.Count > m_lstRoom[i].m_lstPig.Count)
                {
                    min = m_lstRoom[i];
                }
            }
            return min;
        }
    }
}
