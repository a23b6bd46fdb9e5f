// Stand-in for UnityEngine.Playables' PlayableDirector (the engine can't run here): a timeline clock with no tracks, only signals.
namespace UnityEngine.Playables
{
    // A signal on the timeline: when the clock passes time, the public method of that name on the
    // first component of receiver that has it is called, with arg read as its parameter's type.
    [System.Serializable]
    public class Signal
    {
        public double time;
        public GameObject receiver;
        public string method;
        public string arg;
    }

    public enum PlayState
    {
        Paused,
        Playing
    }

    // Plays from 0 when enabled (playOnAwake) or on Play(); reports Paused after duration or on Pause().
    public class PlayableDirector : Behaviour
    {
        public double duration = 10;
        public bool playOnAwake = true;
        public Signal[] signals = new Signal[0];

        // Run state is not copied by Instantiate.
        [System.NonSerialized]
        private double m_Time;
        [System.NonSerialized]
        private PlayState m_State = PlayState.Paused;

        public double time
        {
            get { return m_Time; }
            set { m_Time = value; }
        }

        public PlayState state
        {
            get { return m_State; }
        }

        public void Play()
        {
            m_Time = 0;
            m_State = PlayState.Playing;
        }

        public void Pause()
        {
            m_State = PlayState.Paused;
        }

        public void Stop()
        {
            m_Time = 0;
            m_State = PlayState.Paused;
        }

        private void OnEnable()
        {
            if (playOnAwake)
                Play();
        }

        private void Update()
        {
            if (m_State != PlayState.Playing)
                return;
            double from = m_Time;
            m_Time += Time.deltaTime;
            if (m_Time >= duration)
            {
                m_Time = duration;
                m_State = PlayState.Paused;
            }
            foreach (Signal s in signals)
                if (s.time >= from && s.time < m_Time && s.receiver != null)
                    Emit(s);
        }

        static void Emit(Signal s)
        {
            foreach (Component c in s.receiver.components.ToArray())
                foreach (System.Reflection.MethodInfo m in c.GetType().GetMethods())
                {
                    System.Reflection.ParameterInfo[] ps = m.GetParameters();
                    if (m.Name != s.method || ps.Length != (string.IsNullOrEmpty(s.arg) ? 0 : 1)) continue;
                    System.Type t = ps.Length == 0 ? null : ps[0].ParameterType;
                    object[] args = t == null ? null : new object[] { t.IsEnum ? System.Enum.Parse(t, s.arg) : System.Convert.ChangeType(s.arg, t, System.Globalization.CultureInfo.InvariantCulture) };
                    try { m.Invoke(c, args); }
                    catch (System.Reflection.TargetInvocationException e) { Runtime.LogException(e.InnerException); }
                    return;
                }
        }
    }
}
