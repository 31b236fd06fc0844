// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement): Time, Debug,
// PlayerPrefs (kept in memory), Application, SceneManager, Physics (no physics world: rays hit
// nothing), LayerMask and the inspector attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Clock fields advanced only by Advance, which adds the real step times timeScale with no
    /// upper limit, unlike Unity, which caps deltaTime at Time.maximumDeltaTime.
    /// </summary>
    public static class Time
    {
        internal static double clock, sinceLevelLoad, realClock;
        internal static float delta;
        internal static int frames;

        public static float timeScale = 1f;
        public static float deltaTime { get { return delta; } }
        public static float time { get { return (float)clock; } }
        public static float timeSinceLevelLoad { get { return (float)sinceLevelLoad; } }
        public static float fixedDeltaTime = 0.02f;

        internal static void Advance(float realSeconds)
        {
            delta = realSeconds * timeScale;
            clock += delta;
            sinceLevelLoad += delta;
            realClock += realSeconds;
            frames++;
        }

        internal static void ResetClock()
        {
            clock = sinceLevelLoad = realClock = 0;
            delta = 0f;
            frames = 0;
            timeScale = 1f;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Write("", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogException(Exception e) { Write("Exception: ", e); }
        /// <summary>
        /// Draws nothing here; Unity draws the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir) { }

        static void Write(string kind, object message)
        {
            // Messages are dropped unless EngineHost.LogToConsole is set, whereas Unity writes
            // them to its log.
            if (EngineHost.LogToConsole) Console.WriteLine(kind + (message == null ? "Null" : message.ToString()));
        }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value; }

        // A key read as another type than it was saved gives the default, as in Unity.
        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }

        static T Get<T>(string key, T defaultValue)
        {
            object v;
            return values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
        }

        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); }
        public static void DeleteAll() { values.Clear(); }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static int loadedLevel { get { return EngineHost.ActiveSceneIndex; } }
        public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            return false;
        }
    }

    public struct LayerMask
    {
        // Unity's built-in layers; the project's own layers take the next free user slots (8 up).
        static readonly List<string> layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        public static int NameToLayer(string layerName)
        {
            // An unknown name is added as a new layer, so this never gives -1, unlike Unity, which
            // returns -1 for an undefined layer.
            int i = layers.IndexOf(layerName);
            if (i >= 0 && layerName != "") return i;
            layers.Add(layerName);
            return layers.Count - 1;
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { buildIndex = EngineHost.ActiveSceneIndex, name = EngineHost.ActiveSceneName }; }
        public static void LoadScene(int sceneBuildIndex) { EngineHost.RequestScene(sceneBuildIndex); }
        public static void LoadScene(string sceneName)
        {
            int index = EngineHost.SceneIndex(sceneName);
            if (index < 0) Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it was not registered.");
            else EngineHost.RequestScene(index);
        }
    }
}
