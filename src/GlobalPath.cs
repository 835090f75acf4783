using UnityEngine;
using System.IO;

/// <summary>
/// Static settings and paths. The web server's root URL is a setting (the environment variable
/// GAME_SERVER_URL, else this machine); every other URL is built from it and the game name.
/// </summary>
public class GlobalPath
{
    public static int frameLimit = 30;

    public static string serverRoot = System.Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://localhost:8765/";
    public static string gameName = string.Empty;
    public static string packageInfo = string.Empty;

    public static bool hotfix_flag = true;
    // 1: Android; 5 skips the SDK and every update check.
    public static int platform_macro = 1;
    public static bool isReLogin = false;
    // True takes the game's own checks, false the login SDK.
    public static bool IsInternalNotSDK = true;
    public static bool firstPublish_flag = true;
    public static bool isPhoneStatus = true;

    public static string GameNameURL()
    {
        return serverRoot + "gamename.txt";
    }

    public static void SetGameName(string name)
    {
        gameName = name;
        Debug.Log("Game name: " + name);
    }

    public static string GetPackageInfoAndDefaultServer(string lastServer)
    {
        return serverRoot + gameName + "/packageinfo.json?last=" + System.Uri.EscapeDataString(lastServer ?? string.Empty);
    }

    public static string HotfixURL(string file)
    {
        return serverRoot + gameName + "/hotfix/" + file;
    }

    public static string targetLuaPath
    {
        get { return Application.persistentDataPath + "/lua/"; }
    }

    public static string targetAssetPath
    {
        get { return Application.persistentDataPath + "/asset/"; }
    }

    public static bool CheckLuaPath()
    {
        return Directory.Exists(targetLuaPath);
    }

    public static bool CheckAssetPath()
    {
        return Directory.Exists(targetAssetPath);
    }
}
