/*
 * CheckHotfix stores its callback in m_callback, fetches the server's version.txt and compares
 * that integer with the hotfix version GameData holds locally. A higher server number starts
 * CoroutineDownload, which fetches the zip named after that number and saves it as hotfix.zip in
 * persistentDataPath. It unpacks the zip there and only then records the new number and calls
 * back. An equal or lower number calls back at once, and a failed download logs the error and ends
 * without calling back.
 */
using UnityEngine;
using System.Collections;
using System.IO;

/// <summary>
/// Asks the web server for the hotfix version; a newer one is downloaded, unpacked into
/// persistentDataPath and recorded before the callback, an equal or older one calls back at once.
/// </summary>
public class CHotfixManager : MonoBehaviour
{
    private static CHotfixManager m_instance;

    private System.Action m_callback;

    public static CHotfixManager GetInstance()
    {
        if (m_instance == null)
        {
            GameObject gohost = CCameraControl.GetInstance().mainCamera.gameObject;
            m_instance = gohost.AddComponent<CHotfixManager>();
        }
        return m_instance;
    }

    public void CheckHotfix(System.Action callback)
    {
        m_callback = callback;
        CHTTPManager.GetHTTP(GlobalPath.HotfixURL("version.txt"), new EVENT_ELEMENT((object data) =>
        {
            // GameData answers "0" for a key never written, so on a first run a server body of "
            // 3\n" trims to 3, beats 0 and downloads "3.zip"; a body that is not an integer throws
            // here.
            int serverVersion = int.Parse(((string)data).Trim());
            int localVersion = int.Parse(GameData.getInstance().GetLocalValue(GameData.key_hotfixVersion));
            Debug.Log("Hotfix check: local " + localVersion + ", server " + serverVersion);
            if (serverVersion > localVersion)
            {
                StartCoroutine(CoroutineDownload(serverVersion));
            }
            else
            {
                m_callback();
            }
        }), null);
    }

    IEnumerator CoroutineDownload(int version)
    {
        WWW www = new WWW(GlobalPath.HotfixURL(version + ".zip"));
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            DB.LogError("Hotfix download fail: " + www.error);
            yield break;
        }

        string zipPath = Path.Combine(Application.persistentDataPath, "hotfix.zip");
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllBytes(zipPath, www.bytes);
        CUnpackManager.GetInstance().UnpackZip(zipPath, Application.persistentDataPath + "/", new EVENT_ELEMENT((object data) =>
        {
            GameData.getInstance().SetLocalValue(GameData.key_hotfixVersion, version.ToString());
            m_callback();
        }));
    }
}
