/*
 * Turns the object every frame so that it faces the main camera's position.
 */
using UnityEngine;

/// <summary>
/// 始终面相主摄像机的朝向
/// </summary>
public class LookAtMainCamera : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
        transform.LookAt(Camera.main.transform.position);
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation((Camera.main.transform.position-transform.position)), 0);
    }
}
