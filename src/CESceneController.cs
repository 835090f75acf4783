using UnityEngine;

public class CESceneController : MonoBehaviour
{
    private Transform m_transform;

    /// <summary>
    /// Plays every CEBase on this object, then those in its active children.
    /// GetComponentsInChildren includes this object too, so its own effects get Play twice, which
    /// only restarts their timers.
    /// </summary>
    void Start()
    {
        m_transform = transform;
        CEBase[] m_effects;

        m_effects = m_transform.GetComponents<CEBase>();
        for( int i=0;i<m_effects.Length;i++)
        {
            m_effects[i].Play();
        }
        m_effects = m_transform.GetComponentsInChildren<CEBase>();
        for (int i = 0; i < m_effects.Length; i++)
        {
            m_effects[i].Play();
        }
    }
}
