/*
 * Pans and zooms the main camera over a bounded area, with mouse or touch drags, wheel or pinch
 * zoom, and momentum that decays after release. Update checks the app, the top UI form and a guide
 * flag before running the touch path. Every pan goes through SetCamePos, which refuses or narrows
 * a move whose view footprint would leave a rectangle centred on m_viewCenterpos. After each zoom,
 * CheckameraPos pulls the camera back toward that centre, and the pan scale rate is recomputed
 * from the field of view. Speed is shared by the input handlers, Move and SetCamePos.
 */
using DG.Tweening;
using UnityEngine;
public class MainCameraController : MonoBehaviour
{
    public enum MoveMode
    {
        cam,
        obj,
    }

    public Camera m_camera;
    /// <summary>
    /// Set in Awake, so the last instance to wake is the one other code reaches.
    /// </summary>
    public static MainCameraController Instance;
    ELSANO.Form topForm;

    Vector3 prevMousePos = Vector3.zero;
    /// <summary>
    /// Measured in screen pixels per second; Move turns it into a world displacement each frame.
    /// </summary>
    public Vector3 Speed = Vector3.zero;
    Vector3 offSet = Vector3.zero;

    /// <summary>
    /// The share of Speed kept after one second of gliding: at 60 fps each frame multiplies Speed
    /// by 0.02^(1/60), about 0.937.
    /// </summary>
    public float decelerationRate = 0.02f;

    public MoveMode m_moveMode = MoveMode.obj;
    /// <summary>
    /// World units moved per screen pixel dragged.
    /// </summary>
    public float rate = 0.004f;

    public Vector3 m_camer_centerPos = new Vector3(22f, 37f, 26f);
    public Vector3 m_viewCenterpos = new Vector3(27f, 37f, 40f);
    public float m_viewWidth = 58f;
    public float m_viewHeight = 100f;
    /// <summary>
    /// Its starting values are overwritten from m_viewCenterpos, m_viewWidth and m_viewHeight
    /// before every bounds check, and it is tested on the XZ plane.
    /// </summary>
    Rect m_viewRect = new Rect(22f, 26f, 200f, 400f);
    public float m_viewMax = 77;
    public float m_viewMin = 30;

    public float xMoveDiff = 10f;
    public float xMoveFiledoffView = 50f;
    public Vector3 m_lastCamePos;
    /// <summary>
    /// Cleared after a pinch so the finger left on screen cannot pan until a new touch begins.
    /// </summary>
    bool m_lastPosBValid = true;

