/*
 * Moves this transform from m_from to m_to following m_positionCure over the effect duration, in
 * world or local space. Enabling the object calls Play, so each activation restarts the move, and
 * disabling snaps the transform back to m_from.
 */
using UnityEngine;

public class CETramsPosition : CEBase
{
    public AnimationCurve m_positionCure = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
    public Vector3 m_from = Vector3.zero;
    public Vector3 m_to = Vector3.zero;
    public bool m_spaceWorld = true;

    private Transform m_transform;
    private Vector3 m_position;
    private float m_cureFactor;

    void Start()
    {
        m_position = Vector3.zero;
        m_go = gameObject;
        m_transform = m_go.transform;
    }

    void OnDisable()
    {
        // OnDisable can run before Start has set m_transform; in that case there is nothing to
        // reset.
        if (m_transform == null)
        {
            return;
        }
        m_cureFactor = 0.0f;
        m_position = m_from;
        if (m_spaceWorld)
        {
            m_transform.position = m_position;
        }
        else
        {
            m_transform.localPosition = m_position;
        }
    }
    void OnEnable()
    {
        // OnEnable runs before Start, so Play here only resets counters; Start sets m_go and
        // m_transform before any Update uses them.
        Play();
    }
    protected override void OnEffectPlay()
    {
        // The start hook only reactivates the object; the position is not snapped to m_from until
        // the first OnUpdate.
        if (!m_go.activeSelf)
            m_go.SetActive(true);
    }

    protected override void OnUpdate()
    {
        m_cureFactor = m_positionCure.Evaluate(DurationRate);
        m_position = m_cureFactor * m_to + (1.0f - m_cureFactor) * m_from;
        if (m_spaceWorld)
        {
            m_transform.position = m_position;
        }
        else
        {
            m_transform.localPosition = m_position;
        }
    }
}
