// Stand-in for ClockStone Audio Toolkit's AudioController (an Asset Store package that can't be had here): a singleton that plays nothing.
namespace UnityEngine
{
    public class AudioController : MonoBehaviour
    {
        public static bool m_IsInGameMode;

        private static AudioController s_Instance;

        public static bool DoesInstanceExist()
        {
            return s_Instance != null;
        }

        public static void SetCategoryVolume(string name, float volume) { }

        private void Awake()
        {
            if (s_Instance == null)
                s_Instance = this;
        }
    }
}
