// Stand-in for the Unity engine's player loop and services: the frame loop, scene loading, Time,
// Input, Screen, Application, PlayerPrefs and Debug. Host itself is not Unity's API: it is the
// small part a host program (player/, tests/) uses to register scenes, set input and step frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public const float FRAME_TIME = 0.02f;

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static int frame;
        internal static long yields;
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static string pendingScene;
        static AsyncOperation pendingOperation;
        static Dictionary<(Type, string, Type, bool), MethodInfo> methods = new Dictionary<(Type, string, Type, bool), MethodInfo>();
        const BindingFlags ALL = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static string SceneName { get; private set; }
        public static bool QuitRequested { get; internal set; }
        /// <summary>Errors logged and exceptions thrown by scripts since the last Load.</summary>
        public static int Errors { get; internal set; }

        /// <summary>The objects of the current scene, in the order they were made.</summary>
        public static GameObject[] Objects { get { return objects.ToArray(); } }

        public static void Register(string name, Action build) { scenes[name] = build; }

        /// <summary>Destroys the current scene and builds the one registered under that name.</summary>
        public static void Load(string name)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.awoken) Call(mb, "OnDestroy");
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            behaviours.Clear();
            Errors = 0;
            QuitRequested = false;
            SceneName = name;
            scenes[name]();
        }

        public static void SetTouch(Vector2 position, TouchPhase phase)
        {
            Touch touch = new Touch();
            touch.position = position;
            touch.phase = phase;
            Input.touchList = new Touch[] { touch };
        }

        /// <summary>
        /// Unlike real input, a key set here is held for the next Step only, as Step empties the
        /// set after LateUpdate; Input.GetKeyDown is then true only if the key was not held in the
        /// Step before.
        /// </summary>
        public static void SetKey(KeyCode key) { Input.keys.Add(key); }

        /// <summary>One frame: Start, Update, coroutines, LateUpdate, then a requested scene load.</summary>
        public static void Step()
        {
            frame++;
            // Each Step moves time by a fixed 0.02 seconds times timeScale, unlike Unity, where
            // deltaTime is measured for each frame; at timeScale 1, fifty Steps move Time.time on
            // by one second.
            Time.deltaTime = FRAME_TIME * Time.timeScale;
            Time.timeAsDouble += Time.deltaTime;
            MonoBehaviour[] all = behaviours.ToArray();
            foreach (MonoBehaviour mb in all)
                if (Runs(mb) && !mb.started) { mb.started = true; Call(mb, "Start"); }
            foreach (MonoBehaviour mb in all)
                if (Runs(mb) && mb.started) Call(mb, "Update");
            // Coroutines due this frame resume in the order of their waits' ends, then of their yields.
            List<Coroutine> due = new List<Coroutine>();
            foreach (MonoBehaviour mb in all)
                foreach (Coroutine co in mb.coroutines)
                    if (co.frame < frame && Time.timeAsDouble >= co.resumeAt && (co.waitFor == null || co.waitFor.isDone)) due.Add(co);
            foreach (Coroutine co in due.OrderBy(c => c.resumeAt).ThenBy(c => c.order))
                if (!co.owner.destroyed && co.owner.gameObject.activeInHierarchy && co.owner.coroutines.Contains(co)) co.owner.Advance(co);
            foreach (MonoBehaviour mb in all)
                if (Runs(mb) && mb.started) Call(mb, "LateUpdate");
            Input.touchList = new Touch[0];
            Input.keysBefore = Input.keys;
            Input.keys = new HashSet<KeyCode>();
            if (pendingScene != null)
            {
                string name = pendingScene;
                AsyncOperation operation = pendingOperation;
                pendingScene = null;
                pendingOperation = null;
                Load(name);
                if (operation != null) operation.isDone = true;
            }
        }

        static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy; }

        internal static AsyncOperation RequestLoad(string name)
        {
            pendingScene = name;
            pendingOperation = new AsyncOperation();
            return pendingOperation;
        }

        /// <summary>Brings every script on the object and below it in line with its active state.</summary>
        internal static void Refresh(GameObject go)
        {
            foreach (Transform t in go.transform.SelfAndDescendants())
                foreach (Component c in t.gameObject.components.ToArray())
                    if (c is MonoBehaviour) Sync((MonoBehaviour)c);
        }

        static void Sync(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            if (mb.gameObject.activeInHierarchy && !mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            bool active = mb.gameObject.activeInHierarchy;
            if (active && mb.enabled && !mb.onEnabled) { mb.onEnabled = true; Call(mb, "OnEnable"); }
            else if (!(active && mb.enabled) && mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
            if (!mb.gameObject.activeInHierarchy) mb.coroutines.Clear();
        }

        static void Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, null, false);
            if (m != null) Invoke(mb, m, null);
        }

        /// <summary>
        /// The method of that name declared on the type or a base class (the most derived one),
        /// with no parameter or one that takes the value.
        /// </summary>
        internal static MethodInfo FindMethod(Type type, string name, object value, bool hasValue)
        {
            (Type, string, Type, bool) key = (type, name, value == null ? null : value.GetType(), hasValue);
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo none = null;
                foreach (MethodInfo m in t.GetMethods(ALL))
                {
                    if (m.Name != name) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0) none = m;
                    else if (hasValue && ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) found = m;
                }
                if (found == null) found = none;
            }
            methods[key] = found;
            return found;
        }

        internal static void Invoke(object target, MethodInfo m, object[] args)
        {
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        internal static void Report(Exception e)
        {
            Errors++;
            Console.Error.WriteLine("Exception: " + e);
        }

        /// <summary>Copies what Unity serializes, pointing references into the copied hierarchy.</summary>
        internal static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component) && t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(ALL))
                {
                    if (f.IsStatic || f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!Serialized(f.FieldType)) continue;
                    object value = f.GetValue(from);
                    if (value is Object && map.ContainsKey((Object)value)) value = map[(Object)value];
                    else if (value is Array && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()))
                    {
                        Array array = (Array)((Array)value).Clone();
                        for (int i = 0; i < array.Length; i++)
                        {
                            Object item = array.GetValue(i) as Object;
                            if (!ReferenceEquals(item, null) && map.ContainsKey(item)) array.SetValue(map[item], i);
                        }
                        value = array;
                    }
                    f.SetValue(to, value);
                }
            }
        }

        static bool Serialized(Type type)
        {
            if (type.IsArray) return Serialized(type.GetElementType());
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)) return true;
            if (type.IsValueType) return type.Namespace == "UnityEngine";
            return (type.Attributes & TypeAttributes.Serializable) != 0 && type.Assembly != typeof(object).Assembly;
        }
    }

    public static class Time
    {
        internal static double timeAsDouble;
        public static float deltaTime;
        public static float timeScale = 1;
        public static float time { get { return (float)timeAsDouble; } }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None, Escape }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static Touch[] touchList = new Touch[0];
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> keysBefore = new HashSet<KeyCode>();

        public static bool multiTouchEnabled { get; set; }
        public static int touchCount { get { return touchList.Length; } }
        public static Touch[] touches { get { return touchList; } }
        /// <summary>
        /// The mouse position is always zero and no button press is ever reported, unlike Unity,
        /// which reads the real pointer.
        /// </summary>
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !keysBefore.Contains(key); }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is always 480 by 800 here, while Unity reports the real size of the display.
        /// </summary>
        public static int width { get { return 480; } }
        public static int height { get { return 800; } }
    }

    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Application
    {
        /// <summary>
        /// These give false and LinuxPlayer whatever machine runs them, unlike Unity, which reports
        /// where it runs.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static void LoadLevel(string name) { Host.RequestLoad(name); }
        public static AsyncOperation LoadLevelAsync(string name) { return Host.RequestLoad(name); }
        public static void Quit() { Host.QuitRequested = true; }
        /// <summary>
        /// This only prints the string, unlike Unity, which opens it.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
    }

    /// <summary>Kept in PlayerPrefs.txt in the working folder, written on every change.</summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// Unlike Unity, which writes preferences on PlayerPrefs.Save or on quit, every set or
        /// DeleteAll rewrites this file at once, one key and its value per line, split by a tab.
        /// </summary>
        const string FILE = "PlayerPrefs.txt";
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(FILE))
                        foreach (string line in File.ReadAllLines(FILE))
                        {
                            string[] parts = line.Split('\t');
                            if (parts.Length == 2) values[parts[0]] = parts[1];
                        }
                }
                return values;
            }
        }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return Values.ContainsKey(key) && int.TryParse(Values[key], out value) ? value : defaultValue;
        }

        public static float GetFloat(string key)
        {
            float value;
            return Values.ContainsKey(key) && float.TryParse(Values[key], NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        public static string GetString(string key) { return Values.ContainsKey(key) ? Values[key] : ""; }

        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static void DeleteAll() { Values.Clear(); Save(); }

        static void Set(string key, string value)
        {
            // Tabs and line breaks in a value become spaces so that the tab-split lines read back,
            // unlike Unity, which stores the string as given; SetString("k", "a\tb") then reads
            // back as "a b".
            Values[key] = value.Replace('\t', ' ').Replace('\n', ' ');
            Save();
        }

        static void Save() { File.WriteAllLines(FILE, Values.Select(pair => pair.Key + "\t" + pair.Value)); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Host.Errors++; Console.Error.WriteLine("Error: " + message); }
        /// <summary>
        /// This draws nothing, unlike Unity, which shows the line in the scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
    }
}
