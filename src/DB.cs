using UnityEngine;

/// <summary>
/// Debug log of the game.
/// </summary>
public class DB
{
    private static DB m_instance;

    public static DB GetInstance()
    {
        if (m_instance == null)
        {
            m_instance = new DB();
        }
        return m_instance;
    }

    public static void LogError(string msg)
    {
        Debug.LogError(msg);
    }
}
