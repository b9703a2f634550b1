// Stand-in for the Unity engine's player loop: a headless engine that builds scenes from builders the
// host registers, sends the lifecycle messages in Unity's order, runs coroutines, invokes, physics and
// animators on a frame loop, clones object trees for Instantiate and destroys what a scene load drops.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Headless
{
    public static class Engine
    {
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Component> components = new List<Component>();
        static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<(Object target, float time)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static string pendingScene;
        static AsyncOperation pendingOperation;
        static bool deferring;

        /// <summary>Every exception a script threw and every error the engine logged, in order.</summary>
        public static readonly List<string> errors = new List<string>();
        public static int frameCount { get; private set; }
        public static string activeScene { get; private set; }
        public static bool quitRequested { get; internal set; }

        // ---------- host API ----------
        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>Turns a built object tree into a prefab asset; with a path, Resources.Load finds it.</summary>
        public static GameObject Prefab(GameObject prefab, string path = null)
        {
            MarkAsset(prefab.transform);
            roots.Remove(prefab);
            if (path != null) resources[path] = prefab;
            return prefab;
        }

        static void MarkAsset(Transform t)
        {
            t.gameObject.isAsset = true;
            components.RemoveAll(c => c.gameObject == t.gameObject);
            foreach (var child in t.children) MarkAsset(child);
        }

        public static IEnumerable<GameObject> Roots => roots.Where(r => !r.destroyed).ToArray();

        public static void Run(float seconds, float dt = 1f / 30f)
        {
            for (float t = 0; t < seconds - 1e-4f; t += dt) Frame(dt);
        }

        public static void Frame(float dt)
        {
            if (pendingScene != null) DoLoadScene();
            Time.unscaledDeltaTime = dt;
            Time.realtimeSinceStartup += dt;
            Time.deltaTimeValue = dt * Time.timeScale;
            Time.timeValue += Time.deltaTimeValue;

            foreach (var mb in Live<MonoBehaviour>())
                if (!mb.started && mb.awoken && mb.enabled) { mb.started = true; Send(mb, "Start"); }

            Time.fixedAccumulator += Time.deltaTimeValue;
            // Fixed steps repeat until the accumulated scaled time is used up, with no limit per
            // frame. Unity caps what one frame can add through Time.maximumDeltaTime, so a long dt
            // here gives more FixedUpdate and physics steps than Unity would.
            while (Time.fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0)
            {
                Time.fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                foreach (var mb in Live<MonoBehaviour>()) if (mb.started && mb.enabled) Send(mb, "FixedUpdate");
                Physics.Step(Time.fixedDeltaTime, LiveComponents());
                Time.inFixedStep = false;
            }

            foreach (var mb in Live<MonoBehaviour>()) if (mb.started && mb.enabled) Send(mb, "Update");
            RunCoroutines();
            RunInvokes();
            foreach (var animator in Live<Animator>()) if (animator.enabled) animator.Tick(Time.deltaTimeValue);
            foreach (var mb in Live<MonoBehaviour>()) if (mb.started && mb.enabled) Send(mb, "LateUpdate");
            RunDestroyQueue(false);
            frameCount++;
        }

        public static void ApplicationPause(bool paused) => Broadcast("OnApplicationPause", paused);

        public static void ApplicationQuit() => Broadcast("OnApplicationQuit");

        static void Broadcast(string message, params object[] args)
        {
            foreach (var mb in Live<MonoBehaviour>()) Send(mb, message, args);
        }

        /// <summary>Destroys every object and forgets scenes, prefabs and time, for a fresh start.</summary>
        public static void Reset()
        {
            foreach (var root in roots.ToArray()) DestroyNow(root);
            roots.Clear(); components.Clear(); invokes.Clear(); destroyQueue.Clear();
            scenes.Clear(); resources.Clear(); errors.Clear();
            pendingScene = null; pendingOperation = null; deferring = false; quitRequested = false;
            activeScene = null; frameCount = 0;
            Time.Reset();
            AudioSource.played.Clear();
        }

        // ---------- scenes ----------
        internal static AsyncOperation RequestScene(string name)
        {
            if (!scenes.ContainsKey(name)) { LogError("Scene '" + name + "' couldn't be loaded: no builder is registered for it"); return new AsyncOperation { isDone = true }; }
            pendingScene = name;
            pendingOperation = new AsyncOperation { progress = 0.9f };
            return pendingOperation;
        }

        static void DoLoadScene()
        {
            string name = pendingScene;
            var operation = pendingOperation;
            pendingScene = null;
            foreach (var root in roots.ToArray()) if (!root.keepOnLoad) DestroyNow(root);
            RunDestroyQueue(true);
            activeScene = name;
            int firstNew = roots.Count;
            deferring = true;
            try { scenes[name](); }
            finally { deferring = false; }
            foreach (var root in roots.Skip(firstNew).ToArray()) if (root.activeInHierarchy) Activate(root);
            operation.progress = 1f;
            operation.isDone = true;
        }

        // ---------- object lifecycle ----------
        internal static void Created(GameObject go) => roots.Add(go);
        internal static void AddRoot(GameObject go) { if (!go.isAsset && !roots.Contains(go)) roots.Add(go); }
        internal static void RemoveRoot(GameObject go) => roots.Remove(go);

        internal static void ComponentAdded(Component c)
        {
            if (c.gameObject.isAsset) return;
            components.Add(c);
            if (!deferring && c is MonoBehaviour mb && c.gameObject.activeInHierarchy) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
            if (mb.enabled && mb.gameObject.activeInHierarchy && !mb.destroyed) Send(mb, "OnEnable");
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (deferring || go.isAsset) return;
            if (nowActive) Activate(go); else Deactivate(go);
        }

        static void Activate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (c is MonoBehaviour mb && !mb.destroyed) Wake(mb);
                else if (c is Animator animator) animator.Rebind();
            }
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf && go.activeInHierarchy) Activate(child.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (c.awoken && c.enabled) Send(c, "OnDisable");
                foreach (var routine in c.coroutines) routine.done = true;
                c.coroutines.Clear();
            }
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        internal static void EnabledChanged(Behaviour b, bool enabled)
        {
            if (deferring || !(b is MonoBehaviour mb) || !mb.awoken || !b.gameObject.activeInHierarchy) return;
            Send(mb, enabled ? "OnEnable" : "OnDisable");
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            var go = target is Component c ? c.gameObject : target as GameObject;
            if (go == null) return;
            if (go.transform.parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects"); return; }
            go.keepOnLoad = true;
        }

        internal static void Destroy(Object target, float delay)
        {
            if (!target) return;
            destroyQueue.Add((target, Time.timeValue + delay));
        }

        static void RunDestroyQueue(bool all)
        {
            var due = destroyQueue.Where(d => all || d.time <= Time.timeValue).ToList();
            destroyQueue.RemoveAll(d => due.Contains(d));
            foreach (var (target, _) in due) DestroyNow(target);
        }

        static void DestroyNow(Object target)
        {
            if (!target) return;
            if (target is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                DestroyTree(go);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                roots.Remove(go);
            }
            else if (target is Component c)
            {
                if (c is MonoBehaviour mb && mb.awoken && mb.enabled && c.gameObject.activeInHierarchy) Send(mb, "OnDisable");
                if (c is MonoBehaviour awake && awake.awoken) Send(awake, "OnDestroy");
                c.gameObject.components.Remove(c);
                components.Remove(c);
                c.destroyed = true;
            }
            else target.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var c in go.components)
            {
                if (c is MonoBehaviour mb && mb.awoken) Send(mb, "OnDestroy");
                c.destroyed = true;
                components.Remove(c);
            }
            go.destroyed = true;
            invokes.RemoveAll(i => i.owner.gameObject == go);
            foreach (var child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
        }

        // ---------- queries ----------
        public static IEnumerable<Component> LiveComponents() =>
            components.Where(c => !c.destroyed && c.gameObject.activeInHierarchy).ToArray();

        static IEnumerable<T> Live<T>() where T : Component => LiveComponents().OfType<T>();

        // ---------- messages ----------
        internal static bool Send(MonoBehaviour target, string method, params object[] args)
        {
            var m = FindMethod(target.GetType(), method, args.Length);
            if (m == null && args.Length == 1) m = FindMethod(target.GetType(), method, 0);
            if (m == null) return false;
            try
            {
                var result = m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
                if (result is IEnumerator routine) StartCoroutine(target, routine);
            }
            catch (TargetInvocationException e) { LogError(target.GetType().Name + "." + method + ": " + e.InnerException); }
            catch (ArgumentException e) { LogError(target.GetType().Name + "." + method + ": " + e.Message); }
            return true;
        }

        static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            var key = (type, name, parameters);
            if (methods.TryGetValue(key, out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length == parameters);
                if (found != null) break;
            }
            return methods[key] = found;
        }

        internal static void LogError(string message)
        {
            errors.Add(message);
            Console.WriteLine("[error] " + message);
        }

        // ---------- coroutines and invokes ----------
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            Step(c);
            if (!c.done) owner.coroutines.Add(c);
            return c;
        }

        static void RunCoroutines()
        {
            foreach (var mb in Live<MonoBehaviour>())
            {
                foreach (var c in mb.coroutines.ToArray()) if (!c.done && Ready(c)) Step(c);
                mb.coroutines.RemoveAll(c => c.done);
            }
        }

        static bool Ready(Coroutine c)
        {
            switch (c.wait)
            {
                case WaitForSeconds _: return Time.timeValue >= c.resumeAt;
                case WaitForSecondsRealtime _: return Time.realtimeSinceStartup >= c.resumeAt;
                case Coroutine other: return other.done;
                case AsyncOperation op: return op.isDone;
                // Any other yield, including WaitForEndOfFrame and WaitForFixedUpdate, resumes on
                // the next frame's coroutine pass. Unity resumes WaitForEndOfFrame at the end of
                // the same frame and WaitForFixedUpdate after the next fixed step.
                default: return c.yieldedFrame < frameCount;
            }
        }

        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                bool moved;
                try { moved = c.stack.Peek().MoveNext(); }
                catch (Exception e) { LogError("Coroutine of " + c.owner.GetType().Name + ": " + e); c.done = true; return; }
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.done = true;
                    continue;
                }
                object y = c.stack.Peek().Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.wait = y;
                c.yieldedFrame = frameCount;
                if (y is WaitForSeconds w) c.resumeAt = Time.timeValue + w.seconds;
                if (y is WaitForSecondsRealtime r) c.resumeAt = Time.realtimeSinceStartup + r.seconds;
                return;
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay) => invokes.Add((owner, method, Time.timeValue + delay));
        internal static void CancelInvoke(MonoBehaviour owner) => invokes.RemoveAll(i => i.owner == owner);

        static void RunInvokes()
        {
            var due = invokes.Where(i => i.time <= Time.timeValue).ToList();
            invokes.RemoveAll(i => due.Contains(i));
            foreach (var (owner, method, _) in due)
                if (owner && owner.gameObject.activeInHierarchy) Send(owner, method);
        }

        // ---------- Instantiate ----------
        internal static T Instantiate<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            var sourceGo = original is Component oc ? oc.gameObject : original as GameObject;
            if (sourceGo == null) throw new ArgumentException("Instantiate takes a GameObject or a Component");
            var map = new Dictionary<Object, Object>();
            bool wasDeferring = deferring;
            deferring = true;
            GameObject clone;
            try
            {
                clone = CloneTree(sourceGo, map);
                clone.name = sourceGo.name + "(Clone)";
                if (parent != null) clone.transform.SetParent(parent, false);
                if (position.HasValue) clone.transform.position = position.Value;
                if (rotation.HasValue) clone.transform.rotation = rotation.Value;
                foreach (var pair in map) if (pair.Key is Component from && !(from is Transform)) Serialization.CopyFields(from, pair.Value, map);
            }
            finally { deferring = wasDeferring; }
            if (!deferring && clone.activeInHierarchy) Activate(clone);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes)
            {
                tag = source.tag,
                layer = source.layer
            };
            go.activeSelfValue = source.activeSelfValue;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            // Besides local position, rotation and scale, only sizeDelta is copied from a
            // RectTransform. Unity's Instantiate also copies its anchors and pivot.
            if (source.transform is RectTransform sr) ((RectTransform)go.transform).sizeDelta = sr.sizeDelta;
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                var copy = go.AddComponent(c.GetType());
                if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
                map[c] = copy;
            }
            foreach (var child in source.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }
    }
}
