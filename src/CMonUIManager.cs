/// <summary>
/// Passes game events on to Lua through its global OnGameEvent(name, data, param).
/// </summary>
public class CMonUIManager
{
    private static CMonUIManager m_instance = null;

    public static CMonUIManager getInstance()
    {
        if (m_instance == null)
        {
            m_instance = new CMonUIManager();
        }
        return m_instance;
    }

    public void sendEvent(string name, object data, object param)
    {
        CLuaManager.getInstance().CallFunction("OnGameEvent", name, data, param);
    }
}
