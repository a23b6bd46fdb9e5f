// Stand-in for UnityEngine's Behaviour, MonoBehaviour and coroutine yields (the engine can't run here).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                Runtime.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_enabled && (object)m_gameObject != null && m_gameObject.live && m_gameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine up to its first yield now; it then resumes in the frame loop.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) { return Runtime.StartCoroutine(this, routine); }
        public void StopAllCoroutines() { Runtime.StopCoroutines(this); }

        /// <summary>Calls the method of that name (private too) after delay seconds of simulated time.</summary>
        public void Invoke(string methodName, float time) { Runtime.AddInvoke(this, methodName, time); }
        public void CancelInvoke() { Runtime.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { Runtime.CancelInvoke(this, methodName); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        // what it waits for before the next step
        internal int minFrame;
        internal double until;
        internal bool endOfFrame;
        internal Coroutine waitCoroutine;
        internal AsyncOperation waitOperation;
        internal Coroutine() { }
    }
}
