/*
 * Holds a duration and X, Y and Z animation curves, each defaulting to a flat zero line from 0 to
 * 5.
 */
using UnityEngine;

public class ShakeCurve : MonoBehaviour {

    public float duration = 2f;
    public AnimationCurve shakeCurveX = new AnimationCurve(new Keyframe(0, 0f), new Keyframe(5, 0f));
    public AnimationCurve shakeCurveY = new AnimationCurve(new Keyframe(0, 0f), new Keyframe(5, 0f));
    public AnimationCurve shakeCurveZ = new AnimationCurve(new Keyframe(0, 0f), new Keyframe(5, 0f));
}
