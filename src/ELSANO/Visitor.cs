using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Animations;
using UnityEngine.Playables;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace ELSANO
{
    /// <summary>
    /// 游客组运动
    /// </summary>
    public class Visitor : MonoBehaviour
    {
        /// <summary>
        /// Assigned only by SetState, before its switch runs, and read by Update to choose which
        /// arrival transition to check.
        /// </summary>
        [SerializeField] private VisitorState currentState;

        /// <summary>
        /// Replaced in Awake by the NavMeshAgent on this object, so an Inspector value is
        /// overwritten.
        /// </summary>
        public NavMeshAgent Agent;
        /// <summary>
        /// Agent speed used while moving; an order car lowers it to 10 on GoToVisit, and the new
        /// value stays for GoHome.
        /// </summary>
        public int speed = 20;
        public Transform visitPoint;
        public Transform Home;
        public Transform door;
        public VisitorType m_type;
        /// <summary>
        /// Starts as the first Animator in the children; for persons Awake finds it again after it
        /// adds the chosen model.
        /// </summary>
        private Animator m_anim;
        /// <summary>
        /// Order-car cargo visuals: food shows on the way out, gold on the way home.
        /// </summary>
        public GameObject gb_food;
        public GameObject gb_gold;
        public GameObject[] m_models;
        /// <summary>
        /// Speech bubble created under MainView's content, not under this visitor, so it must be
        /// destroyed separately.
        /// </summary>
        public GameObject m_gbTalk;
        public VisitorPic m_vistorAtt;

        private void OnDestroy()
        {
            // The bubble sits in the UI hierarchy, so destroying the visitor alone would leave it
            // on screen.
            if (m_gbTalk != null)
            {
                Destroy(m_gbTalk);
                m_gbTalk = null;
            }
        }

        /// <summary>
        /// Set only at the very end of Awake; every early return leaves it false, and then Update
        /// does nothing for this visitor.
        /// </summary>
        private bool binit;
        
        private void Awake()
        {
            Agent = GetComponent<NavMeshAgent>();
            m_anim = GetComponentInChildren<Animator>();
            // A bus has no model of its own here; it only tells the Point singleton to hide its
            // person.
            if (m_type == VisitorType.Bus)
            {
                if (Point.Instance != null)
                {
                    Point.Instance.HidePerson();
                }
            }
            else if (m_type == VisitorType.OnePerson || m_type == VisitorType.Person)
            {
                {
                    if (m_anim != null)
                    {
                        // Hides the placeholder model so that only the randomly chosen one is
                        // seen.
                        m_anim.gameObject.SetActive(false); 
                    }

                    // Collects every model whose condition is at most the current title id; with
                    // title id 3 and conditions 1, 3 and 5, the first two qualify.
                    var title = TitleAttri.GetTitle();
                    List<string> models = new List<string>();
                    foreach (var v in VisitorPic.mTemplateList)
                    {
                        if (title.id >= v.Value.condition)
                            models.Add(v.Value.model);
                    }

                    // No model qualifies, so the visitor is switched off and never marked
                    // initialised.
                    if (models.Count == 0)
                    {
                        gameObject.SetActive(false);
                        return;
                    }
                    
                    int index = Random.Range(0, models.Count);
                    if (ResourceManager.Instance == null)
                    {
                        return;
                    }

                    GameObject prefab = ResourceManager.Instance.GetAsset(models[index], ResourcePath.NpcDir, false) as GameObject;
                    if (prefab == null)
                    {
                        gameObject.SetActive(false);
                        return ;
                    }
                    // The model is parented and zeroed locally so that it sits exactly on the
                    // agent's origin.
                    GameObject model = Instantiate(prefab, Vector3.zero, Quaternion.identity);
                    model.transform.parent = gameObject.transform;
                    model.transform.localPosition = Vector3.zero;
                    model.transform.localRotation = Quaternion.identity;
                    // GetComponentInChildren skips inactive objects, so the hidden placeholder is
                    // passed over and the new model's Animator is found.
                    m_anim = GetComponentInChildren<Animator>();
                    Agent.radius = 0.3f;
                    if (m_anim != null)
                    {
                        // Root motion is off so the NavMeshAgent alone drives the position.
                        m_anim.applyRootMotion = false;
                        m_anim.Play("PolyAnim|Idle_B");
                    }
                }
            }
            else
            {
                // Order cars and OnePerson1 take this branch: a prop goes under "huafei" and a pig
                // under "p1", and both cargo visuals stay hidden until the car sets off.
                if (ResourceManager.Instance == null)
                {
                    return;
                }

                GameObject panzi = UnityHelper.Find(gameObject, "p1");
                GameObject huafei = UnityHelper.Find(gameObject, "p2");
                GameObject huafeiObj = UnityHelper.Find(gameObject, "huafei");
                var prefab = ResourceManager.Instance.GetAsset("daoju_moxing_huafei1", ResourcePath.NpcDir, false);
                if (prefab != null)
                {
                    GameObject huafeiModel =
                        Instantiate(prefab as GameObject, Vector3.zero, Quaternion.identity);
                    huafeiModel.transform.parent = huafeiObj.transform;
                    huafeiModel.transform.localPosition = Vector3.zero;
                    // The prop's Animator is turned off so the prop stays in its default pose.
                    huafeiModel.GetComponent<Animator>().enabled = false;
                    UnityHelper.ChangeErrorShader(huafeiModel);

                    var pigPrefab =
                        ResourceManager.Instance.GetAsset("pig_moxing_changbaizhu_1_animation", ResourcePath.NpcDir,
                            false);
                    GameObject pigModel =
                        Instantiate(pigPrefab as GameObject, Vector3.zero, Quaternion.identity);
                    pigModel.transform.parent = panzi.transform;
                    pigModel.transform.localPosition = Vector3.zero;
                    pigModel.transform.localScale = Vector3.one;
                    UnityHelper.ChangeErrorShader(pigModel);
                    gb_food.SetActive(false);
                    gb_gold.SetActive(false);
                }
            }

            if (m_type == VisitorType.Person || m_type == VisitorType.OnePerson)
            {
                //视频观看显示
                if (Random.Range(0, 100) < 30)
                {
                    var play = transform.parent.GetComponentInChildren<PlayableDirector>();
                    if (MainView.Instance != null && play != null)
                    {
                        int time = Random.Range(2, (int) (play.duration - 10));
                        Invoke("ShowText", time);
                        Invoke("HideText", time + 5);
                    }
                }
            }

            binit = true;
        }

        /// <summary>
        /// Any earlier bubble is detached and destroyed first, so each visitor has at most one
        /// bubble, filled with a random tip.
        /// </summary>
        public void ShowText()
        {
            if (m_gbTalk != null)
            {
                m_gbTalk.transform.parent = null;
                m_gbTalk.SetActive(false);
                Destroy(m_gbTalk);
            }

            m_gbTalk = Instantiate(MainView.Instance.m_gbTalk, Vector3.zero, Quaternion.identity,
                MainView.Instance.m_gbContent.transform);
            m_gbTalk.GetComponentInChildren<Text>().text = Tips.GetContent();
            m_gbTalk.SetActive(true);
        }

        /// <summary>
        /// The bubble is only deactivated; the object stays until the next ShowText or OnDestroy.
        /// </summary>
        public void HideText()
        {
            m_gbTalk.SetActive(false);
        }

        /// <summary>
        /// state去到门口买票
        /// </summary>
        /// <param name="state"></param>
        public void SetState(VisitorState state)
        {
            try
            {
                // The object is activated first, so a pooled or disabled visitor can be restarted
                // with one call. Exceptions are logged, not rethrown, and currentState is already
                // set by then.
                gameObject.SetActive(true);
                currentState = state;
                switch (state)
                {
                    case VisitorState.Wait:
                        // Wait stops the agent in place and gives no destination.
                        Agent.speed = 0;
                        if (m_type == VisitorType.Person || m_type == VisitorType.OnePerson)
                        {
                            if (m_anim != null)
                            {
                                m_anim.Play("PolyAnim|Idle_B");
                            }
                        }

                        Agent.isStopped = true;
                        break;
                    case VisitorState.ToDoor:
                        if (m_type == VisitorType.Person || m_type == VisitorType.OnePerson)
                        {
                            // The visit point is picked already on the way to the door, so it is
                            // known before the ticket is bought.
                            visitPoint = GetComponentInParent<Point>().Get().transform;
                            if (m_anim != null)
                            {
                                m_anim.Play("PolyAnim|Walk_Forward");
                            }
                        }
                        Agent.isStopped = false;
                        Agent.destination = door.position;
                        Agent.speed = speed;
                        break;
                    case VisitorState.GoToVisit:
                        if (m_type == VisitorType.Person || m_type == VisitorType.OnePerson)
                        {
                            //点位
                            visitPoint = GetComponentInParent<Point>().Get().transform;
                            if (m_anim != null)
                            {
                                m_anim.Play("PolyAnim|Walk_Forward");
                            }
                        }
                        else if (m_type == VisitorType.OrderCar)
                        {
                            gb_food.SetActive(true);
                            gb_gold.SetActive(false);
                            speed = 10;
                        }

                        // For non-person types visitPoint must have been assigned from outside.
                        Agent.destination = visitPoint.position;
                        Agent.speed = speed;
                        Agent.isStopped = false;
                        break;
                    case VisitorState.BuyTickt:
                        // Buying a ticket earns 10 coins, reports the gain and the new balance,
                        // and plays the coin fly effect only if MainView is active.
                        RoomManager.Instance.ModifyMoney(10, true, true);
                        JsonData jd = new JsonData();
                        jd["coin_type"] = "金币";
                        jd["coin_num"] = 10;
                        jd["method"] = "游客门票";
                        jd["coin_left"] = RoomManager.Instance.Money;
                        AppGame.Instance.SendCount("gt_get_coins", jd.ToJson());
                        Vector3 pos = Tools.WorldToUICameraScreenPos(transform.position);
                        if (MainView.Instance != null && MainView.Instance.isActiveAndEnabled)
                        {
                            MainView.Instance.StartCoroutine(AppGame.Instance.OnClickJinBi(pos, 10));
                        }

                        if (m_anim != null)
                        {
                            m_anim.Play("PolyAnim|Idle_B");
                        }

                        Agent.speed = 0;
                        Agent.isStopped = true;
                        // Waits one second at the door; Invoke needs a method name without
                        // parameters, which is why the GoToVisit wrapper exists.
                        Invoke("GoToVisit", 1f);
                        break;
                    case VisitorState.Visiting:
                        Agent.speed = 0;
                        Agent.isStopped = true;
                        if (m_type == VisitorType.Person || m_type == VisitorType.OnePerson)
                        {
                            if (m_anim != null)
                            {
                                m_anim.Play("PolyAnim|Idle_B");
                            }
                        }

                        if (m_type == VisitorType.Person || m_type == VisitorType.OnePerson)
                        {
                            //随机常规掉落路径 预制物件
                            int rand = Random.Range(0, 100);
                            int show = 30;
                            // Person sets rand to 0, so it always drops a coin; OnePerson drops
                            // one 30% of the time.
                            if (m_type == VisitorType.Person)
                            {
                                rand = 0;
                            }

                            if (rand < show)
                            {
                                GameObject coinPrefab =
                                    ResourceManager.Instance.GetAsset("xiaoyouxidaoju_jibi", ResourcePath.SfxDir,
                                        false) as GameObject;
                                if (coinPrefab != null)
                                {
                                    GameObject coin =Instantiate(coinPrefab, transform.position, Quaternion.identity);
                                    UnityHelper.ChangeShader(coin);
                                    // The dropped coin is named DropOutJinBi and gets a collider
                                    // sized 1.5 on each axis.
                                    coin.AddComponent<BoxCollider>();
                                    coin.AddComponent<BoxCollider>().size=new Vector3(1.5f,1.5f,1.5f);
                                    coin.name = "DropOutJinBi";
                                }
                            }
                        }
                        
                        if (m_type == VisitorType.Person || m_type == VisitorType.OnePerson)
                        {
                            int rand = Random.Range(0, 100);
                            // There is a 70% chance of a bubble, starting 0 to 9 s after arrival
                            // and hiding 5 s later.
                            if (rand < 70)
                            {
                                var play = transform.parent.GetComponentInChildren<PlayableDirector>();
                                if (MainView.Instance!=null)
                                {
                                    int time = Random.Range(0, 10);
                                    Invoke("ShowText", time);
                                    Invoke("HideText", time+5);   
                                }
                            }
                        }
                            
                        
                        break;
                    case VisitorState.GoHome:
                        Agent.isStopped = false;
                        if (m_type == VisitorType.Bus)
                        {
                            // Calls Point.Instance without the null check that Awake uses.
                            Point.Instance.HidePerson();
                        }
                        else if (m_type == VisitorType.Person || m_type == VisitorType.OnePerson)
                        {
                            if (m_anim != null)
                            {
                                m_anim.Play("PolyAnim|Walk_Forward");
                            }
                        }
                        else
                        {
                            // Order cars and OnePerson1 reach this branch; they swap food for gold
                            // when they leave.
                            gb_food.SetActive(false);
                            gb_gold.SetActive(true);
                        }

                        if (m_type == VisitorType.OrderCar)
                        {
                            AudioManager.Instance.PlaySound("qiche");
                        }

                        Agent.destination = Home.position;
                        Agent.speed = speed;
                        break;
                    default:
                        // An unknown state throws, but the catch below only logs it.
                        throw new ArgumentOutOfRangeException("state", state, null);
                }
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
            }
        }

        public void GoToVisit()
        {
            SetState(VisitorState.GoToVisit);
        }

        /// <summary>
        /// Arrival is detected by polling: an agent on the NavMesh, in an active object, with less
        /// than 1 unit left to travel.
        /// </summary>
        void Update()
        {
            if (!binit)
            {
                return;
            }
            if (m_type == VisitorType.Person || m_type == VisitorType.OnePerson)
            {
                if (gameObject.activeInHierarchy && Agent.isOnNavMesh && currentState == VisitorState.GoToVisit)
                {
                    if (Agent.remainingDistance < 1f)
                    {
                        SetState(VisitorState.Visiting);
                    }
                }
                else if (gameObject.activeInHierarchy && Agent.isOnNavMesh && currentState == VisitorState.GoHome)
                {
                    if (Agent.remainingDistance < 1f)
                    {
                        // SetState(Wait) activates the object, so the object is deactivated only
                        // after that call.
                        SetState(VisitorState.Wait);
                        gameObject.SetActive(false);
                    }
                }
                else if (gameObject.activeInHierarchy && Agent.isOnNavMesh && currentState == VisitorState.ToDoor)
                {
                    if (Agent.remainingDistance < 1f)
                    {
                        SetState(VisitorState.BuyTickt);
                    }
                }
            }
            else if (m_type == VisitorType.OrderCar)
            {
                if (gameObject.activeInHierarchy && Agent.isOnNavMesh && currentState == VisitorState.GoHome)
                {
                    if (Agent.remainingDistance < 1f)
                    {
                        // The order car parks and pauses the order timeline; each object in the
                        // chain is checked for null first.
                        SetState(VisitorState.Wait);
                        //暂停
                        if (RoomManager.Instance != null && RoomManager.Instance.m_gameOrder != null &&
                            RoomManager.Instance.m_gameOrder.m_director != null)
                        {
                            RoomManager.Instance.m_gameOrder.m_director.Pause();
                        }
                    }
                }
                else if (gameObject.activeInHierarchy && Agent.isOnNavMesh && currentState == VisitorState.GoToVisit)
                {
                    if (Agent.remainingDistance < 1f)
                    {
                        // An order car turns back as soon as it reaches the visit point and never
                        // enters Visiting.
                        SetState(VisitorState.GoHome);
                    }
                }
            }

            if (m_gbTalk != null)
            {
                // Keeps the bubble on screen 6 units above the visitor, projected through the UI
                // camera.
                Vector3 pos = Tools.WorldToUICameraScreenPos(transform.position + new Vector3(0, 6, 0));
                m_gbTalk.transform.position = pos;
            }

            if (m_type == VisitorType.Bus)
            {
                // The bus's state is not changed here, so the pause is called again every frame
                // while the bus stays within 1 unit of home.
                if (gameObject.activeInHierarchy && Agent.isOnNavMesh && currentState == VisitorState.GoHome)
                {
                    if (Agent.remainingDistance < 1f)
                    {
                        RoomManager.Instance.m_visitingGroup.m_director.Pause();
                    }
                }
            }
        }

        /// <summary>
        /// Person and OnePerson share all person logic except the coin drop; OrderCar and
        /// OnePerson1 take the prop branch in Awake.
        /// </summary>
        public enum VisitorType
        {
            Person,
            Bus,
            OrderCar,
            OnePerson,
            OnePerson1,
        }
    }
}
