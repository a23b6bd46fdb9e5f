using UnityEngine;

/// <summary>
/// Set on the root of an effect prefab: whether it loops and, if not, how many seconds it plays
/// (EffectProxy stops it then).
/// </summary>
public class EffectInstance : MonoBehaviour
{
    public bool m_bLoop;
    public float m_fDuration;
}
