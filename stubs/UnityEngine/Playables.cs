// Stand-in for UnityEngine.Playables' PlayableDirector (the engine can't run here): a timeline clock with no tracks.
namespace UnityEngine.Playables
{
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
            m_Time += Time.deltaTime;
            if (m_Time >= duration)
            {
                m_Time = duration;
                m_State = PlayState.Paused;
            }
        }
    }
}
