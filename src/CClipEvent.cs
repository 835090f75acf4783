/// <summary>
/// A timed clip event: fires once per arming, sending its event ID, the avatar uid and its
/// parameter set on as a game event.
/// </summary>
[System.Serializable]
public class CClipEvent
{
    public string m_strName;
    public string m_strEventID;
    public float m_fRateTrigger;
    public string[] m_strParamSet;
    private bool m_bCalled = false;

    public CClipEvent(string strName, string strEventID, float fRateTrigger)
    {
        m_strName = strName;
        m_strEventID = strEventID;
        m_fRateTrigger = fRateTrigger;
    }

    public void CallEvent(string uid)
    {
        // Called on every frame past the trigger; only the first call after reset fires.
        if (m_bCalled)
        {
            return;
        }
        m_bCalled = true;
        CMonUIManager.getInstance().sendEvent(m_strEventID, uid, m_strParamSet);
    }

    public void reset()
    {
        m_bCalled = false;
    }
}