    public void Awake()
    {
        Instance = this;
        // Maps the field of view linearly onto rate: 30 gives 0.004 and 77 gives 0.014, so a wider
        // view pans faster per pixel.
        rate = 0.004f + (Camera.main.fieldOfView - m_viewMin) / (m_viewMax - m_viewMin) * 0.01f;
    }
    #region MyRegion
    void Update()
    {
        // No input is handled while the app is missing or the camera is following something.
        if (AppGame.Instance == null || AppGame.Instance.m_CamerFollow)
            return;
        if (ELSANO.MainUILayer.Instance == null)
            return;
        // The camera is fetched lazily, and the frame that fetches it does no input work.
        if (m_camera == null)
        {
            m_camera = Camera.main;
            return;
        }

        topForm = ELSANO.MainUILayer.Instance.TopForm();
        // While another form covers the main view, the touch position is still tracked so the
        // first drag afterwards does not jump; Move is skipped, so momentum freezes.
        if (topForm != null && topForm.GetFormType() != ELSANO.FormType.FORM_TYPE_MAINVIEW)
        {
            if (Input.touchCount > 0)
            {
                prevMousePos = Input.GetTouch(0).position;
            }

            return;
        }

        // Touch panning runs only when a guide object exists and is not showing; otherwise
        // momentum is cleared.
        if (ELSANO.RoomManager.Instance != null && (ELSANO.RoomManager.Instance.m_CGuide != null && !ELSANO.RoomManager.Instance.m_CGuide.m_bShowGuid))
        {
            UpdateTouchInput();
        }
        else
        {
            if (Input.GetMouseButton(0))
            {
                prevMousePos = Input.mousePosition;
            }

            Speed = Vector3.zero;
        }
    }
    /// <summary>
    /// Zooms in 0.5-degree steps with the wheel and pans by mouse drag, with the same momentum
    /// rules as the touch path.
    /// </summary>
    void HandleMouseInput()
    {
        //缩放
        if (Input.GetAxis("Mouse ScrollWheel") < 0)
        {
            float lastfov = Camera.main.fieldOfView;
            // The limit is checked before the step, so the field of view can end up to 0.5 past
            // m_viewMax (and, in the block below, past m_viewMin).
            if (Camera.main.fieldOfView < m_viewMax)
            {
                Camera.main.fieldOfView += 0.5f;
                CheckameraPos(lastfov);
                rate = 0.004f + (Camera.main.fieldOfView - m_viewMin) / (m_viewMax - m_viewMin) * 0.01f;
            }
        }

        if (Input.GetAxis("Mouse ScrollWheel") > 0)
        {
            float lastfov = Camera.main.fieldOfView;
            if (Camera.main.fieldOfView > m_viewMin)
            {
                Camera.main.fieldOfView -= 0.5f;
                CheckameraPos(lastfov);
                rate = 0.004f + (Camera.main.fieldOfView - m_viewMin) / (m_viewMax - m_viewMin) * 0.01f;
            }
        }

        if (Input.GetMouseButtonDown(0))
        {
            prevMousePos = Input.mousePosition;

            // A press over UI only records the position; no pan starts from it.
            if (ELSANO.Tools.IsPointerOverUIObject(Input.mousePosition))
            {
                return;
            }
        }
        else if (Input.GetMouseButton(0))
        {
            // Over UI the position is still updated, so dragging back onto the scene does not
            // produce a large jump.
            if (ELSANO.Tools.IsPointerOverUIObject(Input.mousePosition))
            {
                prevMousePos = Input.mousePosition;
                return;
            }

            var pos = Input.mousePosition;
            offSet = pos - prevMousePos;
            prevMousePos = Input.mousePosition;
            // Screen x maps to world −x and screen y to world −z, so the scene follows the
            // pointer: 100 pixels right at rate 0.004 moves the camera 0.4 toward −x.
            var dis = new Vector3(-offSet.x * rate, 0, -offSet.y * rate);


            SetCamePos(dis);
        }

        if (Input.GetMouseButtonUp(0))
        {
            if (ELSANO.Tools.IsPointerOverUIObject(Input.mousePosition)) return;

            var pos = Input.mousePosition;

            offSet = pos - prevMousePos;
            // The release speed comes from the final frame's movement only.
            Speed = offSet / Time.deltaTime;
            var dis = new Vector3(-offSet.x * rate, 0, -offSet.y * rate);

            SetCamePos(dis);
            prevMousePos = Input.mousePosition;
        }
        else
        {
            Speed *= Mathf.Pow(decelerationRate, Time.deltaTime);

            // Below 1 pixel per second the glide stops, so the decay does not run on forever.
            if (Mathf.Abs(Vector3.Magnitude(Speed)) < 1)
            {
                Speed = Vector3.zero;
            }
        }

        Move(Speed);
    }
    /// <summary>
    /// Returns true when any footprint point, computed by UnityHelper for the camera at its current
    /// height and moved to pos, falls outside the allowed rectangle.
    /// </summary>
    bool BOutPoint(Vector3 pos)
    {
        var selPosList = UnityHelper.GetCameraFovPositionByDistanceBypos(Camera.main, Camera.main.transform.position.y, pos);
        bool isOut = false;
        m_viewRect.center = new Vector2(m_viewCenterpos.x, m_viewCenterpos.z);
        m_viewRect.width = m_viewWidth;
        m_viewRect.height = m_viewHeight;

        for (int i = 0; i < selPosList.Length; i++)
        {
            if (!m_viewRect.Contains(new Vector2(selPosList[i].x, selPosList[i].z)))
            {
                isOut = true;
            }
        }
        return isOut;
    }
    /// <summary>
    /// Tries the full move, then x alone, then z alone, and applies the first that keeps the
    /// footprint inside; a blocked axis drops the matching part of Speed so a glide can slide along
    /// an edge.
    /// </summary>
    void SetCamePos(Vector3 pos)
    {

        if (BOutPoint(m_camera.transform.position + pos))
        {
            if (BOutPoint(m_camera.transform.position + new Vector3(pos.x, 0, 0)))
            {
                if (!BOutPoint(m_camera.transform.position + new Vector3(0, 0, pos.z)))
                {
                    if (Speed != Vector3.zero)
                    {
                        Speed = new Vector3(0, 0, Speed.z);
                    }

                    m_camera.transform.position = m_camera.transform.position + new Vector3(0, 0, pos.z);
                    return;
                }
            }
            else
            {
                if (Speed != Vector3.zero)
                {
                    Speed = new Vector3(Speed.x, 0, 0);
                }
                m_camera.transform.position = m_camera.transform.position + new Vector3(pos.x, 0, 0);
                return;
            }
            // Both single-axis moves are blocked: the camera stays put and the momentum ends.
            Speed = Vector3.zero;
        }
        else
        {
            Debug.Log(pos);
            m_camera.transform.position = m_camera.transform.position + pos;
        }
    }
    /// <summary>
    /// Zooming out widens the footprint, so this steps the camera 0.01 units at a time toward
    /// m_viewCenterpos until the footprint fits. The direction is three-dimensional, so height also
    /// changes when it differs from the centre's.
    /// </summary>
    void CheckameraPos(float lastfov)
    {
        Speed = Vector3.zero;
        var selPosList = UnityHelper.GetCameraFovPositionByDistance(Camera.main, Camera.main.transform.position.y);
        bool isOut = false;
        m_viewRect.center = new Vector2(m_viewCenterpos.x, m_viewCenterpos.z);
        m_viewRect.width = m_viewWidth;
        m_viewRect.height = m_viewHeight;
        for (int i = 0; i < selPosList.Length; i++)
        {
            if (!m_viewRect.Contains(new Vector2(selPosList[i].x, selPosList[i].z)))
            {
                isOut = true;
            }
        }

        if (isOut)
        {
            float speed = 0.01f;
            var dir = (m_viewCenterpos - Camera.main.transform.position).normalized;
            m_camera.transform.position = m_camera.transform.position + dir * speed;
            // At most 401 steps, about 4 units in all, are taken; if the footprint still sticks
            // out, an empty error is logged and the camera stays where it ended.
            for (int j = 0; j < 400; j++)
            {
                selPosList = UnityHelper.GetCameraFovPositionByDistance(Camera.main, Camera.main.transform.position.y);

                for (int i = 0; i < selPosList.Length; i++)
                {
                    if (!m_viewRect.Contains(new Vector2(selPosList[i].x, selPosList[i].z)))
                    {
                        isOut = true;
                        break;
                    }
                }

                if (!isOut)
                    return;
                if (isOut)
                {
                    m_camera.transform.position = m_camera.transform.position + dir * speed;

                    // Reset so the next pass detects an outside point afresh.
                    isOut = false;
                }
            }
            Debug.LogError("");
        }
    }

