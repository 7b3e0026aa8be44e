// Stand-in for the Unity engine's player loop (not the engine itself): it keeps the live objects,
// wakes them when a scene has been built, steps fixed frames (Start, mouse and UI events, Update,
// coroutines, animators, end-of-frame destruction and scene loads), copies prefabs on Instantiate
// and holds the pointer that the host program moves. The host and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Game time of one frame, in seconds.</summary>
        public const float FrameTime = 1f / 60f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Task> pending = new List<Task>();
        static readonly List<Action> nextFrame = new List<Action>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly List<GameObject> built = new List<GameObject>();
        static int buildDepth;
        static string pendingScene;

        internal static double time;
        internal static int frameCount;
        internal static string activeScene = "";

        /// <summary>Exceptions the game's code threw inside callbacks (logged, as Unity does, and kept for tests).</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        public static void RegisterScene(string name, Action build) => sceneBuilders[name] = build;

        /// <summary>Builds a prefab asset: never woken, found by Resources.Load and Photon by its name.</summary>
        public static GameObject Prefab(string name, Action<GameObject> build)
        {
            buildDepth++;
            GameObject root;
            try
            {
                root = new GameObject(name);
                build(root);
                MarkAsset(root);
            }
            finally { buildDepth--; }
            prefabs[name] = root;
            return root;
        }

        static void MarkAsset(GameObject go)
        {
            go.isAsset = true;
            foreach (var child in go.transform.children) MarkAsset(child.gameObject);
        }

        internal static GameObject LoadPrefab(string name) => prefabs.TryGetValue(name, out var p) ? p : null;

        /// <summary>Clears every object, coroutine, scene and prefab, the clock and the stand-in services (for a fresh start in tests).</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToList()) go.destroyed = true;
            foreach (var mb in behaviours) mb.destroyed = true;
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); destroyQueue.Clear(); nextFrame.Clear();
            sceneBuilders.Clear(); prefabs.Clear(); built.Clear(); pending.Clear(); Errors.Clear();
            buildDepth = 0; pendingScene = null; time = 0; frameCount = 0; activeScene = "";
            Pointer.Reset();
            PlayerPrefs.Reload();
            PhotonServer.Reset();
            GooglePlayGames.PlayGamesPlatform.Reset();
        }

        /// <summary>Loads a scene at once (for the first scene); game code goes through SceneManager.</summary>
        public static void LoadScene(string name) { pendingScene = name; DoSceneLoad(); }

        internal static void RequestScene(string name) => pendingScene = name;

        static void DoSceneLoad()
        {
            while (pendingScene != null)
            {
                var name = pendingScene;
                pendingScene = null;
                if (!sceneBuilders.TryGetValue(name, out var build))
                {
                    Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                    return;
                }
                foreach (var go in objects.Where(o => o.transform.parent == null && !o.isAsset && !o.keptOnLoad).ToList())
                    DestroyNow(go);
                activeScene = name;
                buildDepth++;
                try { build(); }
                catch (Exception e) { LogError(e); }
                finally { buildDepth--; }
                WakeBuilt();
                ProcessDestroyQueue();
            }
        }

        static void WakeBuilt()
        {
            var roots = built.Where(g => !g.isAsset && g.transform.parent == null).ToList();
            built.Clear();
            foreach (var root in roots) if (root && root.activeInHierarchy) Activate(root);
        }

        // ------------------------------------------------------------------ registry and life cycle

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            if (buildDepth > 0) built.Add(go);
            else go.woken = true;
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            var go = c.gameObject;
            if (buildDepth == 0 && !go.isAsset && go.activeInHierarchy && c is MonoBehaviour m) WakeBehaviour(m);
        }

        static void WakeBehaviour(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (mb && mb.enabled && !mb.enabledCalled && mb.gameObject.activeInHierarchy)
            {
                mb.enabledCalled = true;
                Call(mb, "OnEnable");
            }
        }

        static void Activate(GameObject go)
        {
            go.woken = true;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (!mb || !go.activeInHierarchy) return;
                WakeBehaviour(mb);
            }
            foreach (var a in go.components.OfType<Animator>()) a.Restart();
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.activeSelf && go.activeInHierarchy) Activate(child.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                StopAllCoroutines(mb);
                if (mb.enabledCalled) { mb.enabledCalled = false; Call(mb, "OnDisable"); }
            }
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (go.isAsset || buildDepth > 0 && !go.woken) return;
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            if (now) Activate(go); else Deactivate(go);
        }

        internal static void ParentChanged(GameObject go, bool wasActive) => ActiveChanged(go, wasActive);

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || b.gameObject.isAsset || !b.gameObject.activeInHierarchy || !b.gameObject.woken) return;
            if (mb.enabled) WakeBehaviour(mb);
            else if (mb.enabledCalled) { mb.enabledCalled = false; Call(mb, "OnDisable"); }
        }

        internal static void Destroy(Object obj)
        {
            if (obj && !destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        static void ProcessDestroyQueue()
        {
            while (destroyQueue.Count > 0)
            {
                var obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (!obj) continue;
                if (obj is GameObject go) DestroyNow(go);
                else if (obj is Component c) DestroyComponent(c);
                else obj.destroyed = true;
            }
        }

        static void DestroyNow(GameObject go)
        {
            if (go.activeInHierarchy && go.woken) Deactivate(go);
            DestroyTree(go);
            go.transform.parent?.children.Remove(go.transform);
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var child in go.transform.children.ToList()) DestroyTree(child.gameObject);
            foreach (var c in go.components.ToList())
            {
                if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
                c.destroyed = true;
                if (c is MonoBehaviour m) { StopAllCoroutines(m); behaviours.Remove(m); }
            }
            go.destroyed = true;
            objects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            // Destroying a Transform here destroys its whole object. Unity instead logs an error
            // that a Transform can't be destroyed, and it destroys nothing.
            if (c is Transform) { DestroyNow(c.gameObject); return; }
            if (c is MonoBehaviour mb)
            {
                StopAllCoroutines(mb);
                if (mb.enabledCalled) { mb.enabledCalled = false; Call(mb, "OnDisable"); }
                if (mb.awoken) Call(mb, "OnDestroy");
                behaviours.Remove(mb);
            }
            c.gameObject.components.Remove(c);
            c.destroyed = true;
        }

        // ------------------------------------------------------------------ messages

        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                if (m != null) break;
            }
            return methodCache[(type, name)] = m;
        }

        static void Call(MonoBehaviour mb, string name)
        {
            var m = FindMethod(mb.GetType(), name);
            if (m == null || m.GetParameters().Length != 0) return;
            try
            {
                var result = m.Invoke(mb, null);
                if (result is IEnumerator routine) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e) { LogError(e.InnerException); }
        }

        internal static void SendMessage(GameObject go, string name, object value)
        {
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList()) Send(mb, name, value);
        }

        static void Send(MonoBehaviour mb, string name, object value)
        {
            var m = FindMethod(mb.GetType(), name);
            if (m == null) return;
            try { m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { value }); }
            catch (TargetInvocationException e) { LogError(e.InnerException); }
        }

        /// <summary>Calls a method by name on every MonoBehaviour of every active object (as PUN sends its callbacks).</summary>
        public static void Broadcast(string name, object value = null)
        {
            foreach (var mb in behaviours.ToList())
                if (mb && mb.gameObject.activeInHierarchy && !mb.gameObject.isAsset) Send(mb, name, value);
        }

        internal static void LogError(Exception e)
        {
            Errors.Add(e);
            Debug.LogException(e);
        }

        /// <summary>Runs an action at the start of the next frame (answers that arrive later, as a platform's do).</summary>
        public static void NextFrame(Action action) => nextFrame.Add(action);

        /// <summary>Work that the frame loop waits for before the next frame (web requests).</summary>
        internal static void Track(Task task) { lock (pending) pending.Add(task); }

        // ------------------------------------------------------------------ coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner?.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (var c in coroutines) if (ReferenceEquals(c.owner, owner)) c.done = true;
        }

        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { LogError(e); c.done = true; return; }
                if (c.done) return;
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { c.done = true; return; }
                    continue;
                }
                var y = top.Current;
                c.wait = y;
                c.yieldFrame = frameCount;
                switch (y)
                {
                    case CustomYieldInstruction cy when !KeepWaiting(c, cy): continue;
                    case CustomYieldInstruction _: return;
                    case WaitForSeconds w: c.resumeAt = time + w.seconds; return;
                    case Coroutine other when other.done: continue;
                    case IEnumerator nested: c.stack.Push(nested); continue;
                    default: return;
                }
            }
        }

        /// <summary>A wait that throws is logged and ends its coroutine, and the frame goes on.</summary>
        static bool KeepWaiting(Coroutine c, CustomYieldInstruction cy)
        {
            try { return cy.keepWaiting; }
            catch (Exception e) { LogError(e); c.done = true; return true; }
        }

        static bool Ready(Coroutine c)
        {
            switch (c.wait)
            {
                case CustomYieldInstruction cy: return !KeepWaiting(c, cy);
                case WaitForSeconds _: return time >= c.resumeAt - 1e-9 && frameCount > c.yieldFrame;
                case Coroutine other: return other.done;
                case AsyncOperation op: return op.isDone;
                default: return frameCount > c.yieldFrame;
            }
        }

        // ------------------------------------------------------------------ frames

        internal static void WaitPending()
        {
            Task[] tasks;
            lock (pending) { tasks = pending.ToArray(); pending.Clear(); }
            if (tasks.Length > 0) Task.WaitAll(tasks, TimeSpan.FromSeconds(60));
        }

        /// <summary>Runs one frame (or more), as Unity's player loop does.</summary>
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) StepOne();
        }

        static void StepOne()
        {
            // Before anything else in the frame, this waits for all tracked tasks, for up to 60 s
            // of real time at each call. Unity does not do this: its frames keep running while web
            // requests are still in flight.
            WaitPending();
            frameCount++;
            // The clock moves by exactly FrameTime on every step, however long the frame takes in
            // real time. In Unity, frame time follows the real duration of each frame.
            time += FrameTime;
            var actions = nextFrame.ToList(); nextFrame.Clear();
            foreach (var a in actions)
            {
                try { a(); } catch (Exception e) { LogError(e); }
            }

            Pointer.SendMouseEvents();
            foreach (var mb in behaviours.ToList())
                if (mb && !mb.started && mb.awoken && mb.isActiveAndEnabled && !mb.gameObject.isAsset)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            Pointer.ProcessUi();
            foreach (var mb in behaviours.ToList())
                if (mb && mb.started && mb.isActiveAndEnabled && !mb.gameObject.isAsset) Call(mb, "Update");
            foreach (var c in coroutines.ToList())
                if (!c.done && c.owner && Ready(c)) Advance(c);
            coroutines.RemoveAll(c => c.done || !c.owner);
            foreach (var go in objects.ToList())
                if (!go.isAsset && go.activeInHierarchy)
                    foreach (var a in go.components.OfType<Animator>()) if (a.enabled) a.Tick(FrameTime);
            foreach (var mb in behaviours.ToList())
                if (mb && mb.started && mb.isActiveAndEnabled && !mb.gameObject.isAsset) Call(mb, "LateUpdate");
            Pointer.EndFrame();
            ProcessDestroyQueue();
            DoSceneLoad();
        }

        /// <summary>Runs frames for the given game time.</summary>
        public static void Wait(float seconds)
        {
            double until = time + seconds - 1e-9;
            while (time < until) StepOne();
        }

        /// <summary>Runs frames until the condition holds or the game time runs out; tells which.</summary>
        public static bool WaitUntil(Func<bool> condition, float maxSeconds)
        {
            double until = time + maxSeconds;
            while (!condition())
            {
                if (time >= until) return false;
                StepOne();
            }
            return true;
        }

        // ------------------------------------------------------------------ queries

        /// <summary>The live objects of the loaded scenes (not prefabs), in creation order.</summary>
        public static IEnumerable<GameObject> Objects => objects.Where(o => !o.isAsset && !o.destroyed).ToList();

        internal static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                bool rootOnly = name.StartsWith("/");
                var parts = name.TrimStart('/').Split('/', 2);
                foreach (var go in Objects)
                {
                    if (go.name != parts[0] || rootOnly && go.transform.parent != null) continue;
                    var t = go.transform.Find(parts[1]);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        /// <summary>The path of an object from its root, as "a/b/c".</summary>
        public static string PathOf(GameObject go) =>
            go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;

        // ------------------------------------------------------------------ Instantiate

        internal static Object Instantiate(Object original, Transform parent)
        {
            var sourceGo = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            int mark = built.Count;
            buildDepth++;
            GameObject clone;
            try
            {
                clone = CloneTree(sourceGo, map);
                clone.name = sourceGo.name + "(Clone)";
                foreach (var pair in map.ToList())
                    if (pair.Key is Component src && !(src is Transform)) CopyFields(src, (Component)pair.Value, map);
                if (parent != null) clone.transform.SetParent(parent, false);
            }
            finally { buildDepth--; }
            built.RemoveRange(mark, built.Count - mark);
            if (buildDepth > 0) built.Add(clone); // woken with the scene being built
            else
            {
                foreach (var go in map.Values.OfType<GameObject>()) go.woken = true;
                if (clone.activeInHierarchy) Activate(clone);
            }
            return original is GameObject ? clone : map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, src.transform.GetType());
            go.tag = src.tag;
            go.activeSelfField = src.activeSelfField;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (var c in src.components)
            {
                if (c is Transform || !c) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                if (copy is MonoBehaviour mb) behaviours.Add(mb);
                map[c] = copy;
            }
            foreach (var child in src.transform.children)
            {
                var childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.SetParent(go.transform, false);
            }
            return go;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!Serializable(f.FieldType)) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Only structs from the UnityEngine namespace are copied. Any other struct field keeps
            // its default value in the clone. Unity copies custom [Serializable] structs too.
            if (t.IsValueType) return t.Namespace == "UnityEngine";
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            // Dictionaries are copied entry by entry, and their keys and values are not remapped
            // to the clone's objects. Unity's serializer skips Dictionary fields, so a Unity clone
            // keeps whatever its field initializer makes.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>)) return t.Namespace == "System.Collections.Generic";
            return (t.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Delegate).IsAssignableFrom(t) && t.Namespace != "UnityEngine.Events";
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map), i);
                    return arr;
                case IList list when value.GetType().IsGenericType:
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) copy.Add(CopyValue(item, map));
                    return copy;
                case IDictionary dict:
                    var d = (IDictionary)Activator.CreateInstance(value.GetType());
                    foreach (DictionaryEntry e in dict) d[e.Key] = e.Value;
                    return d;
                default:
                    if (value.GetType().IsValueType || value is string) return value;
                    var obj = Activator.CreateInstance(value.GetType(), true);
                    // Nested serializable objects get only their public fields copied. Private
                    // [SerializeField] fields keep their constructor values. Unity copies those
                    // private fields as well.
                    foreach (var f in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                        f.SetValue(obj, CopyValue(f.GetValue(value), map));
                    return obj;
            }
        }
    }

    // ---------------------------------------------------------------------- yield instructions

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int yieldFrame;
        internal double resumeAt;
        internal bool done;
        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; internal set; }
    }
}
