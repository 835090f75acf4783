/*
 * Full-screen film effect: it names its shader before the base setup runs. While playing, it blits
 * each frame through the material with a fixed luminosity amount; otherwise it copies the image
 * unchanged.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CClassicFilmCam : CCamEffectBase
{
    string m_ShaderEfxName = "Game/ClassicFilmEffect";
    float m_grayScaleAmount = 1f;

    protected override void Init()
    {
        m_shaderName = m_ShaderEfxName;

        base.Init();
    }

    void OnRenderImage(RenderTexture pSrc, RenderTexture pDest)
    {
        if (m_isPlaying)
        {
            m_mat.SetFloat("_LuminosityAmount", m_grayScaleAmount);
            Graphics.Blit(pSrc, pDest, m_mat);
        }
        else
            Graphics.Blit(pSrc, pDest);
    }
}
