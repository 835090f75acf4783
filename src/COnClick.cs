/// <summary>
/// Keeps the avatar last clicked and tells Lua through its global OnClickAvatar(uid).
/// </summary>
public class COnClick
{
    private static COnClick m_instance = null;
    public string m_clickUid;

    public static COnClick getInstance()
    {
        if (m_instance == null)
        {
            m_instance = new COnClick();
        }
        return m_instance;
    }

    public void SetClickAvatar(string uid)
    {
        m_clickUid = uid;
        CLuaManager.getInstance().CallFunction("OnClickAvatar", uid);
    }
}
