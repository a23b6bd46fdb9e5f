using UnityEngine;

/// <summary>
/// A camera shake in progress: each UpdateShake advances curDuration by the frame time and reads
/// the offsets x, y, z from shakeCurve; when shakeCurve.duration is reached the shake stops.
/// </summary>
public class ShakeStruct
{
    public ShakeCurve shakeCurve;
    public float curDuration;
    public bool active;
    public float x;
    public float y;
    public float z;

    public void UpdateShake()
    {
        curDuration += Time.deltaTime;
        if (shakeCurve != null && curDuration < shakeCurve.duration)
        {
            x = shakeCurve.shakeCurveX.Evaluate(curDuration);
            y = shakeCurve.shakeCurveY.Evaluate(curDuration);
            z = shakeCurve.shakeCurveZ.Evaluate(curDuration);
        }
        else
        {
            active = false;
            x = 0;
            y = 0;
            z = 0;
        }
    }
}
