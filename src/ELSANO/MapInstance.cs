/*
 * Runs one round of a pig-running minigame and renders a character model into a UI texture.
 * MapInstance.Load tears down any earlier round, picks a map template, builds the scene and pig,
 * and shows a ready screen whose callback PigRun starts the run. GameOver or Suc then ends the
 * round; Suc grants the collected rewards and advances the stored map type for the next Load. Exit
 * waits for MPEventManager's queue to drain before restoring the room view. LoadFinishedDrawModel
 * places a loaded model under a parent object and sets up a camera that sees only the character
 * layer, so the model shows in a RawImage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using LitJson;




namespace ELSANO
{
    /// <summary>
    /// Parents a freshly loaded model under a target object and turns on the RawImage that displays
    /// it once the camera is set up.
    /// </summary>
    public class LoadFinishedDrawModel : LoadFinishedProcessor
    {
        /// <summary>
        /// Each row holds seven values, read by SetCamarea as field of view, local position x, y, z
        /// and Euler rotation x, y, z; valid row indices are 0 to 2.
        /// </summary>
        public static float[,] cameraPos = { { 15, 0, 1.47f, 12.19f, 0, 180, 0 }, { 15, 0, 1.72f, 10.56f, 2f, 180, 0 }, { 15, 0, 1.4f, 10.92f, 0, 180, 0 } };
        /// <summary>
        /// Static, so it is shared by every instance: the last constructor call decides the row
        /// that every later SetCamarea uses.
        /// </summary>
        public static int m_CameraIndex = 0;
        private GameObject parentGameObject = null;
        private RawImage targetTexture = null;
        public LoadFinishedDrawModel(GameObject targetGO, RawImage uitexture, LoadFinishedCallback callback, int cameraIndex = -1)
        {
            m_CameraIndex = cameraIndex;
            _callBack = callback;
            parentGameObject = targetGO;

            targetTexture = uitexture;
            // The texture stays hidden until OnLoadAssetFinished has a model in place, so it never
            // shows an empty camera view.
            targetTexture.gameObject.SetActive(false);
        }

        /// <summary>
        /// Configures the preview camera found under the model's grandparent, puts the model on the
        /// character layer and starts an idle clip; it returns early on a null model or when no
        /// camera is found.
        /// </summary>
        public static void SetCamarea(GameObject bundleObject)
        {
            if (bundleObject == null)
                return;

            Camera preCamera = bundleObject.transform.parent.parent.GetComponentInChildren<Camera>();
            if (null == preCamera)
                return;

            preCamera.gameObject.layer = LayerManager.GetLayerCharactor();
            preCamera.GetComponent<Camera>().orthographic = false;
            preCamera.GetComponent<Camera>().orthographicSize = 0.9f;
            // The culling mask holds only the character layer, and the model is moved onto that
            // same layer below, so this camera renders nothing but the model.
            preCamera.GetComponent<Camera>().cullingMask = 1 << LayerManager.GetLayerCharactor();
            preCamera.GetComponent<Camera>().fieldOfView = 30;
            preCamera.GetComponent<Camera>().nearClipPlane = 0.1f;
            preCamera.GetComponent<Camera>().farClipPlane = 200f;
            preCamera.GetComponent<Camera>().depth = 3;
            preCamera.GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
            // A fully transparent clear colour lets the UI behind the RawImage show around the
            // model.
            preCamera.GetComponent<Camera>().backgroundColor = new Color(0f, 0f, 0f, 0f);

            GameObject model = bundleObject;
            UnityHelper.SetGameObjectLayer(model, LayerManager.GetLayerCharactor());



            UnityEngine.AI.NavMeshAgent agent = model.GetComponentInChildren<UnityEngine.AI.NavMeshAgent>();
            if (null != agent)
            {
                // The agent is switched off so navigation does not move the model inside the
                // preview.
                agent.enabled = false;
            }
            var animation = model.GetComponentInChildren<Animation>();
            // A "ui_idle" clip is preferred; "idle" is played only when "ui_idle" is missing, and
            // nothing plays if neither exists.
            if (animation != null && animation.GetClip("ui_idle") != null)
            {
                animation.Play("ui_idle", UnityEngine.PlayMode.StopAll);
            }
            else if (animation != null && animation.GetClip("idle") != null)
            {
                animation.Play("idle", UnityEngine.PlayMode.StopAll);
            }



            // Height defaults to 2.5 and is replaced by the "Top" marker's offset when found; for
            // example, Top at y 3 over a model at y 0 gives height 3, dis 1.5 and local position
            // (0, 1.5, 6).
            float playerHeight = 2.5f;
            GameObject topMarker = UnityHelper.FindContain(model.transform.parent.gameObject, "Top", false);
            if (null != topMarker)
                playerHeight = topMarker.transform.position.y - model.transform.position.y;

            float dis = playerHeight * 0.5f;
            GameObject hTopMarker = UnityHelper.FindContain(model.transform.parent.gameObject, "Htop", false);
            if (null != hTopMarker)
                dis = (hTopMarker.transform.position.y - model.transform.position.y) * 0.5f;

            preCamera.transform.localPosition = new Vector3(0, dis, playerHeight * 2);
            preCamera.transform.forward = new Vector3(0, playerHeight * 0.5f, 0) - preCamera.transform.localPosition;

            // A negative index, such as the constructor's default of -1, falls back to row 0.
            if (m_CameraIndex < 0)
                m_CameraIndex = 0;
            preCamera.GetComponent<Camera>().fieldOfView = cameraPos[m_CameraIndex, 0];
            preCamera.transform.localPosition = new Vector3(cameraPos[m_CameraIndex, 1], cameraPos[m_CameraIndex, 2], cameraPos[m_CameraIndex, 3]);
            Vector3 rotation = new Vector3(cameraPos[m_CameraIndex, 4], cameraPos[m_CameraIndex, 5], cameraPos[m_CameraIndex, 6]);
            preCamera.transform.localRotation = Quaternion.Euler(rotation);
        }

        /// <summary>
        /// Ignores the load entirely when no parent is set; otherwise the prefab comes from the
        /// object pool when caching is on, or from a plain Instantiate.
        /// </summary>
        public override void OnLoadAssetFinished(UnityEngine.Object prefabObject)
        {
            if (this.parentGameObject == null)
                return;

            GameObject go = null;
            if (this.isCache)
            {
                go = ObjectPool.Instance.CreateObject(prefabObject as GameObject, Vector3.zero, Quaternion.identity);
            }
            else
            {
                go = (GameObject)GameObject.Instantiate(prefabObject, Vector3.zero, Quaternion.identity);
            }
            // The model must be parented before SetCamarea, because the camera is looked up
            // through the model's parent's parent.
            go.transform.parent = this.parentGameObject.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            targetTexture.gameObject.SetActive(true);

            SetCamarea(go);

            // The base processor receives the placed instance rather than the prefab.
            base.OnLoadAssetFinished(go);
        }
    }

    /// <summary>
    /// One reward gathered during a round: its item type, a type id used to tell pig images apart,
    /// and an amount.
    /// </summary>
    public class RewardDate : UIItemData
    {
        public CDaoJu.DaoJuType _type;
        public int typeId;
        public int num;
        public RewardDate(CDaoJu.DaoJuType type, int id, int nnum)
        {
            _type = type;
            typeId = id;
            num = nnum;
        }
    }
    /// <summary>
    /// Drives one minigame round; the static Instance is set in Awake, so only the most recently
    /// awakened component is reachable through it.
    /// </summary>
    public class MapInstance : MonoBehaviour
    {
        public static MapInstance Instance;
        public mapinstanceAttr m_attr = null;
        GameObject m_gb = null;
        public GameObject m_scenceRoot = null;
        /// <summary>
        /// Load sets wait, PigRun sets begin, GameOver sets fail and Suc sets finish.
        /// </summary>
        public enum state
        {
            wait,
            begin,
            fail,
            finish
        }
        public state m_state = state.wait;
        public CMove m_pig = null;
        public DateTime m_lastclickGuideTime;

        public GameObject m_bornPos = null;
        public GameObject m_EndPoint = null;
        void Awake()
        {
            Instance = this;
            m_lastclickGuideTime = AppGame.Instance.GetCurrentTime();
        }
        /// <summary>
        /// Teardown runs as a coroutine so it can wait for pending events, such as the save queued
        /// by Load or Suc, to finish first.
        /// </summary>
        public void Exit()
        {
            StartCoroutine(WaitExit());
        }
        IEnumerator WaitExit()
        {
            // Checks once per frame end until MPEventManager reports an empty queue.
            while (MPEventManager.Instance.GetQueuneCount() > 0)
                yield return new WaitForEndOfFrame();

            // Everything is restored only when a pig object exists, so calling Exit twice does no
            // second teardown.
            if (null != m_gb)
            {
                GameObject.DestroyImmediate(m_gb);
                m_gb = null;

                GameObject.DestroyImmediate(m_scenceRoot);
                RoomManager.Instance.m_mainCamera.gameObject.SetActive(true);
                RoomManager.Instance.m_light.gameObject.SetActive(true);
                AppGame.Instance.m_CamerFollow = false;
                m_subMapInstanc.Exit();
                RoomManager.Instance.m_bshow = true;
                MainView.Instance.gameObject.SetActive(true);
                AudioManager.Instance.PlayMusic("Rec0001");
            }
        }
        public List<UIItemData> m_lstReward = new List<UIItemData>();
        public SubMapInstance m_subMapInstanc = new SubMapInstance();
        /// <summary>
        /// Builds a round for the given pig id: clears any earlier round, bumps run counters and
        /// quest progress, queues a save, picks a map, spawns the scene and pig, configures pickups
        /// and opens the ready screen.
        /// </summary>
        public void Load(int pigId)
        {
            JsonData data = new JsonData();
            data["ectype_name"] = "左左右右";
            AppGame.Instance.SendCount("gt_start_play", data.ToJson());


            // Earlier objects are destroyed immediately rather than at frame end, so the new scene
            // and pig never overlap the old ones.
            m_subMapInstanc.Exit();
            if (null != m_gb)
            {
                GameObject.DestroyImmediate(m_gb);
                m_gb = null;
            }
            if (null != m_scenceRoot)
            {
                DestroyImmediate(m_scenceRoot);
                m_scenceRoot = null;
            }

            AudioManager.Instance.PlayMusic("SunnyFarm");

            RoomManager.Instance.m_runNum++;
            RoomManager.Instance.m_pigGameRunNum++;

            QuestMgr.Instance.AddQuestNum(QuestMgr.QUEST_SUB_TYPE.XiaoYouXi, 50, 1);

            MPEventManager.Instance.AddNewEvent(MPETypes.Save);
            // Rewards reset here and accumulate through AddReward during the run until Suc pays
            // them out.
            m_lstReward.Clear();

            m_state = state.wait;
            m_pigId = pigId;
            RoomManager.Instance.m_bshow = false;

            MainUILayer.Instance.PopAllFormUntilType(FormType.FORM_TYPE_MAINVIEW);
            MainView.Instance.gameObject.SetActive(false);
            int mapIndex;
            // In test mode the template is indexed directly and its type is stored back, so later
            // rounds continue from it.
            if (AppGame.Instance.m_bTestInstance)
            {
                mapIndex = AppGame.Instance.mapInstanceId;
                m_attr = mapinstanceAttr.mTemplateList[mapIndex];
                RoomManager.Instance.m_MapInstanceTypeId = m_attr.type;
            }
            else
            {
                // Starts from the type id saved by the last Suc and probes up to 50 following ids;
                // for example, a missing id 7 tries 8 through 57.
                mapIndex = RoomManager.Instance.m_MapInstanceTypeId;
                m_attr = mapinstanceAttr.GetAttByTypeId(mapIndex);
                int tries = 0;
                while (m_attr == null)
                {
                    mapIndex++;
                    m_attr = mapinstanceAttr.GetAttByTypeId(mapIndex);

                    tries++;
                    if (tries >= 50)
                        break;
                }

                // If probing fails, random ids are drawn from 2 up to, but not including, the
                // template count until one resolves.
                while (m_attr == null)
                {
                    RoomManager.Instance.m_MapInstanceTypeId = UnityEngine.Random.Range(2, mapinstanceAttr.mTemplateList.Count);
                    mapIndex = RoomManager.Instance.m_MapInstanceTypeId;
                    m_attr = mapinstanceAttr.GetAttByTypeId(mapIndex);
                }


            }

            var scenePrefab = ResourceManager.Instance.GetScence(m_attr.resource) as GameObject;
            m_scenceRoot = GameObject.Instantiate<GameObject>(scenePrefab, Vector3.zero, Quaternion.identity);
            m_scenceRoot.transform.parent = AppGame.Instance._ObjectRoot.transform;
            // The scene is placed at x 500, away from the room, while the room's own camera and
            // light are switched off.
            m_scenceRoot.transform.position = new Vector3(500, 0, 0);
            m_scenceRoot.name = m_attr.resource;

            RoomManager.Instance.m_mainCamera.gameObject.SetActive(false);
            RoomManager.Instance.m_light.gameObject.SetActive(false);

            // The born and endPoint markers are looked up, then hidden; born supplies the pig's
            // spawn point on the ground plane.
            m_bornPos = UnityHelper.Find(m_scenceRoot, "born", false);
            m_EndPoint = UnityHelper.Find(m_scenceRoot, "endPoint", false);
            UnityHelper.SetActiveNoParent(m_bornPos, false);
            UnityHelper.SetActiveNoParent(m_EndPoint, false);

            light = m_scenceRoot.GetComponentInChildren<Light>();
            if (light != null)
            {
                light.shadows = LightShadows.None;
            }
            AppGame.Instance.m_CamerFollow = true;

            var goPig = ResourceManager.Instance.GetModel("PigParent") as GameObject;
            m_gb = GameObject.Instantiate<GameObject>(goPig, Vector3.zero, Quaternion.identity);
            m_gb.transform.name = "PigParent";
            // The agent is disabled so it does not move the pig before the run begins.
            m_gb.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;

            m_gb.transform.parent = m_scenceRoot.transform;
            m_gb.transform.position = new Vector3(m_bornPos.transform.position.x, 0, m_bornPos.transform.position.z);
            CDaoJu[] ds = m_scenceRoot.GetComponentsInChildren<CDaoJu>();
            for (int i = 0; i < ds.Length; i++)
            {
                // Guide-stop and level-clear items start hidden.
                if (ds[i].m_type == CDaoJu.DaoJuType.stopGuid ||
                    ds[i].m_type == CDaoJu.DaoJuType.TongGuan)
                    UnityHelper.SetActiveNoParent(ds[i].gameObject, false);

                BoxCollider bb = ds[i].GetComponent<BoxCollider>();
                // A coin's own BoxCollider is destroyed and a fresh one added, so its size starts
                // from defaults; every other item keeps its collider or gets a new one.
                if (ds[i].m_type == CDaoJu.DaoJuType.jinBi && null != bb)
                {
                    Destroy(bb);
                    bb = null;

                }


                if (null == bb)
                    bb = ds[i].gameObject.AddComponent<BoxCollider>();
                bb.isTrigger = true;
                // Every pickup becomes a trigger with its centre dropped to y 0, which lines it up
                // with the pig spawned at y 0.
                bb.center = new Vector3(bb.center.x, 0, bb.center.z);

                if (ds[i].m_type == CDaoJu.DaoJuType.jinBi
                    || ds[i].m_type == CDaoJu.DaoJuType.chuanShongDian)
                {
                    // Coins and teleport points become 2 units tall; pig images shrink to a 0.5
                    // cube; other types keep their size.
                    bb.size = new Vector3(bb.size.x, 2, bb.size.z);
                }
                else if (ds[i].m_type == CDaoJu.DaoJuType.pigImage)
                {
                    bb.size = new Vector3(0.5f, 0.5f, 0.5f);
                }
            }
            (MainUILayer.Instance.PushForm("ReadyView") as ReadyView)._fun = PigRun;

            // The pig's mover is added last, after the scene and pickups exist, and is set up from
            // the pig template for m_pigId.
            m_pig = m_gb.AddComponent<CMove>(); ;
            m_pig.Init(PigAttribute.mTemplateList[m_pigId]);
        }

        public void GameOver()
        {
            // CancelInvoke stops any Invoke calls still scheduled on this component before the
            // round is marked failed.
            CancelInvoke();
            m_state = state.fail;
            m_pig.Fail();
            var result = MainUILayer.Instance.PushForm("ResultView") as ResultView;
            result.ShowResult(false);

            //统计代码(失败)
            JsonData data = new JsonData();
            data["ectype_name"] = "左左右右";
            // The result field is -1 for a failed round; Suc sends 0.
            data["result"] = -1;
            AppGame.Instance.SendCount("gt_end_play", data.ToJson());

        }
        /// <summary>
        /// Grants the map template's fixed rewards: its money amount when positive, and one
        /// fragment of the reward pig when rewardItem is positive and matches a pig template.
        /// </summary>
        public void GetReward()
        {

            if (m_attr.money > 0)
            {
                RoomManager.Instance.ModifyMoney(m_attr.money, true, true);
                JsonData data = new JsonData();
                data["coin_type"] = "金币";
                data["coin_num"] = m_attr.money;
                data["method"] = "小游戏";
                data["coin_left"] = RoomManager.Instance.Money;
                AppGame.Instance.SendCount("gt_get_coins", data.ToJson());
                HintUILayer.Instance.PopMsgBox(string.Format("获取{0}金币", m_attr.money));
            }

            PigAttribute att = null;
            if (m_attr.rewardItem > 0)
            {
                if (PigAttribute.mTemplateList.TryGetValue(m_attr.rewardItem, out att))
                {
                    HintUILayer.Instance.PopMsgBox(string.Format("获取{0}碎片", att.name));
                    RoomManager.Instance.AddBagItem(ShopItemType.ShuiPian, m_attr.rewardItem, 1);
                }
            }
        }

        public int m_pigId;

        public void Suc()
        {
            //统计代码(成功)
            JsonData data = new JsonData();
            data["ectype_name"] = "左左右右";
            data["result"] = 0;
            AppGame.Instance.SendCount("gt_end_play", data.ToJson());

            // Storing the next type id makes the following Load start from the next map; the save
            // event queued after it persists this.
            RoomManager.Instance.m_MapInstanceTypeId = m_attr.type + 1;
            MPEventManager.Instance.AddNewEvent(MPETypes.Save);

            AudioManager.Instance.PlaySound("heicai");
            CancelInvoke();
            m_state = state.finish;
            // Every gathered reward is granted twice over while the current time is at or before
            // m_lastChouJiangWinTime; for example, 3 coins collected become 6.
            foreach (UIItemData df in m_lstReward)
            {
                var reward = df as RewardDate;
                if (reward._type == CDaoJu.DaoJuType.pigImage)
                {
                    if (AppGame.Instance.GetCurrentTime() <= RoomManager.Instance.m_lastChouJiangWinTime)
                    {
                        RoomManager.Instance.AddBagItem(ShopItemType.ShuiPian, reward.typeId, reward.num*2);

                        //统计代码
                        JsonData data2 = new JsonData();
                        data2["item_type"] = "碎片";
                        data2["item_name"] = PigAttribute.mTemplateList[reward.typeId].name;
                        data2["item_num"] = reward.num*2;
                        data2["method"] = "小游戏";
                        AppGame.Instance.SendCount("gt_get_item", data2.ToJson());
                    }
                    else
                    {
                        //统计代码
                        JsonData data2 = new JsonData();
                        data2["item_type"] = "碎片";
                        data2["item_name"] = PigAttribute.mTemplateList[reward.typeId].name;
                        data2["item_num"] = reward.num;
                        data2["method"] = "小游戏";
                        AppGame.Instance.SendCount("gt_get_item", data2.ToJson());
                        RoomManager.Instance.AddBagItem(ShopItemType.ShuiPian, reward.typeId, reward.num);
                    }
                }
                else if (reward._type == CDaoJu.DaoJuType.jinBi)
                {
                    if (AppGame.Instance.GetCurrentTime() <= RoomManager.Instance.m_lastChouJiangWinTime)
                    {
                        RoomManager.Instance.ModifyMoney(reward.num * 2, true,true);

                        //统计代码
                        JsonData data2 = new JsonData();
                        data2["coin_type"] = "金币";
                        data2["coin_num"] = reward.num*2;
                        data2["method"] = "小游戏";
                        data2["coin_left"] = RoomManager.Instance.Money;
                        AppGame.Instance.SendCount("gt_get_coins", data2.ToJson());
                    }
                    else
                    {
                        RoomManager.Instance.ModifyMoney(reward.num, true,true);
                        //统计代码
                        JsonData data2 = new JsonData();
                        data2["coin_type"] = "金币";
                        data2["coin_num"] = reward.num;
                        data2["method"] = "小游戏";
                        data2["coin_left"] = RoomManager.Instance.Money;
                        AppGame.Instance.SendCount("gt_get_coins", data2.ToJson());
                    }
                }
            }
        }

        /// <summary>
        /// Marks the round as begun and starts the pig moving; it runs as the ready screen's
        /// callback.
        /// </summary>
        public void PigRun()
        {
            m_state = state.begin;
            m_pig.Run();
        }


        public void updateEx()
        {

        }
        /// <summary>
        /// Merges a pickup into the reward list: pig images merge only with the same type id, other
        /// types merge by type alone and keep the first entry's type id; for example, a coin with
        /// id 5 and amount 1 and then a coin with id 9 and amount 2 give one entry with id 5 and
        /// amount 3.
        /// </summary>
        public void AddReward(CDaoJu.DaoJuType type, int typeid, int num)
        {
            bool bfind = false;
            foreach (UIItemData df in m_lstReward)
            {
                var data = df as RewardDate;
                if (data._type == type)
                {
                    if (type == CDaoJu.DaoJuType.pigImage)
                    {
                        if (data.typeId == typeid)
                        {
                            data.num = data.num + num;
                            bfind = true;
                            break;
                        }
                    }
                    else
                    {
                        data.num = data.num + num;
                        bfind = true;
                        break;
                    }
                }
            }
            // A new entry is appended only when no existing entry absorbed the amount.
            if (!bfind)
                m_lstReward.Add(new RewardDate(type, typeid, num));
        }

        /// <summary>
        /// Holds the first Light found under the loaded scene, with shadows turned off; it stays
        /// null when the scene has no light.
        /// </summary>
        public Light light;
    }
}
