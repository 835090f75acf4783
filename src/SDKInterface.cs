/// <summary>
/// The game's wrapper of the login SDK; the SDK answers through SDKCallback.
/// </summary>
public class SDKInterface
{
    private static SDKInterface m_instance;

    public static SDKInterface Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new SDKInterface();
            }
            return m_instance;
        }
    }

    public void Init()
    {
        LoginSdk.Init(SDKCallback.getInstance().gameObject.name);
    }
}
