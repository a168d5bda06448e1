// Stand-in for the Unity engine: the player loop (lifecycle, frame order, coroutines, Invoke, Destroy, scene loads).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static bool assetMode;
        internal static int building;
        internal static bool Building => building > 0;
        internal static bool inStep, loading;
        internal static readonly List<Component> autoAdded = new List<Component>();

        static readonly LinkedList<Component> updates = new LinkedList<Component>(), lates = new LinkedList<Component>(), fixeds = new LinkedList<Component>();
        static readonly List<Component> pendingStart = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Inv> invokes = new List<Inv>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<KeyValuePair<Object, float>> delayed = new List<KeyValuePair<Object, float>>();
        static int pendingScene = -1;
        static AsyncOperation pendingOp;
        static long tick;

        sealed class Inv { public MonoBehaviour mb; public string name; public float due, rate; public bool gone; }
        enum Phase { Fixed, Update, End }

        // ---- lifecycle
        static Messages.Lifecycle L(Component c) => c.msgs ?? (c.msgs = Messages.Of(c.GetType()));

        static void Wake(Component c)
        {
            if (c.awoken || c.destroyed) return;
            c.awoken = true;
            Messages.Call(c, L(c).Awake);
        }
        internal static void Enable(Component c)
        {
            if (c.live || c.destroyed || !c.awoken || !c.IsEnabled || !c.owner.IsLive) return;
            c.live = true;
            var l = L(c);
            if (l.Update != null) c.nodeUpdate = updates.AddLast(c);
            if (l.LateUpdate != null || l.OnRenderObject != null) c.nodeLate = lates.AddLast(c);
            if (l.FixedUpdate != null) c.nodeFixed = fixeds.AddLast(c);
            if (!c.started) pendingStart.Add(c);
            Messages.Call(c, l.OnEnable);
        }
        internal static void Disable(Component c)
        {
            if (!c.live) return;
            c.live = false;
            if (c.nodeUpdate != null) { updates.Remove(c.nodeUpdate); c.nodeUpdate = null; }
            if (c.nodeLate != null) { lates.Remove(c.nodeLate); c.nodeLate = null; }
            if (c.nodeFixed != null) { fixeds.Remove(c.nodeFixed); c.nodeFixed = null; }
            Messages.Call(c, L(c).OnDisable);
        }
        internal static void WakeAndEnable(Component c)
        {
            Wake(c);
            Enable(c);
        }
        internal static void ActivationChanged(GameObject g, bool active)
        {
            version++;
            if (Building) return;
            if (active) Activate(g); else Deactivate(g);
        }
        internal static void Activate(GameObject g)
        {
            foreach (var c in g.components.ToArray())
            {
                if (!g.IsLive) return;
                WakeAndEnable(c);
            }
            foreach (var t in g.transform.children.ToArray()) if (t.owner.IsLive) Activate(t.owner);
        }
        static void Deactivate(GameObject g)
        {
            foreach (var c in g.components.ToArray())
            {
                Disable(c);
                if (c is MonoBehaviour mb) StopAll(mb);
            }
            foreach (var t in g.transform.children.ToArray()) Deactivate(t.owner);
        }

        // ---- registry
        // Live objects and per-type finds are cached until the scene changes (version).
        internal static int version;
        static int cachedVersion = -1;
        static List<GameObject> live;
        static readonly Dictionary<Type, List<Object>> finds = new Dictionary<Type, List<Object>>();

        internal static List<GameObject> AllLive()
        {
            if (cachedVersion == version && live != null) return live;
            var l = new List<GameObject>();
            void Walk(GameObject g)
            {
                if (!g.activeSelf || g.destroyed) return;
                l.Add(g);
                foreach (var t in g.transform.children) Walk(t.owner);
            }
            foreach (var r in roots) Walk(r);
            finds.Clear();
            cachedVersion = version;
            return live = l;
        }
        internal static List<Object> FindAll(Type type)
        {
            var all = AllLive();
            if (finds.TryGetValue(type, out var found)) return new List<Object>(found);
            var l = new List<Object>();
            if (typeof(Object).IsAssignableFrom(type) || type.IsInterface)
            {
                bool go = type.IsAssignableFrom(typeof(GameObject));
                foreach (var g in all)
                {
                    if (go) l.Add(g);
                    foreach (var c in g.components) if (type.IsInstanceOfType(c)) l.Add(c);
                }
            }
            finds[type] = l;
            return new List<Object>(l);
        }
        // The object at "Root/Child/..." below the first root of that name that has one passing `take`.
        internal static GameObject FindPath(IEnumerable<GameObject> from, string path, Func<GameObject, bool> take)
        {
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            foreach (var r in from)
            {
                if (r.name != first) continue;
                var t = slash < 0 ? r.transform : r.transform.Find(path.Substring(slash + 1));
                if (t != null && take(t.gameObject)) return t.gameObject;
            }
            return null;
        }
        internal static void DontDestroyOnLoad(Object target)
        {
            var g = target as GameObject ?? (target as Component)?.gameObject;
            if (g != null) g.transform.root.gameObject.keep = true;
        }

        // ---- destroy
        internal static void Destroy(Object o, float t)
        {
            if (!Object.Alive(o)) return;
            if (t > 0f) delayed.Add(new KeyValuePair<Object, float>(o, Time.time + t));
            else destroyQueue.Add(o);
        }
        internal static void DestroyNow(Object o)
        {
            if (!Object.Alive(o)) return;
            version++;
            if (o is GameObject g)
            {
                if (!g.inScene) { Debug.LogError("Destroying assets is not permitted to avoid data loss."); return; }
                if (g.IsLive) Deactivate(g);
                DestroyTree(g);
                var t = g.transform;
                if (t.parentT != null) t.parentT.children.Remove(t); else roots.Remove(g);
            }
            else if (o is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (o is Component c)
            {
                if (c.owner != null && !c.owner.inScene) { Debug.LogError("Destroying assets is not permitted to avoid data loss."); return; }
                Disable(c);
                if (c is MonoBehaviour mb) StopAll(mb);
                if (c.awoken) Messages.Call(c, L(c).OnDestroy);
                c.owner?.components.Remove(c);
                c.destroyed = true;
            }
            else if (!Resources.IsAsset(o)) o.destroyed = true;
            else Debug.LogError("Destroying assets is not permitted to avoid data loss.");
        }
        static void DestroyTree(GameObject g)
        {
            foreach (var c in g.components.ToArray()) if (c.awoken && !c.destroyed) Messages.Call(c, L(c).OnDestroy);
            foreach (var t in g.transform.children.ToArray()) DestroyTree(t.owner);
            foreach (var c in g.components) { c.destroyed = true; c.live = false; }
            g.destroyed = true;
        }
        static void RunDestroys()
        {
            for (int i = delayed.Count - 1; i >= 0; i--)
                if (delayed[i].Value <= Time.time + 1e-4f) { destroyQueue.Add(delayed[i].Key); delayed.RemoveAt(i); }
            while (destroyQueue.Count > 0)
            {
                var batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (var o in batch) DestroyNow(o);
            }
        }

        // ---- coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) return null;
            if (mb.destroyed || mb.owner == null || !mb.owner.IsLive)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = mb, routine = routine };
            (mb.routines ?? (mb.routines = new List<Coroutine>())).Add(co);
            coroutines.Add(co);
            Advance(co);
            return co;
        }
        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                bool more;
                try { more = co.routine.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; }
                if (co.done) return;
                if (!more) { Finish(co); return; }
                co.wait = co.routine.Current;
                co.yieldFrame = Time.frameCount;
                co.yieldTick = tick;
                switch (co.wait)
                {
                    case WaitForSeconds w: co.until = Time.time + w.seconds; return;
                    case Coroutine c:
                        if (c.done) continue;
                        c.waiters.Add(co); co.waitingOn = c; return;
                    case CustomYieldInstruction _: case AsyncOperation _: return;
                    case IEnumerator e:
                        var child = new Coroutine { owner = co.owner, routine = e };
                        co.owner.routines.Add(child);
                        coroutines.Add(child);
                        child.waiters.Add(co); co.waitingOn = child;
                        Advance(child);
                        if (child.done) continue;
                        return;
                    default: return;
                }
            }
        }
        static void Finish(Coroutine co)
        {
            co.done = true;
            co.owner.routines?.Remove(co);
            foreach (var w in co.waiters.ToArray())
                if (!w.done && w.waitingOn == co) { w.waitingOn = null; Advance(w); }
            co.waiters.Clear();
        }
        internal static void Stop(Coroutine co)
        {
            if (co.done) return;
            co.done = true;
            co.owner.routines?.Remove(co);
        }
        internal static void StopAll(MonoBehaviour mb)
        {
            if (mb.routines != null) foreach (var co in mb.routines.ToArray()) Stop(co);
        }
        static bool Ready(Coroutine co, Phase phase)
        {
            if (co.waitingOn != null) return false;
            switch (co.wait)
            {
                case WaitForFixedUpdate _: return phase == Phase.Fixed;
                case WaitForEndOfFrame _: return phase == Phase.End;
            }
            if (phase != Phase.Update || co.yieldFrame >= Time.frameCount) return false;
            switch (co.wait)
            {
                case WaitForSeconds _: return Time.time + 1e-4f >= co.until;
                case CustomYieldInstruction y: return !Safe(() => y.keepWaiting);
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }
        static bool Safe(Func<bool> f)
        {
            try { return f(); }
            catch (Exception e) { Debug.LogException(e); return false; }
        }
        static void RunCoroutines(Phase phase)
        {
            long t = ++tick;
            foreach (var co in coroutines.ToArray())
                if (!co.done && co.yieldTick < t && Ready(co, phase)) Advance(co);
            coroutines.RemoveAll(c => c.done);
        }

        // ---- Invoke
        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate)
        {
            if (mb.destroyed) return;
            invokes.Add(new Inv { mb = mb, name = name, due = Time.time + Math.Max(0f, time), rate = rate });
        }
        internal static void CancelInvoke(MonoBehaviour mb, string name)
        {
            foreach (var i in invokes) if (i.mb == mb && i.name == name) i.gone = true;
            invokes.RemoveAll(i => i.gone);
        }
        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (i.gone) continue;
                if (i.mb.destroyed) { i.gone = true; continue; }
                if (Time.time + 1e-4f < i.due || !i.mb.owner.IsLive) continue;
                if (i.rate > 0f) i.due += i.rate; else i.gone = true;
                Messages.CallByName(i.mb, i.name);
            }
            invokes.RemoveAll(i => i.gone);
        }

        // ---- frame
        static void Run(LinkedList<Component> list, Func<Messages.Lifecycle, Func<Component, object>> pick)
        {
            int n = list.Count;
            var buf = new Component[n];
            list.CopyTo(buf, 0);
            for (int i = 0; i < n; i++)
            {
                var c = buf[i];
                if (c.live && c.started && !c.destroyed) Messages.Call(c, pick(L(c)));
            }
        }
        static void RunStarts()
        {
            for (int i = 0; i < pendingStart.Count; i++)
            {
                var c = pendingStart[i];
                if (c.started || !c.live || c.destroyed) continue;
                c.started = true;
                var r = Messages.Call(c, L(c).Start);
                if (r is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e);
            }
            pendingStart.Clear();
        }

        internal static void Step()
        {
            Time.Advance();
            Input.Advance();
            inStep = true;
            try
            {
                // Fixed work runs exactly once a frame here, stepped by Time.deltaTime, and is
                // skipped while timeScale is zero. Unity instead runs FixedUpdate and physics zero
                // or more times a frame at fixedDeltaTime.
                if (Time.timeScale > 0f)
                {
                    Run(fixeds, l => l.FixedUpdate);
                    Physics.Step(Time.deltaTime);
                    RunCoroutines(Phase.Fixed);
                }
                // Start runs after the fixed phase, and Run skips components that have not started
                // yet. So a newly enabled component gets no FixedUpdate in its first frame. In
                // Unity, Start comes before a component's first FixedUpdate.
                RunStarts();
                Run(updates, l => l.Update);
                RunCoroutines(Phase.Update);
                RunInvokes();
                Run(lates, l => l.LateUpdate);
                Run(lates, l => l.OnRenderObject); // after rendering, as for one camera
                RunCoroutines(Phase.End);
                RunDestroys();
            }
            finally { inStep = false; }
            if (pendingScene >= 0)
            {
                int s = pendingScene;
                pendingScene = -1;
                DoLoad(s, true);
            }
        }

        // ---- scenes
        internal static AsyncOperation LoadScene(int index, bool atLaunch = false)
        {
            if (index < 0 || index >= SceneTable.Count) throw new ArgumentException("Scene index " + index + " is not in the scene table");
            var op = new AsyncOperation();
            if (inStep || loading) { pendingScene = index; pendingOp = op; }
            else { pendingOp = op; DoLoad(index, !atLaunch); }
            return op;
        }
        static void DoLoad(int index, bool sendLoaded)
        {
            var op = pendingOp;
            pendingOp = null;
            loading = true;
            try
            {
                // Kept roots survive the load, and every other root is destroyed at once before
                // the new scene is built.
                foreach (var r in roots.ToArray()) if (!r.keep) DestroyNow(r);
                SceneTable.loaded = index;
                var built = SceneTable.Build(index);
                foreach (var g in built) if (g.IsLive) Activate(g);
                if (sendLoaded)
                    foreach (var g in AllLive())
                        foreach (var c in g.components.ToArray())
                            if (c is MonoBehaviour && !c.destroyed) Messages.Call(c, L(c).OnLevelWasLoaded, index);
            }
            finally { loading = false; }
            if (op != null) op.Complete();
        }

        internal static void Reset()
        {
            version++;
            foreach (var r in roots.ToArray()) DestroyNow(r);
            roots.Clear(); updates.Clear(); lates.Clear(); fixeds.Clear(); pendingStart.Clear();
            coroutines.Clear(); invokes.Clear(); destroyQueue.Clear(); delayed.Clear();
            pendingScene = -1; pendingOp = null; autoAdded.Clear(); inStep = loading = assetMode = false; building = 0;
            SceneTable.loaded = -1;
        }
    }
}
