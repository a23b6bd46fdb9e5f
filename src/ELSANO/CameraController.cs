/*
 * Drives the camera each frame from Update according to m_Camera_type. Follow and focus modes
 * place it behind a transform or a fixed point, and cinematic mode blends position, rotation and
 * field of view toward targets stored by SetCameraMove. In 3D mode the camera orbits TopPos using
 * pitch and yaw from eularAngle, which OnMouseMove changes. The orbit length is shortened by a
 * RoadLayer raycast and smoothed in m_SmoothDis. In 2D mode the position is the target point plus
 * m_targetOffset, minus m_Direction times the scaled distance. The public setters only write
 * target fields and start LerpPos, LerpRotation or LerpFov coroutines, whose time-left counters
 * Update reads to blend from the captured start value. The class also adds and removes blur
 * components and runs screen-colour fade coroutines.
 */
using UnityEngine;
using System;
using System.Collections;
using DG.Tweening;

namespace ELSANO
{
    /// <summary>
    /// 摄像机控制器
    /// </summary>

    public class CameraController : CameraBaseController
	{
        /// <summary>
        /// Shake state advanced by UpdateShake. While it is active, its x, y and z values are added
        /// along the camera's right, up and forward axes in 3D placement.
        /// </summary>
        private ShakeStruct m_ShakeStruct = new ShakeStruct();
        /// <summary>
        /// Extra multiplier on the camera distance, applied together with
        /// AppGame.Instance.m_CameraScale in both the 3D and 2D placement formulas.
        /// </summary>
        public float m_CameraScaleShake = 1.0f;
        public Vector3 m_CameraFollowPos = Vector3.zero;
        public Vector3 m_CameraFollowLocalScale = Vector3.zero;
        private Vector3 cameraVelocityPos = Vector3.zero;
        /// <summary>
        /// Camera position captured by LerpPos when a position blend starts; blends run from here
        /// toward the computed end position.
        /// </summary>
        private Vector3 m_LerpBeginPos = Vector3.zero;
        [HideInInspector]
        public Vector3 m_CameraPosOffset = Vector3.zero;
        [HideInInspector]
        public Vector3 m_CameraAtPos = Vector3.zero;
        public Vector3 m_CameraAtDir = Vector3.zero;
        /// <summary>
        /// Bounds used by SetCamScale. Their difference, 1.3, is the divisor that maps a scale to a
        /// 0..1 blend factor.
        /// </summary>
        private const float maxCameraScale = 1.5f;
        private const float minCameraScale = 0.2f;
        /// <summary>
        /// Pitch (x) and yaw (y) in degrees for the 3D orbit. UpdateThreeCamera does not use z when
        /// it builds the rotation.
        /// </summary>
        private Vector3 eularAngle = Vector3.zero;
        /// <summary>
        /// Pitch limits in degrees, applied only by OnMouseMove.
        /// </summary>
        public float cameraClampMin = -15f;
        public float cameraClampMax = 80f;
        public bool Is3DCamera = true;

        private float cameraChangingTime = 0.8f;

        public static CameraController Instance
        {
            get;

            set;

        }
        [HideInInspector]
        public CameraCtrlType m_Camera_type;
        [HideInInspector]
        public CameraCtrlType m_Camera_last_type;

        /// <summary>
        /// Forward vector captured in Awake. ForwardDir returns it whenever the mode is not
        /// Camera_Follow.
        /// </summary>
        Vector3 m_OriginalDirection;
        public Vector3 m_targetDirection;
        public Vector3 m_targetDirection_High;
        public Vector3 m_targetDirection_Low;
        public Vector3 m_targetOffset;
        public Vector3 m_targetOffset_High;
        public Vector3 m_targetOffset_Low;
        /// <summary>
        /// Direction from the camera toward the target point in 2D placement: the camera sits this
        /// vector times the scaled distance behind followPos + m_targetOffset.
        /// </summary>
        Vector3 m_Direction;

        [HideInInspector]
        public Transform m_CameraFollowTrans;

