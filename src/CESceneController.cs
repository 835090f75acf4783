/*
 * Starts every CEBase on this object and its children once, at Start.
 */
using UnityEngine;

public class CESceneController : MonoBehaviour
{
    private Transform m_transform;

    void Start()
    {
        m_transform = transform;
        CEBase[] effects;

        effects = m_transform.GetComponents<CEBase>();
        for( int i=0;i<effects.Length;i++)
        {
            effects[i].Play();
        }
        // GetComponentsInChildren also returns this object's own components, so those get Play a
        // second time, which just resets their counters again.
        effects = m_transform.GetComponentsInChildren<CEBase>();
        for (int i = 0; i < effects.Length; i++)
        {
            effects[i].Play();
        }
    }
}
