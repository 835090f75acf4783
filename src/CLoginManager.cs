/// <summary>
/// Login manager singleton; start-up only creates it.
/// </summary>
public class CLoginManager
{
    private static CLoginManager m_instance;

    public static CLoginManager getInstance()
    {
        if (m_instance == null)
        {
            m_instance = new CLoginManager();
        }
        return m_instance;
    }
}