        float cameraVelocityDist = 0;
        /// <summary>
        /// Total and remaining time of the position blend. The total is 0 outside LerpPos, and
        /// Update treats 0 as no blend in progress.
        /// </summary>
        private float m_CamPosLerpTimeTotal;
        private float m_CamPosLerpTimeLeft;
        private Vector3 m_CurCamPos;
        private Quaternion m_CameraFollowRotation;
        private float m_CamRotationLerpTimeTotal;
        private float m_CamRotationLerpTimeLeft;
        private Quaternion m_LerpBeginRotation;
        private Quaternion m_CurCamRotation;
        private float m_CameraFollowFov;
        private float m_CamFovLerpTimeTotal;
        private float m_CamFovLerpTimeLeft;
        private float m_LerpBeginFov;
        private float m_CurCamFov;

        private float camerafov = 0;

        Camera m_mainCamera;
        private float m_oldFarClipPlane;

        /// <summary>
        /// Current distance, eased each frame toward m_CameraTargetDistance by LerpCameraDistance.
        /// </summary>
        float m_CameraDistance;
        float m_CameraTargetDistance;

        public float m_CameraAtDis = 0.0f;//调整cameraAt的距离值

        protected int m_myCullMask;

        /// <summary>
        /// Set by OnMouseMove and cleared by the next UpdateThreeCamera, so IsCameraActivityFinish
        /// reports false until then.
        /// </summary>
        bool m_isDirChange;
        bool m_bCameraRot;

        public GameObject PlayerController;
        public bool IsClickBossComeForm = false;

        /// <summary>
        /// Smoothed orbit length actually used in 3D. A value of 0 means the next frame snaps to
        /// the computed length, which is why rotation changes, scale changes and ray adjustments
        /// reset it.
        /// </summary>
        float m_SmoothDis;

        public Vector3 EularAngle
        {
            set
            {
                // Comparing first means that setting the same angles again keeps the current
                // smoothing instead of forcing a snap.
                if (eularAngle != value)
                {
                    m_bCameraRot = true;
                    eularAngle = value;
                    m_SmoothDis = 0;
                }
            }
            get
            {
                return eularAngle;
            }
        }

        public Camera MyCamera
        {
            get
            {
                return m_mainCamera;
            }
        }

        /// <summary>
        /// 触屏移动，移动视角
        /// </summary>
        /// <param name="delta"></param>
        public void OnMouseMove(Vector3 delta)
        {
            if (!Is3DCamera)
                return;
            // Drag up lowers pitch and drag right raises yaw. For example, delta (10, 10) changes
            // pitch by -2 and yaw by +4 degrees, with pitch then held in -15..80.
            eularAngle.x -= delta.y * 0.2f;
            eularAngle.x = Mathf.Clamp(eularAngle.x, cameraClampMin, cameraClampMax);
            eularAngle.y += delta.x * 0.4f;
            m_isDirChange = true;

            m_bCameraRot = true;
            m_SmoothDis = 0;
        }
        #region **************************************unity函数

        protected override void Awake()
		{
            base.Awake();
            Instance = this;
            // Camera on the same GameObject. Its far clip plane and culling mask are recorded
            // before this component changes anything.
            m_mainCamera = (Camera)gameObject.GetComponent(typeof(Camera));
			m_oldFarClipPlane = m_mainCamera.farClipPlane;
            m_mainCamera.fieldOfView = 30f;

			m_myCullMask = m_mainCamera.cullingMask;

			// If a layer name is missing, NameToLayer returns -1. C# masks the shift count, so 1
			// << -1 equals 1 << 31 and bit 31 is cleared instead.
			CullingMask = ~(1 << LayerMask.NameToLayer("GUILayer"));
			CullingMask &= ~(1 << LayerMask.NameToLayer("UnActiveGUILayer"));
			CullingMask &= ~(1 << LayerMask.NameToLayer("PostLayer"));

			m_Camera_type = CameraCtrlType.Camera_Follow;
			m_Camera_last_type = m_Camera_type;

			m_Direction = transform.forward;
			m_targetDirection = transform.forward;
			// Chained assignment: the offset in use and the high offset both start 2 units up,
			// while the low offset is 1.6 up.
			m_targetOffset = m_targetOffset_High = new Vector3(0.0f, 2f, 0f);
			m_targetOffset_Low = new Vector3(0.0f, 1.6f, 0f);

			m_OriginalDirection = transform.forward;

			camerafov = m_mainCamera.fieldOfView;
			eularAngle = transform.rotation.eulerAngles;

			// Camera.main can be a different object from this one; it is given a base controller
			// only when it has none.
			if (Camera.main.gameObject.GetComponent<CameraBaseController>() == null)
			{
				Camera.main.gameObject.AddComponent<CameraBaseController>();
			}
			m_CurCamPos = gameObject.transform.position;
			m_CamPosLerpTimeTotal = 0;

			// Without PlayerController, nothing is followed until SetFollowTarget is called.
			if (PlayerController != null)
				SetFollowTarget(PlayerController.transform, 1.0f);

            // m_Camera_type was already set to Follow above, so this call changes nothing and
            // leaves the rotation untouched.
            SetCameraCtrlType(CameraCtrlType.Camera_Follow);
		}

