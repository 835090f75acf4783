// Stand-in for the Unity engine: Component, Behaviour, MonoBehaviour, coroutines and messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject.transform;
        public Camera camera => m_gameObject.camera;
        public override string name { get => m_gameObject.name; set => m_gameObject.name = value; }
        public string tag { get => m_gameObject.tag; set => m_gameObject.tag = value; }

        public T GetComponent<T>() where T : class => m_gameObject.GetComponent<T>();
        public T[] GetComponents<T>() where T : class => m_gameObject.GetComponents<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class
            => m_gameObject.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName, object value = null) => m_gameObject.SendMessage(methodName, value);

        internal override void DestroyNow()
        {
            // Destroying a Transform is silently ignored here; Unity refuses too but logs an error
            // saying to destroy the GameObject instead.
            if (m_destroyed || this is Transform) return;
            m_gameObject.m_components.Remove(this);
            m_destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                var mb = this as MonoBehaviour;
                if (mb != null && mb.m_awoken && !m_destroyed && gameObject.activeInHierarchy)
                {
                    Messages.Send(this, value ? "OnEnable" : "OnDisable");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken;
        internal bool m_started;

        internal void Wake()
        {
            if (!m_awoken)
            {
                m_awoken = true;
                Messages.Send(this, "Awake");
            }
            if (enabled && !m_destroyed && gameObject.activeInHierarchy) Messages.Send(this, "OnEnable");
        }

        internal override void DestroyNow()
        {
            if (m_destroyed) return;
            if (m_awoken)
            {
                if (enabled && gameObject.activeInHierarchy) Messages.Send(this, "OnDisable");
                Messages.Send(this, "OnDestroy");
            }
            base.DestroyNow();
        }

        // Calls the method after `time` seconds of game time, even while this script is disabled.
        public void Invoke(string methodName, float time)
        {
            PlayerLoop.invokes.Add((Time.time + time, this, methodName));
        }

        // Runs to the first yield now; the rest steps in the frame loop while the object is active.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Starts even when the GameObject is inactive; Unity refuses there, logs an error and
            // runs none of the routine.
            var co = new Coroutine(this, routine);
            PlayerLoop.coroutines.Add(co);
            co.Step();
            return co;
        }
    }

    public class YieldInstruction { }
    /// <summary>
    /// A coroutine yielding this resumes in the next frame here, as for any other value without a
    /// rule in Ready; Unity resumes it at the end of the same frame, after rendering.
    /// </summary>
    public class WaitForEndOfFrame : YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float m_seconds;

        public WaitForSeconds(float seconds) => m_seconds = seconds;
    }

    public class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        readonly IEnumerator m_routine;
        object m_wait;
        int m_frame;
        float m_until;
        internal bool m_done;
        Coroutine m_waiter;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_routine = routine;
        }

        internal bool Ready
        {
            get
            {
                if (m_wait is Coroutine) return ((Coroutine)m_wait).m_done;
                if (m_wait is WWW) return ((WWW)m_wait).isDone;
                if (m_wait is WaitForSeconds) return Time.time >= m_until && Time.frameCount > m_frame;
                return Time.frameCount > m_frame;
            }
        }

        internal void Step()
        {
            try
            {
                if (!m_routine.MoveNext())
                {
                    m_done = true;
                    // The coroutine that yielded this one goes on in the same frame.
                    if (m_waiter != null && !m_waiter.m_done) m_waiter.Step();
                    return;
                }
            }
            catch (Exception e)
            {
                m_done = true;
                Debug.LogError(e);
                return;
            }
            m_wait = m_routine.Current;
            if (m_wait is IEnumerator) m_wait = m_owner.StartCoroutine((IEnumerator)m_wait);
            if (m_wait is Coroutine) ((Coroutine)m_wait).m_waiter = this;
            m_frame = Time.frameCount;
            if (m_wait is WaitForSeconds) m_until = Time.time + ((WaitForSeconds)m_wait).m_seconds;
        }
    }

    // Finds a message method by name on the type or its bases (private ones too), cached per type.
    static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> s_cache = new Dictionary<(Type, string), MethodInfo>();

        static MethodInfo Find(Type type, string name)
        {
            if (s_cache.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(mi => mi.Name == name && !mi.IsGenericMethodDefinition && mi.GetParameters().Length <= 2);
            }
            return s_cache[(type, name)] = m;
        }

        internal static bool Has(object target, string name) => Find(target.GetType(), name) != null;

        // Exceptions are logged and the loop goes on, as in Unity.
        internal static void Send(object target, string name, params object[] args)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null) return;
            var call = new object[m.GetParameters().Length];
            Array.Copy(args, call, Math.Min(args.Length, call.Length));
            try
            {
                m.Invoke(target, call);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }
    }
}
