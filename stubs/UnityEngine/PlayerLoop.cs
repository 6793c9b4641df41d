/*
 * Stand-in of the Unity engine, written for this project (not Unity's code): the player loop that
 * the host runs frame by frame, scene loading, time, input, screen, PlayerPrefs, Application and
 * Debug. There is no real keyboard or window: the host sets keys, the pointer and the window size.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal static List<GameObject> m_objects = new List<GameObject>();
        internal static List<(MonoBehaviour target, string method, float time)> m_invokes = new List<(MonoBehaviour, string, float)>();
        internal static List<Coroutine> m_coroutines = new List<Coroutine>();
        internal static List<(Object obj, float time)> m_destroys = new List<(Object, float)>();
        internal static bool m_loading;

        // A fresh engine: no objects, time and input at rest, the default window.
        public static void Reset()
        {
            m_objects.Clear();
            m_invokes.Clear();
            m_coroutines.Clear();
            m_destroys.Clear();
            Time.timeScale = 1f;
            Time.time = 0f;
            Input.m_held.Clear();
            Input.m_last.Clear();
            Screen.SetResolution(1920, 1080, true);
            Cursor.visible = true;
            EventSystem.current = new EventSystem();
            SceneManager.m_pending = null;
            Application.Reset();
        }

        public static void RunFrame()
        {
            // Every frame lasts exactly captureDeltaTime, 1/60 s unless the host changes it.
            // Unity's captureDeltaTime defaults to 0, which leaves frame times to the real clock.
            Time.unscaledDeltaTime = Time.captureDeltaTime;
            Time.deltaTime = Time.captureDeltaTime * Time.timeScale;
            Time.time += Time.deltaTime;

            foreach (Component c in Live())
            {
                if (!c.m_started && Enabled(c))
                {
                    c.m_started = true;
                    c.Send("Start");
                }
            }
            foreach (Component c in Live())
            {
                if (c.m_started && Enabled(c))
                    c.Send("Update");
            }
            foreach (var invoke in m_invokes.ToArray())
            {
                if (invoke.time <= Time.time)
                {
                    m_invokes.Remove(invoke);
                    if (invoke.target)
                        invoke.target.Send(invoke.method);
                }
            }
            foreach (Coroutine c in m_coroutines.ToArray())
            {
                if (!(c.m_routine.Current is AsyncOperation op) || op.isDone)
                    Step(c);
            }
            foreach (var destroy in m_destroys.ToArray())
            {
                if (destroy.time <= Time.time)
                {
                    m_destroys.Remove(destroy);
                    Object.DestroyNow(destroy.obj);
                }
            }
            Input.m_last = new HashSet<KeyCode>(Input.m_held);
            Input.m_mouse = Vector3.zero;
            SceneManager.LoadPending();
        }

        internal static void Step(Coroutine c)
        {
            bool more = false;
            if (c.m_owner && c.m_owner.gameObject.activeInHierarchy)
                Call(() => more = c.m_routine.MoveNext());
            if (!more)
                m_coroutines.Remove(c);
        }

        static List<Component> Live()
        {
            return m_objects.Where(go => go.activeInHierarchy).SelectMany(go => go.m_components).ToList();
        }

        internal static bool Enabled(Component c)
        {
            return !c.m_destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);
        }

        // Runs script code as the engine does: an exception is written to standard output.
        internal static void Call(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Console.WriteLine(e is System.Reflection.TargetInvocationException ? e.InnerException : e);
            }
        }
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }

    public static class Time
    {
        // The fixed unscaled step of every frame.
        public static float captureDeltaTime = 1f / 60f;
        public static float timeScale = 1f;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        Space = 32,
        A = 97,
        D = 100,
        S = 115,
        W = 119,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276
    }

    public static class Input
    {
        internal static HashSet<KeyCode> m_held = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> m_last = new HashSet<KeyCode>();
        internal static Vector3 m_mouse;

        public static bool GetKey(KeyCode key)
        {
            return m_held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return m_held.Contains(key) && !m_last.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return !m_held.Contains(key) && m_last.Contains(key);
        }

        public static float GetAxis(string axisName)
        {
            // Only Mouse X and Mouse Y give values, and only in the frame after MoveMouse. Any
            // other name gives 0 here, while Unity reads axes such as Horizontal from its input
            // settings and throws for a name it does not define.
            return axisName == "Mouse X" ? m_mouse.x : axisName == "Mouse Y" ? m_mouse.y : 0f;
        }

        // For the host: a key goes down or up.
        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
                m_held.Add(key);
            else
                m_held.Remove(key);
        }

        // For the host: the mouse moves during the next frame.
        public static void MoveMouse(float x, float y)
        {
            m_mouse = new Vector3(x, y, 0f);
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
    }

    public static class Screen
    {
        public static int width;
        public static int height;
        public static bool fullScreen;

        // The display modes, smallest first.
        public static Resolution[] resolutions => new[]
        {
            new Resolution { width = 1280, height = 720 },
            new Resolution { width = 1600, height = 900 },
            new Resolution { width = 1920, height = 1080 }
        };

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class Cursor
    {
        public static bool visible = true;
    }

    // Kept in a file under Application.persistentDataPath.
    public static class PlayerPrefs
    {
        static Dictionary<string, int> s_ints;
        static string s_path;

        static Dictionary<string, int> Ints()
        {
            string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
            if (s_path != path)
            {
                s_path = path;
                s_ints = new Dictionary<string, int>();
                if (File.Exists(path))
                {
                    foreach (string line in File.ReadAllLines(path))
                    {
                        int i = line.LastIndexOf('=');
                        s_ints[line.Substring(0, i)] = int.Parse(line.Substring(i + 1));
                    }
                }
            }
            return s_ints;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Ints().TryGetValue(key, out int value) ? value : defaultValue;
        }

        /// <summary>
        /// The whole file is rewritten on each SetInt. Unity keeps changes in memory until
        /// PlayerPrefs.Save or quitting, and stores them in a location of its own rather than under
        /// persistentDataPath.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Ints()[key] = value;
            File.WriteAllLines(s_path, s_ints.Select(p => p.Key + "=" + p.Value));
        }

        internal static void Reset()
        {
            s_path = null;
        }
    }

    public static class Application
    {
        public static string persistentDataPath = ".";
        public static event Action quitting;

        // Ends the run: the host stops at the end of this frame.
        public static void Quit()
        {
            quitting?.Invoke();
        }

        internal static void Reset()
        {
            quitting = null;
            PlayerPrefs.Reset();
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// System.Text.Json with IncludeFields writes public fields and public properties. Unity's
        /// JsonUtility writes public and [SerializeField] fields and no properties.
        /// </summary>
        static readonly JsonSerializerOptions s_options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), s_options);
        }

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, s_options);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();
        internal static string m_pending;
        static AsyncOperation s_operation;

        // For the host: the code that builds the scene of that name.
        public static void AddScene(string name, Action build)
        {
            s_builders[name] = build;
        }

        /// <summary>
        /// The old scene is destroyed and the new one built and woken before this returns. In
        /// Unity, LoadScene completes in the next frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            foreach (GameObject go in PlayerLoop.m_objects.ToArray())
            {
                if (go.transform.parent is null)
                    Object.DestroyNow(go);
            }
            PlayerLoop.m_loading = true;
            try
            {
                s_builders[sceneName]();
            }
            finally
            {
                PlayerLoop.m_loading = false;
            }
            foreach (GameObject go in PlayerLoop.m_objects.ToArray())
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (Component c in go.m_components.ToArray())
                {
                    if (!c.m_awoken)
                        c.Wake();
                }
            }
        }

        // The load happens at the end of the frame.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            m_pending = sceneName;
            s_operation = new AsyncOperation();
            return s_operation;
        }

        internal static void LoadPending()
        {
            if (m_pending == null)
                return;
            string name = m_pending;
            m_pending = null;
            LoadScene(name);
            s_operation.isDone = true;
        }
    }
}
