// Stand-in for UnityEngine.Events' UnityAction and UnityEvent (the engine can't run here).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    // A call wired in a prefab file: a public method without arguments on an object of the prefab
    // (on the first of its components that has it).
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string method;
    }

    // Runtime listeners, kept in the order they were added, after the prefab's persistent calls.
    [Serializable]
    public abstract class UnityEventBase
    {
        protected readonly List<Delegate> m_Calls = new List<Delegate>();
        public List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        protected void InvokePersistent()
        {
            foreach (PersistentCall call in m_PersistentCalls)
            {
                if (call.target == null) continue;
                object[] targets = call.target is GameObject ? ((GameObject)call.target).components.ToArray() : new object[] { call.target };
                foreach (object target in targets)
                {
                    MethodInfo method = target.GetType().GetMethod(call.method, Type.EmptyTypes);
                    if (method != null)
                    {
                        method.Invoke(target, null);
                        break;
                    }
                }
            }
        }

        public void RemoveAllListeners()
        {
            m_Calls.Clear();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            m_Calls.Add(call);
        }

        public void Invoke()
        {
            InvokePersistent();
            foreach (UnityAction call in m_Calls.ToArray())
                call();
        }
    }

    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            m_Calls.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in m_Calls.ToArray())
                call(arg0);
        }
    }
}
