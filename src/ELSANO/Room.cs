/*
 * Models one pig pen: its pigs, a queue of timed food items, three running machines, a swim pool,
 * a grass feeder, two other machines, timers for level-up, tax, growth and spawned dropping
 * objects, and the scene objects that show all of these. A pen is set up in order: SetId picks the
 * unlock template, then Init (new pen) or Load (saved pen) sets the level and m_init. Load and
 * Save call into m_swim, m_run, m_SiChao, m_bbMachine and m_chemicalMachine, so AddModel must have
 * created them first. UpdateRoom is the per-tick driver for growth, spawning, disease, level-up
 * completion, food use and the child objects. Time always comes from
 * AppGame.Instance.GetCurrentTime(), and the static gbNav is shared by every pen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ELSANO
{
    /// <summary>
    /// Child objects (pigs, machines, spawned droppings, the pen prefab) are all parented under
    /// this component's transform.
    /// </summary>
    public class Room : MonoBehaviour
    {
        /// <summary>
        /// Index into RoomManager.gb_roomPoint and the key for Roomunlockatt; scene names add one
        /// to it, so pen 0 looks for "navPlane1". Pen 0 is also exempt from the tax stop in
        /// CanWork.
        /// </summary>
        public int m_id;
        /// <summary>
        /// Key into PigRoom.mTemplateList. Level 0 is the locked state, and MaxLv is the top.
        /// </summary>
        public int m_roomLv;
        /// <summary>
        /// Template for m_roomLv. It is cached, so code that changes m_roomLv must also refresh
        /// this field, as Init and Load do.
        /// </summary>
        private PigRoom m_attr;
        public GameObject m_gameobject;
        public GameObject m_gameobjectPos;
        /// <summary>
        /// Sold-pig totals, one QuestData per pig type, merged by AddSellPigNum. CanUpLevel
        /// compares the sum against the level template.
        /// </summary>
        public List<QuestData> m_lstSellPigNum = new List<QuestData>();
        public List<Pig> m_lstPig = new List<Pig>();
        /// <summary>
        /// Entries are always cast back to FoodEx. Items are chained by startTime/endTime, and bUse
        /// marks those already given a real eating window.
        /// </summary>
        public List<UIItemData> m_lstFood = new List<UIItemData>();
        /// <summary>
        /// Three running machines. Slot i uses anchors gb_paobuji[i] and gb_paobujiJRW[i].
        /// </summary>
        public Training[] m_run = new Training[3];
        public DateTime m_lastCreateCleanNoticeTime;
        public DateTime m_createTime;
        /// <summary>
        /// Screen-space height added to the upgrade label's position in UpLevel.
        /// </summary>
        public float m_diffH = 0.39f;
        public bool m_RoomInUnLock;
        /// <summary>
        /// True while an unlock or upgrade timer runs from m_beginUplvTime. CanUpLevel and
        /// CanUnLockRoomIn refuse to start another while it is set.
        /// </summary>
        public bool m_beginUpLv;
        public DateTime m_beginUplvTime;
        public const int MaxLv = 5;
        public DateTime m_showCleanBtnTime;
        /// <summary>
        /// Seconds taken off the upgrade or unlock duration. ReduceUpLevelTime adds to it, and
        /// UpLevel subtracts it from the base time.
        /// </summary>
        public int m_uplevelReduceTime;
        public GameObject[] gb_ZhuLanPos = new GameObject[5];
        /// <summary>
        /// Static, so every pen writes to it. GetRandomPos re-finds it when its name does not match
        /// this pen's plane.
        /// </summary>
        public static GameObject gbNav;
        public GameObject[] gb_paobuji = new GameObject[3];
        public GameObject[] gb_paobujiJRW = new GameObject[3];
        public bool m_showCleanBtn;
        public bool m_init = false;
        public Training m_swim;
        public BBMachine m_bbMachine;
        public ChemicalMachine m_chemicalMachine;
        public CSiChao m_SiChao;
        private Vector3 m_length;
        /// <summary>
        /// World-unit width and depth of the whole nav area, set in Init. GetRandomPos scales them
        /// by its rate argument.
        /// </summary>
        private float m_xLenth;
        private float m_zLenth;
        private Vector3 m_lengthbb;
        /// <summary>
        /// Same measures taken from the first nav mesh only.
        /// </summary>
        private float m_xLenthbb;
        private float m_zLenthbb;
        public Roomunlockatt m_roomUnlockAtt;
        public GameObject gb_zhuwodian;
        public GameObject gb_huodongdian;
        public GameObject gb_bbsjq;
        public GameObject gb_huafei;
        public GameObject gb_huafei1;
        public GameObject gb_youyongchi;
        public GameObject gb_youyongchiInPos;
        public GameObject gb_shiChao;
        public GameObject gb_pigChuShengDian;
        public DateTime m_lastJiashuTime;
        public DateTime m_lastTaxTime;
        /// <summary>
        /// Saved count of spawned dropping objects. UpdateRoom resets it to m_lstgbBB.Count, and
        /// RemoveBB decrements it.
        /// </summary>
        public int m_bbNum = 0;
        /// <summary>
        /// UpdateRoom spawns nothing before this time. It moves forward one minute only when a
        /// spawn happens.
        /// </summary>
        public DateTime m_nextGenBBDateTime;
        /// <summary>
        /// Live dropping objects. UpdateRoom stops spawning once it holds 20, and RemoveBB removes
        /// them by name.
        /// </summary>
        public List<GameObject> m_lstgbBB = new List<GameObject>();
        public int m_allTax = 0;
        /// <summary>
        /// Area used by BInHome. It is set only inside GetRandomPos, to a fixed 16x10x20 box around
        /// nav1.
        /// </summary>
        private Bounds m_bounds;
        private Bounds m_bounds1;
        private Bounds m_bounds2;
        private GameObject gb_nav1;
        /// <summary>
        /// Receives CanUpLevel's tip in UpdateRoom. Its text is not shown from here.
        /// </summary>
        private string m_notice = "";
        /// <summary>
        /// One-shot flag: UpdateRoom posts the level-up badge state once and then clears it.
        /// </summary>
        public bool m_needCheck = true;
        public TimeShow m_roomUpTime;
        public GameObject m_iconNofood;
        public GameObject m_gbunlokpoint;
        private DateTime m_lastAddGrowUpTime;
        private DateTime m_lastshowBBTime;
        private DateTime m_lastIllTime;
        private DateTime m_lastAddBBTime;
        private bool m_bshowNofood = false;
        private int m_healthPigCount = 0;

        private int m_FrameNum = 50;

        public bool m_haveFood = false;
        /// <summary>
        /// Food item being eaten now, set by UpdateFood. Save does not write it, so it is null
        /// after Load until UpdateFood starts an item.
        /// </summary>
        public FoodEx m_currentFood = null;
        public int m_nodiePigCount;
        /// <summary>
        /// Throttle for UpdateFood, which re-runs CheckFoodInLogin once more than 19 minutes have
        /// passed since this time.
        /// </summary>
        private DateTime m_lastUpdateTime;

        /// <summary>
        /// Lazy template lookup. When the level has no template it logs the level and returns null,
        /// and the next access tries again.
        /// </summary>
        public PigRoom Attr
        {
            get
            {
                if (m_attr == null)
                {
                    if (PigRoom.mTemplateList.TryGetValue(m_roomLv, out m_attr) == false)
                    {
                        Debug.LogError(m_roomLv);
                    }
                }
                return m_attr;
            }
        }

        /// <summary>
        /// Pen 0 is marked as unlocked inside at once, and its reduce time is set to the current
        /// template's upgradeTime. A missing unlock template only logs, leaving m_roomUnlockAtt
        /// null, and CanUnLockRoomIn then lets the unlock pass.
        /// </summary>
        public void SetId(int id)
        {
            if (RoomManager.Instance == null)
            {
                Debug.LogError("RoomManager.Instance == null");
            }
            m_id = id;
            // Attr here reads m_roomLv as it stands before Init or Load, which is 0 unless set
            // earlier.
            if (m_id == 0)
            {
                m_RoomInUnLock = true;
                m_uplevelReduceTime = Attr.upgradeTime;
            }
            if (Roomunlockatt.mTemplateList.TryGetValue(m_id, out m_roomUnlockAtt) == false)
            {
                Debug.LogError(m_id);
            }
            m_lastUpdateTime = AppGame.Instance.GetCurrentTime();
        }

        /// <summary>
        /// Reads fields in exactly the order Save writes them; a change to one must be mirrored in
        /// the other. Sold counts are cleared first, but pigs and food are appended to whatever the
        /// lists already hold.
        /// </summary>
        public void Load(BinaryReader reader)
        {
            m_id = reader.ReadInt32();
            m_roomLv = reader.ReadInt32();
            int count = reader.ReadInt32();
            m_lstSellPigNum.Clear();
            for (int i = 0; i < count; i++)
            {
                QuestData qd = new QuestData();
                qd.Load(reader);
                m_lstSellPigNum.Add(qd);
            }
            count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                // AddPig creates the pig's GameObject at a random spot first. m_room is set before
                // pig.Load so the pig can reach its pen while reading.
                Pig pig = AddPig();
                pig.m_room = this;
                pig.Load(reader);
            }
            m_lastCreateCleanNoticeTime = DateTime.FromFileTime(reader.ReadInt64());
            m_uplevelReduceTime = reader.ReadInt32();
            count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                FoodEx fd = new FoodEx();
                fd.Load(reader);
                m_lstFood.Add(fd);
            }
            m_beginUpLv = reader.ReadBoolean();
            // The start time is only present in the stream when the flag was true, matching Save.
            if (m_beginUpLv == true)
            {
                m_beginUplvTime = DateTime.FromFileTime(reader.ReadInt64());
            }
            // The indexer throws KeyNotFoundException for an unknown level, unlike Attr.
            m_attr = PigRoom.mTemplateList[m_roomLv];
            // These objects must already exist; AddModel creates them.
            m_swim.Load(reader);
            for (int i = 0; i < 3; i++)
            {
                m_run[i].Load(reader);
            }
            m_SiChao.Load(reader);
            m_bbMachine.Load(reader);
            m_chemicalMachine.Load(reader);
            m_RoomInUnLock = reader.ReadBoolean();

            m_lastJiashuTime = DateTime.FromFileTime(reader.ReadInt64());
            m_lastTaxTime = DateTime.FromFileTime(reader.ReadInt64());
            m_allTax = reader.ReadInt32();
            m_lastAddGrowUpTime = DateTime.FromFileTime(reader.ReadInt64());
            // Runs after both growth timestamps and the pigs are read but before the remaining
            // fields, so offline growth uses the saved window.
            JiaShuOffLine();
            m_bbNum = reader.ReadInt32();
            m_nextGenBBDateTime = DateTime.FromFileTime(reader.ReadInt64());

            // Enables UpdateRoom for this pen.
            m_init = true;
        }

        /// <summary>
        /// Credits offline growth for the 30-minute window that follows m_lastJiashuTime. Example:
        /// window 10:00–10:30, last growth 10:10, now 11:00 gives 1200 s to each pig born before
        /// 10:30 that is healthy; if now were 10:20 it would give 600 s. If the last growth is
        /// already past the window end, nothing is credited.
        /// </summary>
        private void JiaShuOffLine()
        {
            double time = 0;
            DateTime last = m_lastJiashuTime.AddMinutes(30);
            for (int i = 0; i < m_lstPig.Count; i++)
            {
                if (m_lstPig[i].m_bornTime < last && m_lstPig[i].m_state == Pig.State.Health && m_lastAddGrowUpTime < last)
                {
                    if (AppGame.Instance.GetCurrentTime() < last)
                    {
                        time = (AppGame.Instance.GetCurrentTime() - m_lastAddGrowUpTime).TotalSeconds;
                    }
                    else
                    {
                        time = (last - m_lastAddGrowUpTime).TotalSeconds;
                    }
                    m_lstPig[i].AddGrowUpTime((int)time);
                }
            }
        }

        /// <summary>
        /// Runs only while a healthy or sick pig exists. The loop keeps the last used item in list
        /// order. If that item has ended, unused items are chained from its end. If none was ever
        /// used, they are chained from RoomManager's last save time. A used item still running
        /// leaves the queue as it is.
        /// </summary>
        public void CheckFoodInLogin()
        {
            if (GetNoDiePigCount() > 0)
            {
                FoodEx foodExUsed = null;
                foreach (var item in m_lstFood)
                {
                    FoodEx fd = item as FoodEx;
                    if (fd.bUse == true)
                    {
                        foodExUsed = fd;
                    }
                }
                if (foodExUsed != null)
                {
                    if (AppGame.Instance.GetCurrentTime() > foodExUsed.endTime)
                    {
                        AddFoodInLogin(foodExUsed.endTime);
                    }
                }
                else
                {
                    AddFoodInLogin(RoomManager.Instance.m_lastSaveTime);
                }
            }
            ShowFoodTiShi();
        }

        /// <summary>
        /// Gives unused items back-to-back windows starting at startTime and stops after the first
        /// one that reaches past now. Example: start 08:00, items of 3600 s, now 10:30 give
        /// 08:00–09:00, 09:00–10:00 and 10:00–11:00, and then the loop stops. Items already used
        /// are skipped and do not move the clock.
        /// </summary>
        private void AddFoodInLogin(DateTime startTime)
        {
            if (startTime > AppGame.Instance.GetCurrentTime())
            {
                return;
            }
            DateTime time = startTime;
            foreach (var item in m_lstFood)
            {
                FoodEx fd = item as FoodEx;
                if (fd.bUse == false)
                {
                    fd.bUse = true;
                    fd.startTime = time;
                    Food fdt = Food.mTemplateList[fd.foodId];
                    fd.endTime = time.AddSeconds(fdt.useTime);
                    time = fd.endTime;
                    if (fd.endTime > AppGame.Instance.GetCurrentTime())
                    {
                        break;
                    }
                }
            }
            ShowFoodTiShi();
        }

        /// <summary>
        /// Returns used items whose window began after dt to the unused pool. Their old times stay
        /// until they are restamped when used again. A save is queued.
        /// </summary>
        public void AlterUseFood(DateTime dt)
        {
            foreach (var item in m_lstFood)
            {
                FoodEx fd = item as FoodEx;
                if (fd.bUse == true && fd.startTime > dt)
                {
                    fd.bUse = false;
                }
            }
            ShowFoodTiShi();
            MPEventManager.Instance.AddNewEvent(MPETypes.Save);
        }

        /// <summary>
        /// Writes the layout Load reads back; field order and the conditional upgrade time must
        /// stay in step with it. The cast to FoodEx yields null for any other entry type, and the
        /// Save call on it would then throw.
        /// </summary>
        public void Save(BinaryWriter writer)
        {
            writer.Write(m_id);
            writer.Write(m_roomLv);
            writer.Write(m_lstSellPigNum.Count);
            for (int i = 0; i < m_lstSellPigNum.Count; i++)
            {
                m_lstSellPigNum[i].Save(writer);
            }
            writer.Write(m_lstPig.Count);
            for (int i = 0; i < m_lstPig.Count; i++)
            {
                m_lstPig[i].Save(writer);
            }
            writer.Write(m_lastCreateCleanNoticeTime.ToFileTime());
            writer.Write(m_uplevelReduceTime);
            writer.Write(m_lstFood.Count);
            for (int i = 0; i < m_lstFood.Count; i++)
            {
                (m_lstFood[i] as FoodEx).Save(writer);
            }
            writer.Write(m_beginUpLv);
            if (m_beginUpLv == true)
            {
                writer.Write(m_beginUplvTime.ToFileTime());
            }
            m_swim.Save(writer);
            for (int i = 0; i < 3; i++)
            {
                m_run[i].Save(writer);
            }
            m_SiChao.Save(writer);
            m_bbMachine.Save(writer);
            m_chemicalMachine.Save(writer);
            writer.Write(m_RoomInUnLock);

            writer.Write(m_lastJiashuTime.ToFileTime());
            writer.Write(m_lastTaxTime.ToFileTime());
            writer.Write(m_allTax);
            writer.Write(m_lastAddGrowUpTime.ToFileTime());
            writer.Write(m_bbNum);
            writer.Write(m_nextGenBBDateTime.ToFileTime());
        }

        /// <summary>
        /// Sets the level, places the pen prefab, measures the nav area and restarts the tax,
        /// growth and spawn timers at now. UpLevel calls this for every level gained, so those
        /// timers restart on each upgrade too.
        /// </summary>
        public void Init(int lv, bool bShow = true)
        {
            m_roomLv = lv;

            InitPos();
            MPEventManager.Instance.AddNewEvent(MPETypes.Form_Main);

            m_attr = PigRoom.mTemplateList[lv];
            // For a new locked pen, m_lastJiashuTime is put a day back so UpdateRoom's 30-minute
            // growth window is already closed. The clean notice is put an hour back.
            if (lv == 0)
            {
                m_createTime = AppGame.Instance.GetCurrentTime();
                m_lastJiashuTime = AppGame.Instance.GetCurrentTime().AddDays(-1);
                m_lastCreateCleanNoticeTime = m_createTime.AddMinutes(-60);
            }

            // Bounds are built from each nav mesh's local position and local scale, so they are in
            // the nav root's space. The first mesh alone sets the smaller area and the object
            // GetRandomPos centres on. gbNav is shared by all rooms, so this pen's own plane is
            // looked up again, and the bounds start afresh on each call.
            gbNav = GameObject.Find(string.Format("navPlane{0}", m_id + 1));
            m_bounds = new Bounds();
            m_bounds1 = new Bounds();
            MeshFilter[] navmeshs = gbNav.GetComponentsInChildren<MeshFilter>();
            for (int i = 0; i < navmeshs.Length; i++)
            {
                Bounds b = new Bounds(navmeshs[i].transform.localPosition, new Vector3(navmeshs[i].mesh.bounds.size.x * navmeshs[i].transform.localScale.x, navmeshs[i].mesh.bounds.size.y * navmeshs[i].transform.localScale.y, navmeshs[i].mesh.bounds.size.z * navmeshs[i].transform.localScale.z));
                m_bounds.Encapsulate(b);
                if (i == 0)
                {
                    m_bounds1.Encapsulate(b);
                    gb_nav1 = navmeshs[i].transform.gameObject;
                }
            }
            // Local bounds are scaled by the nav root's lossyScale to get world lengths. Example:
            // bounds x 10 and lossyScale x 2 give m_xLenth 20, so GetRandomPos(0.3f) offsets x by
            // up to ±3.
            m_length = m_bounds.size;
            m_xLenth = m_length.x * gbNav.transform.lossyScale.x;
            m_zLenth = m_length.z * gbNav.transform.lossyScale.z;

            m_lengthbb = m_bounds1.size;
            m_xLenthbb = m_lengthbb.x * gb_nav1.transform.lossyScale.x;
            m_zLenthbb = m_lengthbb.z * gb_nav1.transform.lossyScale.z;
            m_lastTaxTime = AppGame.Instance.GetCurrentTime();
            m_lastAddGrowUpTime = AppGame.Instance.GetCurrentTime();
            m_nextGenBBDateTime = AppGame.Instance.GetCurrentTime();
            m_init = true;
        }

        /// <summary>
        /// Creates the pool, the three runners, the grass feeder and the two machines at the
        /// anchors found by InitPos. Each is a child of this pen, and the pen passes itself into
        /// each Init. If the pool anchor is missing, RoomManager.Instance.InitPos() is called
        /// first.
        /// </summary>
        public void AddModel()
        {
            if (gb_youyongchi == null)
            {
                RoomManager.Instance.InitPos();
            }
            //游泳 
            {
                m_swim = AddTraining(gb_youyongchi.transform.position);
                m_swim.Init(TrainingType.Swim, this, 0);
            }
            //跑步
            for (int i = 0; i < 3; i++)
            {
                // Index i ties each runner to its own anchor and is passed to Init as its slot.
                m_run[i] = AddTraining(gb_paobuji[i].transform.position);
                m_run[i].Init(TrainingType.Run, this, i);
            }
            //拾草
            {
                m_SiChao = AddShiCao(gb_shiChao.transform.position);
                m_SiChao.Init(1, false, this);
            }
            //编编收集机
            {
                m_bbMachine = AddBianBian(gb_bbsjq.transform.position);
                m_bbMachine.Init(this);
            }
            //化肥制造机
            {
                m_chemicalMachine = AddChemical(gb_huafei.transform.position);
                m_chemicalMachine.Init(this);
            }
        }

        /// <summary>
        /// Inside m_bounds2 counts as home, and so does any point less than 1 squared unit outside
        /// it. Anything farther is logged with the pig and pen ids and gives false. Before
        /// GetRandomPos has run, m_bounds2 is the default zero-size box at the origin.
        /// </summary>
        public bool BInHome(Pig pig)
        {
            if (m_bounds2.Contains(pig.transform.position))
            {
                return true;
            }
            else
            {
                float dis = m_bounds2.SqrDistance(pig.transform.position);
                if (dis < 1f)
                {
                    return true;
                }
                else
                {
                    Debug.LogError("dis " + dis + " pig id = " + pig.m_id + "room id = " + pig.m_room.m_id);
                }
            }
            return false;
        }

        /// <summary>
        /// Returns a point centred on the nav1 object at its height, spread by rate times the nav
        /// lengths. Example: rate 0.3 and m_xLenth 20 give x within ±3 of nav1. While Init has not
        /// set the lengths they are 0, and every point is nav1's centre. Any exception is logged
        /// and Vector3.zero is returned.
        /// </summary>
        public Vector3 GetRandomPos(float rate)
        {
            float xlen = 0;
            float zlen = 0;
            xlen = m_xLenth * rate;
            zlen = m_zLenth * rate;
            Vector3 pos = Vector3.zero;
            string name = string.Format("navPlane{0}", m_id + 1);
            try
            {
                // Re-finds the nav objects when the shared gbNav belongs to another pen or nav1 is
                // gone. m_bounds2 is only reset on this path.
                if (gbNav == null || name != gbNav.name || gb_nav1 == null)
                {
                    gbNav = GameObject.Find(name);
                    gb_nav1 = UnityHelper.Find(gbNav, "nav1", true);
                    m_bounds2.center = gb_nav1.transform.position;
                    m_bounds2.size = new Vector3(16, 10, 20);
                }
                pos = new Vector3(gb_nav1.transform.position.x + UnityEngine.Random.Range(-xlen / 2, xlen / 2), gb_nav1.transform.position.y, gb_nav1.transform.position.z + UnityEngine.Random.Range(-zlen / 2, zlen / 2));
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
            return pos;
        }

        /// <summary>
        /// Runs its setup once, while m_gameobjectPos is still null. It places a "room" prefab at
        /// this pen's RoomManager point and collects named anchors for the house, the machines, the
        /// pool and the runners. Only slots 0 and 1 of gb_ZhuLanPos are filled.
        /// </summary>
        public void InitPos()
        {
            if (m_gameobjectPos == null)
            {
                UnityEngine.Object prefab = ResourceManager.Instance.GetModel("room");
                m_gameobjectPos = GameObject.Instantiate(prefab as GameObject, Vector3.zero, Quaternion.identity);
                m_gameobjectPos.transform.parent = transform;
                m_gameobjectPos.transform.position = RoomManager.Instance.gb_roomPoint[m_id].transform.position;
                m_gameobjectPos.name = "room";
                gb_zhuwodian = UnityHelper.Find(m_gameobjectPos, "zhuwoweizhi", true);
                gb_huodongdian = UnityHelper.Find(m_gameobjectPos, "huodongdian", true);
                gb_bbsjq = UnityHelper.Find(m_gameobjectPos, "bianbianshoujiqiweizhi", true);
                gb_huafei = UnityHelper.Find(m_gameobjectPos, "huafeizhizaojiweizhi", true);
                gb_huafei1 = UnityHelper.Find(m_gameobjectPos, "huafeiweizhi", true);
                gb_youyongchi = UnityHelper.Find(m_gameobjectPos, "yongchiweizhi", true);
                gb_youyongchiInPos = UnityHelper.Find(m_gameobjectPos, "yongchijinrudian", true);
                gb_paobuji[0] = UnityHelper.Find(m_gameobjectPos, "paobuji(1)weizhi", true);
                gb_paobuji[1] = UnityHelper.Find(m_gameobjectPos, "paobuji(2)weizhi", true);
                gb_paobuji[2] = UnityHelper.Find(m_gameobjectPos, "paobuji(3)weizhi", true);
                gb_paobujiJRW[0] = UnityHelper.Find(m_gameobjectPos, "paobuji(1)jinruweizhi", true);
                gb_paobujiJRW[1] = UnityHelper.Find(m_gameobjectPos, "paobuji(2)jinruweizhi", true);
                gb_paobujiJRW[2] = UnityHelper.Find(m_gameobjectPos, "paobuji(3)jinruweizhi", true);
                gb_shiChao = UnityHelper.Find(m_gameobjectPos, "shicaoweizhi", true);
                gb_ZhuLanPos[0] = UnityHelper.Find(m_gameobjectPos, "zhulanPos", true);
                gb_ZhuLanPos[1] = UnityHelper.Find(m_gameobjectPos, "zhulanPos (1)", true);
                string navname = string.Format("navPlane{0}", m_id + 1);
                gbNav = GameObject.Find(navname);
                if (gbNav == null)
                {
                    Debug.LogError(navname);
                }
            }
        }

        /// <summary>
        /// Rebuilds the house from scratch: the old model and upgrade label are destroyed first,
        /// then recreated only when bShow is true. The no-food icon is made once and kept, so its
        /// click listener is added only once. With bUplv the pigs and machines are left as they
        /// are.
        /// </summary>
        public void ShowModel(bool bShow, bool bUplv = false)
        {
            if (m_gameobject != null)
            {
                Destroy(m_gameobject);
                m_gameobject = null;
            }
            if (m_roomUpTime != null)
            {
                m_roomUpTime.gameObject.SetActive(false);
                Destroy(m_roomUpTime.gameObject);
                m_roomUpTime = null;
            }
            {
                // Swaps the floor and railing scene objects according to whether the pen is
                // unlocked.
                ShowDiBiao(m_roomLv > 0);
            }
            if (bShow)
            {
                if (m_gameobject == null)
                {
                    // Reads m_attr directly, so Init or Load must have set it.
                    UnityEngine.Object houseAsset = ResourceManager.Instance.GetAsset(m_attr.model, ResourcePath.NpcDir, false);
                    if (houseAsset != null)
                    {
                        m_gameobject = GameObject.Instantiate(houseAsset as GameObject, Vector3.zero, Quaternion.identity);
                        m_gameobject.transform.parent = transform;
                        m_gameobject.transform.position = gb_zhuwodian.transform.position;
                        m_gameobject.name = "fangzi";
                        // Guarantees a BoxCollider on the house root, adding one only when the
                        // model lacks it.
                        if (m_gameobject.GetComponent<BoxCollider>() == null)
                        {
                            m_gameobject.AddComponent<BoxCollider>();
                        }
                        UnityHelper.ChangeErrorShader(m_gameobject);
                    }
                }
                if (m_roomUpTime == null)
                {
                    // Clones MainView's label template under its content. It stays hidden until
                    // UpLevel shows it.
                    GameObject timeLabel = GameObject.Instantiate(MainView.Instance.m_roomUpTime.gameObject, Vector3.zero, Quaternion.identity);
                    m_roomUpTime = timeLabel.GetComponent<TimeShow>();
                    m_roomUpTime.transform.parent = MainView.Instance.m_gbContent.transform;
                    m_roomUpTime.transform.localScale = Vector3.one;
                    m_roomUpTime.gameObject.SetActive(false);
                    m_roomUpTime.name = "updateTime" + m_id;
                }
                if (m_iconNofood == null)
                {
                    m_iconNofood = GameObject.Instantiate(MainView.Instance.m_iconNofood.gameObject, Vector3.zero, Quaternion.identity);
                    m_iconNofood.transform.parent = MainView.Instance.m_gbContent.transform;
                    m_iconNofood.transform.localScale = Vector3.one;
                    m_iconNofood.gameObject.SetActive(false);
                    m_iconNofood.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        RoomManager.Instance.ShowRoomInfo(m_id);
                        MainUILayer.Instance.PushForm("RoomView");//弹窗
                    });
                }
            }
            m_SiChao.ShowModel(bShow);
            if (bUplv == true)
            {
                return;
            }
            //猪猪
            for (int i = 0; i < m_lstPig.Count; i++)
            {
                // Pigs of the pen RoomManager is currently showing decide their own model through
                // CheckPigModel instead of following bShow.
                if (m_id == RoomManager.Instance.m_currentShowRoom)
                {
                    m_lstPig[i].CheckPigModel();
                }
                else
                {
                    m_lstPig[i].ShowModel(bShow);
                }
            }
            //游泳
            m_swim.ShowModel(bShow);
            //跑步
            for (int i = 0; i < 3; i++)
            {
                m_run[i].ShowModel(bShow);
            }
            //编编收集机
            m_bbMachine.ShowModel(bShow);
            //化肥制造机
            m_chemicalMachine.ShowModel(bShow);
        }

        /// <summary>
        /// Sum over all types; CanUpLevel compares it with the level's needSellNUm. The overload
        /// below counts one type only.
        /// </summary>
        public int GetSellPigCount()
        {
            int sold = 0;
            foreach (var item in m_lstSellPigNum)
            {
                sold += item.num;
            }
            return sold;
        }

        public int GetSellPigCount(int pigtype)
        {
            int sold = 0;
            foreach (var item in m_lstSellPigNum)
            {
                if (pigtype == item.type)
                {
                    sold += item.num;
                }
            }
            return sold;
        }

        /// <summary>
        /// Checks run in order and the first failure writes its message into tip: top level,
        /// upgrade already running, pigs sold, then coins. With bAd the price is 80% truncated:
        /// needMoney 1001 gives (int)800.8 = 800.
        /// </summary>
        public bool CanUpLevel(ref string tip, bool bAd = false)
        {
            if (m_roomLv == MaxLv)
            {
                tip = "已经是最好的猪舍了哦！";
                return false;
            }
            if (m_beginUpLv == true)
            {
                tip = "正在升级！";
                return false;
            }
            if (m_attr == null)
            {
                // Uses the throwing indexer, unlike Attr.
                m_attr = PigRoom.mTemplateList[m_roomLv];
            }
            if (GetSellPigCount() < m_attr.needSellNUm)
            {
                tip = string.Format("需要出售{0}只猪", m_attr.needSellNUm);
                return false;
            }
            int needmoney = m_attr.needMoney;
            if (bAd == true)
            {
                needmoney = (int)(m_attr.needMoney * 0.8f);
            }
            if (RoomManager.Instance.Money < needmoney)
            {
                tip = string.Format("需要金币{0}", needmoney);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Re-checks, starts the timer at now, then charges the same amount CanUpLevel asked for.
        /// (int)(-1001 * 0.8f) truncates toward zero to -800. The signed amount goes to analytics
        /// with the balance left. UpLevel finishes the upgrade later.
        /// </summary>
        public bool BeginUpLevel(bool bAd = false)
        {
            string tip = "";
            if (CanUpLevel(ref tip, bAd))
            {
                m_beginUpLv = true;
                m_beginUplvTime = AppGame.Instance.GetCurrentTime();
                int needmoney = 0;
                if (bAd == true)
                {
                    needmoney = (int)(-m_attr.needMoney * 0.8f);
                }
                else
                {
                    needmoney = -m_attr.needMoney;
                }
                RoomManager.Instance.ModifyMoney(needmoney, true, true);
                JsonData jd = new JsonData();
                jd["coin_type"] = "金币";
                jd["coin_num"] = needmoney;
                jd["method"] = "猪舍解锁";
                jd["coin_left"] = RoomManager.Instance.Money;
                AppGame.Instance.SendCount("gt_cost_coins", jd.ToJson());
                MPEventManager.Instance.AddNewEvent(MPETypes.Save);
                MPEventManager.Instance.AddNewEvent(MPETypes.Form_Map);
                return true;
            }
            else
            {
                HintUILayer.Instance.PopMsgBox(tip, false, false);
            }
            return false;
        }

        /// <summary>
        /// The names carry the pen number after a literal 0: pen 2 gives "zhushediban03" and
        /// "zhusheweilan03". The floor is shown while locked and the railing once unlocked; missing
        /// objects are skipped.
        /// </summary>
        public void ShowDiBiao(bool bshow)
        {
            string paname = string.Format("zhushediban0{0}", m_id + 1);
            GameObject gbPa = UnityHelper.Find(RoomManager.Instance.m_gbRoomContentPa, paname, true);
            if (gbPa != null)
            {
                gbPa.SetActive(!bshow);
            }
            paname = string.Format("zhusheweilan0{0}", m_id + 1);
            gbPa = UnityHelper.Find(RoomManager.Instance.m_gbRoomContentPa, paname, true);
            if (gbPa != null)
            {
                gbPa.SetActive(bshow);
            }
        }

        /// <summary>
        /// Upgrade duration in seconds, built from the next level's maxPigNum; it is 0 when no next
        /// template exists. Example: m_id 1, level 1, next maxPigNum 10 gives (1+1+11)*6*(1+10+1) =
        /// 78*12 = 936.
        /// </summary>
        public int UpGradeTime()
        {
            PigRoom pr;
            int t = 0;
            if (PigRoom.mTemplateList.TryGetValue(m_roomLv + 1, out pr) == true)
            {
                t = (m_id + m_roomLv + 11) * 6 * (1 + pr.maxPigNum + m_id);
            }
            return t; ;
        }

        /// <summary>
        /// Called every tick by UpdateRoom, and it always returns false. Level 0 times the unlock
        /// with the unlock template's unlockTime; higher levels use UpGradeTime. Both subtract
        /// m_uplevelReduceTime. Example: 936 s base and 300 s reduce finish once more than 636 s
        /// have passed since m_beginUplvTime.
        /// </summary>
        public bool UpLevel()
        {
            if (m_beginUpLv == true)
            {
                int uplvtime = 0;
                if (m_roomLv == 0)
                {
                    uplvtime = m_roomUnlockAtt.unlockTime - m_uplevelReduceTime;
                }
                else
                {
                    uplvtime = UpGradeTime() - m_uplevelReduceTime;
                }
                if ((AppGame.Instance.GetCurrentTime() - m_beginUplvTime).TotalSeconds > uplvtime)
                {
                    if (m_roomLv == 0)
                    {
                        MPEventManager.Instance.AddNewEvent(MPETypes.Form_UnlockRoom);
                        JsonData jd = new JsonData();
                        jd["type"] = "猪舍" + m_id;
                        jd["name"] = "猪舍" + m_id;
                        AppGame.Instance.SendCount("furniture_new", jd.ToJson());
                    }
                    else
                    {
                        JsonData jd = new JsonData();
                        jd["type"] = "猪舍" + m_id;
                        jd["lev"] = (m_roomLv + 1).ToString();
                        AppGame.Instance.SendCount("gt_levelup", jd.ToJson());
                    }
                    m_lastTaxTime = AppGame.Instance.GetCurrentTime();
                    m_beginUpLv = false;
                    m_RoomInUnLock = true;
                    // Init raises m_roomLv, so every check after this line sees the new level.
                    // Quests and the feeder upgrade below run only for levels above 1, not for the
                    // first unlock.
                    Init(m_roomLv + 1);
                    if (m_roomLv > 1)
                    {
                        QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.DaoJuUpLv, m_roomLv, 1);
                        m_SiChao.Uplv();
                        QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.PigRoom, m_id, m_roomLv);
                    }
                    m_swim.UpLv();
                    for (int i = 0; i < 3; i++)
                    {
                        m_run[i].UpLv();
                    }
                    QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.UnlockRoom, m_id, 1);
                    MPEventManager.Instance.AddNewEvent(MPETypes.Save);
                    // Passing true rebuilds only the house and label, not the pigs or machines.
                    ShowModel(true, true);
                    MPEventManager.Instance.AddNewEvent(MPETypes.Form_Main);
                    MPEventManager.Instance.AddNewEvent(MPETypes.Form_Room);
                    if (m_roomLv == 1)
                    {
                        m_lastTaxTime = AppGame.Instance.GetCurrentTime();
                    }
                }
                else
                {
                    // A pen shown with ShowModel(false) has no label to place.
                    if (m_roomLv == 0 && m_roomUpTime != null)
                    {
                        // Show is called only while the label is inactive, so the end time is set
                        // once per activation. Its position is then tracked every tick while it is
                        // active.
                        if (m_roomUpTime.gameObject.activeInHierarchy == false)
                        {
                            m_roomUpTime.Show(m_beginUplvTime.AddSeconds(uplvtime));
                        }
                        if (m_roomUpTime.isActiveAndEnabled == true)
                        {
                            if (m_gbunlokpoint == null)
                            {
                                // The anchor is found through the floor object and then its child,
                                // and it is cached after the first success.
                                string paname = string.Format("zhushediban0{0}", m_id + 1);
                                m_gbunlokpoint = UnityHelper.Find(RoomManager.Instance.m_gbRoomContentPa, paname, true);
                                m_gbunlokpoint = UnityHelper.Find(m_gbunlokpoint, "daoju_moxing_weigengxindiban_1", true);
                            }
                            if (m_gbunlokpoint != null)
                            {
                                Vector3 pos = Tools.WorldToUICameraScreenPos(m_gbunlokpoint.transform.position) + new Vector3(0, m_diffH, 0);
                                m_roomUpTime.transform.position = pos;
                            }
                        }
                    }
                }
            }
            else
            {
                // With no timer running, any visible label is hidden.
                if (m_roomUpTime != null && m_roomUpTime.isActiveAndEnabled == true)
                {
                    m_roomUpTime.gameObject.SetActive(false);
                }
            }
            return false;
        }

        /// <summary>
        /// A simpler completion check: it uses the unlock template time at any level and only
        /// re-inits, flags the pen and saves. It sends no analytics or quests, refreshes no model,
        /// and always returns false.
        /// </summary>
        public bool UpDateUnLockRoomIn()
        {
            if (m_beginUpLv == true)
            {
                if ((AppGame.Instance.GetCurrentTime() - m_beginUplvTime).TotalSeconds > m_roomUnlockAtt.unlockTime - m_uplevelReduceTime)
                {
                    m_beginUpLv = false;
                    Init(m_roomLv + 1);
                    m_RoomInUnLock = true;
                    MPEventManager.Instance.AddNewEvent(MPETypes.Save);
                }
            }
            return false;
        }

        /// <summary>
        /// Matches by object name, deactivates the first match and removes it from the list without
        /// destroying it. The screen position is taken first, for the coin animation. The 5-coin
        /// reward and its analytics event run whether or not a name matched.
        /// </summary>
        public void RemoveBB(GameObject go)
        {
            Vector3 pos = Tools.WorldToUICameraScreenPos(go.transform.position);

            for (int i = 0; i < m_lstgbBB.Count; i++)
            {
                if (go.name == m_lstgbBB[i].gameObject.name)
                {
                    m_lstgbBB[i].gameObject.SetActive(false);
                    m_lstgbBB.RemoveAt(i);
                    m_bbNum--;
                    MPEventManager.Instance.AddNewEvent(MPETypes.Save);
                    break;
                }
            }
            int money = 5;
            RoomManager.Instance.ModifyMoney(money, true, true);
            {
                JsonData jd = new JsonData();
                jd["coin_type"] = "金币";
                jd["coin_num"] = money;
                jd["method"] = "bb";
                jd["coin_left"] = RoomManager.Instance.Money;
                AppGame.Instance.SendCount("gt_get_coins", jd.ToJson());
            }
            // 金币添加
            if (MainView.Instance.isActiveAndEnabled == true)
            {
                MainView.Instance.StartCoroutine(AppGame.Instance.OnClickJinBi(pos, money));
            }
        }

        /// <summary>
        /// Pen 0 and pens with an upgrade running always work. Other pens stop once the hours since
        /// the last tax exceed 1 + taxTimeDiff/3600. Example: taxTimeDiff 7200 gives a 3-hour
        /// limit, so 3.5 hours returns false.
        /// </summary>
        public bool CanWork()
        {
            if (m_id > 0 && m_beginUpLv == false)
            {
                if ((AppGame.Instance.GetCurrentTime() - m_lastTaxTime).TotalHours > (1 + m_attr.taxTimeDiff / 3600f))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Does nothing until Init or Load has set m_init and RoomManager exists. The order is
        /// growth, spawning, disease, level-up, health count, food, badge, then child updates and
        /// the no-food icon.
        /// </summary>
        public void UpdateRoom()
        {
            m_FrameNum = 0;
            if (m_init == false || RoomManager.Instance == null)
            {
                return;
            }
            // Growth runs only in the 30 minutes after m_lastJiashuTime, at most once per second.
            // Each pass credits exactly one second, however long the gap was, and only to healthy
            // pigs that do not show the no-food marker.
            if ((AppGame.Instance.GetCurrentTime() - m_lastJiashuTime).TotalMinutes < 30)
            {
                if ((AppGame.Instance.GetCurrentTime() - m_lastAddGrowUpTime).TotalSeconds > 1)
                {
                    m_lastAddGrowUpTime = AppGame.Instance.GetCurrentTime();
                    for (int i = 0; i < m_lstPig.Count; i++)
                    {
                        if (m_lstPig[i].m_state == Pig.State.Health && m_lstPig[i].m_gbNofood.activeInHierarchy == false)
                        {
                            m_lstPig[i].AddGrowUpTime(1);
                        }
                    }
                }
            }
            // bb
            if (AppGame.Instance.GetCurrentTime() > m_nextGenBBDateTime && m_lstgbBB.Count < 20)
            {
                for (int i = 0; i < m_lstPig.Count; i++)
                {
                    if (m_lstPig[i].m_state != Pig.State.Dead
                        && m_lstPig[i].m_modelState == Pig.ModelState.Idle
                        && UnityEngine.Random.Range(0, 100) > 50
                        )
                    {
                        UnityEngine.Object prefab = ResourceManager.Instance.GetModel("daoju_bianbian");
                        GameObject bb = GameObject.Instantiate(prefab as GameObject, Vector3.zero, Quaternion.identity, transform);
                        bb.name = "zhubb" + AppGame.Instance.GetCurrentTime().ToFileTime().ToString();
                        bb.transform.localScale = new Vector3(2, 2, 2);
                        bb.transform.position = m_lstPig[i].transform.position;
                        bb.AddComponent<BoxCollider>().size = Vector3.one;
                        m_lstgbBB.Add(bb);
                        m_nextGenBBDateTime = AppGame.Instance.GetCurrentTime().AddMinutes(1);
                    }
                }
                // Disease chance bands from Range(int,int), whose upper bound is excluded: up to 5
                // objects give 5–9%, up to 10 give 11–19%, up to 15 give 21–29% and up to 20 give
                // 31–39%. Above 20 the chance is 0.
                m_bbNum = m_lstgbBB.Count;
                //需要加病的猪数量
                int illP = 0;
                if (m_bbNum <= 5)
                {
                    illP = UnityEngine.Random.Range(5, 10);
                }
                else if (m_bbNum <= 10)
                {
                    illP = UnityEngine.Random.Range(11, 20);
                }
                else if (m_bbNum <= 15)
                {
                    illP = UnityEngine.Random.Range(21, 30);
                }
                else if (m_bbNum <= 20)
                {
                    illP = UnityEngine.Random.Range(31, 40);
                }
                // Example: 10 pigs at 15% gives (int)1.5 = 1. After 180 s since the last case,
                // non-healthy pigs are subtracted: with 1 already sick, 1 - 1 = 0 and no pig is
                // picked.
                illP = (int)(m_lstPig.Count * (illP / 100f));
                if (illP > 0)
                {
                    if ((AppGame.Instance.GetCurrentTime() - m_lastIllTime).TotalSeconds > 180)
                    {
                        // GetHealthPigCount is the value cached by the previous tick's
                        // CheckHealthPigCount, which runs further down.
                        illP = illP - (m_lstPig.Count - GetHealthPigCount());
                        for (int i = 0; i < m_lstPig.Count && i < illP; i++)
                        {
                            if (m_lstPig[i].m_state == Pig.State.Health)
                            {
                                m_lastIllTime = AppGame.Instance.GetCurrentTime();
                                // At most one pig falls ill per pass because of the break. Its
                                // onset is 0–199 s ahead, and m_lastIllTime moves only when a pig
                                // is infected.
                                m_lstPig[i].AddDisease(AppGame.Instance.GetCurrentTime().AddSeconds(UnityEngine.Random.Range(0, 200)), 10, DiseaseTime.TriggerType.clean, 0);
                                break;
                            }
                        }
                    }
                }
            }
            //升级检测
            UpLevel();
            //检测猪猪数量
            CheckHealthPigCount();
            //检测草
            UpdateFood();
            // Posts 1 or 0 for the level-up badge once, each time m_needCheck is set to true.
            if (m_needCheck)
            {
                if (CanUpLevel(ref m_notice))
                {
                    MPEventManager.Instance.AddNewEvent(MPETypes.Form_Main_ShowRoomUpLv, 1);
                }
                else
                {
                    MPEventManager.Instance.AddNewEvent(MPETypes.Form_Main_ShowRoomUpLv, 0);
                }
                m_needCheck = false;
            }

            //猪猪
            for (int i = 0; i < m_lstPig.Count; i++)
            {
                Pig pig = m_lstPig[i];
                if (pig != null)
                {
                    pig.UpdatePig();
                }
            }
            //跑步
            for (int i = 0; i < 3; i++)
            {
                m_run[i].UpdateEx();
            }
            //游泳
            m_swim.UpdateEx();
            m_SiChao.UpdateEx();
            //编编收集机
            m_bbMachine.UpdateEx();
            //化肥制造机
            m_chemicalMachine.UpdateEx();

            // The icon exists only after ShowModel(true). Its position is taken from the house
            // model, which must then exist too.
            if (m_iconNofood != null)
            {
                m_bshowNofood = false;
                for (int i = 0; i < m_lstPig.Count; i++)
                {
                    if (m_lstPig[i].m_gbNofood.activeInHierarchy == true)
                    {
                        m_bshowNofood = true;
                        break;
                    }
                }
                if (m_bshowNofood == true)
                {
                    m_iconNofood.SetActive(true);
                    Vector3 pos = Tools.WorldToUICameraScreenPos(m_gameobject.transform.position + new Vector3(1, -4, 0));
                    m_iconNofood.transform.position = pos;
                }
                else
                {
                    m_iconNofood.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Hides the clean button and restarts the dirt clock at now. The save is queued only for
        /// user cleans.
        /// </summary>
        public void CleanRoom(bool buser = true)
        {
            m_showCleanBtn = false;
            m_showCleanBtnTime = AppGame.Instance.GetCurrentTime();
            if (buser == true)
            {
                MPEventManager.Instance.AddNewEvent(MPETypes.Save);
            }
        }

        /// <summary>
        /// Same as CleanRoom with a given time, and it always saves.
        /// </summary>
        public void CleanRoomOffLine(DateTime dt)
        {
            m_showCleanBtn = false;
            m_showCleanBtnTime = dt;
            MPEventManager.Instance.AddNewEvent(MPETypes.Save);
        }

        /// <summary>
        /// diff is minutes since the clean button appeared. At 35 or more, all pigs count with
        /// onset 35 min after dt; at 20 or more, 60% with 20 min; at 10 or more, 30% with 10 min.
        /// Example: 10 pigs, diff 25, 2 not healthy gives 6 - 2 = 4. It returns true once a band is
        /// reached, even if no pig was picked.
        /// </summary>
        private bool Disease(double diff, DateTime dt)
        {
            int time = 0;
            int illCount = 0;

            if (diff >= 35)
            {
                illCount = m_lstPig.Count;
                time = 35;
            }
            else if (diff >= 20)
            {
                illCount = (int)(m_lstPig.Count * 0.6f);
                time = 20;
            }
            else if (diff >= 10)
            {
                illCount = (int)(m_lstPig.Count * 0.3f);
                time = 10;
            }
            if (illCount > 0)
            {
                // The per-pig loop stops at index illCount, so only pigs early in the list can
                // be picked, and those not healthy are skipped without replacement.
                illCount = illCount - (m_lstPig.Count - GetHealthPigCount());
                for (int i = 0; i < m_lstPig.Count && i < illCount; i++)
                {
                    if (m_lstPig[i].m_state == Pig.State.Health)
                    {
                        m_lstPig[i].Disease(dt.AddMinutes(time), DiseaseTime.TriggerType.clean, false, 0);
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only acts while the button is shown, and measures from the moment it appeared.
        /// </summary>
        public void ShowCleanBtn()
        {
            if (m_showCleanBtn == true)
            {
                double diff = (AppGame.Instance.GetCurrentTime() - m_showCleanBtnTime).TotalMinutes;
                Disease(diff, m_showCleanBtnTime);
            }
        }

        /// <summary>
        /// Pigs still in the None state are resolved by CheckState before counting. The result is
        /// cached for GetHealthPigCount.
        /// </summary>
        public void CheckHealthPigCount()
        {
            int healthCount = 0;
            for (int i = 0; i < m_lstPig.Count; i++)
            {
                Pig pig = m_lstPig[i];
                if (pig.m_state == Pig.State.None)
                {
                    pig.CheckState();
                }
                if (m_lstPig[i].m_state == Pig.State.Health)
                {
                    healthCount++;
                }
            }
            m_healthPigCount = healthCount;
        }

        /// <summary>
        /// Counts healthy and sick pigs only, after resolving None states the same way.
        /// </summary>
        public int GetNoDiePigCount()
        {
            int aliveCount = 0;
            for (int i = 0; i < m_lstPig.Count; i++)
            {
                Pig pig = m_lstPig[i];
                if (pig.m_state == Pig.State.None)
                {
                    pig.CheckState();
                }
                if (m_lstPig[i].m_state == Pig.State.Health || m_lstPig[i].m_state == Pig.State.Disease)
                {
                    aliveCount++;
                }
            }
            return aliveCount;
        }

        /// <summary>
        /// Returns the cache; it is stale until CheckHealthPigCount runs again.
        /// </summary>
        public int GetHealthPigCount()
        {
            return m_healthPigCount;
        }

        /// <summary>
        /// Counts by template id. With bhavequest false, quest pigs are left out.
        /// </summary>
        public int GetPigNum(int id, bool bhavequest = true)
        {
            int count = 0;
            for (int i = 0; i < m_lstPig.Count; i++)
            {
                if (m_lstPig[i].m_attr.id == id)
                {
                    if (bhavequest == true || m_lstPig[i].m_bQuest == false)
                    {
                        count++;
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// Removes only the first pig with this id. The break ends the loop right after the removal
        /// shifts the indexes.
        /// </summary>
        public void DeletePig(int id)
        {
            for (int i = 0; i < m_lstPig.Count; i++)
            {
                if (m_lstPig[i].m_id == id)
                {
                    Pig p = m_lstPig[i];
                    m_lstPig.Remove(p);
                    UnityEngine.Object.Destroy(p.gameObject);
                    break;
                }
            }
            MPEventManager.Instance.AddNewEvent(MPETypes.Form_Main);
        }

        public void DeletePigByType(int type)
        {
            // Walks backward so removing an item does not skip the next one. Only sellable pigs of
            // the type are removed.
            for (int i = m_lstPig.Count - 1; i >= 0; i--)
            {
                Pig p = m_lstPig[i];
                if (p.m_attr.id == type && p.CanSell() == true)
                {
                    m_lstPig.Remove(p);
                    UnityEngine.Object.Destroy(p.gameObject);
                }
            }
            MPEventManager.Instance.AddNewEvent(MPETypes.Form_Main);
        }

        /// <summary>
        /// Unlike the other delete methods, it posts no main-form refresh.
        /// </summary>
        public void DeletePig(Pig p)
        {
            m_lstPig.Remove(p);
            UnityEngine.Object.Destroy(p.gameObject);
        }

        /// <summary>
        /// Quest counters are bumped first. The sale then merges into that type's entry, or adds
        /// one, so each type keeps a single entry.
        /// </summary>
        public void AddSellPigNum(int type, int num)
        {
            QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.SellPigNum, type, num);
            QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.SellPigTypeNum, type, num);
            foreach (var item in m_lstSellPigNum)
            {
                if (item.type == type)
                {
                    item.num += num;
                    return;
                }
            }
            m_lstSellPigNum.Add(new QuestData(type, num));
        }

        public void AddBuyPigNum(int type, int num)
        {
            QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.BuyPigNum, type, num);
            QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.BuyPigTypeNum, type, num);
            QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.BuyPigTypeNumAll, type, num);
        }

        public void AddCurePigIllNum(int type, int num)
        {
            QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.CureNum, type, num);
            QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.CureType, type, num);
        }

        /// <summary>
        /// Expects SellPigDate entries as built by GetCanSellPig. Each entry adds its
        /// representative pig's GetPrice().
        /// </summary>
        public int GetSellPrice(List<UIItemData> lstpig)
        {
            int money = 0;
            for (int i = 0; i < lstpig.Count; i++)
            {
                SellPigDate sp = lstpig[i] as SellPigDate;
                money += sp.p.GetPrice();
            }
            return money;
        }

        /// <summary>
        /// Accumulates. UpLevel, UnLockRoom and OnClickAiXinJiaShu all subtract the total from the
        /// base duration.
        /// </summary>
        public void ReduceUpLevelTime(int time)
        {
            m_uplevelReduceTime = m_uplevelReduceTime + time;
        }

        /// <summary>
        /// Quest pigs are not counted as purchases. The pig is placed, initialised for this pen and
        /// shown at once.
        /// </summary>
        public bool CreatePig(int type, bool bQuest = false)
        {
            if (bQuest == false)
            {
                AddBuyPigNum(type, 1);
            }
            Pig p = AddPig();
            p.Init(type, this, bQuest);
            p.ShowModel(true);
            MPEventManager.Instance.AddNewEvent(MPETypes.Form_Main);
            return true;
        }

        /// <summary>
        /// Places the pig within 30% of the nav area around nav1 and wires its dead, ill and
        /// no-food markers. The no-food marker's parent is lifted 2 units. The caller must still
        /// Init or Load the pig.
        /// </summary>
        private Pig AddPig()
        {
            Vector3 pos = GetRandomPos(0.3f);
            UnityEngine.Object prefab = ResourceManager.Instance.GetModel("PigParent");
            GameObject go = GameObject.Instantiate(prefab as GameObject, pos, Quaternion.identity);
            go.transform.name = "PigParent";
            go.transform.parent = transform;
            go.transform.position = pos;
            Pig p = go.AddComponent<Pig>();
            p.m_gbDead = Tools.GetGameobjectByName(go.transform, "dead");
            p.m_gbIll = Tools.GetGameobjectByName(go.transform, "ill");
            p.m_gbNofood = Tools.GetGameobjectByName(go.transform, "nofood");
            p.m_gbNofood.transform.parent.localPosition = new Vector3(0, 2, 0);
            if (p.m_navMeshAgent != null && p.m_navMeshAgent.isOnNavMesh == false)
            {
                Debug.LogError(" init pig isnot on navMesh id =" + p.m_id);
            }
            m_lstPig.Add(p);
            return p;
        }

        /// <summary>
        /// Quest pigs take no slot. The result can go negative if the level's capacity is below the
        /// current count.
        /// </summary>
        public int GetCanBuyPigNum()
        {
            int nonQuestCount = 0;
            foreach (var item in m_lstPig)
            {
                if (item.m_bQuest == false)
                {
                    nonQuestCount++;
                }
            }

            return GetMaxPigNum() - nonQuestCount;
        }

        /// <summary>
        /// Only the last entry is consulted. If it ends at or after now, the new item starts at
        /// that end; otherwise it starts now. Example: last ends 10:30, now 10:00, useTime 1800
        /// gives 10:30–11:00. The item stays unused, and UpdateFood or AddFoodInLogin restamps it
        /// when it is eaten.
        /// </summary>
        public void AddFood(int foodId)
        {
            Food fd = Food.mTemplateList[foodId];
            FoodEx fe = new FoodEx();
            if (m_lstFood.Count == 0)
            {
                fe.startTime = AppGame.Instance.GetCurrentTime();
                fe.endTime = fe.startTime.AddSeconds(fd.useTime);
                fe.foodId = fd.id;
            }
            else
            {
                FoodEx lastFood = m_lstFood[m_lstFood.Count - 1] as FoodEx;
                if (lastFood.endTime >= AppGame.Instance.GetCurrentTime())
                {
                    fe.startTime = lastFood.endTime;
                    fe.endTime = fe.startTime.AddSeconds(fd.useTime);
                }
                else
                {
                    fe.startTime = AppGame.Instance.GetCurrentTime();
                    fe.endTime = fe.startTime.AddSeconds(fd.useTime);
                }
                fe.foodId = fd.id;
            }
            m_lstFood.Add(fe);
        }

        /// <summary>
        /// Same chaining as AddFood, with startTime in place of now.
        /// </summary>
        public void AddFoodOffLine(int foodId, DateTime startTime)
        {
            Food fd = Food.mTemplateList[foodId];
            FoodEx fe = new FoodEx();
            if (m_lstFood.Count == 0)
            {
                fe.startTime = startTime;
                fe.endTime = fe.startTime.AddSeconds(fd.useTime);
                fe.foodId = fd.id;
            }
            else
            {
                FoodEx lastFood = m_lstFood[m_lstFood.Count - 1] as FoodEx;
                if (lastFood.endTime >= startTime)
                {
                    fe.startTime = lastFood.endTime;
                    fe.endTime = fe.startTime.AddSeconds(fd.useTime);
                }
                else
                {
                    fe.startTime = startTime;
                    fe.endTime = fe.startTime.AddSeconds(fd.useTime);
                }
                fe.foodId = fd.id;
            }
            m_lstFood.Add(fe);
            ShowFoodTiShi();
        }

        /// <summary>
        /// Groups sellable pigs by template id. The first pig of each type stands for the group and
        /// num counts them.
        /// </summary>
        public List<UIItemData> GetCanSellPig()
        {
            List<UIItemData> lst = new List<UIItemData>();
            for (int i = 0; i < m_lstPig.Count; i++)
            {
                Pig p = m_lstPig[i];
                if (p.CanSell() == true)
                {
                    bool bhave = false;
                    for (int j = 0; j < lst.Count; j++)
                    {
                        SellPigDate spd = lst[j] as SellPigDate;
                        if (spd.p.m_attr.id == p.m_attr.id)
                        {
                            spd.num++;
                            bhave = true;
                            break;
                        }
                    }
                    if (bhave == false)
                    {
                        SellPigDate spd = new SellPigDate();
                        spd.p = p;
                        spd.num = 1;
                        lst.Add(spd);
                    }
                }
            }
            return lst;
        }

        /// <summary>
        /// Groups every pig, in any state, into one SIcon per template id.
        /// </summary>
        public List<UIItemData> GetNowPig()
        {
            List<UIItemData> lst = new List<UIItemData>();
            for (int i = 0; i < m_lstPig.Count; i++)
            {
                Pig p = m_lstPig[i];

                bool bhave = false;
                for (int j = 0; j < lst.Count; j++)
                {
                    SIcon spd = lst[j] as SIcon;
                    if (spd._type == p.m_attr.id)
                    {
                        spd._num++;
                        bhave = true;
                        break;
                    }
                }
                if (bhave == false)
                {
                    lst.Add(new SIcon(p.m_attr.id, 1));
                }
            }
            return lst;
        }

        /// <summary>
        /// Instantiates at the pen's local origin and then moves to the world anchor. The three
        /// methods below reuse the same prefab and differ only in name and component.
        /// </summary>
        public Training AddTraining(Vector3 pos)
        {
            UnityEngine.Object prefab = ResourceManager.Instance.GetModel("TrainingParent");
            GameObject go = GameObject.Instantiate(prefab as GameObject, Vector3.zero, Quaternion.identity);
            go.transform.name = "TrainingParent";
            go.transform.parent = transform;
            go.transform.localPosition = Vector3.zero;
            Training t = go.AddComponent<Training>();
            t.transform.position = pos;
            return t;
        }

        public CSiChao AddShiCao(Vector3 pos)
        {
            UnityEngine.Object prefab = ResourceManager.Instance.GetModel("TrainingParent");
            GameObject go = GameObject.Instantiate(prefab as GameObject, Vector3.zero, Quaternion.identity);
            go.transform.name = "ShiCaoParent";
            go.transform.parent = transform;
            go.transform.localPosition = Vector3.zero;
            CSiChao t = go.AddComponent<CSiChao>();
            t.transform.position = pos;
            return t;
        }

        public BBMachine AddBianBian(Vector3 pos)
        {
            UnityEngine.Object prefab = ResourceManager.Instance.GetModel("TrainingParent");
            GameObject go = GameObject.Instantiate(prefab as GameObject, Vector3.zero, Quaternion.identity);
            go.transform.name = "BBParent";
            go.transform.parent = transform;
            go.transform.localPosition = Vector3.zero;
            BBMachine t = go.AddComponent<BBMachine>();
            t.transform.position = pos;
            return t;
        }

        public ChemicalMachine AddChemical(Vector3 pos)
        {
            UnityEngine.Object prefab = ResourceManager.Instance.GetModel("TrainingParent");
            GameObject go = GameObject.Instantiate(prefab as GameObject, Vector3.zero, Quaternion.identity);
            go.transform.name = "ChemicalParent";
            go.transform.parent = transform;
            go.transform.localPosition = Vector3.zero;
            ChemicalMachine t = go.AddComponent<ChemicalMachine>();
            t.transform.position = pos;
            return t;
        }

        public int GetMaxPigNum()
        {
            return m_attr.maxPigNum;
        }

        /// <summary>
        /// Looks only at m_currentFood, and mirrors the answer into m_haveFood.
        /// </summary>
        public bool HaveFood()
        {
            if (m_currentFood != null && m_currentFood.endTime > AppGame.Instance.GetCurrentTime())
            {
                m_haveFood = true;
                return true;
            }
            m_haveFood = false;
            return false;
        }

        /// <summary>
        /// True if any entry, used or not, ends at or after now.
        /// </summary>
        public bool HaveValidFood()
        {
            DateTime now = AppGame.Instance.GetCurrentTime();
            for (int i = 0; i < m_lstFood.Count; i++)
            {
                FoodEx fe = m_lstFood[i] as FoodEx;
                if (now <= fe.endTime)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Each call does at most one food action and then returns. With no living pig, or with the
        /// current item still running, it does nothing more.
        /// </summary>
        public void UpdateFood()
        {
            if ((AppGame.Instance.GetCurrentTime() - m_lastUpdateTime).TotalMinutes > 19)
            {
                m_lastUpdateTime = AppGame.Instance.GetCurrentTime();
                CheckFoodInLogin();
            }
            m_nodiePigCount = GetNoDiePigCount();
            if (m_nodiePigCount == 0)
            {

                return;
            }

            if (m_currentFood != null && m_currentFood.endTime > AppGame.Instance.GetCurrentTime())
            {
                return;
            }

            for (int i = 0; i < m_lstFood.Count; i++)
            {
                FoodEx f = m_lstFood[i] as FoodEx;
                if (f.bUse == true)
                {
                    bool bNeedDel = true;
                    foreach (var item in m_lstPig)
                    {
                        // A used item is dropped only when no pig was born before it ended,
                        // meaning no present pig could have eaten from it.
                        if (item.m_bornTime < f.endTime)
                        {
                            bNeedDel = false;
                            break;
                        }
                    }
                    if (bNeedDel == true)
                    {
                        m_lstFood.RemoveAt(i);
                        return;
                    }
                }
                else if (m_currentFood == null || (m_currentFood != null && m_currentFood.endTime < AppGame.Instance.GetCurrentTime()))
                {
                    f.startTime = AppGame.Instance.GetCurrentTime();
                    Food fd = Food.mTemplateList[f.foodId];
                    f.endTime = f.startTime.AddSeconds(fd.useTime);
                    f.bUse = true;
                    m_currentFood = f;
                    MPEventManager.Instance.AddNewEvent(MPETypes.Save);
                    return;
                }
            }
        }

        public void ShowFoodTiShi()
        {

        }

        /// <summary>
        /// Counts what is left by food id: unused items and used items still running. The first
        /// match is copied and num is incremented on the copy for each later match.
        /// </summary>
        public List<UIItemData> GetNowFood()
        {
            List<UIItemData> lst = new List<UIItemData>();
            DateTime now = AppGame.Instance.GetCurrentTime();
            for (int i = 0; i < m_lstFood.Count; i++)
            {
                FoodEx fd = m_lstFood[i] as FoodEx;
                if ((fd.bUse == true && fd.endTime > now) || fd.bUse == false)
                {
                    FoodEx fdex = null;
                    for (int j = 0; j < lst.Count; j++)
                    {
                        FoodEx f = lst[j] as FoodEx;
                        if (f.foodId == fd.foodId)
                        {
                            fdex = f;
                            break;
                        }
                    }
                    if (fdex != null)
                    {
                        fdex.num++;
                    }
                    else
                    {
                        lst.Add(new FoodEx(fd));
                    }
                }
            }
            return lst;
        }

        /// <summary>
        /// The feeder keeps at most m_SiChao.attr.num food kinds, ordered as GetNowFood first meets
        /// them. Example: limit 2 and kinds A, B, C send C's unused items back to the bag. Used
        /// items with a future start are returned whatever their kind. The reverse walk keeps
        /// indexes valid.
        /// </summary>
        public int CheckNowFood()
        {
            List<UIItemData> lst = GetNowFood();
            int returned = 0;
            int count = m_SiChao.attr.num;
            if (lst.Count <= count)
            {
                return returned;
            }
            List<int> lstfoodid = new List<int>();
            for (int i = count; i < lst.Count; i++)
            {
                lstfoodid.Add((lst[i] as FoodEx).foodId);
            }
            AppGame.Instance.GetCurrentTime();
            for (int i = m_lstFood.Count - 1; i >= 0; i--)
            {
                FoodEx fd = m_lstFood[i] as FoodEx;
                if (fd.bUse == false)
                {
                    if (lstfoodid.Contains(fd.foodId))
                    {
                        RoomManager.Instance.AddBagItem(ShopItemType.Food, fd.foodId, fd.num);
                        m_lstFood.RemoveAt(i);
                        returned++;
                    }
                }
                else
                {
                    if (fd.startTime > AppGame.Instance.GetCurrentTime())
                    {
                        RoomManager.Instance.AddBagItem(ShopItemType.Food, fd.foodId, fd.num);
                        m_lstFood.RemoveAt(i);
                        returned++;
                    }
                }
            }
            // Employee slot 2 is reduced by the number of items returned, when that slot is
            // filled.
            if (RoomManager.Instance.m_Employee[2].m_id != 0)
            {
                RoomManager.Instance.m_Employee[2].ReduceNum(returned);
            }
            MPEventManager.Instance.AddNewEvent(MPETypes.Save);
            return returned;
        }

        /// <summary>
        /// While an upgrade runs, it opens the progress view with end time start + UpGradeTime −
        /// reduce. The ad callback moves the start back by adReduceTime; the love-point callback
        /// moves it back 30 s and shifts the view's time the same way. Otherwise it opens the
        /// unlock or upgrade form, whose buttons re-check CanUpLevel; the discounted one charges
        /// only after the ad callback.
        /// </summary>
        public void UnLockRoom()
        {
            if (m_beginUpLv == true)
            {
                InUpLvView view = MainUILayer.Instance.PushForm("InUplevelView") as InUpLvView;
                DateTime dt = m_beginUplvTime.AddSeconds(UpGradeTime() - m_uplevelReduceTime);
                view.Show(dt, "猪舍升级", Attr.model, () =>
                {
                    AppGame.Instance.SeeAdd(() =>
                    {
                        m_beginUplvTime = m_beginUplvTime.AddSeconds(-Attr.adReduceTime);
                    }, 22, "");
                }, PigRoom.mTemplateList[m_roomLv + 1].name, (ref System.DateTime time) =>
                {
                    if (time > AppGame.Instance.GetCurrentTime())
                    {
                        if (RoomManager.Instance.m_visitingGroup.LoveNum > 0)
                        {
                            m_beginUplvTime = m_beginUplvTime.AddSeconds(-30);
                            RoomManager.Instance.m_visitingGroup.LoveNum = -1;
                            {
                                JsonData jd = new JsonData();
                                jd["coin_type"] = "爱心值";
                                jd["coin_num"] = -1;
                                jd["method"] = "猪舍升级";
                                jd["coin_left"] = RoomManager.Instance.m_visitingGroup.LoveNum;
                                AppGame.Instance.SendCount("gt_cost_coins", jd.ToJson());
                            }
                            time = time.AddSeconds(-30);
                            InUpLvView.Instance.playAnim();
                        }
                        else
                        {
                            HintUILayer.Instance.PopMsgBox("爱心值为0");
                        }
                    }
                });
            }
            else
            {
                UnLockView view;
                if (m_roomLv == 0)
                {
                    view = MainUILayer.Instance.PushForm("UnLockView2") as UnLockView;
                }
                else
                {
                    view = MainUILayer.Instance.PushForm("UnLockView1") as UnLockView;
                }
                int money = Attr.needMoney;
                string str = "";
                if (m_roomLv == 0)
                {
                    str = "解锁猪舍才能购买猪猪哦~~~~";
                    // Level 0 shows the level-1 model, since the pen has no model of its own yet.
                    view.Show("猪舍", PigRoom.mTemplateList[1].model, "解  锁", "八折解锁", money, (Room room) =>
                    {
                        string tip = "";
                        if (room.CanUpLevel(ref tip))
                        {
                            room.BeginUpLevel();
                        }
                        else
                        {
                            HintUILayer.Instance.PopMsgBox(tip);
                        }
                    }, (Room room) =>
                    {
                        string tip = "";
                        if (room.CanUpLevel(ref tip, true))
                        {
                            AppGame.Instance.SeeAdd(() =>
                            {
                                room.BeginUpLevel(true);
                            }, 1, "");
                        }
                        else
                        {
                            HintUILayer.Instance.PopMsgBox(tip);
                        }
                    }, this, str, "消耗");
                    return;
                }
                else if (m_roomLv == MaxLv)
                {
                    HintUILayer.Instance.PopMsgBox("已经是最好的猪舍了");
                    return;
                }
                else
                {
                    // Rich-text summary of the level step, with the sale requirement added when
                    // there is one.
                    str += string.Format("<color=#FFFFFF>LV{0}</color> <color=#B5FF00>>>></color> <color=#FFFFFF>LV{1}</color>\n\n", m_roomLv, m_roomLv + 1);
                    if (Attr.needSellNUm > 0)
                    {
                        str += string.Format("<color=#FFFFFF>售 出</color>             {0}\n\n", Attr.needSellNUm);
                    }
                }
                view.Show("猪舍", Attr.model, "升   级", "八折升级", money, (Room room) =>
                {
                    string tip = "";
                    if (room.CanUpLevel(ref tip))
                    {
                        room.BeginUpLevel();
                    }
                    else
                    {
                        HintUILayer.Instance.PopMsgBox(tip);
                    }
                }, (Room room) =>
                {
                    string tip = "";
                    if (room.CanUpLevel(ref tip, true))
                    {
                        AppGame.Instance.SeeAdd(() =>
                        {
                            room.BeginUpLevel(true);
                        }, 1, "");
                    }
                    else
                    {
                        HintUILayer.Instance.PopMsgBox(tip);
                    }
                }, this, str, "消耗");
            }
        }

        /// <summary>
        /// The first failing requirement sets tip: timer running, each required type (example: need
        /// 5, sold 3 gives 2 left), total sold, coins, love points, then title id against
        /// needChengJiu. A null template lets the unlock pass.
        /// </summary>
        public bool CanUnLockRoomIn(ref string tip)
        {
            if (m_beginUpLv == true)
            {
                tip = "正在解锁！";
                return false;
            }
            if (m_roomUnlockAtt != null)
            {
                for (int i = 0; i < m_roomUnlockAtt.needSellPigType.Count; i++)
                {
                    int stillToSell = m_roomUnlockAtt.needSellPigTypeNum[i] - RoomManager.Instance.GetSellPigNumByType(m_roomUnlockAtt.needSellPigType[i]);
                    if (stillToSell > 0)
                    {
                        tip = string.Format("需要出售{0}只{1}猪！", stillToSell, PigAttribute.mTemplateList[m_roomUnlockAtt.needSellPigType[i]].name);

                        return false;
                    }
                }
                if (RoomManager.Instance.GetSellPigNum() < m_roomUnlockAtt.needSellPigNum)
                {
                    tip = string.Format("需要出售{0}只猪", m_roomUnlockAtt.needSellPigNum);
                    return false;
                }
                if (RoomManager.Instance.Money < m_roomUnlockAtt.needMoney)
                {
                    tip = string.Format("需要金币{0}", m_roomUnlockAtt.needMoney);
                    return false;
                }
                if (RoomManager.Instance.m_visitingGroup.LoveNum < m_roomUnlockAtt.needloveNum)
                {
                    tip = string.Format("需要爱心值{0}", m_roomUnlockAtt.needloveNum);
                    return false;
                }
                if (TitleAttri.GetTitle().id < m_roomUnlockAtt.needChengJiu)
                {
                    tip = string.Format("成就Lv.{0}", m_roomUnlockAtt.needChengJiu);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Starts the timer and charges coins (80% truncated on the ad path) and the template's
        /// love cost, logging both to analytics. With a null template the timer starts with no
        /// charge.
        /// </summary>
        public bool BeginRoomInUnLock(bool bAd = false)
        {
            string tip = "";
            if (CanUnLockRoomIn(ref tip))
            {
                m_beginUpLv = true;
                m_beginUplvTime = AppGame.Instance.GetCurrentTime();
                if (m_roomUnlockAtt != null)
                {
                    int needmoney = 0;
                    if (bAd == true)
                    {
                        needmoney = (int)(-m_roomUnlockAtt.needMoney * 0.8f);
                    }
                    else
                    {
                        needmoney = -m_roomUnlockAtt.needMoney;
                    }
                    RoomManager.Instance.ModifyMoney(needmoney, true, true);
                    {
                        JsonData jd = new JsonData();
                        jd["coin_type"] = "金币";
                        jd["coin_num"] = needmoney;
                        jd["method"] = "猪舍解锁";
                        jd["coin_left"] = RoomManager.Instance.Money;
                        AppGame.Instance.SendCount("gt_cost_coins", jd.ToJson());
                    }
                    RoomManager.Instance.m_visitingGroup.LoveNum = -m_roomUnlockAtt.needloveNum;
                    {
                        JsonData jd = new JsonData();
                        jd["coin_type"] = "爱心值";
                        jd["coin_num"] = -m_roomUnlockAtt.needloveNum;
                        jd["method"] = "猪舍解锁";
                        jd["coin_left"] = RoomManager.Instance.m_visitingGroup.LoveNum;
                        AppGame.Instance.SendCount("gt_cost_coins", jd.ToJson());
                    }
                }
                MPEventManager.Instance.AddNewEvent(MPETypes.Save);
                MPEventManager.Instance.AddNewEvent(MPETypes.Form_Map);
                return true;
            }
            else
            {
                HintUILayer.Instance.PopMsgBox(tip);
            }
            return false;
        }

        /// <summary>
        /// Needs a running timer that is not yet due. One love point moves the start 30 s earlier;
        /// example: due in 100 s becomes due in 70 s. Returns true only when applied.
        /// </summary>
        public bool OnClickAiXinJiaShu()
        {
            if (m_beginUpLv == false)
            {
                HintUILayer.Instance.PopMsgBox("在升级时，才能使用爱心值哦！");
                return false;
            }
            if (m_beginUplvTime.AddSeconds(UpGradeTime() - m_uplevelReduceTime) <= AppGame.Instance.GetCurrentTime())
            {
                return false;
            }
            if (RoomManager.Instance.m_visitingGroup.LoveNum > 0)
            {
                m_beginUplvTime = m_beginUplvTime.AddSeconds(-30);
                RoomManager.Instance.m_visitingGroup.LoveNum = -1;
                {
                    JsonData jd = new JsonData();
                    jd["coin_type"] = "爱心值";
                    jd["coin_num"] = -1;
                    jd["method"] = "猪舍升级";
                    jd["coin_left"] = RoomManager.Instance.m_visitingGroup.LoveNum;
                    AppGame.Instance.SendCount("gt_cost_coins", jd.ToJson());
                }
                return true;
            }
            else
            {
                HintUILayer.Instance.PopMsgBox("爱心值为0");
            }
            return false;
        }

        /// <summary>
        /// The progress end uses unlockTime without the reduce. The ad cuts 30% of unlockTime: 600
        /// s moves the start 180 s earlier. Otherwise it lists the unlock requirements and wires
        /// buttons to CanUnLockRoomIn and BeginRoomInUnLock.
        /// </summary>
        public void UnLockRoomIn()
        {
            if (m_beginUpLv == true)
            {
                InUpLvView view = MainUILayer.Instance.PushForm("InUplevelView") as InUpLvView;
                DateTime dt = m_beginUplvTime.AddSeconds(m_roomUnlockAtt.unlockTime);
                view.Show(dt, "猪舍解锁", PigRoom.mTemplateList[1].model, () =>
                {
                    AppGame.Instance.SeeAdd(() =>
                    {
                        m_beginUplvTime = m_beginUplvTime.AddSeconds(-m_roomUnlockAtt.unlockTime * 0.3f);
                    }, 22, "");
                }, PigRoom.mTemplateList[m_roomLv + 1].name, (ref System.DateTime time) =>
                {
                    if (time > AppGame.Instance.GetCurrentTime())
                    {
                        if (RoomManager.Instance.m_visitingGroup.LoveNum > 0)
                        {
                            m_beginUplvTime = m_beginUplvTime.AddSeconds(-30);
                            RoomManager.Instance.m_visitingGroup.LoveNum = -1;
                            {
                                JsonData jd = new JsonData();
                                jd["coin_type"] = "爱心值";
                                jd["coin_num"] = -1;
                                jd["method"] = "猪舍解锁";
                                jd["coin_left"] = RoomManager.Instance.m_visitingGroup.LoveNum;
                                AppGame.Instance.SendCount("gt_cost_coins", jd.ToJson());
                            }
                            time = time.AddSeconds(-30);
                            InUpLvView.Instance.playAnim();
                        }
                        else
                        {
                            HintUILayer.Instance.PopMsgBox("爱心值为0");
                        }
                    }
                });
            }
            else
            {
                UnLockView view = MainUILayer.Instance.PushForm("UnLockView") as UnLockView;
                int money = m_roomUnlockAtt.needMoney;
                string str = "";
                if (m_roomUnlockAtt.needSellPigNum > 0)
                {
                    str += string.Format("需要出售{0}只猪\n", m_roomUnlockAtt.needSellPigNum);
                }
                for (int i = 0; i < m_roomUnlockAtt.needSellPigType.Count; i++)
                {
                    str += string.Format("需要出售{0}只{1}\n", m_roomUnlockAtt.needSellPigTypeNum[i], PigAttribute.mTemplateList[m_roomUnlockAtt.needSellPigType[i]].name);
                }
                if (m_roomUnlockAtt.needChengJiu > 0)
                {
                    str += string.Format("需要完成{0}个成就任务\n", m_roomUnlockAtt.needChengJiu);
                }
                view.Show("猪舍解锁", PigRoom.mTemplateList[1].model, "解   锁", "八折解锁", money, (Room room) =>
                {
                    string tip = "";
                    if (room.CanUnLockRoomIn(ref tip))
                    {
                        room.BeginRoomInUnLock();
                    }
                    else
                    {
                        HintUILayer.Instance.PopMsgBox(tip);
                    }
                }, (Room room) =>
                {
                    string tip = "";
                    if (room.CanUnLockRoomIn(ref tip))
                    {
                        AppGame.Instance.SeeAdd(() =>
                        {
                            room.BeginRoomInUnLock(true);
                        }, 1, "");
                    }
                    else
                    {
                        HintUILayer.Instance.PopMsgBox(tip);
                    }
                }, this, str, "消耗");
            }
        }

        public void ShowRoomBtn(bool baddPig = true, bool bclean = true, bool bUplv = true)
        {
        }

        /// <summary>
        /// Counts a clean quest and cleans, which saves, only while the clean button is shown.
        /// </summary>
        public void OnClickCleanBtn(GameObject go)
        {
            AudioManager.Instance.PlaySound("button");
            Room room = this;
            if (room.m_showCleanBtn)
            {
                QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.CleanNum, 0, 1);
                room.CleanRoom();
                HintUILayer.Instance.PopMsgBox("猪舍焕然一新啦，猪猪们很开心喔！");
            }
            else
            {
                HintUILayer.Instance.PopMsgBox("猪舍很干净，不需要打扫哦");
            }
        }
        /// <summary>
        /// Pig buying opens only for unlocked pens.
        /// </summary>
        public void OnClickAddPig(GameObject go)
        {
            AudioManager.Instance.PlaySound("button");
            Room room = this;
            if (room.m_roomLv > 0)
            {
                MainUILayer.Instance.PushForm("BuyPigView");
            }
            else
            {
                HintUILayer.Instance.PopMsgBox("请解锁");
            }
        }
        /// <summary>
        /// Full-price upgrade path with no ad discount.
        /// </summary>
        public void OnClickUpLv(GameObject go)
        {
            string tip = "";
            Room room = this;
            if (room.CanUpLevel(ref tip))
            {
                room.BeginUpLevel();
            }
            else
            {
                HintUILayer.Instance.PopMsgBox(tip);
            }
        }
        /// <summary>
        /// A shortfall under 6000 coins offers an ad. After it, the tax is recorded and
        /// m_lastTaxTime resets, so CanWork passes again, without deducting need. A roll of 0–29
        /// then takes the whole balance. Example: need 10000, balance 5000 takes this path; a
        /// shortfall of 6000 or more gets the plain message.
        /// </summary>
        public void GiveTax(bool bad)
        {
            int need = m_attr.taxMoney;
            if (RoomManager.Instance.Money < need && (need - RoomManager.Instance.Money) < 6000)
            {
                HintUILayer.Instance.PopMsgBox(string.Format("纳税需要{0}金币", need));
                MessageBox mb = MainUILayer.Instance.PushForm("MessageBox4") as MessageBox;
                mb.Show("广告获取", "", "", "广告", () =>
                 {
                     AppGame.Instance.SeeAdd(() =>
                     {
                         m_allTax += need;
                         m_lastTaxTime = AppGame.Instance.GetCurrentTime();
                         QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.Tax, 63, 1);
                         MPEventManager.Instance.AddNewEvent(MPETypes.Save);
                         if (UnityEngine.Random.Range(0, 100) < 30)
                         {
                             int cost = RoomManager.Instance.Money;
                             RoomManager.Instance.ModifyMoney(-cost);
                             {
                                 JsonData jd = new JsonData();
                                 jd["coin_type"] = "金币";
                                 jd["coin_num"] = -cost;
                                 jd["method"] = "缴税";
                                 jd["coin_left"] = RoomManager.Instance.Money;
                                 AppGame.Instance.SendCount("gt_cost_coins", jd.ToJson());
                             }
                         }
                     }, AppGameStatisticsEvent.EvenValue.games_money, "");
                 }, "UI_tubiao_zhujiemian_daliangjinbi", false, "", "金币不足，是否需要广告补足");
                return;
            }
            if (RoomManager.Instance.Money < need)
            {
                HintUILayer.Instance.PopMsgBox(string.Format("需要{0}金币", need));
                return;
            }
            // Normal payment: resets the tax clock, deducts, logs, adds to the running total and
            // counts the quest.
            m_lastTaxTime = AppGame.Instance.GetCurrentTime();
            RoomManager.Instance.ModifyMoney(-need);
            {
                JsonData jd = new JsonData();
                jd["coin_type"] = "金币";
                jd["coin_num"] = -need;
                jd["method"] = "缴税";
                jd["coin_left"] = RoomManager.Instance.Money;
                AppGame.Instance.SendCount("gt_cost_coins", jd.ToJson());
            }
            HintUILayer.Instance.PopMsgBox(string.Format("交纳税金{0}金币", need));
            m_allTax += need;
            QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.Tax, 63, 1);
            MPEventManager.Instance.AddNewEvent(MPETypes.Save);
        }
    }
}
