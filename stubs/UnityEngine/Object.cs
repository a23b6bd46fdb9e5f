// Stand-in for UnityEngine's Object (the engine can't run here): names, fake null after destroy, Instantiate, Destroy.
using System;

namespace UnityEngine
{
    public class Object
    {
        static int s_lastId;
        internal readonly int id = ++s_lastId;
        internal bool destroyed;
        string m_name = "";

        public virtual string name { get { return m_name; } set { m_name = value; } }
        public HideFlags hideFlags;

        static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object other)
        {
            if (other == null) return destroyed;
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode() { return id; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        internal Object ShallowClone() { Object o = (Object)MemberwiseClone(); o.destroyed = false; return o; }

        public static Object Instantiate(Object original) { return Runtime.Instantiate(original, null, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Runtime.Instantiate(original, position, rotation, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Runtime.Instantiate(original, position, rotation, parent); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Runtime.Instantiate(original, null, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Runtime.Instantiate(original, position, rotation, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Runtime.Instantiate(original, position, rotation, parent); }

        /// <summary>Deferred to the end of the frame.</summary>
        public static void Destroy(Object obj) { Runtime.DestroyLater(obj); }
        public static void DestroyImmediate(Object obj) { Runtime.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if ((object)go == null && target is Component) go = ((Component)target).gameObject;
            // When the target sits under a parent, its root is marked here with no message,
            // whereas Unity logs a warning that DontDestroyOnLoad only works for root objects or
            // components on them.
            if ((object)go != null) go.transform.Root().gameObject.dontDestroy = true;
        }
    }
}
