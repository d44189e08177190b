// Stand-in for the Unity player loop: the host's part that the start program drives. Scenes and
// prefabs are built by builders that the start program registers; Frame() runs one 1/60 s frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();
        static readonly List<Component> pendingAwake = new List<Component>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<(MonoBehaviour owner, System.Collections.IEnumerator routine)> routines = new List<(MonoBehaviour, System.Collections.IEnumerator)>();
        static int building;
        static bool buildingPrefab;
        static string sceneToLoad;

        /// <summary>Called once a frame after the scripts' Update (tweens, the sound engine).</summary>
        public static event Action onFrame;
        /// <summary>Told each scene that loads, with its name.</summary>
        public static event Action<string> onSceneLoaded;
        public static bool QuitRequested { get; internal set; }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }
        public static void RegisterPrefab(string path, Func<GameObject> build) { prefabs[path] = build; templates.Remove(path); }

        /// <summary>Every component of a type on the live objects (the start program's screen).</summary>
        public static List<T> All<T>() { return Live().SelectMany(g => g.components.OfType<T>()).ToList(); }

        internal static IEnumerable<GameObject> Live() { return objects.Where(o => !o.destroyed && !o.prefab).ToList(); }

        /// <summary>Loads a scene at once (the start of a run, or a test).</summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject go in Live().Where(g => !g.transform.Root.gameObject.kept))
                Kill(go);
            objects.RemoveAll(o => o.destroyed);
            SceneManagement.SceneManager.active = name;
            Action build;
            // An unregistered name throws here; Unity logs an error for a scene that is not in the
            // build and goes on.
            if (!scenes.TryGetValue(name, out build)) throw new InvalidOperationException("no scene " + name);
            Build(() => { build(); return null; }, null);
            onSceneLoaded?.Invoke(name);
        }

        internal static void RequestScene(string name) { sceneToLoad = name; }

        internal static GameObject Template(string path)
        {
            GameObject t;
            if (templates.TryGetValue(path, out t)) return t;
            Func<GameObject> build;
            if (!prefabs.TryGetValue(path, out build)) return null;
            buildingPrefab = true;
            try { t = build(); }
            finally { buildingPrefab = false; }
            t.builder = build;
            templates[path] = t;
            return t;
        }

        /// <summary>Runs a builder; the objects it makes are awoken together once it returns, as a scene's are.</summary>
        internal static GameObject Build(Func<GameObject> build, Transform parent)
        {
            building++;
            GameObject root;
            try
            {
                root = build();
                if (root != null)
                {
                    root.builder = build;
                    if (parent != null) root.transform.SetParent(parent);
                }
            }
            finally { building--; }
            if (building == 0)
            {
                List<Component> awake = pendingAwake.ToList();
                pendingAwake.Clear();
                foreach (Component c in awake)
                    if (c.gameObject.activeInHierarchy) Wake(c);
            }
            return root;
        }

        internal static void Created(GameObject go)
        {
            go.prefab = buildingPrefab;
            objects.Add(go);
        }

        internal static void Added(Component c)
        {
            if (c.gameObject.prefab) return;
            if (building > 0) pendingAwake.Add(c);
            else if (c.gameObject.activeInHierarchy) Wake(c);
        }

        internal static void Activated(GameObject go)
        {
            foreach (GameObject g in go.transform.Tree().Where(g => g.activeInHierarchy))
                foreach (Component c in g.components.ToList())
                {
                    MonoBehaviour m = c as MonoBehaviour;
                    if (m == null) continue;
                    if (!m.awoken) Wake(m);
                    else if (m.enabled) Call(m, "OnEnable");
                }
        }

        static void Wake(Component c)
        {
            MonoBehaviour m = c as MonoBehaviour;
            if (m == null || m.awoken) return;
            m.awoken = true;
            Call(m, "Awake");
            if (m.enabled && !m.destroyed) Call(m, "OnEnable");
        }

        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        internal static void Call(Component c, string method)
        {
            string key = c.GetType().FullName + "." + method;
            MethodInfo mi;
            if (!methods.TryGetValue(key, out mi))
            {
                for (Type t = c.GetType(); t != null && mi == null; t = t.BaseType)
                    mi = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = mi;
            }
            if (mi == null) return;
            try { mi.Invoke(c, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        static IEnumerable<MonoBehaviour> Running()
        {
            return Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>())
                .Where(m => m.enabled && m.awoken).ToList();
        }

        /// <summary>One frame: coroutines, Start, Update, tweens and sound, LateUpdate, then destruction and scene loads.</summary>
        public static void Frame()
        {
            // A routine goes with its script; it waits while the script is disabled or inactive.
            foreach (var r in routines.ToList())
                if (r.owner.destroyed || (r.owner.enabled && r.owner.gameObject.activeInHierarchy && !r.routine.MoveNext()))
                    routines.Remove(r);
            // The coroutines were already stepped above, before Start and Update; Unity resumes a
            // routine that yielded null after every Update of the frame.
            foreach (MonoBehaviour m in Running())
                if (!m.started && !m.destroyed) { m.started = true; Call(m, "Start"); }
            foreach (MonoBehaviour m in Running())
                if (m.started && !m.destroyed && m.gameObject.activeInHierarchy && m.enabled) Call(m, "Update");
            if (onFrame != null)
                foreach (Action a in onFrame.GetInvocationList())
                {
                    try { a(); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            foreach (MonoBehaviour m in Running())
                if (m.started && !m.destroyed) Call(m, "LateUpdate");
            EndOfFrame();
            Input.NextFrame();
            Time.Advance();
        }

        static void EndOfFrame()
        {
            // A scene that loads here may destroy some of its own objects as they wake; they go
            // before the next frame, as the engine does.
            while (destroyQueue.Count > 0 || sceneToLoad != null)
            {
                if (sceneToLoad != null)
                {
                    string s = sceneToLoad;
                    sceneToLoad = null;
                    LoadScene(s);
                }
                List<Object> queue = destroyQueue.ToList();
                destroyQueue.Clear();
                foreach (Object o in queue)
                {
                    if (o is GameObject go) Kill(go);
                    else if (o is Component c && !c.destroyed)
                    {
                        // OnDisable is not called before OnDestroy here, as Unity calls it for an
                        // enabled script on an active object.
                        if (c is MonoBehaviour m && m.awoken) Call(m, "OnDestroy");
                        c.destroyed = true;
                        c.gameObject.components.Remove(c);
                    }
                    else o.destroyed = true;
                }
            }
            objects.RemoveAll(o => o.destroyed);
        }

        static void Kill(GameObject go)
        {
            if (go.destroyed) return;
            foreach (GameObject g in go.transform.Tree().ToList())
            {
                foreach (Component c in g.components.ToList())
                {
                    // Scripts go straight to OnDestroy; Unity first calls OnDisable on each
                    // enabled script of an active object being destroyed.
                    if (c is MonoBehaviour m && m.awoken && !m.destroyed) Call(m, "OnDestroy");
                    c.destroyed = true;
                }
                g.destroyed = true;
            }
            go.transform.SetParent(null);
        }

        /// <summary>Application.Quit: OnApplicationQuit on every live script, then the run ends.</summary>
        internal static void Quit()
        {
            if (QuitRequested) return;
            QuitRequested = true;
            foreach (MonoBehaviour m in Live().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
                Call(m, "OnApplicationQuit");
        }

        /// <summary>Forgets every object, coroutine, tween, sound and pending scene: a test starts from nothing.</summary>
        public static void Reset()
        {
            // OnDestroy may make new objects (a lazy singleton); they go too.
            while (Live().Any())
                foreach (GameObject go in Live()) Kill(go);
            objects.Clear();
            FMODUnity.RuntimeManager.Reset();
            DG.Tweening.DOTween.Reset();
            Input.NextFrame();
            RavingBots.MultiInput.InputState.Release();
            templates.Clear();
            destroyQueue.Clear();
            routines.Clear();
            pendingAwake.Clear();
            sceneToLoad = null;
            QuitRequested = false;
        }
    }
}
