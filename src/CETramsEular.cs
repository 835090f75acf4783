/*
 * Rotates this transform from m_from to m_to Euler angles following m_eularCure across the effect
 * duration, in world or local space per m_spaceWorld. The start hook snaps to m_from, and each
 * update writes the blend.
 */
using UnityEngine;

public class CETramsEular : CEBase
{
    public AnimationCurve m_eularCure = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
    public Vector3 m_from = Vector3.zero;
    public Vector3 m_to = Vector3.zero;
    public bool m_spaceWorld = true;

    private Transform m_transform;
    private Vector3 m_eular;
    private float m_cureFactor;

    void Start()
    {
        m_eular = Vector3.zero;
        m_transform = gameObject.transform;
    }

    protected override void OnEffectPlay()
    {
        m_cureFactor = 0.0f;
        m_eular = m_from;
        if (m_spaceWorld)
        {
            m_transform.eulerAngles = m_eular;
        }
        else
        {
            m_transform.localEulerAngles = m_eular;
        }
    }

    protected override void OnUpdate()
    {
        m_cureFactor = m_eularCure.Evaluate(DurationRate);
        // Each Euler component is blended on its own; for example, from (0,0,0) to (0,270,0) at a
        // curve value of 0.5 gives (0,135,0).
        m_eular = m_cureFactor * m_to + (1.0f - m_cureFactor) * m_from;
        if (m_spaceWorld)
        {
            m_transform.eulerAngles = m_eular;
        }
        else
        {
            m_transform.localEulerAngles = m_eular;
        }
    }
}
