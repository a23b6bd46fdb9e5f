/*
 * Moves the camera in one of two modes. In obj mode, which SetTarget turns on, Update eases the
 * main camera toward a point above and behind a followed transform and aims it at that transform.
 * In cam mode, a vertical mouse drag slides m_camera along its local z axis, and releasing leaves
 * a speed that decays while Move keeps the camera gliding. UpdateTouchInput does the same for
 * touch. Any step that would take z outside -175 to -139 is rejected. Input is read only while the
 * top UI form is the main view, or when no form is open.
 */
using UnityEngine;

using ELSANO;
public class CameraController1 : MonoBehaviour {
    public static CameraController1 Instance;
    public enum MoveMode {
        cam,
        obj
    }
    public Camera m_camera;
    public CameraController1.MoveMode m_moveMode;
    public Vector3 m_camePose;
    //拖拽摄像机的速度
    private Vector3 prevMousePos = Vector3.zero;
    private Vector3 Speed = Vector3.zero;
    private Vector3 offSet = Vector3.zero;
    /// <summary>
    /// Fraction of glide speed left after one second, since the speed is multiplied by
    /// decelerationRate^deltaTime each frame: with 0.1, a speed of 500 falls to 50 one second after
    /// release.
    /// </summary>
    public float decelerationRate = 0.1f;
    /// <summary>
    /// Z units per pixel of vertical drag: with 0.01, a 100-pixel drag moves the camera 1 unit.
    /// </summary>
    public float rate = 0.01f;
    public float distanceAway = 1.7f;
    public float distanceUp = 1.3f;
    public float smooth = 2f;


    private Vector3 m_TargetPosition;
    private Transform follow;

    public bool bForlow = false;

    public void Awake() {
        Instance = this;
    }

    /// <summary>
    /// Update reads follow every frame in obj mode, so the transform passed here must stay
    /// non-null.
    /// </summary>
    public void SetTarget(Transform t) {
        m_moveMode = MoveMode.obj;
        follow = t;
    }

    Form topForm;
    private void Update() {
        // With the defaults the target is 1.3 units above and 1.7 behind the object. A lerp factor
        // of deltaTime*smooth closes about 3% of the gap per frame at 60 fps. This branch moves
        // Camera.main, not m_camera.
        if (m_moveMode == MoveMode.obj) {
            //目标位置
            m_TargetPosition = follow.position + Vector3.up * distanceUp - follow.forward * distanceAway;
            //移动相机位置
            Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, m_TargetPosition, Time.deltaTime * smooth);

            Camera.main.transform.LookAt(follow);
            return;
        }
        if (MainUILayer.Instance == null)
            return;
        if (m_camera == null)
            m_camera = Camera.main;
        topForm = MainUILayer.Instance.TopForm();
        // While another form is on top, prevMousePos still follows a held button, so a drag that
        // returns to the main view does not jump.
        if (topForm != null) {
            if (topForm.GetFormType() != FormType.FORM_TYPE_MAINVIEW) {
                if (Input.GetMouseButton(0)) {
                    prevMousePos = Input.mousePosition;
                }
                return;
            }
        }

      
      
        HandleMouseInput();

    }

    void HandleMouseInput() {
        if (Input.GetMouseButtonDown(0)) {
            prevMousePos = Input.mousePosition;
            if (Tools.IsPointerOverUIObject(Input.mousePosition)) {
                return;
            }
        }

        if (Input.GetMouseButton(0)) {
            // Over UI the anchor follows the pointer, so leaving the UI mid-drag causes no jump.
            if (Tools.IsPointerOverUIObject(Input.mousePosition)) {
                prevMousePos = Input.mousePosition;
                return;
            }

            Vector3 mousePos = Input.mousePosition;
            offSet = mousePos - prevMousePos;
            prevMousePos = mousePos;

            Speed = offSet / Time.deltaTime;

            // Dragging up lowers z. A step past -175..-139 is dropped, not clamped, so the camera
            // can stop short of a bound.
            Vector3 nowPos = new Vector3(m_camera.transform.localPosition.x, m_camera.transform.localPosition.y, m_camera.transform.localPosition.z - (offSet.y * rate));
            if (nowPos.z < -175.0f || nowPos.z > -139.0f)
                return;
            m_camera.transform.localPosition = nowPos;
            // The drag has moved the camera for this frame; Speed is kept for the release.
            return;
        }
        // Unity reports GetMouseButton as false on the release frame, so the release is handled
        // here. The glide speed is the last movement before release, divided by deltaTime.
        if (Input.GetMouseButtonUp(0)) {
            if (Tools.IsPointerOverUIObject(Input.mousePosition)) {
                return;
            }
            Vector3 mousePos = Input.mousePosition;
            offSet = mousePos - prevMousePos;


            Speed = offSet / Time.deltaTime;
        }
        else {
            // Once the decayed speed falls below 1 pixel per second it is zeroed, and Move stops.
            Speed *= Mathf.Pow(decelerationRate, Time.deltaTime);
            if (Mathf.Abs(Vector3.Magnitude(Speed)) < 1.0f)
                Speed = Vector3.zero;
        }

        Move(Speed);
    }
    /// <summary>
    /// Reads only the first touch. A Stationary phase zeroes the speed, so a resting finger halts
    /// the glide.
    /// </summary>
    void UpdateTouchInput() {
        if (Input.touchCount > 0) {

            if (Tools.IsPointerOverUIObject(Input.GetTouch(0).position)) {
                prevMousePos = Input.GetTouch(0).position;
                return;
            }
            if (Input.GetTouch(0).phase == TouchPhase.Began) {

                prevMousePos = Input.GetTouch(0).position;
            }
            else if (Input.GetTouch(0).phase == TouchPhase.Moved) {
                Vector3 mousePos = Input.GetTouch(0).position;
                offSet = mousePos - prevMousePos;
                prevMousePos = mousePos;

                Speed = offSet / Time.deltaTime;

                Vector3 nowPos = new Vector3(m_camera.transform.localPosition.x, m_camera.transform.localPosition.y, m_camera.transform.localPosition.z - (offSet.y * rate));
                if (nowPos.z < -175.0f || nowPos.z > -139.0f)
                    return;
                m_camera.transform.localPosition = nowPos;
                return;
            }
            else if (Input.GetTouch(0).phase == TouchPhase.Stationary) {
                Speed = Vector3.zero;
            }
            else if (Input.GetTouch(0).phase == TouchPhase.Ended) {
                Vector3 mousePos = Input.GetTouch(0).position;
                offSet = mousePos - prevMousePos;


                Speed = offSet / Time.deltaTime;
            }
        }
        else {
            Speed *= Mathf.Pow(decelerationRate, Time.deltaTime);
            if (Mathf.Abs(Vector3.Magnitude(Speed)) < 1.0f)
                Speed = Vector3.zero;
        }

        Move(Speed);
    }

    /// <summary>
    /// Turns pixels per second into this frame's z step: speed.y 600, deltaTime 1/60 and rate 0.01
    /// give 0.1 units toward lower z.
    /// </summary>
    public void Move(Vector3 speed) {
        if (Vector3.Magnitude(Speed) == 0)
            return;





        Vector3 nowPos = new Vector3(m_camera.transform.localPosition.x, m_camera.transform.localPosition.y, m_camera.transform.localPosition.z - ((speed * Time.deltaTime).y * rate));
        if (nowPos.z < -175.0f || nowPos.z > -139.0f)
            return;
        m_camera.transform.localPosition = nowPos;
    }
}
