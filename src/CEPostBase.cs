/*
 * Lazily builds and caches a Material from the assigned shader on the first read of material. It
 * stays null, and is retried on each read, while no shader is set or the shader is unsupported.
 */
using UnityEngine;

public class CEPostBase : MonoBehaviour
{
    public Shader shader;

    private Material m_material;
    public Material material
    {
        get
        {
            if (m_material == null)
            {
                m_material = GenerateMaterial(shader);
            }
            return m_material;
        }
    }

    protected Material GenerateMaterial(Shader shader)
    {
        if (shader == null)
        {
            return null;
        }

        if (!shader.isSupported)
        {
            return null;
        }

        Material ret = new Material(shader);
        // DontSave keeps the runtime material from being saved with the scene.
        ret.hideFlags = HideFlags.DontSave;
        if (ret)
        {
            return ret;
        }
        return null;
    }
}
