// Stand-in host: the part of Unity's player loop that runs the game's scripts (messages in Unity's
// order, coroutines, end-of-frame destruction, scene loading), and a small host API that Unity has
// no twin of, for the example and the tests: step frames, feed input, click, load a scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace StandIn
{
    /// <summary>What the game made heard or opened, for the host to show.</summary>
    public static class Recorder
    {
        public static readonly List<string> Sounds = new List<string>();
        public static readonly List<string> Urls = new List<string>();
        public static readonly List<string> Ads = new List<string>();
        public static readonly List<string> Logs = new List<string>();
        public static readonly List<string> Errors = new List<string>();

        public static void Clear()
        {
            Sounds.Clear(); Urls.Clear(); Ads.Clear(); Logs.Clear(); Errors.Clear();
        }
    }

    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        private static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly List<Action> nextFrame = new List<Action>();
        private static string sceneToLoad;

        public static int Frame { get; private set; }
        internal static double Now { get; private set; }
        internal static double Real { get; private set; }
        public static string ActiveScene { get; private set; }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>Loads a registered scene at once: what the player does at launch.</summary>
        public static void LoadScene(string name)
        {
            // The old scene's objects are torn down at once, sending OnDisable and OnDestroy,
            // before the new scene is built. No object survives the load, unlike Unity, where
            // objects marked with DontDestroyOnLoad are kept.
            foreach (GameObject go in roots.ToList()) DestroyNow(go);
            roots.Clear();
            ActiveScene = name;
            scenes[name]();
        }

        internal static void RequestScene(string name)
        {
            if (!scenes.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' couldn't be loaded: it is not registered.");
            sceneToLoad = name;
        }

        public static IEnumerable<GameObject> Roots => roots.Where(r => !r.destroyed).ToList();

        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject root in roots.ToList())
            {
                foreach (GameObject go in root.SelfAndDescendants()) yield return go;
            }
        }

        internal static void AddRoot(GameObject go)
        {
            if (!roots.Contains(go)) roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go) => roots.Remove(go);

        /// <summary>Runs one frame of dt seconds of real time.</summary>
        public static void Step(float dt = FrameTime)
        {
            Frame++;
            // deltaTime here is whatever the host passes, with no cap. Unity clamps it to
            // Time.maximumDeltaTime, so one long Step moves time and bodies further than one long
            // frame in Unity would.
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            Now += Time.deltaTime;
            Real += dt;
            Time.time = (float)Now;

            List<Action> due = nextFrame.ToList();
            nextFrame.Clear();
            foreach (Action a in due) Guard(a);

            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.started || !Live(mb)) continue;
                mb.started = true;
                Send(mb, "Start");
            }

            // Physics runs here once per frame over the whole frame's scaled delta, and no
            // FixedUpdate is sent. Unity instead steps physics at Time.fixedDeltaTime, zero or
            // more times per frame, and sends FixedUpdate before each step.
            Physics2D.Simulate(Time.deltaTime);

            foreach (MonoBehaviour mb in Behaviours())
            {
                // No LateUpdate is sent after Update in this stub, unlike Unity, which sends it
                // after Update and before rendering.
                if (mb.started && Live(mb)) Send(mb, "Update");
            }

            foreach (MonoBehaviour mb in Behaviours())
            {
                foreach (Coroutine c in mb.coroutines.ToList())
                {
                    if (!c.stopped && c.frame < Frame && Ready(c)) Advance(c);
                }
            }

            Input.EndFrame();
            ProcessDestroys();

            if (sceneToLoad != null)
            {
                string scene = sceneToLoad;
                sceneToLoad = null;
                LoadScene(scene);
            }
        }

        /// <summary>Runs frames for the given seconds of real time.</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames; i++) Step();
        }

        // ---------------- input fed by the host ----------------
        public static void Press(float x, float y) => Input.Press(new Vector3(x, y, 0));
        public static void Drag(float x, float y) => Input.Move(new Vector3(x, y, 0));
        public static void Release() => Input.Release();
        public static void Back() => Input.PressKey(KeyCode.Escape);

        public static bool Online
        {
            get => Application.reachability != NetworkReachability.NotReachable;
            set => Application.reachability = value ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
        }

        /// <summary>A tap on a UI object: pointer down, pointer up, then the button's click.</summary>
        public static bool Click(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return false;
            PointerEventData data = new PointerEventData(null);
            // No raycast decides which object receives the tap, so an object covered by another
            // still gets it. IPointerClickHandler components are never called here, unlike Unity's
            // event system, where Button itself answers OnPointerClick and invokes onClick from
            // there.
            foreach (IPointerDownHandler h in go.GetComponents<IPointerDownHandler>()) Guard(() => h.OnPointerDown(data));
            foreach (IPointerUpHandler h in go.GetComponents<IPointerUpHandler>()) Guard(() => h.OnPointerUp(data));
            Button button = go.GetComponent<Button>();
            if (button == null || !button.interactable || !button.enabled) return false;
            button.onClick.Invoke();
            return true;
        }

        /// <summary>Finds an active object by a path: the first name anywhere in the scene, then
        /// child names or child indices.</summary>
        public static GameObject Find(string path)
        {
            string[] parts = path.Split('/');
            foreach (GameObject go in SceneObjects())
            {
                if (!go.activeInHierarchy || go.name != parts[0]) continue;
                Transform t = go.transform;
                for (int i = 1; i < parts.Length && t != null; i++)
                {
                    t = int.TryParse(parts[i], out int index)
                        ? (index < t.childCount ? t.GetChild(index) : null)
                        : Below(t, parts[i]);
                }
                if (t != null) return t.gameObject;
            }
            return null;
        }

        /// <summary>The child of that name, else the nearest descendant of that name.</summary>
        private static Transform Below(Transform t, string name)
        {
            Queue<Transform> queue = new Queue<Transform>(t.children);
            while (queue.Count > 0)
            {
                Transform c = queue.Dequeue();
                if (c.gameObject.name == name) return c;
                foreach (Transform child in c.children) queue.Enqueue(child);
            }
            return null;
        }

        // ---------------- messages ----------------
        private static bool Live(MonoBehaviour b) => b.live && !b.destroyed;

        private static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    if (c is MonoBehaviour mb) list.Add(mb);
                }
            }
            return list;
        }

        private static MethodInfo Message(Type type, string name, int args)
        {
            if (messages.TryGetValue((type, name), out MethodInfo cached)) return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
            }
            messages[(type, name)] = found;
            return found;
        }

        internal static void Send(Component c, string name, params object[] args)
        {
            MethodInfo m = Message(c.GetType(), name, args.Length);
            if (m == null || c.destroyed) return;
            try
            {
                object result = m.Invoke(c, args);
                if (result is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>Brings a component up to date with its object's active state and its enabled
        /// flag: Awake the first time its object is active, then OnEnable or OnDisable as it comes
        /// alive or stops; an inactive object's coroutines stop.</summary>
        internal static void Refresh(Component c)
        {
            if (!(c is MonoBehaviour mb) || c.destroyed) return;
            bool active = mb.gameObject.activeInHierarchy;
            if (active && !mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            bool live = mb.gameObject.activeInHierarchy && mb.enabled && !mb.destroyed;
            if (live && !mb.live)
            {
                mb.live = true;
                Send(mb, "OnEnable");
            }
            else if (!live && mb.live)
            {
                mb.live = false;
                Send(mb, "OnDisable");
            }
            if (!mb.gameObject.activeInHierarchy) mb.StopAllCoroutines();
        }

        /// <summary>Refreshes every component of go and below, parents first.</summary>
        internal static void RefreshActive(GameObject go)
        {
            foreach (Component c in go.components.ToList()) Refresh(c);
            foreach (Transform child in go.transform.children.ToList()) RefreshActive(child.gameObject);
        }

        // ---------------- coroutines ----------------
        private static bool Ready(Coroutine c)
        {
            switch (c.waiting)
            {
                case WaitForSeconds _: return Now + 1e-6 >= c.until;
                case WaitForSecondsRealtime _: return Real + 1e-6 >= c.until;
                default: return true;
            }
        }

        internal static void Advance(Coroutine c)
        {
            while (!c.stopped)
            {
                IEnumerator top = c.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.owner.StopCoroutine(c);
                    return;
                }
                if (c.stopped) return;
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0)
                    {
                        c.owner.StopCoroutine(c);
                        return;
                    }
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.waiting = top.Current;
                c.frame = Frame;
                if (top.Current is WaitForSeconds w) c.until = Now + w.seconds;
                else if (top.Current is WaitForSecondsRealtime r) c.until = Real + r.seconds;
                return;
            }
        }

        // ---------------- destruction ----------------
        internal static void QueueDestroy(Object obj)
        {
            if (obj.pendingDestroy) return;
            obj.pendingDestroy = true;
            destroyQueue.Add(obj);
        }

        private static void ProcessDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                Object obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (obj is GameObject go) DestroyNow(go);
                else if (obj is Component c && !(c is Transform)) DestroyComponent(c);
                else obj.destroyed = true;
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.live) Send(mb, "OnDisable");
                mb.live = false;
                if (mb.awoken) Send(mb, "OnDestroy");
                mb.StopAllCoroutines();
            }
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        private static void DestroyNow(GameObject root)
        {
            if (root.destroyed) return;
            List<GameObject> all = root.SelfAndDescendants().ToList();
            foreach (GameObject go in all)
            {
                foreach (Component c in go.components.ToList())
                {
                    if (c is MonoBehaviour mb)
                    {
                        if (mb.live) Send(mb, "OnDisable");
                        mb.live = false;
                        mb.StopAllCoroutines();
                    }
                }
            }
            foreach (GameObject go in all)
            {
                foreach (Component c in go.components.ToList())
                {
                    if (c is MonoBehaviour mb && mb.awoken) Send(mb, "OnDestroy");
                    c.destroyed = true;
                }
                go.destroyed = true;
            }
            Transform parent = root.transform.parent;
            if (parent != null) parent.children.Remove(root.transform);
            roots.Remove(root);
        }
    }
}
