// Stand-in for the Unity engine: shaders, materials, textures, renderers, cameras, lights and
// particles. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

        public bool isSupported => true;

        // Every non-empty name is a shader, the same object for the same name.
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (!s_shaders.TryGetValue(name, out Shader s)) s_shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    // A material has the properties set on it (or on the material it was copied from): HasProperty
    // is true for those only, and reading one never set gives 0 / clear.
    public class Material : Object
    {
        readonly Dictionary<string, object> m_props = new Dictionary<string, object>();
        public Shader shader;
        public Vector2 mainTextureOffset;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            mainTextureOffset = source.mainTextureOffset;
            m_props = new Dictionary<string, object>(source.m_props);
            name = source.name;
        }

        public bool HasProperty(string propertyName) => m_props.ContainsKey(propertyName);
        public void SetFloat(string propertyName, float value) => m_props[propertyName] = value;
        public void SetColor(string propertyName, Color color) => m_props[propertyName] = color;
        public void SetTexture(string propertyName, Texture texture) => m_props[propertyName] = texture;
        public float GetFloat(string propertyName) => Get<float>(propertyName);
        public Color GetColor(string propertyName) => Get<Color>(propertyName);

        T Get<T>(string propertyName) => m_props.TryGetValue(propertyName, out object v) && v is T t ? t : default;
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// This stub always makes a new texture, and ReleaseTemporary does nothing, while Unity
        /// reuses released temporaries from a pool.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
        {
            return new RenderTexture(width, height, depthBuffer);
        }

        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public class Mesh : Object { }

    // Blit draws nothing; it counts the copies and keeps the last material.
    public static class Graphics
    {
        public static int blitCount;
        public static Material lastMaterial;

        public static void Blit(Texture source, RenderTexture dest) => Blit(source, dest, null);

        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
            blitCount++;
            lastMaterial = mat;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] m_shared = new Material[0];
        bool m_own;

        public Material[] sharedMaterials { get { return (Material[])m_shared.Clone(); } set { m_shared = value; m_own = false; } }
        public Material sharedMaterial
        {
            get { return m_shared.Length > 0 ? m_shared[0] : null; }
            set { sharedMaterials = new[] { value }; }
        }

        // As in Unity, the first read gives this renderer its own copies of the shared materials.
        public Material[] materials
        {
            get
            {
                if (!m_own)
                {
                    m_own = true;
                    for (int i = 0; i < m_shared.Length; i++)
                    {
                        if (m_shared[i] != null) m_shared[i] = new Material(m_shared[i]) { name = m_shared[i].name + " (Instance)" };
                    }
                }
                return (Material[])m_shared.Clone();
            }
            set { sharedMaterials = value; }
        }
        public Material material
        {
            get { return m_shared.Length > 0 ? materials[0] : null; }
            set { sharedMaterial = value; }
        }
    }

    public class SkinnedMeshRenderer : Renderer { }

    public class Camera : Behaviour
    {
        public float farClipPlane = 1000f;
        public float[] layerCullDistances = new float[32];
    }

    public class Light : Behaviour { }

    public class ParticleSystem : Component
    {
        public float startSize = 1f;
        public float startSpeed = 5f;
        public float startRotation;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// The withChildren argument is ignored and nothing is emitted in this stub, while Unity
        /// also plays or stops the child systems.
        /// </summary>
        public void Play(bool withChildren = true) => isPlaying = true;
        public void Stop(bool withChildren = true) => isPlaying = false;
    }
}
