/*
 * Bundles a GameObject, a float time and a bool flag (false by default) into public fields set by
 * its constructor.
 */
namespace ELSANO
{
    public class SpellObjTime
    {
        public UnityEngine.GameObject _go;
        public float _time;
        public bool _bChangePos;

        public SpellObjTime(UnityEngine.GameObject go , float time, bool bChangePos = false)
        {
            _go = go;
            _time = time;
            _bChangePos = bChangePos;
        }
    }
}