        public void SetCameraOffset(Vector3 vecOffset)
        {
            m_CameraPosOffset = vecOffset;
        }

        public void WaitCheckClickForm()
        {
            StartCoroutine(CheckClickForm());
        }

        IEnumerator CheckClickForm()
        {
            Animator animator = gameObject.GetComponent<Animator>();
            // Freezes the Animator on this object until IsClickBossComeForm becomes true.
            animator.speed = 0;
            while (IsClickBossComeForm == false)
            {
                // WaitForSeconds(0) resumes on a later frame, so the flag is polled about once per
                // frame.
                yield return new WaitForSeconds(0);
            }
            animator.speed = 1;
        }

		bool IsCameraPosLerpFinish()
		{
			// The counter is zero before any blend and is forced back to zero when LerpPos ends,
			// so an exact comparison works here.
			return m_CamPosLerpTimeLeft == 0;
		}

		public Vector3 GetCameraOriginalDirection()
		{
			return m_OriginalDirection;
		}

		public bool IsCameraActivityFinish()
		{
			if (IsCameraPosLerpFinish() == false)
				return false;
			if (m_isDirChange == true)
				return false;
			if (IsShaking() == true)
				return false;
			return true;
		}

        public void SetCameraDistance(float dist)
        {
            m_CameraTargetDistance = dist;
        }

        public void SetCameraAtPos(Vector3 atPos)
		{
			m_CameraAtPos = atPos;
		}

		public void SetCamScale(float scale = maxCameraScale)
		{
            // For example, 3.0 becomes 1.5 and 0.1 becomes 0.2. The stored scale feeds the camera
            // length in both placement modes.
            scale = Mathf.Clamp(scale, minCameraScale, maxCameraScale);

			AppGame.Instance.m_CameraScale = scale;

            m_SmoothDis = 0;

			if (Is3DCamera == true)
			{
			}
			else
			{
				//方向以0.2的方向为基准来对比插值，跟着最终高度变化
				float a = (AppGame.Instance.m_CameraScale - minCameraScale) / 1.3f;
				m_targetDirection = Vector3.Lerp(m_targetDirection_Low, m_targetDirection_High, a);
				m_targetOffset = Vector3.Lerp(m_targetOffset_Low, m_targetOffset_High, a);

                m_Direction = m_targetDirection;
				var q = Quaternion.LookRotation(m_Direction, Vector3.up);
				m_Direction.Normalize();
				// The rotation is taken from the direction before normalizing; LookRotation does
				// not need a unit vector.
				SetCameraRot(q);
			}
		}

        public void LoadShake(string shakeName, float duration = 0)
        {
            // Loads the prefab from Resources at Prefab/Shake/<name> and uses its ShakeCurve. The
            // duration argument is not read here.
            GameObject shakePrefab = Resources.Load("Prefab/Shake/" + shakeName) as GameObject;
            m_ShakeStruct.shakeCurve = shakePrefab.GetComponent<ShakeCurve>();
            // Restarting clears the elapsed time, so a new shake replaces one already in progress.
            m_ShakeStruct.curDuration = 0;
            m_ShakeStruct.active = true;
        }

        bool IsShaking()
        {
            return m_ShakeStruct.active;
        }

        public void UpdateShake()
        {
            if (m_ShakeStruct.active == true)
            {
                m_ShakeStruct.UpdateShake();
            }
        }

        void UpdateScale()
        {
        }

