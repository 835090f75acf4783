using UnityEngine;
using System.Collections;

/// <summary>
/// HTTP GET through the engine's WWW in a coroutine; the answer reaches the callback in the frame
/// loop.
/// </summary>
public class CHTTPManager : MonoBehaviour
{
    private static CHTTPManager m_instance;

    private static CHTTPManager GetInstance()
    {
        if (m_instance == null)
        {
            GameObject go = new GameObject("CHTTPManager");
            DontDestroyOnLoad(go);
            m_instance = go.AddComponent<CHTTPManager>();
        }
        return m_instance;
    }

    /// <summary>
    /// A failure is logged and its error goes to failFunc when one is given.
    /// </summary>
    public static void GetHTTP(string url, EVENT_ELEMENT textFunc, EVENT_ELEMENT failFunc)
    {
        GetInstance().StartCoroutine(GetInstance().CoroutineGet(url, textFunc, failFunc));
    }

    IEnumerator CoroutineGet(string url, EVENT_ELEMENT textFunc, EVENT_ELEMENT failFunc)
    {
        WWW www = new WWW(url);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            DB.LogError("GetHTTP(" + url + "): " + www.error);
            if (failFunc != null)
            {
                failFunc(www.error);
            }
        }
        else if (textFunc != null)
        {
            textFunc(www.text);
        }
    }
}
