/*
 * Scene-load callbacks: LoadSceneComplete destroys any object named GameDrawManager immediately,
 * then calls RefreshSceneAudios; LoadingLoginScene pushes the LoginView form onto MainUILayer.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using ELSANO;

public class LoadComplete : MonoBehaviour
{
    private static bool isFirstEnterGame = true;
    public static void LoadSceneFinished()
    {
        Debug.Log("LoadComplelte Finished!");
    }

    public void Awake()
    {
    }


    public static void LoadSceneComplete()
    {
        // GameObject.Find returns only active objects, so an inactive GameDrawManager is kept.
        GameObject gb = GameObject.Find("GameDrawManager");
        if (gb != null)
        {
            GameObject.DestroyImmediate(gb);
        }

        RefreshSceneAudios();
    }

    public static void RefreshSceneAudios()
    {
    }

    public static void LoadingLoginScene()
    {
        MainUILayer.Instance.PushForm("LoginView");
    }
}
