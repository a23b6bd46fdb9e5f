using UnityEngine;

/// <summary>
/// Camera radial blur around a screen point given in 0..1 coordinates.
/// </summary>
public class RadialBlur : MonoBehaviour
{
    public float centerX = 0.5f;
    public float centerY = 0.5f;

    public void InitCenter(float x, float y)
    {
        centerX = x;
        centerY = y;
    }
}