    #endregion
    #region MyRegion
    /// <summary>
    /// Two or more touches pinch-zoom, one touch pans, and no touches lets the last speed decay.
    /// </summary>
    void UpdateTouchInput()
    {
        if (Input.touchCount >= 2)
        {
            var touch1 = Input.GetTouch(0);
            var touch2 = Input.GetTouch(1);
            // When a second finger lands, the baseline is only recorded, so the first pinch frame
            // does not zoom from stale positions.
            if (touch2.phase == TouchPhase.Began)
            {
                oldTouch2 = touch2;
                oldTouch1 = touch1;
                return;
            }
            //计算老的两点距离和新的两点间距离，变大要放大模型，变小要缩放模型 
            var len1 = Vector2.Distance(oldTouch1.position, oldTouch2.position);
            var len2 = Vector2.Distance(touch1.position, touch2.position);

            pinchDelta = len2 - len1;
            // The pinch is scaled down: fingers moving 50 pixels further apart lower the field of
            // view by 5 degrees.
            pinchDelta = pinchDelta / 10;

            if (pinchDelta < 0)
            {
                float lastfov = Camera.main.fieldOfView;
                // A step that would reach or pass a limit is dropped entirely rather than clamped.
                if (Camera.main.fieldOfView + Mathf.Abs(pinchDelta) < m_viewMax)
                {
                    Camera.main.fieldOfView += Mathf.Abs(pinchDelta);
                    CheckameraPos(lastfov);
                }
            }

           

            if (pinchDelta > 0)
            {
                float lastfov = Camera.main.fieldOfView;
                if ((Camera.main.fieldOfView - pinchDelta) > m_viewMin)
                {
                    Camera.main.fieldOfView = Camera.main.fieldOfView - pinchDelta;
                    CheckameraPos(lastfov);
                }
            }

            // The baseline moves every frame, so zoom follows the change since the previous frame.
            oldTouch1 = touch1;
            oldTouch2 = touch2;

            rate = 0.004f + (Camera.main.fieldOfView - m_viewMin) / (m_viewMax - m_viewMin) * 0.01f;

            // Blocks single-finger panning until a finger starts a new touch.
            m_lastPosBValid = false;
        }
        else if (Input.touchCount > 0)
        {
            if (ELSANO.Tools.IsPointerOverUIObject(Input.GetTouch(0).position))
            {
                prevMousePos = Input.GetTouch(0).position;
                return;
            }

            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                prevMousePos = Input.GetTouch(0).position;
                m_lastPosBValid = true;
            }
            // A finger left over from a pinch cannot pan.
            if (!m_lastPosBValid)
                return;

            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                var pos = (Vector3)Input.GetTouch(0).position;
                offSet = pos - prevMousePos;

                prevMousePos = pos;

                // Speed is kept so the glide continues from this frame's velocity after release.
                Speed = offSet / Time.deltaTime;
                var dis = new Vector3(-offSet.x * rate, 0, -offSet.y * rate);

                // The finger has moved the camera for this frame; its speed is kept for the glide
                // after release.
                SetCamePos(dis);
                return;
            }
            // A finger held still has no speed to glide on.
            if (Input.GetTouch(0).phase == TouchPhase.Stationary)
            {
                Speed = Vector3.zero;
            }
            // The release sets the glide speed but does not pan in this frame.
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                var pos = (Vector3)Input.GetTouch(0).position;
                offSet = pos - prevMousePos;
                Speed = offSet / Time.deltaTime;
            }
        }
        else
        {
            // With no touches, momentum decays exactly as on the mouse path.
            Speed *= Mathf.Pow(decelerationRate, Time.deltaTime);

            if (Mathf.Abs(Vector3.Magnitude(Speed)) < 1)
            {
                Speed = Vector3.zero;
            }
        }
        Move(Speed);
    }
    Touch oldTouch1;
    Touch oldTouch2;
    float pinchDelta;
    #endregion

    /// <summary>
    /// Converts the pixel speed into this frame's world move: (600, 0) px/s over 0.02 s is 12
    /// pixels, or −0.048 on x at rate 0.004. The early return tests the Speed field, not the
    /// argument.
    /// </summary>
    public void Move(Vector3 speed)
    {
        if (Vector3.Magnitude(Speed) == 0)
        {
            return;
        }

        var dis = new Vector3(-(speed * Time.deltaTime).x * rate, 0, -(speed * Time.deltaTime).y * rate);

        SetCamePos(dis);
    }
    /// <summary>
    /// True while a scripted tween is moving the camera.
    /// </summary>
    public bool m_bMoveCamera = false;
    /// <summary>
    /// 相机直接移动到门口
    /// </summary>
    public void SetCameraToDoor()
    {
        m_bMoveCamera = true;
        var lastpos = m_camera.transform.position;
        // The local target is set briefly to read its world position, then the old position is
        // restored, so the tween runs in world space from where the camera was.
        m_camera.transform.localPosition = new Vector3(27.10925f, 37.4f, -2.8f);
        var targetPos = m_camera.transform.position;
        m_camera.transform.position = lastpos;

        m_camera.transform.DOMove(targetPos, 0.5f).OnComplete(() =>
        {
            m_bMoveCamera = false;
        });

        // The field of view changes at once rather than being tweened, and rate is not recomputed
        // here.
        Camera.main.fieldOfView = 77.7f;
    }
    /// <summary>
  /// 相机直接移动到装修点
  /// </summary>
    public void SetCameraOnXuanchuan()
    {
        m_bMoveCamera = true;
        var lastpos = m_camera.transform.position;
        // Same approach as SetCameraToDoor, with a different local target.
        m_camera.transform.localPosition = new Vector3(13.26749f, 37.37306f, -2.876864f);
        var targetPos = m_camera.transform.position;
        m_camera.transform.position = lastpos;

        m_camera.transform.DOMove(targetPos, 0.5f).OnComplete(() =>
        {
            m_bMoveCamera = false;
        });

        Camera.main.fieldOfView = 70f;
    }
}
