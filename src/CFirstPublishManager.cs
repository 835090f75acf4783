using UnityEngine;
using System.IO;

/// <summary>
/// On a first install (no local Lua folder yet) unpacks the bundled zip from StreamingAssets into
/// persistentDataPath before the callback.
/// </summary>
public class CFirstPublishManager
{
    private const string ZIP_NAME = "firstpublish.zip";

    private static CFirstPublishManager m_instance;

    public static CFirstPublishManager GetInstance()
    {
        if (m_instance == null)
        {
            m_instance = new CFirstPublishManager();
        }
        return m_instance;
    }

    public void CheckFirstPublish(System.Action callback)
    {
        string zipPath = Path.Combine(Application.streamingAssetsPath, ZIP_NAME);
        bool firstInstall = !GlobalPath.CheckLuaPath();
        Debug.Log("First publish check: first install " + firstInstall);
        if (firstInstall && File.Exists(zipPath))
        {
            // The bundled zip stays in place: it ships with the game.
            CUnpackManager.GetInstance().UnpackZip(zipPath, Application.persistentDataPath + "/", new EVENT_ELEMENT((object data) =>
            {
                callback();
            }), true, false);
        }
        else
        {
            callback();
        }
    }
}
