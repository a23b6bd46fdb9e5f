// Stand-in for UnityEngine's AsyncOperation and SceneManagement.SceneManager (the engine can't run here): loads complete over frames.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_done;
        internal float m_progress;

        public bool isDone { get { return m_done; } }
        public float progress { get { return m_progress; } }
        bool m_allow = true;

        /// <summary>A scene load stops at progress 0.9 until this is true; set true then, it activates at once.</summary>
        public bool allowSceneActivation
        {
            get { return m_allow; }
            set
            {
                m_allow = value;
                if (value && m_progress >= 0.9f && Runtime.sceneLoads.Contains(this)) Runtime.ActivateScene(this);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Progress rises each frame to 0.9. The scene activates when allowSceneActivation is set
        /// true after that (at once), or at the frame progress reaches 0.9 if it was true already:
        /// every root object not marked DontDestroyOnLoad is destroyed and the operation is done.
        /// Activating at once lets the objects found right after (placeholders) be the new scene's.
        /// No scene has a file here: the new scene's objects (Host.SceneObjects) are GameObject.Find
        /// placeholders.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            Runtime.sceneLoads.Add(op);
            return op;
        }
    }
}