        void Update()
        {
            // When following is off, the shake is not advanced either, so its state stays frozen
            // until following resumes.
            if (!AppGame.Instance.m_CamerFollow)
            {
                return;
            }
            UpdateShake();
            
            if (m_Camera_type == CameraCtrlType.Camera_None)
                return;

            // The distance is eased before placement, so the position computed this frame uses the
            // updated value.
            LerpCameraDistance();

            switch (m_Camera_type)
            {
                case CameraCtrlType.Camera_Follow:
                    if (Is3DCamera == true)
                        UpdateThreeCamera();
                    else
                        UpdatePosToFollow(m_CameraFollowTrans, false);
                    break;
                case CameraCtrlType.Camera_Focus:
                    if (Is3DCamera == true)
                    {
                        // Focus with no transform uses the fixed point stored by the Vector3
                        // overload of SetFocusTarget.
                        if (m_CameraFollowTrans == null)
                            UpdateThreeCamera(m_CameraFollowPos);
                        else
                            UpdateThreeCamera();
                    }
                    else
                    {
                        if (m_CameraFollowTrans == null)
                            UpdatePosToFollow(m_CameraFollowPos, m_CameraFollowLocalScale, false);
                        else
                            UpdatePosToFollow(m_CameraFollowTrans, false);
                    }
                    break;
                case CameraCtrlType.Camera_CodeCinematic:
                    // SetCameraMove stores a follow point with distance 0, so the position
                    // resolves exactly to the requested point. Position, rotation and field of
                    // view are blended while their coroutines run.
                    UpdatePosToFollow(m_CameraFollowPos, m_CameraFollowLocalScale, true);
                    UpdateRotationToFollow(m_CameraFollowRotation, true);
                    UpdateFovToFollow(m_CameraFollowFov, true);
                    break;
            }
        }

		public Vector3 ForwardDir
		{
			get
			{
				// Outside follow mode the direction is not read from the camera but fixed at what
				// Awake saw.
				if (m_Camera_type != CameraCtrlType.Camera_Follow)
					return m_OriginalDirection;

				Vector3 dir = m_mainCamera.transform.forward;

				dir.Normalize();
				return dir;
			}
		}

		void ResetFollowCameraDirection()
		{
			m_Direction.Normalize();
			SetCameraRot(Quaternion.LookRotation(m_Direction, Vector3.up));
		}
        #endregion
        #region action
        public CameraCtrlType GetCameraCtrlType()
        {
            return m_Camera_type;
        }

		public int CullingMask
		{
			get
			{
				return m_myCullMask;
			}
			set
			{
				m_myCullMask = value;
			}
		}

		public void SetCameraCtrlType(CameraCtrlType newType)
        {
			if (newType != m_Camera_type)
			{
				// Entering follow mode re-aims the camera along m_Direction before the mode switch
				// takes effect.
				if (newType == CameraCtrlType.Camera_Follow)
					ResetFollowCameraDirection();

				m_Camera_last_type = m_Camera_type;
				m_Camera_type = newType;
			// Velocities are cleared so SmoothDamp does not carry speed over from the previous
			// mode.
			cameraVelocityPos = Vector3.zero;
				cameraVelocityDist = 0.0f;
            }
        }

        public bool PosEqual(Vector3 p1,Vector3 p2,float Val)
        {
            // Uses a strict per-axis comparison; with Val 0.1, an axis difference of exactly 0.1
            // counts as not equal.
            return (Mathf.Abs(p1.x - p2.x) < Val && Mathf.Abs(p1.y - p2.y) < Val  && Mathf.Abs(p1.z - p2.z) < Val);
        }
        private Vector3 TopPos
        {
            get
            {
                // The look point sits 2 units above the followed transform, or above
                // m_CameraFollowPos when no transform is followed.
                float m_offsetTopY = 2;
                return (m_CameraFollowTrans != null ? m_CameraFollowTrans.position : m_CameraFollowPos) + Vector3.up * m_offsetTopY;
            }
        }



        /// <summary>
        /// 3d摄像机移动
        /// </summary>
        void UpdateThreeCamera()
        {
            if (m_CameraFollowTrans == null)
                return;

            UpdateThreeCamera(m_CameraFollowTrans.transform.position);
        }

