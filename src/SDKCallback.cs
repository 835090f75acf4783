using UnityEngine;

/// <summary>
/// Receives the login SDK's answers as engine messages to its own GameObject, which lives across
/// scenes.
/// </summary>
public class SDKCallback : MonoBehaviour
{
    public const string OBJECT_NAME = "SDKCallback";

    private static SDKCallback m_instance;

    public static SDKCallback getInstance()
    {
        if (m_instance == null)
        {
            GameObject go = new GameObject(OBJECT_NAME);
            DontDestroyOnLoad(go);
            m_instance = go.AddComponent<SDKCallback>();
        }
        return m_instance;
    }

    /// <summary>
    /// The SDK's init answer: start-up goes on with the first publish check.
    /// </summary>
    public void OnInitSuccess(string msg)
    {
        Debug.Log("Login SDK init: " + msg);
        CMainProgram.GetInstance().CheckFirstPublish();
    }

    /// <summary>
    /// The device's back key quits the game.
    /// </summary>
    public void OnBackPressed()
    {
        Application.Quit();
    }
}
