// Stand-in for the Unity engine: the frame loop (host API), Time and Application.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(float due, MonoBehaviour mb, string name)> invokes = new List<(float, MonoBehaviour, string)>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static bool inFrame;

        // One frame: Start, Update, coroutines, Invoke, LateUpdate, OnRenderImage, OnGUI.
        public static void RunFrame(float deltaTime)
        {
            Time.unscaledTime += deltaTime;
            // Unlike Unity, this stub does not cap deltaTime at Time.maximumDeltaTime, so a long
            // real step goes into deltaTime and time in full.
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.frameCount++;
            Input.NextFrame();
            inFrame = true;
            try
            {
                // Unlike Unity, this loop never sends FixedUpdate; the scripts get no fixed
                // physics step.
                ForEach(mb =>
                {
                    if (mb.m_started) return;
                    mb.m_started = true;
                    Messages.Send(mb, "Start");
                });
                Phase("Update");
                foreach (Coroutine co in coroutines.ToArray())
                {
                    GameObject go = co.m_owner.gameObject;
                    if (co.m_owner.m_destroyed || !go.activeInHierarchy) co.m_done = true;
                    else if (!co.m_done && co.Ready) co.Step();
                }
                coroutines.RemoveAll(co => co.m_done);
                Flush();
                foreach (var inv in invokes.ToArray())
                {
                    if (inv.due > Time.time) continue;
                    invokes.Remove(inv);
                    if (!inv.mb.m_destroyed) Messages.Send(inv.mb, inv.name);
                }
                Flush();
                Phase("LateUpdate");
                RenderImages();
                GUI.labels.Clear();
                Phase("OnGUI");
            }
            finally
            {
                inFrame = false;
                Flush();
            }
        }

        static void Phase(string message)
        {
            ForEach(mb =>
            {
                if (mb.m_started) Messages.Send(mb, message);
            });
            Flush();
        }

        static void ForEach(Action<MonoBehaviour> action)
        {
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.m_components.ToArray())
                {
                    var mb = c as MonoBehaviour;
                    if (mb != null && !mb.m_destroyed && mb.enabled && go.activeInHierarchy) action(mb);
                }
            }
        }

        // Each enabled camera passes a screen-sized texture through its scripts' OnRenderImage.
        static void RenderImages()
        {
            foreach (GameObject go in objects.ToArray())
            {
                Camera cam = go.camera;
                if (cam == null || !cam.enabled || !go.activeInHierarchy) continue;
                var src = new RenderTexture(Screen.width, Screen.height, 24);
                foreach (Component c in go.m_components.ToArray())
                {
                    var mb = c as MonoBehaviour;
                    if (mb == null || mb.m_destroyed || !mb.enabled || !Messages.Has(mb, "OnRenderImage")) continue;
                    var dest = new RenderTexture(Screen.width, Screen.height, 24);
                    Messages.Send(mb, "OnRenderImage", src, dest);
                    src = dest;
                }
            }
            Flush();
        }

        static void Flush()
        {
            while (pendingDestroy.Count > 0)
            {
                Object o = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                if (!o.m_destroyed) o.DestroyNow();
            }
        }

        // Runs frames in real time at Application.targetFrameRate (60 when <= 0) until Quit.
        public static void Run(Action perFrame = null)
        {
            var clock = Stopwatch.StartNew();
            double last = 0;
            while (!Application.isQuitting)
            {
                double frame = 1.0 / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
                if (perFrame != null) perFrame();
                double now = clock.Elapsed.TotalSeconds;
                RunFrame(Time.frameCount == 0 ? (float)frame : (float)(now - last));
                last = now;
                double wait = now + frame - clock.Elapsed.TotalSeconds;
                if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
            }
        }

        // Forgets everything (objects count as destroyed); sends no messages.
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.m_destroyed = true;
                foreach (Component c in go.m_components) c.m_destroyed = true;
            }
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroy.Clear();
            Resources.s_assets.Clear();
            Input.Reset();
            Time.deltaTime = Time.time = Time.unscaledTime = 0;
            Time.timeScale = 1;
            Time.frameCount = 0;
            PlayerPrefs.DeleteAll();
            Application.isQuitting = false;
            Application.targetFrameRate = -1;
            GUI.labels.Clear();
            Graphics.blitCount = 0;
            Graphics.lastMaterial = null;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale = 1f;
    }

    public enum RuntimePlatform
    {
        WindowsPlayer = 2,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2,
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static bool runInBackground;
        // Settable by the host; Unity's is fixed by the build.
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static bool isQuitting { get; internal set; }

        /// <summary>
        /// This stub always reports a local network connection, while Unity reports the device's
        /// current connection.
        /// </summary>
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;

        static string s_persistent, s_streaming;

        /// <summary>
        /// Unity fixes this path for each platform and does not let scripts set it. This stub takes
        /// the UNITY_PERSISTENT_DATA_PATH environment variable, else a persistent folder under the
        /// working folder, and the setter can replace it.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                return s_persistent ?? (s_persistent = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
                    ?? Path.Combine(Directory.GetCurrentDirectory(), "persistent"));
            }
            set { s_persistent = value; }
        }

        public static string streamingAssetsPath
        {
            get
            {
                return s_streaming ?? (s_streaming = Environment.GetEnvironmentVariable("UNITY_STREAMING_ASSETS_PATH")
                    ?? FindUp("StreamingAssets") ?? Path.Combine(Directory.GetCurrentDirectory(), "StreamingAssets"));
            }
            set { s_streaming = value; }
        }

        // The first folder or file of that relative path found from the working folder upwards.
        internal static string FindUp(string relative)
        {
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    string p = Path.Combine(d.FullName, relative);
                    if (Directory.Exists(p) || File.Exists(p)) return p;
                }
            }
            return null;
        }

        // Sends OnApplicationQuit to the scripts of active objects and stops PlayerLoop.Run.
        public static void Quit()
        {
            if (isQuitting) return;
            isQuitting = true;
            foreach (GameObject go in PlayerLoop.objects.ToArray())
            {
                foreach (Component c in go.m_components.ToArray())
                {
                    if (c is MonoBehaviour && go.activeInHierarchy) Messages.Send(c, "OnApplicationQuit");
                }
            }
        }
    }
}
