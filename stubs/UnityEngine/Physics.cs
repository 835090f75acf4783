// Stand-in for the Unity engine: box colliders, ray and line casts, layers and a straight NavMesh.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    // Every collider is the axis-aligned box of its transform: position +- lossyScale / 2.
    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider { }

    public class CapsuleCollider : Collider
    {
        /// <summary>
        /// The casts in this stub never read center, height or radius and test only the transform's
        /// box, while in Unity these fields shape the capsule that rays hit.
        /// </summary>
        public Vector3 center;
        public float height = 2f;
        public float radius = 0.5f;
    }

    public enum CollisionFlags { None = 0 }

    public class CharacterController : Collider
    {
        public Vector3 center;
        public float height = 2f;
        public float radius = 0.5f;

        // Moves the transform by the whole motion; nothing blocks it.
        public CollisionFlags Move(Vector3 motion)
        {
            transform.position += motion;
            // This stub always reports no contact, while Unity returns flags for the sides, top or
            // bottom that the move ran into.
            return CollisionFlags.None;
        }
    }

    public class Rigidbody : Component { }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
        {
            Vector3 d = end - start;
            return Cast(start, d.normalized, d.magnitude, out hitInfo, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
            => Cast(ray.origin, ray.direction, distance, out hitInfo, layerMask);

        // The nearest box entered along the ray; a ray that starts inside a box does not hit it.
        static bool Cast(Vector3 o, Vector3 dir, float max, out RaycastHit hit, int mask)
        {
            hit = new RaycastHit();
            float best = float.MaxValue;
            foreach (GameObject go in PlayerLoop.objects)
            {
                if (!go.activeInHierarchy || (mask & (1 << go.layer)) == 0) continue;
                foreach (Component c in go.m_components)
                {
                    var col = c as Collider;
                    if (col == null || !col.enabled) continue;
                    Vector3 p = go.transform.position, h = go.transform.lossyScale * 0.5f;
                    var span = new Vector2(float.MinValue, float.MaxValue);
                    span = Slab(o.x, dir.x, p.x, Math.Abs(h.x), span);
                    span = Slab(o.y, dir.y, p.y, Math.Abs(h.y), span);
                    span = Slab(o.z, dir.z, p.z, Math.Abs(h.z), span);
                    float enter = span.x;
                    if (enter <= span.y && enter >= 0 && enter <= max && enter < best)
                    {
                        best = enter;
                        hit.collider = col;
                        hit.distance = enter;
                        hit.point = o + dir * enter;
                    }
                }
            }
            return hit.collider != null;
        }

        // Slab test on one axis: narrows the (enter, exit) span of the ray inside the box.
        static Vector2 Slab(float o, float d, float c, float h, Vector2 span)
        {
            if (Math.Abs(d) < 1e-8f)
            {
                return o < c - h || o > c + h ? new Vector2(1, 0) : span;
            }
            float t1 = (c - h - o) / d, t2 = (c + h - o) / d;
            return new Vector2(Math.Max(span.x, Math.Min(t1, t2)), Math.Min(span.y, Math.Max(t1, t2)));
        }
    }

    public struct LayerMask
    {
        static Dictionary<string, int> s_layers;
        int m_Mask;

        public int value { get => m_Mask; set => m_Mask = value; }
        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int mask) => new LayerMask { m_Mask = mask };

        // Unity's built-in layers, then the game's from layers.txt ("8 Map" a line), -1 if unknown.
        public static int NameToLayer(string layerName)
        {
            if (s_layers == null)
            {
                var layers = new Dictionary<string, int>
                {
                    { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
                };
                string file = Path.Combine(AppContext.BaseDirectory, "layers.txt");
                if (!File.Exists(file)) file = Application.FindUp(Path.Combine("stubs", "UnityEngine", "layers.txt"));
                if (file != null)
                {
                    foreach (string line in File.ReadAllLines(file))
                    {
                        string[] kv = line.Trim().Split(new[] { ' ' }, 2);
                        if (kv.Length == 2 && int.TryParse(kv[0], out int n)) layers[kv[1].Trim()] = n;
                    }
                }
                s_layers = layers;
            }
            return layerName != null && s_layers.TryGetValue(layerName, out int layer) ? layer : -1;
        }
    }

    public class NavMeshPath
    {
        public Vector3[] corners = new Vector3[0];

        public void ClearCorners() => corners = new Vector3[0];
    }

    // No mesh: every path is the straight line from source to target.
    public static class NavMesh
    {
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.corners = new[] { sourcePosition, targetPosition };
            // This stub always returns true, while Unity returns false when the navigation mesh
            // holds no path between the points.
            return true;
        }
    }
}
