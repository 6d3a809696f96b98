// Stands in for the Unity player loop. The host (the example or a test) drives it: Reset() clears
// every stand-in between runs, Step() runs one frame (Start, Update, coroutines, Invoke,
// LateUpdate, end of frame, destruction), Run()/RunFor() run several.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal float resumeAt;
        internal bool done;
    }

    public static class EngineLoop
    {
        /// <summary>Raised by Reset so that each stand-in can clear its own static state.</summary>
        internal static event Action Resetting;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<(Object target, float at)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static bool inEndOfFrame;

        public const float DefaultDeltaTime = 1f / 60f;

        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) DestroyNow(go);
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            Time.ResetClock();
            Resetting?.Invoke();
        }

        public static void Run(int frames, float deltaTime = DefaultDeltaTime)
        {
            for (int i = 0; i < frames; i++) Step(deltaTime);
        }

        public static void RunFor(float seconds, float deltaTime = DefaultDeltaTime)
        {
            int frames = Mathf.CeilToInt(seconds / deltaTime - 1e-4f);
            Run(Math.Max(frames, 1), deltaTime);
        }

        public static void Step(float deltaTime = DefaultDeltaTime)
        {
            DestroyDue();
            SceneManagement.SceneManager.LoadPending();
            Time.Advance(deltaTime);
            foreach (MonoBehaviour mb in Behaviours())
                if (!mb.started && Runnable(mb)) { mb.started = true; Call(mb, "Start"); }
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.started && Runnable(mb)) Call(mb, "Update");
            ResumeCoroutines(c => c.waitingFor == null || (c.waitingFor is WaitForSeconds && Time.time >= c.resumeAt - 1e-5f)
                                  || (c.waitingFor is Coroutine inner && inner.done) || (c.waitingFor is CustomYieldInstruction y && !y.keepWaiting));
            RunInvokes();
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.started && Runnable(mb)) Call(mb, "LateUpdate");
            inEndOfFrame = true;
            ResumeCoroutines(c => c.waitingFor is WaitForEndOfFrame);
            inEndOfFrame = false;
            DestroyDue();
            Input.EndFrame();
        }

        /// <summary>What the host destroyed between frames goes before the next frame starts.</summary>
        static void DestroyDue()
        {
            foreach (var entry in destroyQueue.ToArray())
                if (entry.at <= Time.time + 1e-5f) { destroyQueue.Remove(entry); DestroyNow(entry.target); }
        }

        static bool Runnable(MonoBehaviour mb) => Object.Alive(mb) && mb.enabled && mb.awoken && mb.gameObject.activeInHierarchy;

        static IEnumerable<MonoBehaviour> Behaviours() =>
            objects.ToArray().Where(g => !g.destroyed).SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray());

        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(g => !g.destroyed && !g.IsAsset).ToArray();
        internal static void Register(GameObject go) => objects.Add(go);
        internal static int RootIndex(Transform t) => objects.Where(g => g.transform.parent == null).ToList().IndexOf(t.gameObject);

        internal static void MarkAsset(GameObject root)
        {
            root.isAsset = true;
            foreach (GameObject go in root.SelfAndDescendants(true)) objects.Remove(go);
        }

        // Messages ------------------------------------------------------------------------------

        internal static MethodInfo FindMethod(Type type, string name, int maxArgs)
        {
            var key = (type, name, maxArgs);
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                         .Where(m => m.Name == name && m.GetParameters().Length <= maxArgs)
                         .OrderByDescending(m => m.GetParameters().Length).FirstOrDefault();
            return methods[key] = found;
        }

        /// <summary>Calls a message method by name (private too, base classes included).</summary>
        internal static bool Call(Behaviour target, string name, object arg = null)
        {
            MethodInfo m = FindMethod(target.GetType(), name, arg == null ? 0 : 1);
            if (m == null) return false;
            object[] args = m.GetParameters().Length == 1 ? new[] { arg } : null;
            object result;
            try { result = m.Invoke(target, args); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
            // Any message that returns an IEnumerator starts a coroutine here, Awake and Update
            // included; Unity does this for Start but reports an error for Awake and Update.
            if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
            return true;
        }

        // Lifecycle -----------------------------------------------------------------------------

        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.awoken) return;
            mb.awoken = true;
            Call(mb, "Awake");
            if (Object.Alive(mb) && mb.isActiveAndEnabled) Call(mb, "OnEnable");
        }

        internal static Dictionary<Behaviour, bool> ActiveStates(GameObject root) =>
            root.SelfAndDescendants(true).SelectMany(g => g.components.OfType<Behaviour>()).ToDictionary(b => b, b => b.isActiveAndEnabled);

        internal static void ApplyActivation(GameObject root, Dictionary<Behaviour, bool> before)
        {
            if (root.IsAsset || root.destroyed) return;
            foreach (GameObject go in root.SelfAndDescendants(true).ToArray())
            {
                if (go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray())
                    {
                        if (c is MonoBehaviour mb && !mb.awoken) Wake(mb);
                        else if (c is MonoBehaviour m2 && before.TryGetValue(m2, out bool was) && !was && m2.isActiveAndEnabled) Call(m2, "OnEnable");
                    }
                else
                    foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
                        if (before.TryGetValue(mb, out bool was) && was)
                        {
                            StopCoroutines(c => c.owner == mb);
                            if (mb.awoken) Call(mb, "OnDisable");
                        }
            }
        }

        internal static void ScheduleDestroy(Object target, float delay) => destroyQueue.Add((target, Time.time + delay));

        internal static void DestroyNow(Object target)
        {
            if (!Object.Alive(target)) return;
            if (target is GameObject go)
            {
                foreach (Transform child in go.transform.childList.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) DestroyComponent(c);
                go.transform.parentTransform?.childList.Remove(go.transform);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (target is Component c)
            {
                DestroyComponent(c);
                c.gameObject?.components.Remove(c);
            }
            else target.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb && mb.awoken)
            {
                if (mb.isActiveAndEnabled) Call(mb, "OnDisable");
                Call(mb, "OnDestroy");
            }
            StopCoroutines(co => co.owner == c);
            invokes.RemoveAll(i => i.owner == c);
            c.destroyed = true;
        }

        // Coroutines ----------------------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(Predicate<Coroutine> match)
        {
            foreach (Coroutine co in coroutines.Where(c => match(c)).ToArray()) { co.done = true; coroutines.Remove(co); }
        }

        static void ResumeCoroutines(Func<Coroutine, bool> ready)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (!co.done && coroutines.Contains(co) && ready(co)) Advance(co);
        }

        static void Advance(Coroutine co)
        {
            co.waitingFor = null;
            while (!co.done && co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                if (!top.MoveNext()) { co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waitingFor = y;
                if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
                if (y is WaitForEndOfFrame && inEndOfFrame) co.waitingFor = null;
                return;
            }
            co.done = true;
            coroutines.Remove(co);
        }

        // Invoke --------------------------------------------------------------------------------

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay) => invokes.Add((owner, method, Time.time + delay));

        static void RunInvokes()
        {
            foreach (var entry in invokes.ToArray())
            {
                if (entry.at > Time.time + 1e-5f || !invokes.Contains(entry)) continue;
                invokes.Remove(entry);
                if (Object.Alive(entry.owner) && entry.owner.isActiveAndEnabled) Call(entry.owner, entry.method);
            }
        }
    }
}
