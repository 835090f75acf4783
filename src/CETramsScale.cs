/*
 * Scales this transform locally from m_from to m_to following m_scaleCure over the effect
 * duration, snapping to m_from when the start hook fires.
 */
using UnityEngine;

public class CETramsScale : CEBase
{
    public AnimationCurve m_scaleCure = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
    public Vector3 m_from = Vector3.zero;
    public Vector3 m_to = Vector3.zero;

    private Transform m_transform;
    private Vector3 m_scale;
    private float m_cureFactor;

    void Start()
    {
        m_scale = Vector3.zero;
        m_go = gameObject;
        m_transform = m_go.transform;
    }

    protected override void OnEffectPlay()
    {
        m_cureFactor = 0.0f;
        m_scale = m_from;
        m_transform.localScale = m_scale;
    }

    protected override void OnUpdate()
    {
        m_cureFactor = m_scaleCure.Evaluate(DurationRate);
        // For example, from (1,1,1) to (2,2,2) at a curve value of 0.5 gives (1.5,1.5,1.5).
        m_scale = m_cureFactor * m_to + (1.0f - m_cureFactor) * m_from;
        m_transform.localScale = m_scale;
    }
}