        void UpdateThreeCamera(Vector3 followPos)
        {
            if (AppGame.Instance == null)
                return;

            // Full orbit length. For example, scale 1 × shake 1 × distance 8 gives 8 units.
            var camereLength = AppGame.Instance.m_CameraScale * m_CameraScaleShake * m_CameraDistance;
           
            var rotation = transform.rotation;
            // Pitch about the right axis is applied first, then yaw about world up; the rotation
            // read on the previous line is discarded.
            rotation = Quaternion.AngleAxis(eularAngle.y, Vector3.up) * Quaternion.AngleAxis(eularAngle.x, Vector3.right);
           
            transform.rotation = rotation;

            float maxLength = camereLength;

            RaycastHit hitInfo;
            Vector3 endPos;
            // Casts from the look point backward along the view line, only against RoadLayer, up
            // to the full orbit length.
            if (Physics.Raycast(TopPos, rotation * Vector3.forward * -1, out hitInfo, camereLength,
                    1 << LayerMask.NameToLayer("RoadLayer")))
            {
                m_SmoothDis = 0;
                // Stops 0.5 short of the hit. For example, a hit at 5 gives length 4.5, applied at
                // once because m_SmoothDis is reset.
                maxLength = hitInfo.distance - 0.5f;
            }
            else
            {
                endPos = TopPos - rotation * Vector3.forward * maxLength;
                var hitPos = endPos;
                // If the unobstructed end point falls below the followed height, the length is
                // rescaled. For example, length 8 with TopPos 3 above the end point gives 8 / 3 ×
                // 2 ≈ 5.33.
                if (hitPos.y < followPos.y)
                {
                    m_SmoothDis = 0;
                    maxLength = (maxLength/( TopPos.y - hitPos.y))*2;
                }
            }

            //更新位置
            if (true)
            {
                if (m_isDirChange)
                {
                    m_isDirChange = false;
                }

                // Snaps when the distance is reset or within 0.1 of the target. Otherwise it grows
                // slowly (0.5 × deltaTime per frame) and shrinks at twice that rate; at 60 fps,
                // going from 4 toward 8 moves about 0.033 in the first frame.
                if (m_SmoothDis == 0)
                {
                    m_SmoothDis = maxLength;
                }
                else if (Mathf.Abs(m_SmoothDis - maxLength) < 0.1f)
                {
                    m_SmoothDis = maxLength;
                }
                else
                {
                    if (m_SmoothDis < maxLength)
                    {
                        m_SmoothDis = Mathf.Lerp(m_SmoothDis, maxLength, 0.5f * Time.deltaTime);
                    }
                    else
                    {
                        m_SmoothDis = Mathf.Lerp(m_SmoothDis, maxLength, 1 * Time.deltaTime);
                    }
                }

                endPos = TopPos - rotation * Vector3.forward * m_SmoothDis;

                if (m_ShakeStruct.active == true)
                {
                    Debug.LogFormat("!!curDuration:{0},duration:{1},m_ShakeStruct.x:{2},m_ShakeStruct.y:{3},m_ShakeStruct.z:{4}",
                        m_ShakeStruct.curDuration, m_ShakeStruct.shakeCurve.duration, m_ShakeStruct.x, m_ShakeStruct.y, m_ShakeStruct.z);
                    // Shake offsets are added before the blend, so they are also scaled by an
                    // active position blend.
                    endPos += transform.right * (m_ShakeStruct.x);
                    endPos += transform.up * (m_ShakeStruct.y);
                    endPos += transform.forward * (m_ShakeStruct.z);
                }

                if (m_CamPosLerpTimeTotal > 0)
                {
                    // Blend fraction = 1 − left / total; with total 2 and left 0.5 it is 0.75.
                    // Vector3.Lerp clamps t, so a slightly negative time left on the last frame
                    // still gives endPos.
                    endPos = Vector3.Lerp(m_LerpBeginPos, endPos, 1 - (m_CamPosLerpTimeLeft / m_CamPosLerpTimeTotal));
                }

                // m_CameraPosOffset is added after blending, so changes to it are applied
                // immediately.
                SetCameraPos(endPos + m_CameraPosOffset);
            }
        }

        void LerpCameraDistance()
		{
			if (m_CameraDistance != m_CameraTargetDistance)
			{
                // Eases the distance with a one-second smooth time; cameraVelocityDist keeps its
                // speed between frames.
                m_CameraDistance = Mathf.SmoothDamp(m_CameraDistance, m_CameraTargetDistance, ref cameraVelocityDist, 1f);

				// Snaps once the speed drops below 1. When the distance shrinks, the velocity is
				// negative, so the snap happens on the first frame.
				if (cameraVelocityDist < 1)
				{
					m_CameraDistance = m_CameraTargetDistance;
				}
			}
		}

