using UnityEngine;

/// <summary>
/// Camera motion blur; CameraController adds it for a while and then removes it.
/// </summary>
public class MotionBlur1 : MonoBehaviour
{
}
