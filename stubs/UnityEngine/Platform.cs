// Stand-in for the Unity engine: device and platform facts, input, prefs, logging, GUI and WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public struct Resolution
    {
        public int width, height, refreshRate;
    }

    public static class Screen
    {
        public static int width = 1280, height = 720;
        public static int sleepTimeout = SleepTimeout.SystemSetting;

        // The display's own size; SetResolution changes only width and height.
        public static Resolution currentResolution => new Resolution { width = 1920, height = 1080, refreshRate = 60 };

        /// <summary>
        /// The fullscreen argument is ignored in this stub, while Unity also switches the window
        /// mode to match it.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
            => new Guid(System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToString("N");
        public static string deviceModel => "PC";
        public static string operatingSystem => RuntimeInformation.OSDescription;
        public static string processorType => RuntimeInformation.ProcessArchitecture.ToString();
        /// <summary>
        /// The figure is the memory the .NET garbage collector counts as available to this process,
        /// in megabytes, which can differ from the device's physical memory that Unity reports.
        /// </summary>
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20);
        public static bool supportsImageEffects => true;
        public static bool supportsRenderTextures => true;
    }

    // Kept in memory only.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();

        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static void SetString(string key, string value) => s_values[key] = value;
        public static void SetInt(string key, int value) => s_values[key] = value;
        public static bool HasKey(string key) => s_values.ContainsKey(key);
        public static void DeleteKey(string key) => s_values.Remove(key);
        public static void DeleteAll() => s_values.Clear();
        /// <summary>
        /// This stub writes nothing, so saved values are lost when the process ends, while Unity
        /// stores them on disk.
        /// </summary>
        public static void Save() { }

        static T Get<T>(string key, T defaultValue) => s_values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
    }

    // Everything goes to stdout, so warnings and errors keep their order among the logs.
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("WARNING: " + message);
        public static void LogError(object message) => Console.WriteLine("ERROR: " + message);
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        RightShift = 303, LeftShift, RightControl, LeftControl,
        Mouse0 = 323, Mouse1, Mouse2,
    }

    // The device: the host sets keys, buttons and axes; Down/Up are the edges seen by the next frame.
    public static class Input
    {
        static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_last = new HashSet<KeyCode>(), s_frame = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();

        public static void SetKey(KeyCode key, bool down)
        {
            if (down) s_held.Add(key);
            else s_held.Remove(key);
        }
        public static void SetMouseButton(int button, bool down) => SetKey(KeyCode.Mouse0 + button, down);
        public static void SetAxis(string axisName, float value) => s_axes[axisName] = value;

        internal static void NextFrame()
        {
            s_last = s_frame;
            s_frame = new HashSet<KeyCode>(s_held);
        }

        internal static void Reset()
        {
            s_held.Clear();
            s_last.Clear();
            s_frame.Clear();
            s_axes.Clear();
        }

        public static bool GetKey(KeyCode key) => s_frame.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_frame.Contains(key) && !s_last.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !s_frame.Contains(key) && s_last.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);

        /// <summary>
        /// An axis that was never set gives 0 in this stub, while Unity throws for an axis not set
        /// up in its input settings; a set value also comes back exactly as set, with no smoothing.
        /// </summary>
        public static float GetAxis(string axisName) => s_axes.TryGetValue(axisName, out float v) ? v : 0;
    }

    // Nothing is drawn: each frame's labels are kept in `labels` for the host to read.
    public static class GUI
    {
        public static readonly List<string> labels = new List<string>();

        /// <summary>
        /// The position argument is ignored in this stub; only the text is kept.
        /// </summary>
        public static void Label(Rect position, string text) => labels.Add(text);
    }

    // An HTTP GET (or a file:// read) in the background.
    public class WWW
    {
        static readonly HttpClient s_http = new HttpClient();
        volatile bool m_done;
        byte[] m_bytes = new byte[0];
        string m_error;

        public string url { get; private set; }

        public WWW(string url)
        {
            this.url = url;
            Task.Run(async () =>
            {
                try
                {
                    if (url.StartsWith("file://"))
                    {
                        m_bytes = File.ReadAllBytes(new Uri(url).LocalPath);
                    }
                    else
                    {
                        using HttpResponseMessage r = await s_http.GetAsync(url);
                        m_bytes = await r.Content.ReadAsByteArrayAsync();
                        if (!r.IsSuccessStatusCode) m_error = (int)r.StatusCode + " " + r.ReasonPhrase;
                    }
                }
                catch (Exception e)
                {
                    m_error = e.Message;
                }
                m_done = true;
            });
        }

        public bool isDone => m_done;
        public string error => m_done ? m_error : null;
        public byte[] bytes => m_done ? m_bytes : new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
    }
}
