using UnityEngine;

/// <summary>
/// Motion blur (color accumulation): each frame is blended into the accumulated last frames, which
/// keep blurAmount of their weight.
/// </summary>
[RequireComponent(typeof(Camera))]
public class MotionBlur : ImageEffectBase
{
    public float blurAmount = 0.8f;
    public bool extraBlur = false;

    private RenderTexture m_accumTexture;

    protected override void Start()
    {
        if (!SystemInfo.supportsRenderTextures)
        {
            enabled = false;
            return;
        }
        base.Start();
    }

    /// <summary>
    /// The accumulation is dropped too, so the next enable starts from a clean frame.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();
        if (m_accumTexture)
        {
            DestroyImmediate(m_accumTexture);
        }
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // A new or resized screen starts the accumulation from this frame.
        if (m_accumTexture == null || m_accumTexture.width != source.width || m_accumTexture.height != source.height)
        {
            if (m_accumTexture)
            {
                DestroyImmediate(m_accumTexture);
            }
            m_accumTexture = new RenderTexture(source.width, source.height, 0);
            m_accumTexture.hideFlags = HideFlags.HideAndDontSave;
            Graphics.Blit(source, m_accumTexture);
        }

        // Extra blur takes the accumulation down to a quarter size and back.
        if (extraBlur)
        {
            RenderTexture blurBuffer = RenderTexture.GetTemporary(source.width / 4, source.height / 4, 0);
            Graphics.Blit(m_accumTexture, blurBuffer);
            Graphics.Blit(blurBuffer, m_accumTexture);
            RenderTexture.ReleaseTemporary(blurBuffer);
        }

        // Clamped so the blur can never leave lasting trails.
        blurAmount = Mathf.Clamp(blurAmount, 0.0f, 0.92f);
        material.SetTexture("_MainTex", m_accumTexture);
        material.SetFloat("_AccumOrig", 1.0f - blurAmount);
        Graphics.Blit(source, m_accumTexture, material);
        Graphics.Blit(m_accumTexture, destination);
    }
}
