// Stand-in for the game engine's player loop (UnityEngine). The host program registers the scenes
// in build order and drives the frames one fixed step (1/60 s) at a time; this class does the
// engine's part: scene loads, Awake/OnEnable/Start/Update, Invoke timers, coroutines,
// OnBecameInvisible, destruction at the frame's end and the application's quit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameTime = 1f / 60f;
        internal const int DontDestroyScene = -1;

        internal static readonly List<GameObject> Live = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Camera> Cameras = new List<Camera>();
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly List<(int index, LoadSceneMode mode)> pendingLoads = new List<(int, LoadSceneMode)>();
        static readonly List<(MonoBehaviour owner, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<MonoBehaviour> deferred = new List<MonoBehaviour>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static int deferDepth, activeScene, lastHandle, loadingScene;

        /// <summary>While true, new game objects are prefab templates: no messages, no frames.</summary>
        public static bool BuildingTemplates;
        internal static bool quitPending;
        public static bool HasQuit { get; private set; }

        internal static int SceneForNewObjects => loadingScene != 0 ? loadingScene : activeScene;

        public static void RegisterScene(string name, Action build) => scenes.Add((name, build));

        /// <summary>Forgets every object, scene, timer and the clock, as a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (GameObject go in Live)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            Live.Clear(); behaviours.Clear(); Cameras.Clear(); scenes.Clear(); pendingLoads.Clear();
            invokes.Clear(); coroutines.Clear(); pendingDestroy.Clear(); deferred.Clear();
            deferDepth = activeScene = lastHandle = loadingScene = 0;
            Time.timeScale = 1f; Time.time = 0; Time.unscaledTime = 0;
            quitPending = HasQuit = false;
        }

        internal static void QueueLoad(int index, LoadSceneMode mode)
        {
            // A scene index outside the build throws here, whereas Unity logs an error and loads
            // nothing.
            if (index < 0 || index >= scenes.Count) throw new ArgumentException($"Scene {index} is not in the build");
            pendingLoads.Add((index, mode));
        }

        internal static int SceneIndex(string name)
        {
            int index = scenes.FindIndex(s => s.name == name);
            // A scene name that is not in the build throws here, whereas Unity logs an error and
            // loads nothing.
            if (index < 0) throw new ArgumentException($"Scene '{name}' is not in the build");
            return index;
        }

        static void ProcessLoads()
        {
            var loads = pendingLoads.ToList();
            pendingLoads.Clear();
            foreach (var (index, mode) in loads)
            {
                if (mode == LoadSceneMode.Single)
                {
                    foreach (GameObject go in Live.Where(g => g.sceneHandle != DontDestroyScene && g.transform.parent == null).ToList())
                        DestroyNow(go);
                }
                loadingScene = ++lastHandle;
                if (mode == LoadSceneMode.Single) activeScene = loadingScene;
                deferDepth++;
                try { scenes[index].build(); }
                finally { loadingScene = 0; EndDefer(); }
            }
        }

        /// <summary>Runs one frame of the engine.</summary>
        public static void Step()
        {
            ProcessLoads();
            var running = behaviours.Where(Runs).ToList();
            foreach (MonoBehaviour mb in running)
            {
                if (mb.started || !Runs(mb)) continue;
                mb.started = true;
                if (Call(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine);
            }
            foreach (MonoBehaviour mb in running)
                if (mb.started && Runs(mb)) Call(mb, "Update");
            RunInvokes();
            ResumeCoroutines(false);
            CheckVisibility();
            ResumeCoroutines(true);
            ProcessDestroys();
            Time.time += Time.deltaTime;
            Time.unscaledTime += FrameTime;
            if (quitPending && !HasQuit) Quit();
        }

        public static void Run(float seconds)
        {
            for (int i = 0, n = (int)Math.Round(seconds / FrameTime); i < n && !HasQuit; i++) Step();
        }

        /// <summary>Quits as the engine does: OnApplicationQuit to every script, then every object goes.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour mb in behaviours.Where(b => !b.destroyed).ToList()) Call(mb, "OnApplicationQuit");
            foreach (GameObject go in Live.Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
            HasQuit = true;
        }

        static bool Runs(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;

        static MethodInfo Find(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name, args), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
            return methods[(type, name, args)] = found;
        }

        /// <summary>Sends a message; an exception is logged and the frame goes on, as in the engine.</summary>
        internal static object Call(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo method = Find(mb.GetType(), name, args.Length);
            if (method == null) return null;
            try { return method.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        internal static void Added(Component c)
        {
            if (c is Camera camera) Cameras.Add(camera);
            if (!(c is MonoBehaviour mb)) return;
            behaviours.Add(mb);
            if (deferDepth > 0) deferred.Add(mb);
            else if (mb.gameObject.activeInHierarchy) { Awake(mb); Enable(mb); }
        }

        static void EndDefer()
        {
            if (--deferDepth > 0) return;
            var list = deferred.ToList();
            deferred.Clear();
            foreach (MonoBehaviour mb in list) if (!mb.destroyed && mb.gameObject.activeInHierarchy) Awake(mb);
            foreach (MonoBehaviour mb in list) if (!mb.destroyed && mb.gameObject.activeInHierarchy) Enable(mb);
        }

        static void Awake(MonoBehaviour mb)
        {
            if (mb.awoken) return;
            mb.awoken = true;
            Call(mb, "Awake");
        }

        static void Enable(MonoBehaviour mb)
        {
            if (!mb.enabled || mb.onEnableCalled || mb.destroyed) return;
            mb.onEnableCalled = true;
            Call(mb, "OnEnable");
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb.onEnableCalled) return;
            mb.onEnableCalled = false;
            Call(mb, "OnDisable");
        }

        internal static void EnabledChanged(MonoBehaviour mb, bool enabled)
        {
            if (enabled) { Awake(mb); Enable(mb); } else Disable(mb);
        }

        internal static void ActivationChanged(GameObject root, bool active)
        {
            foreach (GameObject go in root.Tree(true).ToList())
                foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                {
                    if (active && go.activeInHierarchy) { Awake(mb); Enable(mb); }
                    else if (!active) { Disable(mb); coroutines.RemoveAll(c => c.owner == mb); }
                }
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float delay) => invokes.Add((mb, method, Time.time + delay));

        static void RunInvokes()
        {
            var due = invokes.Where(i => i.due <= Time.time + 1e-5f).OrderBy(i => i.due).ToList();
            foreach (var invoke in due)
            {
                invokes.Remove(invoke);
                if (!invoke.owner.destroyed) Call(invoke.owner, invoke.method);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { routine = routine, owner = owner };
            if (Advance(coroutine)) coroutines.Add(coroutine);
            return coroutine;
        }

        static bool Advance(Coroutine coroutine)
        {
            try
            {
                if (!coroutine.routine.MoveNext()) return false;
                coroutine.waitingFor = coroutine.routine.Current;
                return true;
            }
            catch (Exception e) { Debug.LogException(e); return false; }
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            // Every yielded value other than WaitForEndOfFrame, including WaitForSeconds and a
            // yielded coroutine, resumes on the next frame here. Unity waits out a WaitForSeconds
            // for its given time, and waits on a yielded coroutine until that coroutine ends.
            foreach (Coroutine c in coroutines.Where(c => (c.waitingFor is WaitForEndOfFrame) == endOfFrame).ToList())
            {
                coroutines.Remove(c);
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) continue;
                if (Advance(c)) coroutines.Add(c);
            }
        }

        static void CheckVisibility()
        {
            Camera camera = Camera.main;
            if (camera == null) return;
            // Visibility is checked only against Camera.main, and OnBecameVisible is never sent,
            // whereas Unity sends both messages for any camera that renders the object.
            foreach (MonoBehaviour mb in behaviours.Where(b => Runs(b) && Find(b.GetType(), "OnBecameInvisible", 0) != null).ToList())
            {
                Renderer renderer = mb.GetComponent<Renderer>();
                if (renderer == null) continue;
                bool visible = camera.Sees(renderer);
                if (renderer.wasVisible && !visible) Call(mb, "OnBecameInvisible");
                renderer.wasVisible = visible;
            }
        }

        internal static void QueueDestroy(Object obj) => pendingDestroy.Add(obj);

        static void ProcessDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToList();
                pendingDestroy.Clear();
                foreach (Object obj in list) if (obj) DestroyNow(obj);
            }
            behaviours.RemoveAll(b => b.destroyed);
            Cameras.RemoveAll(c => c.destroyed);
        }

        static void DestroyNow(Object obj)
        {
            if (obj is Component component && !(obj is Transform))
            {
                if (component is MonoBehaviour mb) { Disable(mb); if (mb.awoken) Call(mb, "OnDestroy"); }
                component.destroyed = true;
                component.gameObject.components.Remove(component);
                return;
            }
            GameObject root = obj is Transform t ? t.gameObject : (GameObject)obj;
            var tree = root.Tree(true).ToList();
            foreach (GameObject go in tree)
                foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>()) Disable(mb);
            foreach (GameObject go in tree)
                foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>()) if (mb.awoken) Call(mb, "OnDestroy");
            foreach (GameObject go in tree)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
                Live.Remove(go);
            }
            root.transform.Detach();
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Transform parent, bool keepLocal)
        {
            GameObject source = original is Component c ? c.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            deferDepth++;
            GameObject copy;
            try
            {
                copy = CloneTree(source, map);
                copy.name = source.name + "(Clone)";
                Transform from = source.transform, to = copy.transform;
                if (parent != null) to.SetParent(parent, false);
                if (!keepLocal || parent == null)
                {
                    to.position = from.position;
                    to.rotation = from.rotation;
                }
                foreach (var pair in map.ToList())
                    if (pair.Key is Component sourceComponent && !(sourceComponent is Transform))
                        CopyFields(sourceComponent, (Component)pair.Value, map);
                foreach (var pair in map)
                    if (pair.Value is Component added && !(added is Transform)) Added(added);
            }
            finally { EndDefer(); }
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            bool rect = source.transform is RectTransform;
            bool wasBuilding = BuildingTemplates;
            BuildingTemplates = false;
            var copy = rect ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
            BuildingTemplates = wasBuilding;
            copy.tag = source.tag;
            if (!source.activeSelf) copy.SetActive(false);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            if (rect) ((RectTransform)copy.transform).sizeDelta = ((RectTransform)source.transform).sizeDelta;
            foreach (Component component in source.components)
                if (!(component is Transform)) map[component] = copy.Attach(component.GetType());
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        static readonly Type[] engineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && !engineBases.Contains(t); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    if (!engineType && !f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                    if (TryCopy(f.GetValue(from), f.FieldType, map, out object value)) f.SetValue(to, value);
                }
            }
        }

        /// <summary>Copies a serialized value: references inside the cloned tree point at the clone.</summary>
        static bool TryCopy(object value, Type type, Dictionary<Object, Object> map, out object copy)
        {
            copy = value;
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (value is Object o && map.TryGetValue(o, out Object mapped)) copy = mapped;
                return true;
            }
            if (type.IsValueType || type == typeof(string)) return true;
            // A null field keeps the clone's own initial value. Unity's serializer instead fills a
            // null serialized array, list or [Serializable] class field with an empty instance
            // when it copies an object.
            if (value == null || typeof(Delegate).IsAssignableFrom(type)) return false;
            if (type.IsArray)
            {
                var source = (Array)value;
                Array array = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++)
                    if (TryCopy(source.GetValue(i), type.GetElementType(), map, out object item)) array.SetValue(item, i);
                copy = array;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                    list.Add(TryCopy(item, type.GetGenericArguments()[0], map, out object itemCopy) ? itemCopy : null);
                copy = list;
                return true;
            }
            if (!type.IsDefined(typeof(SerializableAttribute), false)) return false;
            copy = Activator.CreateInstance(type, true);
            CopyFields(value, copy, map);
            return true;
        }
    }

}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        /// <summary>The load happens at the start of the next frame, as in the engine.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) =>
            EngineHost.QueueLoad(EngineHost.SceneIndex(sceneName), mode);

        public static void LoadScene(int sceneBuildIndex) => EngineHost.QueueLoad(sceneBuildIndex, LoadSceneMode.Single);
    }
}
