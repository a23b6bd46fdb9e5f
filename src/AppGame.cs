/*
 * A persistent singleton that starts the game. In Awake it loads every config table from one
 * packed text resource, finds the UI roots and adds the manager components to its own GameObject.
 * Each frame it pumps the event and room managers, then turns a short tap on a scene object into
 * the matching form or action, chosen by the name of the collider that was hit. It also animates
 * coin and heart pickups toward their UI counters and passes ad playback and analytics calls to
 * the Android activity. When an ad completes it runs the stored callback, and it saves the game on
 * MPEventManager Save events.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using ELSANO;

public class AppGame : MonoBehaviour//单件模式
{
    public delegate void SeeAddCallBack();
    /// <summary>
    /// Ad ids (rows of the adattribute table) passed to SeeAdd by BBMachine.
    /// </summary>
    public enum PointType
    {
        unlock_niba_cost = 46,
        upgrade_niba_cost = 47,
        repair_down_100_per = 48,
        chat_after_click_btn_watch_ad = 42
    }
    /// <summary>
    /// Maps a table name, as written in the db resource headers, to the row factory for that table.
    /// It is static, so InitCSV clears it before filling it again.
    /// </summary>
    public static Dictionary<string, CSVHelper.CsvLoader.CsvCreateFunc> m_dic_csv = new Dictionary<string, CSVHelper.CsvLoader.CsvCreateFunc>();
    [HideInInspector]
    public float m_CameraScale = 1.5f;
    private float m_UpdateShowDeltaTime = 0.01f;   //帧率显示时间间隔    
    #region 基本属性
    /// <summary>
    /// Assigned in Awake, so Instance is null until the first AppGame has woken; a second AppGame
    /// would overwrite it.
    /// </summary>
    private static AppGame _instance;
    public static AppGame Instance
    {
        get
        {
            return _instance;
        }
    }
    [HideInInspector]
    public GameObject _ObjectRoot;
    [HideInInspector]
    public GameObject _SfxRoot;
    [HideInInspector]
    public GameObject _UiCamera;
    [HideInInspector]
    public GameObject _FormRoot;
    [HideInInspector]
    public bool IsApplicationQuit;
    #endregion

    public bool debug = false;
    private float m_LastUpdateShowTime;     //上一次更新帧率的时间;
    private int m_FrameUpdate;
    private float m_FPS;

    public bool m_CamerFollow = false;
    public bool m_LoadSceneFinished = false;

    public DateTime m_systemTime;//本地时间
    public bool bUseServerTime;
    public int version = 2;   // 1 小游戏   2正式版   
    public int versionServer = 2;   // 1 小游戏   2正式版   
    public int InitMoney = 5000000;

    public float m_speed = 0.8f;
    public float m_scale = 1f;
    public bool m_bTestInstance = false;
    public bool m_gameguid = false;
    public int mapInstanceId = 1;
    public int m_guideId = 1;

    public int m_BBNum = 0;

    public Transform hero;
    void Awake()
    {
        // The root survives scene loads, together with the managers and the UI roots found beneath
        // it.
        DontDestroyOnLoad(this.gameObject);
        _instance = this;
        Application.targetFrameRate = 30;
        // Tables are loaded first, then the roots, then the managers, so the static template lists
        // are filled before any manager component is added.
        InitCSV();
        InitGameRoot();
        InitManager();
        // Stores the wall clock at the moment of startup, so that GetCurrentTime can rebuild "now"
        // from real elapsed time. For example, starting at 12:00:00 with 90 s elapsed gives
        // 12:01:30, even if the device clock is changed later.
        m_systemTime = DateTime.Now.AddSeconds(-Time.realtimeSinceStartup);
        MPEventManager.Instance.onMPEvent += OnMPEventHandler;
        // mapInstanceId keeps its Inspector value only when m_bTestInstance was set; otherwise it
        // resets to 1. The flag is then cleared either way.
        if (!Instance.m_bTestInstance)
        {
            Instance.mapInstanceId = 1;
        }
        Instance.m_bTestInstance = false;
        bUseServerTime = true;
        m_gameguid = true;
    }
    /// <summary>
    /// With bUseServerTime, which Awake sets, the result is the startup anchor plus
    /// realtimeSinceStartup; otherwise it is the device clock.
    /// </summary>
    public DateTime GetCurrentTime()
    {
        if (bUseServerTime)
        {
            return m_systemTime.AddSeconds(Time.realtimeSinceStartup);
        }
        else
        {
            return DateTime.Now;
        }
    }
    // Use this for initialization
    void Start()
    {
        BeginGame();
    }
    public void BeginGame()
    {

        m_LastUpdateShowTime = Time.realtimeSinceStartup;
        // The login form is the first UI shown, and pushing it needs the FormManager that
        // InitGameRoot attached.
        ELSANO.MainUILayer.Instance.PushForm("LoginView");
    }

    /// <summary>
    /// Screen position of the touch that began off the UI, compared on release to tell a tap from a
    /// drag.
    /// </summary>
    private Vector2 lastMousePosition = Vector2.zero;



    // Update is called once per frame
    public void Update()
    {
        // Any exception during the frame is logged rather than thrown out of Update.
        try
        {

            // Nothing runs until a main camera, RoomManager and its guide all exist. The managers
            // are pumped only after these checks.
            if (Camera.main == null || RoomManager.Instance == null)
            {
                return;
            }
            if (RoomManager.Instance == null)
            {
                Debug.Log("RoomManager.Instance == null");
                return;
            }
            if (RoomManager.Instance.m_CGuide == null)
            {
                Debug.Log("RoomManager.m_CGuide == null");
                return;
            }
            if (MPEventManager.Instance != null)
                MPEventManager.Instance.UpdateEx();
            RoomManager.Instance.UpdateEx();

            // A touch that begins over UI returns from Update early, so the debug keys below are
            // not read on that frame either.
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    if (ELSANO.Tools.IsPointerOverUIObject(Input.GetTouch(0).position))
                        return;
                    lastMousePosition = Input.GetTouch(0).position;
                }
            }
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    if (ELSANO.Tools.IsPointerOverUIObject(Input.GetTouch(0).position))
                        return;
                    // A release more than 10 pixels from the start (squared distance over 100)
                    // counts as a drag and is ignored.
                    if ((lastMousePosition - Input.GetTouch(0).position).sqrMagnitude > 100)
                        return;
                    RaycastHit hitInfo;
                    // The name of the hit collider picks the action. The checks run in order, and
                    // the first matching Contains or Equals wins.
                    if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.GetTouch(0).position), out hitInfo))
                    {

                        Transform transform = hitInfo.collider.transform;
                        if (transform != null)
                        {
                            // A pig's body, dead model or ill model opens a form that depends on
                            // the pig's state: cure when diseased, revive when dead, accelerate
                            // when healthy, growth or sell when it can be sold.
                            if (transform.name.Contains("pig") || transform.name.Equals("dead") || transform.name.Equals("ill"))
                            {
                                Pig pig = transform.GetComponentInParent<Pig>();
                                if (pig.m_state == Pig.State.Disease)
                                {
                                    (ELSANO.MainUILayer.Instance.PushForm("CurePigView") as CurePigView).ShowDate(pig);
                                }
                                else if (pig.m_state == Pig.State.Dead)
                                {
                                    ReliveView.m_pig = pig;
                                    ELSANO.MainUILayer.Instance.PushForm("ReliveView");
                                }
                                else if (pig.m_state == Pig.State.Health)
                                {
                                    (ELSANO.MainUILayer.Instance.PushForm("AccelerateView") as AccelerateView).Show(pig);
                                }
                                else if (pig.m_state == Pig.State.CanSell)
                                {
                                    (ELSANO.MainUILayer.Instance.PushForm("Shengzhangview") as ShengZhangView).Show(pig);
                                    return;
                                }
                            }
                            else if (transform != null && transform.name.Contains("daoju_moxing_weigengxindiban"))
                            {
                                // Takes the room number from the parent's name: the text after the
                                // first '0', minus one. For example, a parent named "zhuwo02"
                                // splits into "zhuwo" and "2", which gives roomid 1.
                                int roomid = int.Parse(transform.transform.parent.name.Split('0')[1]) - 1;
                                RoomManager.Instance.ShowRoomInfo(roomid);
                                // ShowRoomInfo makes the tapped room current, so GetCurrentRoom
                                // reads its level here; a level of 0 opens the unlock form.
                                if (RoomManager.Instance.GetCurrentRoom().m_roomLv == 0)
                                {
                                    ELSANO.MainUILayer.Instance.PushForm("UnlockRoom");
                                }
                            }
                            else if (transform != null && transform.name.Equals("Training"))
                            {
                                // The room is taken from the hit object's parents; a room below
                                // level 1 shows a hint instead of the form.
                                Room room = transform.gameObject.GetComponentInParent<Room>();
                                RoomManager.Instance.ShowRoomInfo(room.m_id);
                                if (room.m_roomLv < 1)
                                {
                                    HintUILayer.Instance.PopMsgBox("请先解锁或建造猪窝！");
                                    return;
                                }
                                transform.GetComponentInParent<Training>().ShowForm();
                            }
                            else if (transform != null && transform.name.Equals("BBMachine"))
                            {
                                Room room = transform.gameObject.GetComponentInParent<Room>();
                                RoomManager.Instance.ShowRoomInfo(room.m_id);
                                if (room.m_roomLv < 1)
                                {
                                    HintUILayer.Instance.PopMsgBox("请先解锁或建造猪窝！");
                                    return;
                                }

                                transform.GetComponentInParent<BBMachine>().ShowForm();
                            }
                            else if (transform != null && transform.name.Equals("ChemicalMachine"))
                            {
                                // Unlike Training and BBMachine, this branch uses RoomManager's
                                // current room rather than the room above the hit object.
                                Room room = RoomManager.Instance.GetCurrentRoom();
                                RoomManager.Instance.ShowRoomInfo(room.m_id);
                                if (room.m_roomLv < 1)
                                {
                                    HintUILayer.Instance.PopMsgBox("请先解锁或建造猪窝！");
                                    return;
                                }

                                transform.GetComponentInParent<ChemicalMachine>().ShowForm();
                            }
                            else if (transform != null && transform.name.Equals("xiaofeixiang"))
                            {
                                transform.GetComponentInParent<XiaoFeiXiang>().ShowForm();
                            }
                            else if (transform != null && transform.name.Equals("EmployeeHome"))
                            {
                                EmployeeHome home = transform.GetComponentInParent<EmployeeHome>();
                                // A locked employee home opens only once pig type 3 is in
                                // m_lstunlockPig.
                                if (home.bLock && !RoomManager.Instance.m_lstunlockPig.Contains(3))
                                {
                                    HintUILayer.Instance.PopMsgBox("请先解锁红皮猪");
                                    return;
                                }
                                home.ShowForm();
                            }
                            else if (transform != null && transform.name.Contains("fangzi"))
                            {
                                Room room = transform.gameObject.GetComponentInParent<Room>();
                                RoomManager.Instance.ShowRoomInfo(room.m_id);
                                ELSANO.MainUILayer.Instance.PushForm("RoomView");
                            }
                            else if (transform != null && transform.name.Contains("huaFei"))
                            {
                                transform.gameObject.GetComponentInParent<Room>().m_chemicalMachine.ShowSellHuaFeiForm();
                            }
                            else if (transform != null && transform.name.Contains("DropOutJinBi"))
                            {
                                // A dropped coin counts toward the GetDripItem quest before it is
                                // collected.
                                ELSANO.QuestMgr.Instance.AddQuestNum(ELSANO.QuestMgr.QUEST_SUB_TYPE.GetDripItem, 0, 1);
                                DeleteJinbi(transform.gameObject);
                            }
                            else if (transform != null && transform.name.Contains("nofood"))
                            {
                                HintUILayer.Instance.PopMsgBox("食槽没粮，只能饿着了！ ");
                            }
                            else if (transform != null && transform.name.Contains("nav"))
                            {
                                // Same scheme as the floor tiles, but split on 'e'. For example, a
                                // parent "Node3" gives "3", so roomid 2.
                                int roomid = int.Parse(transform.parent.name.Split('e')[1]) - 1;
                                RoomManager.Instance.ShowRoomInfo(roomid);
                                if (RoomManager.Instance.GetCurrentRoom().m_roomLv == 0)
                                {
                                    ELSANO.MainUILayer.Instance.PushForm("UnlockRoom");
                                }
                            }
                            else if (transform != null && transform.name.Contains("ordergold"))
                            {
                                RoomManager.Instance.m_gameOrder.FinishOrder(transform.gameObject);
                            }
                            else if (transform != null && transform.name.Contains("daoju_moxing_zhuwo_3"))
                            {
                                ELSANO.MainUILayer.Instance.PushForm("AllRoomInfoView");
                            }
                            else if (transform != null && transform.name.Contains("vgsellpg"))
                            {
                                if (transform.GetComponentInParent<ELSANO.Visitor>() != null)
                                {
                                    // Names must look like "vgsellpg_5": exactly one underscore,
                                    // with the part after it used as the index into
                                    // VisitorPic.mTemplateList. The marker is hidden once its form
                                    // opens.
                                    string[] parts = transform.name.Split('_');
                                    if (parts.Length == 2)
                                    {
                                        List<ELSANO.UIItemData> lst = new List<ELSANO.UIItemData>();
                                        lst.Add(VisitorPic.mTemplateList[int.Parse(parts[1])]);
                                        (ELSANO.MainUILayer.Instance.PushForm("VisitorSellPigView") as VisitorSellPigView).ShowInfo(lst);
                                        transform.gameObject.SetActive(false);
                                    }
                                }
                            }
                            else if (transform != null && transform.name.Contains("changjing_moxing_renwupai"))
                            {
                                ELSANO.MainUILayer.Instance.PushForm("GameOrderView");
                            }
                            else if (transform != null && transform.name.Contains("QuestAnswer"))
                            {
                                Pig pig = transform.GetComponentInParent<Pig>();
                                if (pig != null)
                                {
                                    (ELSANO.MainUILayer.Instance.PushForm("QuestAnswerView") as QuestAnswerView).SetPig(pig);
                                }
                            }
                            else if (transform != null && transform.name.Contains("zhubb"))
                            {
                                Room room = transform.GetComponentInParent<Room>();
                                if (room != null)
                                {
                                    // Counts every collected zhubb before the room removes it.
                                    m_BBNum++;
                                    room.RemoveBB(transform.gameObject);
                                }
                            }
                        }
                    }
                }
            }
            // Debug keys. F1 adds 400 ShuiPian for each item id from 1 to 38. F6 gives the first
            // pig in room 0 a disease, F2 removes every pig, and F3 shows guide row m_guideId.
            if (UnityEngine.Input.GetKeyDown(KeyCode.F1))
            {
                for (int i = 1; i < 39; ++i)
                {
                    RoomManager.Instance.AddBagItem(ShopItemType.ShuiPian, i, 400);
                }
            }
            if (UnityEngine.Input.GetKeyDown(KeyCode.F6))
            {
                if (RoomManager.Instance.GetRoom(0).m_lstPig.Count > 0)
                    RoomManager.Instance.GetRoom(0).m_lstPig[0].AddDisease(Instance.GetCurrentTime(), 1, DiseaseTime.TriggerType.chuSheng);
            }
            else if (UnityEngine.Input.GetKeyDown(KeyCode.F2))
            {
                for (int i = 0; i < RoomManager.Instance.m_lstRoom.Count; i++)
                {
                    // Counting down keeps the remaining indices valid if DeletePig removes the pig
                    // from m_lstPig.
                    for (int j = RoomManager.Instance.m_lstRoom[i].m_lstPig.Count - 1; j >= 0; j--)
                    {
                        Pig pig = RoomManager.Instance.m_lstRoom[i].m_lstPig[j];
                        RoomManager.Instance.m_lstRoom[i].DeletePig(pig);
                    }
                }

            }
            else if (Input.GetKeyDown(KeyCode.F3))
            {
               RoomManager.Instance.m_CGuide.ShowGuide(GuideAttr.mTemplateList[m_guideId]);
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }


    /// <summary>
    /// Coin sprites and "+n" labels from running OnClickJinBi animations, kept so that ClearJinBi
    /// can hide them early.
    /// </summary>
    public List<GameObject> m_lstjb = new List<GameObject>();
    /// <summary>
    /// Collects one dropped coin: adds 1 to money and reports a gt_get_coins event with the new
    /// balance. The fly animation plays only while MainView is active.
    /// </summary>
    public void DeleteJinbi(GameObject coin)
    {
        // The position is converted first, because the coin object is destroyed at the end of this
        // method.
        Vector3 screenPos = ELSANO.Tools.WorldToUICameraScreenPos(coin.transform.position);

        if (MainView.Instance.isActiveAndEnabled)
        {
            StartCoroutine(OnClickJinBi(screenPos, 1));
        }
        RoomManager.Instance.ModifyMoney(1, true, false);


        LitJson.JsonData jd = new LitJson.JsonData();
        jd["coin_type"] = "金币";
        jd["coin_num"] = +1;
        jd["method"] = "游客掉落";
        jd["coin_left"] = RoomManager.Instance.Money;
        AppGame.Instance.SendCount("gt_get_coins", jd.ToJson());
        // Detaching removes the coin from its parent straight away, because Destroy only takes
        // effect at the end of the frame.
        coin.transform.parent = null;
        Destroy(coin);

    }
    //清空金币
    public void ClearJinBi()
    {
        // Objects are only deactivated here. Running OnClickJinBi coroutines still destroy them
        // later, and their Remove calls find nothing.
        for (int i = 0; i < m_lstjb.Count; i++)
        {
            m_lstjb[i].SetActive(false);
        }
        m_lstjb.Clear();
    }
    /// <summary>
    /// Coin sprite flies to the coin counter in 0.5 s while the "+num" label rises one unit over
    /// 0.8 s; both are destroyed after 0.8 s and tracked in m_lstjb till then so ClearJinBi can hide
    /// them early.
    /// </summary>
    public IEnumerator OnClickJinBi(Vector3 pos, int num)
    {
        AudioManager.Instance.PlaySound("button");

        GameObject go = GameObject.Instantiate(MainView.Instance.gbJinBi, Vector3.zero, Quaternion.identity, MainView.Instance.m_gbContent.transform);
        go.SetActive(true);
        go.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        GameObject gotxt = GameObject.Instantiate(MainView.Instance.m_ShowMoneyInfo.gameObject, Vector3.zero, Quaternion.identity, MainView.Instance.m_gbContent.transform);
        gotxt.SetActive(true);
        m_lstjb.Add(go);
        m_lstjb.Add(gotxt);

        Vector3 startWorldPos = pos;
        go.transform.position = startWorldPos;
        gotxt.transform.position = startWorldPos;
        gotxt.GetComponent<UnityEngine.UI.Text>().text = "+" + num;
        gotxt.transform.DOMove(startWorldPos + new Vector3(0, +1f, 0), 0.8f);
        go.transform.DOMove(MainView.Instance.m_jingbiOldPos.transform.position, 0.5f);
        yield return new WaitForSeconds(0.8f);

        m_lstjb.Remove(go);
        m_lstjb.Remove(gotxt);
        Destroy(go);
        Destroy(gotxt);
    }
    /// <summary>
    /// Works like OnClickJinBi for hearts, but starts 0.1 s later and is not tracked in m_lstjb, so
    /// ClearJinBi leaves it alone.
    /// </summary>
    public IEnumerator OnClickAixin(Vector3 pos, int num)
    {
        yield return new WaitForSeconds(0.1f);
        AudioManager.Instance.PlaySound("button");
        GameObject go = GameObject.Instantiate(MainView.Instance.gbAiXin, Vector3.zero, Quaternion.identity, MainView.Instance.m_gbContent.transform);
        go.SetActive(true);

        GameObject gotxt = GameObject.Instantiate(MainView.Instance.m_ShowloveNumInfo.gameObject, Vector3.zero, Quaternion.identity, MainView.Instance.m_gbContent.transform);
        gotxt.SetActive(true);
        go.SetActive(true);
        Vector3 startWorldPos = pos;
        go.transform.position = startWorldPos;
        gotxt.transform.position = startWorldPos;
        gotxt.GetComponent<UnityEngine.UI.Text>().text = "+" + num;
        gotxt.transform.DOMove(startWorldPos + new Vector3(0, +1f, 0), 0.8f);
        go.transform.DOMove(MainView.Instance.m_LoveNumOldPos.transform.position, 0.5f);
        yield return new WaitForSeconds(0.8f);

        Destroy(go);
        Destroy(gotxt);
    }
    void OnGUI()
    {
    }

    public void GameOver(int gameEndId)
    {
    }

    /// <summary>
    /// 初始化CSV相关
    /// </summary>
    void InitCSV()
    {
        // Add throws on a duplicate key, so each table name must be registered once per load.
        m_dic_csv.Clear();
        m_dic_csv.Add(PigAttribute.GetTableName(), PigAttribute.CreateFromCsvRow);
        m_dic_csv.Add(PigRoom.GetTableName(), PigRoom.CreateFromCsvRow);
        m_dic_csv.Add(ZhuLanAttr.GetTableName(), ZhuLanAttr.CreateFromCsvRow);
        m_dic_csv.Add(QuestPrototype.GetTableName(), QuestPrototype.CreateFromCsvRow);

        m_dic_csv.Add(Disease_Attribute.GetTableName(), Disease_Attribute.CreateFromCsvRow);

        m_dic_csv.Add(Food.GetTableName(), Food.CreateFromCsvRow);
        m_dic_csv.Add(ShiCaoAttr.GetTableName(), ShiCaoAttr.CreateFromCsvRow);
        m_dic_csv.Add(BianBianMaAttri.GetTableName(), BianBianMaAttri.CreateFromCsvRow);
        m_dic_csv.Add(ChemicalAttri.GetTableName(), ChemicalAttri.CreateFromCsvRow);
        m_dic_csv.Add(TrainingAttri.GetTableName(), TrainingAttri.CreateFromCsvRow);
        m_dic_csv.Add(EmployeeAttri.GetTableName(), EmployeeAttri.CreateFromCsvRow);
        m_dic_csv.Add(TitleAttri.GetTableName(), TitleAttri.CreateFromCsvRow);
        m_dic_csv.Add(AdAttri.GetTableName(), AdAttri.CreateFromCsvRow);
        m_dic_csv.Add(Roomunlockatt.GetTableName(), Roomunlockatt.CreateFromCsvRow);
        m_dic_csv.Add(Daoju.GetTableName(), Daoju.CreateFromCsvRow);
        m_dic_csv.Add(mapinstanceAttr.GetTableName(), mapinstanceAttr.CreateFromCsvRow);
        m_dic_csv.Add(ChouJiangAttr.GetTableName(), ChouJiangAttr.CreateFromCsvRow);
        m_dic_csv.Add(XiaoFeiXiangAttr.GetTableName(), XiaoFeiXiangAttr.CreateFromCsvRow);
        m_dic_csv.Add(GuideAttr.GetTableName(), GuideAttr.CreateFromCsvRow);


        m_dic_csv.Add(Gameorder.GetTableName(), Gameorder.CreateFromCsvRow);

        m_dic_csv.Add(Tips.GetTableName(), Tips.CreateFromCsvRow);
        m_dic_csv.Add(VisitorPic.GetTableName(), VisitorPic.CreateFromCsvRow);

        m_dic_csv.Add(Quest_Answer.GetTableName(), Quest_Answer.CreateFromCsvRow);
        m_dic_csv.Add(EmployeeUpLv.GetTableName(), EmployeeUpLv.CreateFromCsvRow);
        m_dic_csv.Add(Visitorpricetalk.GetTableName(), Visitorpricetalk.CreateFromCsvRow);






        // The db resource is a series of blocks. Each block has a header "tableName|rowCount"
        // followed by rowCount lines of '#'-separated fields. Parsing stops at the first line that
        // does not split into exactly two parts on '|'.
        string[] lines = ELSANO.Tools.Filter((Resources.Load("DB/db", typeof(TextAsset)) as TextAsset).text).Split('\n');
        CSVHelper.CsvLoader.CsvCreateFunc func;
        for (int i = 0; i < lines.Length; i++)
        {
            string[] header = lines[i].Split('|');
            if (header.Length != 2)
                break;

            // For example, the header "pig|3" consumes the next three lines as rows. Rows of a
            // table with no registered factory are still consumed, but they are skipped.
            for (int j = 0; j < int.Parse(header[1]); j++)
            {
                // i is advanced inside the inner loop so the outer loop resumes at the next
                // header; if a block claims more rows than remain, lines[i] goes out of range.
                i++;
                string[] fields = lines[i].Split('#');
                if (m_dic_csv.TryGetValue(header[0], out func))
                {
                    func(fields);
                }
            }
        }
    }

    void InitManager()
    {
        // The managers are added as components of this persistent object, so they share its
        // lifetime. ResourceManager is initialized as soon as it is added.
        gameObject.AddComponent<MPEventManager>();
        gameObject.AddComponent<ELSANO.ResourceManager>().Init();
        gameObject.AddComponent<ELSANO.RoomManager>();
        gameObject.AddComponent<ELSANO.MapInstance>();
        gameObject.AddComponent<AudioManager>();

    }

    void InitGameRoot()
    {
        // The children are found by path under this object. FormManager is attached to FormRoot,
        // where the forms are pushed.
        _ObjectRoot = ELSANO.Tools.GetGameobjectByName(transform, "_ObjectRoot");
        _UiCamera = ELSANO.Tools.GetGameobjectByName(transform, "GameUIRoot/UICamera");
        _FormRoot = ELSANO.Tools.GetGameobjectByName(transform, "GameUIRoot/UICamera/FormRoot");
        _FormRoot.gameObject.AddComponent<ELSANO.FormManager>();
    }

    void InitPhysic()
    {
    }

    void InitSound()
    {
        // An AudioController is built from its prefab only if none exists yet, and both category
        // volumes are set to full.
        if (!AudioController.DoesInstanceExist())
        {
            AudioController.m_IsInGameMode = true;
            AudioController controller = Instantiate(((GameObject)Resources.Load("Prefab/Audio/AudioController")).GetComponent<AudioController>());
            AudioController.SetCategoryVolume("Immediate Music ", 1f);
            AudioController.SetCategoryVolume("Sfx", 1f);
        }
    }

    /// <summary>
    /// Runs the callback stored by SeeAdd, counts the SeeAd quest and queues a Save event. In
    /// server-time mode it also reports m_adModel through a ClientSocket in mode 1. The callback is
    /// not cleared, so it runs again on any later call until SeeAdd replaces it.
    /// </summary>
    public void SeeAdCallBack()
    {
        if (m_ADcallBack != null)
        {
            m_ADcallBack();
        }
        ELSANO.QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.SeeAd, 60, 1);
        MPEventManager.Instance.AddNewEvent(MPETypes.Save);
        if (AppGame.Instance.bUseServerTime)
        {
            ClientSocket socket = new ClientSocket();
            socket.StartClient(1, null, m_adModel);
        }

    }

    /// <summary>
    /// Set by SeeAdd and run by SeeAdCallBack.
    /// </summary>
    private SeeAddCallBack m_ADcallBack;
    /// <summary>
    /// 观看广告
    /// </summary>
    public void SeeAdd(SeeAddCallBack call, int id = 0, string model = "")
    {
        // Running coin animations are hidden first. id indexes AdAttri.mTemplateList (the
        // PointType values are such ids), and the row's model plus the given suffix becomes
        // m_adModel. If the lookup throws, the error is logged, no ad plays and the earlier
        // callback stays in place.
        try
        {
            AppGame.Instance.ClearJinBi();
            AdAttri ad = AdAttri.mTemplateList[id];
            m_adModel = ad.model + model;
            Debug.Log(id + " " + m_adModel);
            m_ADcallBack = call;
            PlayAd(ad.idnum);
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex);
        }
    }
    string m_adModel = "";
    /// <summary>
    /// 只要时间
    /// </summary>
    public void GetServerTime(ELSANO.ClientSocket._callBack _fun)
    {
        // Mode 0 asks only for the time; the reply goes to _fun.
        ELSANO.ClientSocket socket = new ELSANO.ClientSocket();
        socket.StartClient(0, _fun);
    }
    public string m_url;
    void PlayAd(string id)
    {
        print("PlayAd被执行到了");
        // Reaches the native activity through its static m_instance and asks it to play ad id with
        // mode "0".
        AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.velredor.yzc.UnityPlayerActivity");
        AndroidJavaObject activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("m_instance");
        activity.Call("PlayAd", new object[] { id, "0" });
    }
    public void QQ()
    {
        string id = "";
        print("QQ被执行到了");
        AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.velredor.yzc.UnityPlayerActivity");
        AndroidJavaObject activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("m_instance");
        // Uses the same native PlayAd entry as PlayAd, but with an empty id and mode "2".
        activity.Call("PlayAd", new object[] { id, "2" });
    }
    public void SendCount(string eventName, string data)
    {
        Debug.Log("eventName = " + eventName + " data =" + data);
        print("PlayAd被执行到了");
        AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.velredor.yzc.UnityPlayerActivity");
        AndroidJavaObject activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("m_instance");
        // Passes the analytics event name and its JSON payload to the activity's SendCount.
        activity.Call("SendCount", new object[] { eventName, data });
    }
    public void GetUrl(string url)
    {

        m_url = url;
    }
    public void ShowWorld()
    {
        RoomManager.Instance.CreateWorld();
    }

    public void ExeFun()
    {
    }
    /// <summary>
    /// 处理消息事件
    /// </summary>
    protected void OnMPEventHandler(MPEventArgs args)
    {
        MPETypes type = args.Type;

        // Save is the only event type handled here.
        if (type == MPETypes.Save)//存储
        {
            GameSaving.Instance.Save();
        }
    }
}
