/*
 * Each frame rotates the object to share the camera's orientation and up direction, facing
 * backwards when reverFace is set. The camera is cached in Awake; without one, nothing happens.
 */
using UnityEngine;
public class lookatCamera : MonoBehaviour {
    Camera Camera;
    Transform thisRoot;
    public bool reverFace = false;

    void Awake() {
        if (!Camera) {
            Camera = Camera.main;
        }
        thisRoot = transform;
    }

    void Update() {
        if (Camera == null)
            return;
        Vector3 pos = thisRoot.position + Camera.transform.rotation * (reverFace ? Vector3.back : Vector3.forward);
        Vector3 up = Camera.transform.rotation * Vector3.up;

        thisRoot.LookAt(pos, up);
    }

}
