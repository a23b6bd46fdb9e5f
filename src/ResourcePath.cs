using UnityEngine;

/// <summary>
/// Folders of the game's assets, each ending in "/", and the roots they are read from: the
/// downloaded copy under persistentDataPath, then the shipped one under streamingAssetsPath.
/// </summary>
public static class ResourcePath
{
    public const string GuiDir = "GUI/";
    public const string ModelDir = "Model/";
    public const string GameScenceDir = "GameScence/";
    public const string NpcDir = "Npc/";
    public const string SfxDir = "Sfx/";
    public const string SFXDir = SfxDir;
    public const string SceneDir = "Scene/";
    public const string CSVDir = "CSV/";

    public static string GetLocalPath()
    {
        return Application.persistentDataPath + "/";
    }

    public static string GetRawPath()
    {
        return Application.streamingAssetsPath + "/";
    }

    public static string GetLocalUrlPath()
    {
        return "file://" + GetLocalPath();
    }

    /// <summary>
    /// On Android streamingAssetsPath is already a jar: URL inside the APK.
    /// </summary>
    public static string GetRawFilePath()
    {
        if (Application.platform == RuntimePlatform.Android)
            return GetRawPath();
        return "file://" + GetRawPath();
    }
}
