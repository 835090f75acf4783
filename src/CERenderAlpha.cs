/*
 * Fades the alpha of the _TintColor of each shared material on this object's renderers, including
 * inactive children, from from to to following alphaCure over the effect's duration. OnInit
 * collects the materials; it runs from Start, or from the first update that finds the list empty.
 * Each update writes the blended alpha back. Because shared materials are edited, other renderers
 * using the same materials fade too.
 */
using UnityEngine;
using System.Collections.Generic;

public class CERenderAlpha : CEBase
{
    [Range(0, 1)]
    public float from = 1.0f;
    [Range(0, 1)]
    public float to = 1.0f;
    public Renderer[] m_render;
    public AnimationCurve alphaCure = AnimationCurve.Linear(0.0f, 0, 1.0f, 1.0f);

    public List<Material> m_material = new List<Material>();

    private float m_fCureFactor;
    private float m_alpha;
    private int m_length;

    private Color m_Color = Color.white;
    private string m_colorStr = "_TintColor";

    protected override void OnEffectPlay()
    {
        m_fCureFactor = 0.0f;
    }

    protected override void OnUpdate()
    {
        if (m_render != null)
        {
            // An empty list at update time triggers a rescan, so a hierarchy with no materials
            // rescans every frame.
            if (m_length == 0)
            {
                OnInit();
            }
            m_fCureFactor = alphaCure.Evaluate(DurationRate);

            for (int i = 0; i < m_length; i++)
            {
                if (m_material[i])
                {
                    // This is a linear blend by the curve value; for example from 1, to 0 and a
                    // curve value of 0.25 give 0.75. Values below 0 are clamped to 0, but values
                    // above 1 are kept.
                    m_alpha = from * (1.0f - m_fCureFactor) + to * m_fCureFactor;
                    if (m_material[i].HasProperty(m_colorStr))
                    {
                        m_Color = m_material[i].GetColor(m_colorStr);
                        m_Color.a = m_alpha < 0.0f ? 0.0f : m_alpha;
                        m_material[i].SetColor(m_colorStr, m_Color);
                    }
                }
            }
        }
    }

    protected override void OnInit()
    {
        // Passing true includes renderers on inactive children; null material slots are added too
        // and skipped later by the null checks.
        m_render = gameObject.GetComponentsInChildren<Renderer>(true);
        int nNum = m_render.Length;
        m_material.Clear();

        for (int i = 0; i < nNum; i++)
        {
            for (int j = 0; j < m_render[i].sharedMaterials.Length; ++j)
            {
                m_material.Add(m_render[i].sharedMaterials[j]);
            }
        }
        m_length = m_material.Count;
    }

    /// <summary>
    /// Stop ends playback and sets alpha to 0, not back to `from`.
    /// </summary>
    public override void Stop()
    {
        base.Stop();
        for (int i = 0; i < m_length; i++)
        {
            if (m_material[i] && m_material[i].HasProperty(m_colorStr))
            {
                m_Color = m_material[i].GetColor(m_colorStr);
                m_Color.a = 0.0f;
                m_material[i].SetColor(m_colorStr, m_Color);
            }
        }
    }

    void Start()
    {
        // The scan runs here only when no renderers were assigned; an assigned array leaves
        // m_length at 0, so the first update replaces it with a full scan.
        if (m_render == null || m_render.Length == 0)
        {
            OnInit();
        }
    }
}
