// Stand-in for the Unity engine: Object (with Unity's null semantics), Instantiate and Destroy,
// ScriptableObject, Resources and the inspector attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSave = 4,
        NotEditable = 8,
        HideAndDontSave = 13,
    }

    public class Object
    {
        string m_name = "";
        internal bool m_destroyed;
        public HideFlags hideFlags;

        public virtual string name { get => m_name; set => m_name = value; }

        static bool IsNull(Object o) => (object)o == null || o.m_destroyed;

        // Unity's rule: a destroyed object equals null.
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        /// <summary>
        /// Reference equality only, so a destroyed object's Equals(null) is false here, while
        /// Unity's Equals applies the same null rule as ==.
        /// </summary>
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        // Inside a frame the object goes at the end of the current phase; called by the host
        // between frames it goes at once.
        public static void Destroy(Object obj)
        {
            if (IsNull(obj)) return;
            if (PlayerLoop.inFrame) PlayerLoop.pendingDestroy.Add(obj);
            else obj.DestroyNow();
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj)) obj.DestroyNow();
        }

        internal virtual void DestroyNow() => m_destroyed = true;

        /// <summary>
        /// Does nothing here; Unity marks the object so that loading a new scene does not destroy
        /// it.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static Object Instantiate(Object original)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            return Cloner.Clone(original);
        }
    }

    // Instantiate's copy: every field of the objects in the copied tree (a GameObject, its
    // components and children), with references into the tree pointed at the copies. Arrays, lists,
    // dictionaries and the game's [Serializable] classes are copied deep; anything else is shared.
    class Cloner
    {
        readonly Dictionary<object, object> m_map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
        readonly HashSet<object> m_tree = new HashSet<object>(ReferenceEqualityComparer.Instance);
        static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

        public static Object Clone(Object original)
        {
            var c = new Cloner();
            var comp = original as Component;
            GameObject go = comp != null ? comp.gameObject : original as GameObject;
            if (go != null) c.Collect(go);
            c.m_tree.Add(original);
            var copy = (Object)c.Copy(original);
            var root = (Object)c.Copy((object)go ?? original);
            root.name += "(Clone)";
            if (go == null) return copy;
            ((GameObject)root).transform.m_parent = null;
            foreach (object o in c.m_map.Values)
            {
                if (o is GameObject)
                {
                    ((GameObject)o).m_asset = false;
                    PlayerLoop.objects.Add((GameObject)o);
                }
                var mb = o as MonoBehaviour;
                if (mb != null) mb.m_awoken = mb.m_started = false;
            }
            ((GameObject)root).Activate(true);
            return copy;
        }

        void Collect(GameObject g)
        {
            m_tree.Add(g);
            m_tree.UnionWith(g.m_components);
            foreach (Transform t in g.transform.m_children) Collect(t.gameObject);
        }

        object Copy(object v)
        {
            if (v == null || v is string || v is Delegate || v.GetType().IsValueType) return v;
            if (m_map.TryGetValue(v, out object c)) return c;
            Type t = v.GetType();
            var a = v as Array;
            bool coll = t.IsGenericType && (v is IList || v is IDictionary);
            if (v is Object ? !m_tree.Contains(v) : a == null && !coll
                && (!t.IsDefined(typeof(SerializableAttribute), false) || (t.Namespace ?? "").StartsWith("System")))
            {
                return v;
            }
            m_map[v] = c = a != null ? Array.CreateInstance(t.GetElementType(), a.Length)
                : coll ? Activator.CreateInstance(t) : RuntimeHelpers.GetUninitializedObject(t);
            if (a != null)
            {
                for (int i = 0; i < a.Length; i++) ((Array)c).SetValue(Copy(a.GetValue(i)), i);
            }
            else if (v is IList && coll)
            {
                foreach (object e in (IList)v) ((IList)c).Add(Copy(e));
            }
            else if (coll)
            {
                foreach (DictionaryEntry e in (IDictionary)v) ((IDictionary)c).Add(Copy(e.Key), Copy(e.Value));
            }
            else
            {
                foreach (FieldInfo f in Fields(t)) f.SetValue(c, Copy(f.GetValue(v)));
            }
            return c;
        }

        static FieldInfo[] Fields(Type type)
        {
            if (s_fields.TryGetValue(type, out FieldInfo[] r)) return r;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null; t = t.BaseType)
            {
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
            }
            return s_fields[type] = list.ToArray();
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Messages.Send(so, "Awake");
            Messages.Send(so, "OnEnable");
            return so;
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>();

        // Host API: registers what Load(path) returns. A GameObject given here becomes a prefab:
        // it leaves the scene (no messages, not found by Find) and only its copies live.
        public static void Add(string path, Object asset)
        {
            s_assets[path] = asset;
            GameObject go = asset as GameObject;
            if (go != null) go.MakeAsset();
        }

        public static Object Load(string path) => s_assets.TryGetValue(path, out Object o) ? o : null;

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object o = Load(path);
            return o != null && systemTypeInstance.IsInstanceOfType(o) ? o : null;
        }

        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }

    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    public class ExecuteInEditMode : Attribute { }

    /// <summary>
    /// min and max are dropped; Unity keeps them in the attribute's public min and max fields.
    /// </summary>
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public class ContextMenu : Attribute { public ContextMenu(string name) { } }
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}
