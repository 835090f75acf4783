using UnityEngine;

/// <summary>
/// Network manager, ticked every frame by CMainProgram and released when the game quits.
/// </summary>
public class CNetMonitor
{
    private static CNetMonitor m_instance;

    public static CNetMonitor getInstance()
    {
        if (m_instance == null)
        {
            m_instance = new CNetMonitor();
        }
        return m_instance;
    }

    public void OnUpdate()
    {
    }

    public void Release()
    {
        Debug.Log("CNetMonitor released");
    }
}
