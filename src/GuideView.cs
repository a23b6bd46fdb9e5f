/*
 * Shows one tutorial step as an overlay and completes it when the player makes the required tap.
 * Show stores the step and its target button, then GuidStep1 moves the camera, places the text
 * bubble and pointer hand, and lifts the button above the mask. For most steps, a click on the
 * button runs HideMask. HideMask hides the overlay, strips the added canvas components and sends
 * the analytics event once. It also records the step as finished, queues a save, opens any
 * follow-up form and clears m_bShowGuid. Steps 9, 20 and 61 instead need a tap on a world object,
 * which Update detects with a raycast. Update also keeps the hand over the step's model object
 * every frame.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using ELSANO;

public class GuideView : MonoBehaviour
{
    public Text m_txt;
    public GameObject mask;
    public GuideAttr m_attr;
    public GameObject m_shouZhi;
    /// <summary>
    /// Set only after the required world object was tapped; HideMask will not finish steps 9, 20 or
    /// 61 until it is true, so clicking the button alone cannot end them.
    /// </summary>
    bool m_bChoose;
    ELSANO.Room m_room;
    /// <summary>
    /// The button given to Show, kept so that a pig tap in Update can finish step 9 through
    /// HideMask.
    /// </summary>
    GameObject m_btn;

    void Awake()
    {
        
    }

    public void Update()
    {
        if (m_attr.id == 9 || m_attr.id == 20 || m_attr.id == 61)
        {
            if (m_attr.id == 9)
            {
                // For step 9, the first pig of room 0 is moved back to a fixed spot with bInit
                // false on every frame. The hand follows it once the model object exists.
                m_room = RoomManager.Instance.GetRoom(0);
                if(m_room.m_lstPig.Count > 0)
                {
                    m_room.m_lstPig[0].bInit = false;
                    m_room.m_lstPig[0].SetPos(new Vector3(14, 0.7f, 27));

                    if (GameObject.Find(m_attr.model) != null)
                    {
                        Vector3 pos = Tools.WorldToUICameraScreenPos(m_room.m_lstPig[0].transform.position);
                        m_shouZhi.transform.position = pos;
                        // Raises the hand 70 local units above the target's screen point.
                        m_shouZhi.transform.localPosition += new Vector3(0, 70, 0);
                        m_shouZhi.gameObject.SetActive(true);
                    }
                }
            }

            // Runs on release of the primary button or touch; the name of the first collider hit
            // picks the branch by substring.
            if (Input.GetMouseButtonUp(0))
            {
                RaycastHit hit;
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out hit))
                {
                    Transform hitTransform = hit.collider.transform;
                    if (hitTransform != null && hitTransform.name.Contains("pig"))
                    {
                        // This return leaves Update entirely, so the pointer-following code below
                        // is skipped for that frame; the same holds for the returns in the other
                        // branches.
                        if (m_attr.id != 9)
                        {
                            return;
                        }

                        ELSANO.Pig pig = hitTransform.GetComponentInParent<ELSANO.Pig>();
                        if (pig != null)
                        {
                            AccelerateView av = MainUILayer.Instance.PushForm("AccelerateView") as AccelerateView;
                            av.Show(pig);
                            m_bChoose = true;
                            // m_bChoose was set just above, which is what lets HideMask get past
                            // its gate for step 9.
                            HideMask(m_btn,m_attr);
                            if(m_room.m_lstPig.Count > 0)
                            {
                                // HideMask has deactivated this object, so Update stops and the
                                // pig is no longer re-placed each frame.
                                m_room.m_lstPig[0].bInit = true;
                            }
                        }
                    }
                    else if (hitTransform != null && hitTransform.name.Contains("zhubb"))
                    {
                        if(m_attr.id != 20)
                        {
                            return;
                        }
                        m_bChoose = true;
                        ELSANO.Room room = hitTransform.GetComponentInParent<ELSANO.Room>();
                        if(room != null)
                        {
                            room.RemoveBB(hitTransform.gameObject);
                        }
                        // Steps 20 and 61 complete inline with the same analytics, finish-list and
                        // save steps as HideMask, but they leave the button's canvas components in
                        // place and open no onClose form.
                        RoomManager.Instance.m_CGuide.m_bShowGuid = false;

                        // m_bFinish on the shared GuideAttr makes the analytics event go out at
                        // most once per step.
                        if(!m_attr.m_bFinish)
                        {
                            m_attr.m_bFinish = true;
                            JsonData data = new JsonData();
                            data["guide_id"] = m_attr.id;
                            data["guide_name"] = m_attr.des;
                            AppGame.Instance.SendCount("gt_guide", data.ToJson());
                        }
                        RoomManager.Instance.m_CGuide.m_lstFinish.Add(m_attr.id);
                        MPEventManager.Instance.AddNewEvent(MPETypes.Save);
                        gameObject.SetActive(false);
                    }
                    else if (hitTransform != null && hitTransform.name.Contains("ordergold"))
                    {
                        // Order coin taps only complete step 61.
                        if (m_attr.id != 61)
                        {
                            return;
                        }
                        m_bChoose = true;
                        RoomManager.Instance.m_gameOrder.FinishOrder(hitTransform.gameObject);
                        RoomManager.Instance.m_CGuide.m_bShowGuid = false;

                        if (!m_attr.m_bFinish)
                        {
                            m_attr.m_bFinish = true;
                            JsonData data = new JsonData();
                            data["guide_id"] = m_attr.id;
                            data["guide_name"] = m_attr.des;
                            AppGame.Instance.SendCount("gt_guide", data.ToJson());
                        }
                        RoomManager.Instance.m_CGuide.m_lstFinish.Add(m_attr.id);
                        MPEventManager.Instance.AddNewEvent(MPETypes.Save);
                        gameObject.SetActive(false);
                    }

                }
            }
        }

        // While the step has a model name and that object exists, the hand tracks it each frame
        // and the mask drops to alpha 0.1, so the scene behind shows through.
        if(m_attr.model.Length > 0)
        {
            GameObject go = GameObject.Find(m_attr.model);
            if (go != null)
            {
                Vector3 pos = Tools.WorldToUICameraScreenPos(go.transform.position);
                m_shouZhi.transform.position = pos;
                m_shouZhi.transform.localPosition += new Vector3(0, 70, 0);
                mask.GetComponent<Image>().color = new Color(1, 1, 1, 0.1f);
            }
        }
        // Step 20 gets the faint mask even when its model is empty or cannot be found.
        if (m_attr.id == 20)
        {
            mask.GetComponent<Image>().color = new Color(1, 1, 1, 0.1f);
        }
    }

    /// <summary>
    /// btn must carry a Button component; each call adds one more click listener to it.
    /// </summary>
    public void Show(GameObject btn, GuideAttr guide)
    {
        m_attr = guide;
        m_btn = btn;
        GuidStep1(btn);

        // These two buttons lose their existing listeners. HideMask then calls OnClickUpSpeed or
        // OnClickShowAd itself, so their effect comes through the guide listener.
        if(guide.btnName == "AccelerateView|Button (1)" || guide.btnName == "VisitorBuyPigView|btnlookAd")//猪猪吃饭
        {
            btn.transform.GetComponent<Button>().onClick.RemoveAllListeners();
        }
        else if (guide.btnName.Contains("RoomView|btnbuy1"))
        {
            ScrollRect sr = btn.GetComponentInParent<ScrollRect>();
            if (sr != null)
            {
                // Sets the parent list to a fixed normalized scroll position, where 0 is the
                // bottom and 1 is the top.
                sr.verticalNormalizedPosition = 0.7129053f;
            }
        }

        // The delegate captures this call's btn and guide. HideMask reads the button name from
        // guide but the step id and completion state from m_attr.
        btn.transform.GetComponent<Button>().onClick.AddListener(delegate() { HideMask(btn,guide); });
    }

    void HideMask(GameObject btn,GuideAttr guide)
    {
        // Steps 9, 20 and 61 ignore button clicks until a world tap has set m_bChoose.
        if(m_attr.id == 9 || m_attr.id == 20 || m_attr.id == 61)
        {
            if(!m_bChoose)
            {
                return;
            }
        }

        m_shouZhi.SetActive(false);
        if (guide.btnName == "AccelerateView|Button (1)")
        {
            AccelerateView.Instance.OnClickUpSpeed();
        }
        else if (guide.btnName == "VisitorBuyPigView|btnlookAd")
        {
            VisitorBuyPigView.Instance.OnClickShowAd();
        }

        // The listener stays on btn: once the step has ended, a click does only the button's own
        // work above.
        if (!gameObject.activeSelf)
        {
            return;
        }
        gameObject.SetActive(false);
        // Removes the components added by SetMaskAndBtnHiglight, so the button drops back under
        // its parent canvas's sorting.
        Destroy(btn.GetComponent<GraphicRaycaster>());
        Destroy(btn.GetComponent<Canvas>());
        if(!m_attr.m_bFinish)
        {
            m_attr.m_bFinish = true;
            JsonData data = new JsonData();
            data["guide_id"] = m_attr.id;
            data["guide_name"] = m_attr.des;
            AppGame.Instance.SendCount("gt_guide", data.ToJson());
        }
        //引导完成
        RoomManager.Instance.m_CGuide.m_lstFinish.Add(m_attr.id);
        MPEventManager.Instance.AddNewEvent(MPETypes.Save);

        // "Employeeview" is routed to the employee home's ShowForm; any other non-empty name is
        // pushed as a form by that name.
        if (!string.IsNullOrEmpty(m_attr.onClose))
        {
            if (m_attr.onClose == "Employeeview")
            {
                RoomManager.Instance.m_employeeHome.ShowForm();
            }
            else
            {
                MainUILayer.Instance.PushForm(m_attr.onClose);
            }
        }

        RoomManager.Instance.m_CGuide.m_bShowGuid = false;
    }

    void GuidStep1(GameObject btn)
    {
        Debug.Log("<color=red>开始第一步引导</color>");
        // A camfov of 0.1 or less, including an unset 0, leaves the camera where it is.
        if (m_attr.camfov > 0.1f)
        {
            Camera.main.transform.position = m_attr.camPos;
            Camera.main.fieldOfView = m_attr.camfov;
        }

        // The bubble is placed by moving the text's parent to the step's x and y.
        m_txt.transform.parent.localPosition = new Vector3(m_attr.x, m_attr.y, 0);
        m_shouZhi.SetActive(m_attr.m_haveShouZhi);

        m_shouZhi.transform.localRotation = Quaternion.Euler(0,m_attr.ShouZhiXuanZhuanY,0);

        RectTransform rt = btn.GetComponent<RectTransform>();
        // A model name shorter than 2 characters, empty included, pins the hand to the button. It
        // is reparented to the button, centred and raised 70 units. For a left-edge pivot (x = 0),
        // it is also shifted half the width, e.g. 100 for a 200-wide button.
        if (m_attr.model.Length < 2)
        {
            m_shouZhi.transform.position = btn.transform.position;
            m_shouZhi.transform.parent = rt.transform;
            m_shouZhi.transform.localPosition = Vector3.zero;
            m_shouZhi.transform.localPosition += new Vector3(0, 70, 0);
            if(rt.pivot.x == 0)
            {
                m_shouZhi.transform.localPosition += new Vector3(rt.rect.width / 2, 0, 0);
            }
        }
        else
        {
            // If the object is not found yet, the hand stays put until Update finds it.
            GameObject go = GameObject.Find(m_attr.model);
            if (go != null)
            {
                Vector3 pos = Tools.WorldToUICameraScreenPos(go.transform.position);
                m_shouZhi.transform.position = pos;
                m_shouZhi.transform.localPosition += new Vector3(0, 70, 0);
            }
        }

        m_txt.text = m_attr.des;
        // The text object must carry a TypeWriterEffect.
        m_txt.gameObject.GetComponent<TypeWriterEffect>().StartEffect();
        SetMaskAndBtnHiglight(null, btn);
    }

    /// <summary>
    /// Gives nextStep its own Canvas with overrideSorting at order 10, plus a GraphicRaycaster, so
    /// it draws and takes clicks above the mask; lastStep, when given, loses both.
    /// </summary>
    void SetMaskAndBtnHiglight(GameObject lastStep, GameObject nextStep)
    {
        if (lastStep)
        {
            lastStep.GetComponent<Canvas>().overrideSorting = false;
            Destroy(lastStep.GetComponent<GraphicRaycaster>());
        }
        Canvas canvas = nextStep.GetComponent<Canvas>();
        if (canvas)
        {
            canvas.overrideSorting = true;
        }
        else
        {
            canvas = nextStep.AddComponent<Canvas>();
        }
        // Added even when a Canvas already existed; HideMask destroys both components when the
        // step ends.
        nextStep.AddComponent<GraphicRaycaster>();
        canvas.overrideSorting = true;
        canvas.sortingOrder = 10;
    }
}
