/*
 * Scrolls the main texture offset of each shared material under this object from from to to
 * following uvCure across the effect duration. Materials are collected as in the alpha fade: by
 * Start, or lazily on the first update that finds the list empty. Stop writes from back, and every
 * user of those shared materials scrolls too.
 */
using UnityEngine;
using System.Collections.Generic;

public class CERenderUV : CEBase
{
    public Vector2 from;
    public Vector2 to;

    public Renderer[] m_render;
    public AnimationCurve uvCure = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);

    public Vector2 m_offset = Vector2.zero;
    public List<Material> m_material = new List<Material>();

    private float m_fCureFactor;
    private int m_length;

    protected override void OnEffectPlay()
    {
        m_fCureFactor = 0.0f;
        // The offset is reset here but not written to the materials until the first OnUpdate.
        m_offset = from;
    }

    protected override void OnUpdate()
    {
        if (m_render != null)
        {
            if (m_length == 0)
            {
                OnInit();
            }

            m_fCureFactor = uvCure.Evaluate(DurationRate);
            // This is a per-axis blend; for example from (0,0), to (1,0.5) and a curve value of
            // 0.5 give (0.5,0.25).
            m_offset.x = (1.0f - m_fCureFactor) * from.x + m_fCureFactor * to.x;
            m_offset.y = (1.0f - m_fCureFactor) * from.y + m_fCureFactor * to.y;
            for (int i = 0; i < m_length; i++)
            {
                if (m_material[i])
                {
                    m_material[i].mainTextureOffset = m_offset;
                }
            }
        }
    }

    protected override void OnInit()
    {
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
    /// Stop ends playback and restores the `from` offset.
    /// </summary>
    public override void Stop()
    {
        base.Stop();
        m_offset = from;
        // Stop touches only materials already collected; before any scan m_length is 0 and nothing
        // is written.
        for (int i = 0; i < m_length; i++)
        {
            if (m_material[i])
            {
                m_material[i].mainTextureOffset = m_offset;
            }
        }
    }
    void Start()
    {
        if (m_render == null || m_render.Length == 0)
        {
            OnInit();
        }
    }
}
