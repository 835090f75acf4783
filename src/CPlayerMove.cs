/// <summary>
/// Player movement manager, ticked every frame by CMainProgram.
/// </summary>
public class CPlayerMove
{
    private static CPlayerMove m_instance;

    public static CPlayerMove GetInstance()
    {
        if (m_instance == null)
        {
            m_instance = new CPlayerMove();
        }
        return m_instance;
    }

    public void OnUpdate()
    {
    }
}