		void UpdatePosToFollow(Transform followTrans, bool isSmoothDamp)
		{
			if (followTrans == null)
				return;

			UpdatePosToFollow(followTrans.position, followTrans.localScale, isSmoothDamp);
		}
		void UpdatePosToFollow(Vector3 followPos, Vector3 followLocalScale, bool isSmoothDamp)
        {
			if (AppGame.Instance != null)
			{
				Vector3 vecShakePos = Vector3.zero;

				// Example: follow point (0,0,0), offset (0,2,0), direction (0,0,1), distance 8,
				// and scale.x, camera scale and shake all 1 give (0,2,−8).
				Vector3 endPos = followPos + m_targetOffset - m_Direction * m_CameraDistance * followLocalScale.x * AppGame.Instance.m_CameraScale * m_CameraScaleShake;
				endPos += transform.right * (vecShakePos.x);
				endPos += transform.up * (vecShakePos.y);
				endPos += transform.forward * (vecShakePos.z);

				if (isSmoothDamp)
				{
					// With a blend active, the position moves from m_LerpBeginPos toward endPos by
					// the same 1 − left / total fraction as in 3D.
					m_CurCamPos = endPos;

					if (m_CamPosLerpTimeTotal > 0)
					{
						m_CurCamPos = Vector3.Lerp(m_LerpBeginPos, endPos, 1.0f - (m_CamPosLerpTimeLeft / m_CamPosLerpTimeTotal));
					}
				}
				else
					m_CurCamPos = endPos;

				SetCameraPos(m_CurCamPos + m_CameraPosOffset);
			}
		}

		void UpdateRotationToFollow(Quaternion followRotation, bool isSmoothDamp)
		{
			if (AppGame.Instance != null)
			{
				// If AppGame.Instance is null, the previous m_CurCamRotation is applied again
				// unchanged.
				Quaternion endRotation = followRotation;

				if (isSmoothDamp)
				{
					if (m_CamRotationLerpTimeTotal > 0)
					{
						m_CurCamRotation = Quaternion.Lerp(m_LerpBeginRotation, endRotation, 1.0f - (m_CamRotationLerpTimeLeft / m_CamRotationLerpTimeTotal));
					}
					else
						m_CurCamRotation = endRotation;
				}
				else
					m_CurCamRotation = endRotation;
			}

			SetCameraRot(m_CurCamRotation);
		}


		void UpdateFovToFollow(float followFov, bool isSmoothDamp)
		{
			if (AppGame.Instance != null)
			{
				float fovCoeff = 0.0f;
				
				// The coefficient is 0, so the target field of view is used as given. As with
				// rotation, a null AppGame.Instance reapplies the last value.
				float afterFov = followFov + fovCoeff;

				if (isSmoothDamp)
				{
					if (m_CamFovLerpTimeTotal > 0)
					{
						m_CurCamFov = Mathf.Lerp(m_LerpBeginFov, afterFov, 1.0f - (m_CamFovLerpTimeLeft / m_CamFovLerpTimeTotal));
					}
					else
						m_CurCamFov = afterFov;
				}
				else
					m_CurCamFov = afterFov;
			}

			SetCameraFov(m_CurCamFov);
		}

		public void SetFollowTarget(Transform target, float distanceLerpTime = 1.0f)
		{
			ResetCameraTarget(true);

			cameraVelocityPos = Vector3.zero;

			// Current and target distance are both set to 8, so LerpCameraDistance has nothing to
			// ease; distanceLerpTime is not read.
			m_CameraDistance = m_CameraTargetDistance = 8.0f;

			m_CameraFollowTrans = target.transform;

			SetCameraCtrlType(CameraCtrlType.Camera_Follow);
		}

		public void SetFollowTarget(Transform target, Vector3 newCameraPos, float newCamerafov)
		{
			//更改相机的位置同时也改变相机跟随的方向，不然相机会跳一下。
			transform.position = newCameraPos;

			GetComponent<Camera>().fieldOfView = newCamerafov;

			// Aims from the new camera position at the target point, so the follow direction
			// matches the placed camera.
			m_Direction = target.transform.position + m_targetOffset - newCameraPos;
			ResetFollowCameraDirection();
		    eularAngle = transform.rotation.eulerAngles;

			ResetCameraTarget(true);

			cameraVelocityPos = Vector3.zero;

			m_Direction = transform.forward;
			Vector3 scale = target.transform.localScale;
			// Inverts the 2D placement formula so that the first frame puts the camera at
			// newCameraPos. For example, a gap of 10 with scale.x 1, camera scale 1.25 and shake 1
			// gives distance 8.
			m_CameraDistance = Vector3.Distance(target.transform.position + m_targetOffset, newCameraPos) / (
				m_Direction.magnitude * scale.x * AppGame.Instance.m_CameraScale * m_CameraScaleShake);
			m_CameraTargetDistance = m_CameraDistance;

			m_CameraFollowTrans = target.transform;

			SetCameraCtrlType(CameraCtrlType.Camera_Follow);
		}

