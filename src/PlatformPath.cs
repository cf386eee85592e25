using UnityEngine;

/// <summary>
/// Where the save files of each platform live.
/// </summary>
public static class PlatformPath
{
    public static RuntimePlatform GetPlatform()
    {
        return Application.platform;
    }

    public static string GetPath(RuntimePlatform platform)
    {
        return Application.persistentDataPath + "/";
    }
}
