// Stand-in for the Unity engine: GameObject, its components and activation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal List<Component> m_components = new List<Component>();
        internal bool m_active = true;
        internal bool m_asset;
        public int layer;
        /// <summary>
        /// Any string can be set here; Unity throws when the tag is not defined in the project's
        /// tag list.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            var t = new Transform();
            t.m_gameObject = this;
            m_components.Add(t);
            PlayerLoop.objects.Add(this);
        }

        public Transform transform => (Transform)m_components[0];
        public Camera camera => GetComponent<Camera>();
        public Light light => GetComponent<Light>();
        public bool activeSelf => m_active;

        public bool activeInHierarchy
        {
            get
            {
                Transform p = transform.m_parent;
                return m_active && !m_asset && !m_destroyed && (p == null || p.gameObject.activeInHierarchy);
            }
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in PlayerLoop.objects)
            {
                // Only whole names match; Unity also treats a name containing '/' as a path down
                // the hierarchy.
                if (go.name == name && go.activeInHierarchy) return go;
            }
            return null;
        }

        public void SetActive(bool value)
        {
            if (m_active == value) return;
            bool was = activeInHierarchy;
            m_active = value;
            if (was != activeInHierarchy) Activate(!was);
        }

        // Sends Awake/OnEnable (on) or OnDisable (off) down the tree; the caller checked the change.
        internal void Activate(bool on)
        {
            if (on && !activeInHierarchy) return;
            foreach (Component c in m_components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb == null || mb.m_destroyed) continue;
                if (on) mb.Wake();
                else if (mb.enabled && mb.m_awoken) Messages.Send(mb, "OnDisable");
            }
            foreach (Transform t in transform.m_children.ToArray())
            {
                if (t.gameObject.m_active) t.gameObject.Activate(on);
            }
        }

        internal void MakeAsset()
        {
            m_asset = true;
            foreach (Transform t in transform.m_children) t.gameObject.MakeAsset();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = this;
            m_components.Add(c);
            var mb = c as MonoBehaviour;
            if (mb != null && activeInHierarchy) mb.Wake();
            return c;
        }

        public T GetComponent<T>() where T : class => m_components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() where T : class => m_components.OfType<T>().ToArray();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class
        {
            var list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }

        void Collect<T>(List<T> list, bool includeInactive) where T : class
        {
            if (!includeInactive && !activeInHierarchy) return;
            list.AddRange(m_components.OfType<T>());
            foreach (Transform t in transform.m_children) t.gameObject.Collect(list, includeInactive);
        }

        // Calls the method on every script of this object, enabled or not, as Unity does.
        public void SendMessage(string methodName, object value = null)
        {
            // A method that no script has is skipped silently; Unity's default logs an error that
            // the message has no receiver.
            foreach (Component c in m_components.ToArray())
            {
                if (c is MonoBehaviour && !c.m_destroyed) Messages.Send(c, methodName, value);
            }
        }

        internal override void DestroyNow()
        {
            if (m_destroyed) return;
            foreach (Transform t in transform.m_children.ToArray()) t.gameObject.DestroyNow();
            foreach (Component c in m_components.ToArray())
            {
                if (c is MonoBehaviour) c.DestroyNow();
            }
            Transform p = transform.m_parent;
            if (p != null) p.m_children.Remove(transform);
            foreach (Component c in m_components) c.m_destroyed = true;
            m_destroyed = true;
            PlayerLoop.objects.Remove(this);
        }
    }
}