		private void ResetCameraTarget(bool mbTargetTrans)
		{
			// true clears the fixed point and scale, keeping the transform; false clears the
			// transform so Update uses the fixed point.
			if (mbTargetTrans == true)
			{
				m_CameraFollowPos = Vector3.zero;
				m_CameraFollowLocalScale = Vector3.zero;
			}
			else
			{
				m_CameraFollowTrans = null;
			}
		}

		void FixedCameraDistance(float cameraDis)
		{
			m_CameraTargetDistance = m_CameraDistance = cameraDis;
		}

		private IEnumerator LerpPos(float lerpTime)
		{
			// Captures the start position and arms the counters read by UpdateThreeCamera and
			// UpdatePosToFollow.
			m_LerpBeginPos = transform.position;
			m_CamPosLerpTimeTotal = lerpTime;
			m_CamPosLerpTimeLeft = m_CamPosLerpTimeTotal;

			while (m_CamPosLerpTimeLeft > 0)
			{
				// The remaining time can drop below zero on the last frame; the Lerp calls clamp
				// the fraction.
				m_CamPosLerpTimeLeft -= Time.deltaTime;
				yield return null;
			}

			// Zeroing the total ends blending and makes IsCameraPosLerpFinish true.
			m_CamPosLerpTimeTotal = 0;
			m_CamPosLerpTimeLeft = 0;
		}

		private IEnumerator LerpRotation(float lerpTime)
		{
			m_LerpBeginRotation = transform.rotation;
			m_CamRotationLerpTimeTotal = lerpTime;
			m_CamRotationLerpTimeLeft = m_CamRotationLerpTimeTotal;

			while (m_CamRotationLerpTimeLeft > 0)
			{
				m_CamRotationLerpTimeLeft -= Time.deltaTime;
				yield return null;
			}

			m_CamRotationLerpTimeTotal = 0;
			m_CamRotationLerpTimeLeft = 0;
		}

		private IEnumerator LerpFov(float lerpTime)
		{
			// The field of view blend starts from the camera's current value, not from
			// m_CurCamFov.
			m_LerpBeginFov = transform.GetComponent<Camera>().fieldOfView;
			m_CamFovLerpTimeTotal = lerpTime;
			m_CamFovLerpTimeLeft = m_CamFovLerpTimeTotal;

			while (m_CamFovLerpTimeLeft > 0)
			{
				m_CamFovLerpTimeLeft -= Time.deltaTime;
				yield return null;
			}

			m_CamFovLerpTimeTotal = 0;
			m_CamFovLerpTimeLeft = 0;
		}

        //设置摄像机朝向
        public void SetCameraEularAngle(Vector3 newCameraEularAngle)
        {
            eularAngle = newCameraEularAngle;
        }

		//设置摄像机视野
		public void SetCameraFov(float newCameraFov)
		{
			GetComponent<Camera>().fieldOfView = newCameraFov;
		}

		public void SetFocusTarget(Transform target, float cameraDis, float posLerpTime = 0)
		{
			ResetCameraTarget(true);
			// Sets both current and target distance, so the new distance applies without easing.
			FixedCameraDistance(cameraDis);
			m_CameraFollowTrans = target.transform;

			if (posLerpTime > 0)
				StartCoroutine(LerpPos(posLerpTime));
		}

		public void SetFocusTarget(Vector3 targetPos, Vector3 targetLocalScale, float cameraDis, float posLerpTime = 0)
		{
			// Clears the followed transform so the Camera_Focus branch uses m_CameraFollowPos.
			ResetCameraTarget(false);
			FixedCameraDistance(cameraDis);

			cameraVelocityPos = Vector3.zero;

			m_CameraFollowPos = targetPos;
			m_CameraFollowLocalScale = targetLocalScale;

			if (posLerpTime > 0)
				StartCoroutine(LerpPos(posLerpTime));
		}

