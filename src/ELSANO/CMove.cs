/*
 * Drives the player's pig. Init loads the model, sets up shadow materials and a kinematic
 * Rigidbody, and leaves it idle at speed 0 until Run restores the base speed. Every frame it
 * refreshes the shadow values, then, while the shared MapInstance state is not wait, finish or
 * fail, moves forward and reads tap steering. Trigger hits apply item effects, switch into and out
 * of sub maps, or end the run. Stop and Resume pause through MapInstance.m_state while Suc and
 * Fail zero the speed, so both must allow motion.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

namespace ELSANO
{
    public class CMove : MonoBehaviour
    {
        int State;
        public GameObject m_gbPlayer;
        public Animator m_animator;
        public float speed = 0.8f;
        /// <summary>
        /// Steering sign: 1 normally, -1 while a reverse item is active; it is multiplied into each
        /// turn angle.
        /// </summary>
        public int m_direct = 1;
        /// <summary>
        /// Speed read from the map at Init; Run and ResetSpeed restore it after Init or items
        /// changed speed.
        /// </summary>
        float m_baseSpeed;

        public void Init(PigAttribute pig)
        {
            speed = MapInstance.Instance.m_attr.m_speed;
            m_baseSpeed = speed;

            GameObject prefab = ResourceManager.Instance.GetAsset(pig.model[0], ResourcePath.NpcDir, false) as GameObject;
           if (prefab != null)
           {
               m_gameobject = Instantiate(prefab, Vector3.zero, Quaternion.identity);

                if (m_gameobject != null)
                {
                    this.transform.localRotation = Quaternion.identity;


                    m_gameobject.transform.parent = this.transform;
                    m_gameobject.transform.localPosition = Vector3.zero;
                    m_gameobject.transform.localScale = new Vector3(MapInstance.Instance.m_attr.m_scale, MapInstance.Instance.m_attr.m_scale, MapInstance.Instance.m_attr.m_scale);
                    m_gameobject.name = "movePIg";


                    m_gbPlayer = this.gameObject;
                    // The start heading copies the born point's forward, and movement is along
                    // local forward, so the pig runs in that direction.
                    m_gbPlayer.transform.forward = MapInstance.Instance.m_bornPos.transform.forward;
           

                    m_animator = m_gameobject.GetComponentInChildren<Animator>();
                    mMatList.Clear();
                    SkinnedMeshRenderer[] arrSkinnedMeshRenderer = m_gameobject.GetComponentsInChildren<SkinnedMeshRenderer>();
                    foreach (SkinnedMeshRenderer smr in arrSkinnedMeshRenderer)
                    {
                        if (smr == null)
                            continue;

                        // Reading smr.material gives each renderer its own material instance, so
                        // the shader swap and the per-frame values in UpdateShader affect this pig
                        // only.
                        smr.material.shader = Shader.Find("PlanarShadow/Shadow");
                        mMatList.Add(smr.material);
                    }

                    mTrans = transform;
                    mStart = mTrans.localRotation;


                    // Speed stays 0 and the model idles until Run is called, even if the map is
                    // already running.
                    speed = 0;
                    m_animator.Play("idle");

                    // Unity sends OnTriggerEnter only when one of the colliders has a Rigidbody;
                    // kinematic with no gravity lets it receive triggers while only this code
                    // moves it.
                    Rigidbody body = this.transform.gameObject.AddComponent<Rigidbody>();

                    body.isKinematic = true;
                    //设置 力学属性为 不受力作用 ，
                    //设置 受重力影响 为false。
                    body.useGravity = false;
                    
                }

            }
        }

        public void Run()
        {
            speed = m_baseSpeed;
            m_animator.Play("run");
        }
        private GameObject m_gameobject;

        public Vector2 range = new Vector2(5, 3);
        Vector2 mRot = Vector2.zero;
      

        Vector3 offSet = Vector3.zero;
        void Update()
        { 
            if (MapInstance.Instance == null)
                return;
            // Shadow values are refreshed before the state check, so the shadow keeps tracking the
            // pig while paused.
            UpdateShader();

            if (MapInstance.Instance.m_state == MapInstance.state.wait || MapInstance.Instance.m_state == MapInstance.state.finish || MapInstance.Instance.m_state == MapInstance.state.fail)
                return;

            // Movement is along local forward, scaled by frame time: speed 0.8 with a 0.02 s frame
            // gives 0.016 units per frame.
            m_step =Time.deltaTime * speed * Vector3.forward;
            this.transform.Translate(m_step);

            if (ELSANO.RoomManager.Instance.m_MapInstanceTypeId == 1) //新手引导
                return;

            UpdateTouchInput();
        }
        public float rate = 90.0f;
        

        void UpdateTouchInput()
        {
            if (Input.touchCount > 0)
            {
                Touch touch = Input.GetTouch(0);

                // Only the release of the first touch steers, so one tap makes one turn; taps over
                // UI are ignored.
                if (touch.phase == TouchPhase.Ended)
                {
                    if (Tools.IsPointerOverUIObject(Input.GetTouch(0).position))
                        return;
                    // Right half of the screen turns with dir 1, left half with dir -1;
                    // Screen.width / 2 is integer division.
                    if (Input.GetTouch(0).position.x > Screen.width / 2)
                    {
                        Direction(1);
                    }
                    else
                    {
                        Direction(-1);
                    }
                    // Committing the new rotation as mStart makes turns add up: two right taps
                    // give 180 degrees from the start heading.
                    SetStart();
                }
            }

        }
        void HandleMouseInput()
        {
            if (Input.GetMouseButton(0))
            {


                if (Tools.IsPointerOverUIObject(Input.mousePosition))
                    return;
                if (Input.mousePosition.x > Screen.width / 2)
                {
                    Direction(1);
                }
                else
                {
                    Direction(-1);
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                SetStart();
            }
        }

        public void Direction(int dir)
        {

            if (mTrans != null)
            {
                // rate is clamped to the range -90 to 90 before the sign is applied: rate 90, dir
                // 1, m_direct -1 gives -90, a left turn.
                float angle = Mathf.Clamp(rate * dir, -90, 90) * m_direct;
                // The turn is applied on top of mStart, not the current rotation, so repeated
                // calls before SetStart replace each other instead of adding up.
                mTrans.localRotation = mStart * Quaternion.Euler(0f, angle, 0f);
            }

        }
        public void SetStart()
        {
            if (mTrans != null)
            {
                mStart = mTrans.localRotation;
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            // Pickups, goals and walls only count while the map state is begin, so nothing
            // triggers while stopped, finished or failed.
            if (MapInstance.Instance.m_state != MapInstance.state.begin)
                return;

            CDaoJu daoju = other.gameObject.GetComponent<CDaoJu>();

            if(daoju != null)
            {
                if (daoju.m_type == CDaoJu.DaoJuType.addspeed)
                {
                    // Speed changes stack on the current value: 0.8 doubled twice is 3.2, and
                    // halving after that gives 1.6.
                    speed = speed * 2;
                }
                else if (daoju.m_type == CDaoJu.DaoJuType.reduceSpeed)
                {
                    speed = speed / 2;
                }
                else if (daoju.m_type == CDaoJu.DaoJuType.jinBi)
                {
                    MapInstance.Instance.AddReward(CDaoJu.DaoJuType.jinBi, 0, daoju.num);
                    AudioManager.Instance.PlaySound("GoldCoin");


                }
                else if (daoju.m_type == CDaoJu.DaoJuType.BianDa)
                {
                    this.transform.localScale *= 2;
                }
                else if (daoju.m_type == CDaoJu.DaoJuType.BianXiao)
                {
                    this.transform.localScale *= 0.5f;
                }
                else if (daoju.m_type == CDaoJu.DaoJuType.pigImage)
                {
                    PigAttribute pig;
                    if (PigAttribute.mTemplateList.TryGetValue(daoju.rewardId, out pig))
                    {
                        MapInstance.Instance.AddReward(CDaoJu.DaoJuType.pigImage, daoju.rewardId, daoju.num);

                        AudioManager.Instance.PlaySound("jiansuipian");
                    }
                }
                else if (daoju.m_type == CDaoJu.DaoJuType.DamageXiangZhi)
                {
                    HintUILayer.Instance.PopMsgBox("撞箱子", false, false);
                }
                else if (daoju.m_type == CDaoJu.DaoJuType.zhiDongBuTi)
                {
                    HintUILayer.Instance.PopMsgBox("自动步梯", false, false);
                }
                else if (daoju.m_type == CDaoJu.DaoJuType.FanXian)
                {
                    HintUILayer.Instance.PopMsgBox("反向", false, false);
                    // ResetDir runs 3 seconds later and sets m_direct back to 1 rather than
                    // flipping it again.
                    m_direct = -m_direct;
                    Invoke("ResetDir", 3);

                }
                else if (daoju.m_type == CDaoJu.DaoJuType.chuanShongDian)
                {
                    Stop();

                    // num above 1 enters sub map num; num 1 or less returns to the main map at the
                    // position and rotation saved on entry.
                    if (daoju.num > 1)
                    {
                        m_lastPos = this.transform.position;
                        m_lastquaternion = this.transform.localRotation;

                        // The main scene root is hidden and this object is reparented under the
                        // sub map root, so it stays active while the main map is inactive.
                        MapInstance.Instance.m_scenceRoot.SetActive(false);
                        MapInstance.Instance.m_subMapInstanc.Load(daoju.num);

                        //更改父物体  
                        this.transform.parent = MapInstance.Instance.m_subMapInstanc.m_scenceRoot.transform;

                        // WaitExit waits until an object named born exists before calling the sub
                        // map's Init and resuming.
                        StartCoroutine(WaitExit());

                    }
                    else
                    {


                        this.transform.parent = MapInstance.Instance.m_scenceRoot.transform;

                        this.transform.position = m_lastPos;
                        this.transform.localRotation = m_lastquaternion;
                        // mStart must be reset to the restored rotation, otherwise the next turn
                        // would start from the heading used in the sub map.
                        mStart = mTrans.localRotation;

                        MapInstance.Instance.m_scenceRoot.SetActive(true);

                        MapInstance.Instance.m_subMapInstanc.Exit();

                        Invoke("Resume", 2);

                    }
                }
                else if (daoju.m_type == CDaoJu.DaoJuType.stopGuid)
                {
                    Stop();
                    GameGuideView wnd = MainUILayer.Instance.PushForm("GuideView") as GameGuideView;

                    // The guide view gets Resume as its callback, so the run continues only when
                    // that view calls it back.
                    wnd.Show(daoju.num, Resume);
                }
                else if (daoju.m_type == CDaoJu.DaoJuType.TongGuan)
                {
                    Suc();
                    MapInstance.Instance.Suc();
                    ResultView wnd = MainUILayer.Instance.PushForm("ResultView") as ResultView;
                    wnd.ShowResult(true);
                }
                // Every item is disabled after its effect, so each one triggers once.
                other.gameObject.SetActive(false);
            }
            else if (other.gameObject.name.Equals("endPoint")) //通关
            {
                sucgame();
            }
            else if (other.gameObject.name.Equals("qiang"))
            {
                Debug.Log("qiang" + other.gameObject.transform.localPosition);
                MapInstance.Instance.GameOver();
            }

            Debug.Log(Time.time + ":进入该触发器的对象是：" + other.gameObject.name);
        }
        public void sucgame() //通关
        {
            Suc();
            MapInstance.Instance.Suc();
            ResultView wnd = MainUILayer.Instance.PushForm("ResultView") as ResultView;
            wnd.ShowResult(true);
        }

        /// <summary>
        /// Resume and Stop change only the shared map state and the animation, not speed, so a
        /// boosted speed survives a pause.
        /// </summary>
        public void Resume()
        {
            MapInstance.Instance.m_state = MapInstance.state.begin;
            m_animator.Play("run");
        }

        public void Stop()
        {
            MapInstance.Instance.m_state = MapInstance.state.wait;
            m_animator.Play("idle");
        }

        public void ResetDir()
        {
            m_direct = 1;
        }
        public void Suc()
        {
            speed = 0;
            m_animator.Play("idle");
        }

        public void Fail()
        {
            speed = 0;
            m_animator.Play("idle");

        }

        void ResetModel()
        {
            this.transform.localScale = new Vector3(1f, 1f, 1f);
        }

        void ResetSpeed()
        {
            speed = m_baseSpeed;
        }

        IEnumerator WaitExit()
        {
            // Polls once per frame until a GameObject named born exists; with no such object the
            // coroutine never ends.
            while(GameObject.Find("born") == null)
            {
                yield return new WaitForEndOfFrame();

            }

            MapInstance.Instance.m_subMapInstanc.Init(this);
            Invoke("Resume", 1);
        }
        private Transform mTrans;
        private Quaternion mStart;
        Vector3 m_step;
        public Vector3 m_lastPos;
        public Quaternion m_lastquaternion;


        public Vector4 _ShadowPlane = new Vector4(0, 1f, 0, 0.1f);
        List<Material> mMatList = new List<Material>();
        /// <summary>
        /// Pushes this pig's world position and the light's forward direction into every collected
        /// material each frame; with no light on the map nothing is updated.
        /// </summary>
        void UpdateShader()
        {
            if(MapInstance.Instance.light == null)
            {
                return;
            }
            Vector4 worldPos = this.transform.position;
            Vector4 dir = MapInstance.Instance.light.transform.forward;
            foreach ( Material mat in mMatList)
            {
                if (mat == null)
                    continue;
                mat.SetVector("_WorldPos", worldPos);

                mat.SetVector("_ShadowProjDir", dir);
                mat.SetVector("_ShadowPlane", _ShadowPlane);

                mat.SetVector("_ShadowFadeParams", new Vector4(0, 1.5f, 1.5f - 0.8f, 0));

                mat.SetFloat("_ShadowFalloff", 1.35f);
                mat.SetFloat("_shadowPlanePosY", 0);
            }

        }

    }
}
