/*
 * Base for full-screen camera effects. PlayEffect turns the component on and lazily builds a
 * material from the shader named by m_shaderName, and StopEffect destroys that material and turns
 * the component off. Subclasses set the shader name in an Init override before calling the base,
 * and disabling or destroying the component both route through StopEffect.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CCamEffectBase : MonoBehaviour 
{
    protected Shader m_shader;
    protected Material m_mat;
    protected bool m_isPlaying;
    protected bool m_isInit;
    protected string m_shaderName = string.Empty;

    [ContextMenu("Play")]
    public void PlayEffect()
    {
        // Does nothing if the effect is already playing or the device lacks image effect support.
        if (m_isPlaying || !SystemInfo.supportsImageEffects) return;

        m_isPlaying = true;
        enabled = true;
        Init();
    }
    protected virtual void Init()
    {
        if (!m_isInit)
        {
            // A shader that was found is kept across stop and replay; only the material is
            // rebuilt.
            if (m_shader == null)
            {
                m_shader = Shader.Find(m_shaderName);
            }
            if (m_shader)
            {
                m_mat = new Material(m_shader);
            }
            else 
            {
                // With no shader the effect stops itself, leaving m_isInit false, so a later
                // PlayEffect searches again.
                StopEffect();
                return;
            }

            m_isInit = true;
        }
    }

    [ContextMenu("Stop")]
    public void StopEffect()
    {
        if (!m_isPlaying) return;

        // m_isPlaying is cleared before enabled is set false, so the OnDisable call that follows
        // returns at the guard instead of running the teardown twice.
        m_isPlaying = false;
        m_isInit = false;
        enabled = false;
        if (m_mat)
        {
            DestroyImmediate(m_mat);
        }
    }

    void OnDisable() { StopEffect(); }
    void OnDestroy() { StopEffect(); }

    #region 获取器

    public Material mat { get { return m_mat; } set { m_mat = value; } }
    public bool isPlaying { get { return m_isPlaying; } }
    public bool isInit { get { return m_isInit; } }

    #endregion 获取器
}