		public void SetCameraMove(Vector3 newCameraPos, Vector3 newCameraEularAngle, float newCamerafov, float lerpTime)
        {
			cameraVelocityPos = Vector3.zero;

			// Subtracting the offset cancels the + m_targetOffset in UpdatePosToFollow; with
			// distance 0, the computed position equals newCameraPos.
			m_CameraFollowPos = newCameraPos - m_targetOffset;
			m_CameraFollowLocalScale = Vector3.one;
			m_CameraTargetDistance = m_CameraDistance = 0;

            // Uses the same yaw-after-pitch order as UpdateThreeCamera.
            m_CameraFollowRotation = Quaternion.AngleAxis(newCameraEularAngle.y, Vector3.up) * Quaternion.AngleAxis(newCameraEularAngle.x, Vector3.right);

            m_CameraFollowFov = newCamerafov;

			// With lerpTime 0 no totals are armed, so the cinematic branch jumps straight to the
			// targets.
			if (lerpTime > 0)
			{
				StartCoroutine(LerpPos(lerpTime));
				StartCoroutine(LerpRotation(lerpTime));
				StartCoroutine(LerpFov(lerpTime));
			}
		}

        public ScreenToColorEffect GetScreenToColorEffect()
        {
            return null;
        }

		public IEnumerator PlayerScreenToColorBegin(Color color, float lerpTime, ScreenToColorEffect.CallBack callBack, ScreenToColorEffect screenToColorEffect)
		{
			// Starts the effect, then waits lerpTime before the caller continues.
			screenToColorEffect.BeginEffect(color, lerpTime, callBack);

			yield return new WaitForSeconds(lerpTime);
		}

		public IEnumerator PlayerScreenToColorEnd(ScreenToColorEffect screenToColorEffect, Boolean destroy)
		{
			screenToColorEffect.EndEffect(null);

			// Waits for the effect's own Lerptime, then optionally removes the effect component.
			yield return new WaitForSeconds(screenToColorEffect.Lerptime);

			if (destroy)
				Destroy(screenToColorEffect);
		}

        public IEnumerator WaitBeginAnim(float time)
        {
            ScreenToColorEffect screenToColorEffect = GetScreenToColorEffect();
            // Yielding the nested enumerators runs the begin and end phases one after the other.
            yield return PlayerScreenToColorBegin(Color.black, time, null, screenToColorEffect);
            yield return PlayerScreenToColorEnd(screenToColorEffect, true);
        }
        public IEnumerator WaitEndAnim(float time)
        {
            ScreenToColorEffect screenToColorEffect = GetScreenToColorEffect();

            yield return PlayerScreenToColorBegin(Color.black, time, null, screenToColorEffect);
            yield return PlayerScreenToColorEnd(screenToColorEffect, true);
        }

        public void RadialBlurEffect(float x, float y, float time)
        {
            // Only one radial blur runs at a time; a second call while one exists is ignored and
            // does not extend its time.
            if (gameObject.GetComponent<RadialBlur>() != null)
                return;
            RadialBlur radial = gameObject.AddComponent<RadialBlur>();
            if (radial)
            {
                radial.InitCenter(x, y);
            }
            // Removes the blur after time seconds if it is still present.
            StartCoroutine(ResetRadialBlur(time));
        }

        public IEnumerator ResetRadialBlur(float time)
        {
            yield return new WaitForSeconds(time);
            RadialBlur radial = gameObject.GetComponent<RadialBlur>();
            if (radial != null)
            {
                Destroy(radial);
            }
        }

        public void MotionBlurEffect(float time)
        {
            // Like the radial blur, an existing MotionBlur1 makes this call return without doing
            // anything.
            if (gameObject.GetComponent<MotionBlur1>() != null)
                return;
            gameObject.AddComponent<MotionBlur1>();
            StartCoroutine(ResetMotionBlur(time));
        }

        public IEnumerator ResetMotionBlur(float time)
        {
            yield return new WaitForSeconds(time);
            MotionBlur1 motionBlur1 = gameObject.GetComponent<MotionBlur1>();
            if (motionBlur1 != null)
            {
                Destroy(motionBlur1);
            }
        }

        #endregion
    }

}
