/*
 * A base camera component whose helpers set the GameObject's position and rotation directly;
 * subclasses may override Awake.
 */
using UnityEngine;

public class CameraBaseController : MonoBehaviour {

    public Camera m_postContortCamera;
    protected virtual void Awake()
    {
    }

    public void SetCameraPos(Vector3 pos) {
        gameObject.transform.position = pos;
    }

    public void SetCameraRot(Quaternion rot) { 
        gameObject.transform.rotation = rot;
    }



}
