// Stand-in for the Unity engine (not Unity itself): the scene, frames, lifecycle and the engine's statics.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The scene and its frames: what Unity's player loop does for the scripts. The player and the
    /// tests call RunFrame; everything printed goes to Output.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;
        public const float FixedStep = 0.02f;

        public static readonly List<GameObject> Roots = new List<GameObject>();
        public static TextWriter Output = Console.Out;
        public static bool QuitRequested { get; private set; }
        internal static float RealTime;

        private static readonly List<Object> _toDestroy = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> Methods = new Dictionary<(Type, string), MethodInfo>();
        private static float _fixedTime;

        public static void Print(string line) => Output.WriteLine(line);

        /// <summary>The active objects under root, depth first, root included.</summary>
        public static IEnumerable<GameObject> Walk(GameObject root)
        {
            if (!root.activeInHierarchy) yield break;
            yield return root;
            foreach (var child in root.transform.Children.ToList())
                foreach (var go in Walk(child.gameObject)) yield return go;
        }

        private static List<MonoBehaviour> Behaviours() =>
            Roots.ToList().SelectMany(Walk).SelectMany(g => g.Components.OfType<MonoBehaviour>().ToList()).ToList();

        /// <summary>FixedUpdate for each fixed step passed, then Start where due, Update, and the destroys.</summary>
        public static void RunFrame()
        {
            // Every frame is 1/60 s of real time scaled by timeScale; Unity measures each frame's
            // real length, so its deltaTime varies from frame to frame.
            Time.deltaTime = FrameTime * Time.timeScale;
            RealTime += FrameTime;
            for (_fixedTime += Time.deltaTime; _fixedTime >= FixedStep; _fixedTime -= FixedStep)
                foreach (var b in Behaviours()) Call(b, "FixedUpdate", () => b.Started && b.isActiveAndEnabled);
            foreach (var b in Behaviours())
                if (!b.Started && b.isActiveAndEnabled)
                {
                    b.Started = true;
                    Call(b, "Start", () => true);
                }
            foreach (var b in Behaviours()) Call(b, "Update", () => b.Started && b.isActiveAndEnabled);
            // Destroyed objects leave at the end of the frame as in Unity, but they get no
            // OnDisable or OnDestroy here.
            foreach (var o in _toDestroy.ToList()) DestroyNow(o);
            _toDestroy.Clear();
        }

        /// <summary>OnApplicationQuit on every behaviour, then the program is to end.</summary>
        public static void Quit()
        {
            foreach (var b in Behaviours()) Call(b, "OnApplicationQuit", () => true);
            QuitRequested = true;
        }

        internal static void Awaken(GameObject go)
        {
            foreach (var b in Walk(go).SelectMany(g => g.Components.OfType<MonoBehaviour>().ToList()).ToList())
                if (!b.Awoken && b.gameObject.activeInHierarchy)
                {
                    b.Awoken = true;
                    Call(b, "Awake", () => true);
                }
        }

        private static void Call(MonoBehaviour b, string method, Func<bool> when)
        {
            var key = (b.GetType(), method);
            if (!Methods.TryGetValue(key, out var m))
                Methods[key] = m = key.Item1.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (m == null || b.Destroyed || !when()) return;
            Guard(() => m.Invoke(b, null));
        }

        /// <summary>Like the engine, an exception in a script is logged and the frame goes on.</summary>
        internal static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
                var at = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
                Print($"exception: {e.GetType().Name}: {e.Message} {at}");
            }
        }

        internal static void DestroyLater(Object obj)
        {
            if (obj is object) _toDestroy.Add(obj);
        }

        private static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                go.transform.ParentTo(null);
                Roots.Remove(go);
                MarkDestroyed(go.transform);
            }
            else if (obj is Component c)
            {
                c.gameObject.Components.Remove(c);
                c.Destroyed = true;
            }
        }

        private static void MarkDestroyed(Transform t)
        {
            t.gameObject.Destroyed = true;
            foreach (var c in t.gameObject.Components) c.Destroyed = true;
            foreach (var child in t.Children) MarkDestroyed(child);
        }

        /// <summary>
        /// After Instantiate: references to objects inside the copied hierarchy point at their
        /// copies; serialized classes and events are copied, not shared; delegates are dropped.
        /// </summary>
        internal static void Remap(object target, Dictionary<object, object> map)
        {
            for (var type = target.GetType(); type != null && type != typeof(Object); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.FieldType.IsPrimitive && !f.FieldType.IsEnum && f.FieldType != typeof(string))
                        f.SetValue(target, RemapValue(f.GetValue(target), map));
        }

        private static object RemapValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var copy) ? copy : o;
                case Delegate _: return null;
                case Array array:
                    var newArray = (Array)array.Clone();
                    for (int i = 0; i < array.Length; i++) newArray.SetValue(RemapValue(array.GetValue(i), map), i);
                    return newArray;
            }
            var type = value.GetType();
            if (type.IsValueType || type.Namespace == null || type.Namespace.StartsWith("System")) return value;
            if (map.TryGetValue(value, out var done)) return done;
            var clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
            map[value] = clone;
            Remap(clone, map);
            return clone;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is a fixed 1280 by 720; Unity reports the real window or display size.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    public static class Application
    {
        /// <summary>A writable folder kept between runs; the setting PERSISTENT_DATA_PATH moves it.</summary>
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ??
                           Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DraleNor");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void Quit() => Engine.Quit();
    }

    /// <summary>The mouse, set by the player: "mouse 0" is the only key the scripts ask for.</summary>
    public static class Input
    {
        public static Vector3 mousePosition { get; set; }
        public static bool ButtonHeld { get; set; }
        public static bool ButtonDown { get; set; }
        public static bool ButtonUp { get; set; }
        public static bool GetKeyDown(string name) => name == "mouse 0" && ButtonDown;
        public static bool GetKey(string name) => name == "mouse 0" && ButtonHeld;
        public static bool GetKeyUp(string name) => name == "mouse 0" && ButtonUp;
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Print("log: " + message);
        public static void LogWarning(object message) => Engine.Print("warning: " + message);
        public static void LogError(object message) => Engine.Print("error: " + message);
    }

    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Named only in a using; nothing here is called.</summary>
    public static class SceneManager
    {
    }
}

namespace UnityEngine.Serialization
{
    /// <summary>Named only in a using; nothing here is called.</summary>
    public class FormerlySerializedAsAttribute : Attribute
    {
    }
}
