// Stand-in for the Unity engine: the host side, which is not Unity's API. It plays the player loop
// (Start, Update, invokes, coroutines, LateUpdate, end-of-frame destroys), loads the scenes that the
// program registers and builds in code, keeps prefabs out of the scene and resets all between tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double next;
            public float rate;
            public bool cancelled;
        }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invocations = new List<Invocation>();
        static readonly List<KeyValuePair<Object, double>> pendingDestroys = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        static bool building, inFrame;
        static int pendingScene = -1;

        /// <summary>Exceptions thrown by scripts inside callbacks; Unity logs them and goes on.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Set false to keep Debug.Log output off the console.</summary>
        public static bool LogToConsole = true;

        internal static int ActiveSceneIndex;
        internal static string ActiveSceneName = "";

        // ---------------------------------------------------------------- scenes

        public static void RegisterScene(int buildIndex, string name, Action build)
        {
            scenes[buildIndex] = new KeyValuePair<string, Action>(name, build);
        }

        /// <summary>Loads a registered scene at once: the current scene's objects end, the builder runs.</summary>
        public static void LoadScene(int buildIndex)
        {
            KeyValuePair<string, Action> scene;
            if (!scenes.TryGetValue(buildIndex, out scene))
            {
                Debug.LogError("Scene with build index " + buildIndex + " couldn't be loaded because it was not registered.");
                return;
            }
            BuildScene(buildIndex, scene.Key, scene.Value);
        }

        public static void LoadScene(string name)
        {
            int index = SceneIndex(name);
            if (index < 0) Debug.LogError("Scene '" + name + "' couldn't be loaded because it was not registered.");
            else LoadScene(index);
        }

        internal static int SceneIndex(string name)
        {
            foreach (KeyValuePair<int, KeyValuePair<string, Action>> s in scenes)
                if (s.Value.Key == name) return s.Key;
            return -1;
        }

        // A script's request: the scene changes at the end of the frame, as in Unity.
        internal static void RequestScene(int buildIndex)
        {
            if (!scenes.ContainsKey(buildIndex))
            {
                Debug.LogError("Scene with build index " + buildIndex + " couldn't be loaded because it was not registered.");
                return;
            }
            pendingScene = buildIndex;
        }

        /// <summary>
        /// Ends the current scene and builds a new one the way a scene file loads: objects and field
        /// values first, then Awake and OnEnable on every active object, then Start on the first frame.
        /// </summary>
        public static void BuildScene(int buildIndex, string name, Action build)
        {
            foreach (GameObject g in objects.ToArray())
                if (g.InScene && g.transform.parentTransform == null) DestroyNow(g);
            Sweep();
            ActiveSceneIndex = buildIndex;
            ActiveSceneName = name;
            Time.sinceLevelLoad = 0;
            building = true;
            try { build(); }
            finally { building = false; }
            foreach (GameObject g in objects.ToArray())
                if (g.InScene && g.transform.parentTransform == null) Refresh(g);
            RunDestroys();
        }

        /// <summary>A prefab: an object kept out of the scene (no callbacks, not found by Find).</summary>
        public static GameObject Prefab(string name)
        {
            GameObject g = new GameObject(name);
            g.isPrefab = true;
            return g;
        }

        // ---------------------------------------------------------------- frames

        /// <summary>Runs one frame whose real length is deltaTime seconds.</summary>
        public static void Frame(float deltaTime = 0.02f)
        {
            if (inFrame) throw new InvalidOperationException("EngineHost.Frame called from inside a frame");
            inFrame = true;
            try
            {
                // A frame here has no physics step and no FixedUpdate call, unlike Unity's player
                // loop, which runs FixedUpdate and physics at the fixed time step.
                Time.Advance(deltaTime);
                RunStarts();
                foreach (Behaviour b in behaviours.ToArray())
                    if (b.live && b.started) Call(b, "Update");
                RunInvocations();
                RunCoroutines();
                foreach (Behaviour b in behaviours.ToArray())
                    if (b.live && b.started) Call(b, "LateUpdate");
                RunDestroys();
            }
            finally { inFrame = false; }
            if (pendingScene >= 0)
            {
                int index = pendingScene;
                pendingScene = -1;
                LoadScene(index);
            }
        }

        /// <summary>Runs frames of deltaTime seconds until the given real time has passed.</summary>
        public static void Run(float seconds, float deltaTime = 0.02f)
        {
            int frames = (int)Math.Ceiling(seconds / deltaTime - 1e-4);
            for (int i = 0; i < frames; i++) Frame(deltaTime);
        }

        /// <summary>Ends every object, scene, coroutine, pref and stand-in state: a fresh start.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects)
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invocations.Clear();
            pendingDestroys.Clear();
            scenes.Clear();
            Exceptions.Clear();
            pendingScene = -1;
            building = inFrame = false;
            ActiveSceneIndex = 0;
            ActiveSceneName = "";
            Time.ResetClock();
            PlayerPrefs.DeleteAll();
            Application.targetFrameRate = -1;
            Random.InitState(1);
            UnityEngine.Advertisements.Advertisement.Reset();
            Prime31.PlayGameServices.Reset();
            UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.Reset();
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 16; pass++)
            {
                bool any = false;
                foreach (Behaviour b in behaviours.ToArray())
                {
                    if (!b.live || b.started) continue;
                    b.started = true;
                    any = true;
                    Call(b, "Start");
                }
                if (!any) return;
            }
        }

        // ---------------------------------------------------------------- objects and activity

        internal static void Register(GameObject g)
        {
            objects.Add(g);
        }

        internal static void Added(Component c)
        {
            SerializedDefaults(c);
            Behaviour b = c as Behaviour;
            if (b == null) return;
            behaviours.Add(b);
            Refresh(c.go);
        }

        internal static IEnumerable<GameObject> SceneGameObjects()
        {
            foreach (GameObject g in objects.ToArray())
                if (g.InScene) yield return g;
        }

        internal static IEnumerable<Object> SceneObjects(Type type)
        {
            foreach (GameObject g in SceneGameObjects())
            {
                if (!g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (Component c in g.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static void ChangeActivity(GameObject g, Action change)
        {
            change();
            if (g != null) Refresh(g);
        }

        // Brings every script under g in line with its object's state: Awake once the object is
        // active in the scene, OnEnable/OnDisable as it goes live or not, coroutines ended with it.
        static void Refresh(GameObject root)
        {
            foreach (GameObject g in Subtree(root))
            {
                bool active = !building && g.InScene && g.activeInHierarchy;
                if (!active) StopCoroutines(null, c => c.owner.go == g);
                foreach (Component c in g.components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b == null || b.destroyed) continue;
                    if (active && !b.awoken)
                    {
                        b.awoken = true;
                        Call(b, "Awake");
                    }
                    bool live = active && b.awoken && b.enabled && g.activeInHierarchy && !b.destroyed;
                    if (live && !b.live)
                    {
                        b.live = true;
                        Call(b, "OnEnable");
                    }
                    else if (!live && b.live)
                    {
                        b.live = false;
                        Call(b, "OnDisable");
                    }
                }
            }
        }

        static List<GameObject> Subtree(GameObject root)
        {
            List<GameObject> list = new List<GameObject>();
            AddSubtree(root.transform, list);
            return list;
        }

        static void AddSubtree(Transform t, List<GameObject> list)
        {
            list.Add(t.go);
            foreach (Transform c in t.children.ToArray()) AddSubtree(c, list);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            pendingDestroys.Add(new KeyValuePair<Object, double>(obj, Time.clock + delay));
        }

        static void RunDestroys()
        {
            foreach (KeyValuePair<Object, double> d in pendingDestroys.ToArray())
            {
                if (d.Value > Time.clock + 1e-5) continue;
                pendingDestroys.Remove(d);
                if (Object.Alive(d.Key)) DestroyNow(d.Key);
            }
            Sweep();
        }

        internal static void DestroyNow(Object obj)
        {
            Component comp = obj as Component;
            if (comp != null && !(comp is Transform))
            {
                EndScripts(new[] { comp });
                comp.destroyed = true;
                comp.go.components.Remove(comp);
                return;
            }
            // Destroying a Transform here destroys its whole game object and everything under it.
            // Unity refuses to destroy a Transform component and logs an error instead.
            GameObject root = comp != null ? comp.go : (GameObject)obj;
            List<GameObject> tree = Subtree(root);
            List<Component> all = new List<Component>();
            foreach (GameObject g in tree) all.AddRange(g.components);
            EndScripts(all);
            foreach (GameObject g in tree)
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
            }
            if (root.transform.parentTransform != null) root.transform.parentTransform.children.Remove(root.transform);
            root.transform.parentTransform = null;
        }

        static void EndScripts(IEnumerable<Component> list)
        {
            foreach (Component c in list)
            {
                Behaviour b = c as Behaviour;
                if (b != null && b.live)
                {
                    b.live = false;
                    Call(b, "OnDisable");
                }
            }
            foreach (Component c in list)
            {
                Behaviour b = c as Behaviour;
                if (b != null && b.awoken) Call(b, "OnDestroy");
            }
        }

        static void Sweep()
        {
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            coroutines.RemoveAll(c => c.done);
            invocations.RemoveAll(i => i.cancelled || i.owner.destroyed);
        }

        // As Unity's serialiser does, a script's serialised fields start as "", empty arrays and
        // lists, and new instances of serialisable classes; object references stay null.
        static void SerializedDefaults(object target)
        {
            for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || f.GetValue(target) != null) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    Type ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(target, "");
                    else if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
                    else if (ft.IsClass && ft.IsSerializable && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft)
                        && ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                        f.SetValue(target, Activator.CreateInstance(ft, true));
                }
            }
        }

        // ---------------------------------------------------------------- cloning

        internal static Object Clone(Object original, Transform parent, bool hasPose, Vector3 position, Quaternion rotation)
        {
            GameObject source = original as GameObject;
            if (source == null && original is Component) source = ((Component)original).go;
            // Unity can also instantiate assets such as materials, but here only game objects and
            // components can be cloned.
            if (source == null) throw new NotSupportedException("Instantiate of " + original.GetType().Name + " is not supported by the stand-in");

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            bool wasBuilding = building;
            building = true;
            GameObject root;
            try
            {
                root = CopyTree(source, map);
                root.name = source.name + "(Clone)";
                // With a parent given, the position and rotation passed in are ignored and the
                // copy keeps the source's local pose. Unity's Instantiate with a position, a
                // rotation and a parent places the copy at that world pose.
                if (parent != null)
                {
                    root.transform.parentTransform = parent;
                    parent.children.Add(root.transform);
                }
                else
                {
                    root.transform.localPos = hasPose ? position : source.transform.position;
                    root.transform.localRot = hasPose ? rotation : source.transform.rotation;
                }
                foreach (KeyValuePair<object, object> pair in map)
                    if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
            }
            finally { building = wasBuilding; }
            Refresh(root);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeFlag = source.activeFlag;
            copy.transform.localPos = source.transform.localPos;
            copy.transform.localRot = source.transform.localRot;
            copy.transform.localScl = source.transform.localScl;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.go = copy;
                copy.components.Add(cc);
                map[c] = cc;
                if (cc is Behaviour) behaviours.Add((Behaviour)cc);
            }
            foreach (Transform child in source.transform.children)
            {
                if (child.destroyed) continue;
                GameObject cc = CopyTree(child.go, map);
                cc.transform.parentTransform = copy.transform;
                copy.transform.children.Add(cc.transform);
            }
            return copy;
        }

        // Copies what Unity serialises: every field of the engine's own types, public and
        // [SerializeField] fields of the game's; references inside the copied tree point at the copy.
        static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            Assembly engine = typeof(EngineHost).Assembly;
            for (Type t = source.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (t.Assembly != engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(target, CloneValue(f.GetValue(source), map));
                }
            }
        }

        static object CloneValue(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            object mapped;
            if (value is Object) return map.TryGetValue(value, out mapped) ? mapped : value;
            Type t = value.GetType();
            if (t.IsValueType || value is string) return value;
            if (value is Delegate) return null;
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CloneValue(array.GetValue(i), map), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)value) list.Add(CloneValue(e, map));
                return list;
            }
            if (t.IsSerializable)
            {
                object copy = Activator.CreateInstance(t, true);
                CopyFields(value, copy, map);
                return copy;
            }
            // An instance of a class not marked serialisable is shared by the original and the
            // copy. Unity doesn't serialise such a field, so its copy keeps whatever the new
            // instance's own initialiser sets.
            return value;
        }

        // ---------------------------------------------------------------- messages and callbacks

        // A method of that name, whatever its access; with an argument, one taking it is preferred.
        internal static MethodInfo FindMethod(Type type, string name, object arg)
        {
            string key = type.FullName + ":" + name + ":" + (arg == null ? "" : arg.GetType().FullName);
            MethodInfo found;
            if (methodCache.TryGetValue(key, out found)) return found;
            MethodInfo none = null;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && arg != null && ps[0].ParameterType.IsInstanceOfType(arg)) { found = m; break; }
                    if (ps.Length == 0 && none == null) none = m;
                }
            }
            found = found ?? none;
            methodCache[key] = found;
            return found;
        }

        static void Call(Behaviour b, string method)
        {
            MethodInfo m = FindMethod(b.GetType(), method, null);
            if (m == null || m.GetParameters().Length != 0) return;
            try
            {
                object result = m.Invoke(b, null);
                if (result is IEnumerator && b is MonoBehaviour) StartCoroutine((MonoBehaviour)b, (IEnumerator)result);
            }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
        }

        internal static void LogException(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        // ---------------------------------------------------------------- coroutines and invokes

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.go.activeInHierarchy || !owner.go.InScene)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext())
                {
                    c.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                c.done = true;
                LogException(e);
                return;
            }
            object y = c.routine.Current;
            c.waitFor = null;
            c.resumeAt = double.NegativeInfinity;
            c.resumeFrame = Time.frames + 1;
            // Any other yielded value, null included, resumes on the next frame. This holds for an
            // end-of-frame wait too, which Unity resumes later in the same frame.
            if (y is WaitForSeconds) c.resumeAt = Time.clock + ((WaitForSeconds)y).seconds;
            else if (y is Coroutine) c.waitFor = (Coroutine)y;
            else if (y is IEnumerator) c.waitFor = StartCoroutine(c.owner, (IEnumerator)y);
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.go.activeInHierarchy)
                {
                    c.done = true;
                    continue;
                }
                if (c.waitFor != null ? c.waitFor.done : Time.frames >= c.resumeFrame && Time.clock >= c.resumeAt - 1e-5)
                    Step(c);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in coroutines)
                if ((owner == null || ReferenceEquals(c.owner, owner)) && match(c)) c.done = true;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float rate)
        {
            invocations.Add(new Invocation { owner = owner, method = method, next = Time.clock + delay, rate = rate });
        }

        static void RunInvocations()
        {
            foreach (Invocation i in invocations.ToArray())
            {
                while (!i.cancelled && !i.owner.destroyed && Time.clock >= i.next - 1e-5)
                {
                    if (i.rate > 0f) i.next += i.rate;
                    else i.cancelled = true;
                    // A method name the script doesn't have is skipped silently, because Call
                    // finds no method. Unity logs that the invoked method couldn't be called.
                    if (i.owner.go.activeInHierarchy) Call(i.owner, i.method);
                }
            }
        }
    }
}
