// Stand-in for the Unity engine: UnityEngine.Events (UnityAction, UnityEvent and its persistent calls).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    // A call set in a view (inspector wiring): a method of the target object's components (or of the
    // GameObject), "Type.Method" to name the component type; with `argument` the method gets that value
    // (converted to its parameter type), or with `objectArgument` that object, else the event's own
    // argument when it takes one.
    [Serializable]
    public class PersistentCall
    {
        public GameObject target;
        public string method;
        public string argument;
        public Object objectArgument;

        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal void Invoke(object[] args)
        {
            if (target == null || string.IsNullOrEmpty(method)) return;
            int dot = method.LastIndexOf('.');
            string typeName = dot < 0 ? null : method.Substring(0, dot), name = method.Substring(dot + 1);
            var candidates = new List<object> { target };
            candidates.AddRange(target.GetComponents<Component>());
            // This stub finds the method by name, checking the GameObject and then each of its
            // components in turn, calls the first one whose parameters fit, and converts a string
            // argument to that parameter's type. Unity's persistent call instead stores one target
            // object and one method signature chosen in the inspector, and keeps its argument
            // already typed.
            foreach (var o in candidates)
            {
                if (typeName != null && o.GetType().Name != typeName && o.GetType().FullName != typeName) continue;
                foreach (var m in o.GetType().GetMethods(Flags))
                {
                    if (m.Name != name || m.ContainsGenericParameters) continue;
                    var ps = m.GetParameters();
                    object[] call;
                    if (argument != null) { if (ps.Length != 1) continue; call = new[] { Convert(argument, ps[0].ParameterType) }; }
                    else if (objectArgument != null) { if (ps.Length != 1 || !ps[0].ParameterType.IsInstanceOfType(objectArgument)) continue; call = new object[] { objectArgument }; }
                    else if (ps.Length == 0) call = new object[0];
                    else if (ps.Length == args.Length && Fits(ps, args)) call = args;
                    else continue;
                    m.Invoke(o, BindingFlags.DoNotWrapExceptions, null, call, null);
                    return;
                }
            }
            Debug.LogError("UnityEvent: no method '" + method + "' fits on " + target.name);
        }

        static bool Fits(ParameterInfo[] ps, object[] args)
        {
            for (int i = 0; i < ps.Length; i++)
                if (args[i] == null ? ps[i].ParameterType.IsValueType : !ps[i].ParameterType.IsInstanceOfType(args[i])) return false;
            return true;
        }

        static object Convert(string s, Type t)
        {
            if (t == typeof(string)) return s;
            if (t.IsEnum) return Enum.Parse(t, s);
            return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        public List<PersistentCall> calls = new List<PersistentCall>();
        [NonSerialized] List<Delegate> listeners;

        List<Delegate> Listeners => listeners ??= new List<Delegate>();
        protected void Add(Delegate d) { if (d != null) Listeners.Add(d); }
        protected void Remove(Delegate d) => Listeners.RemoveAll(x => x.Equals(d));
        public void RemoveAllListeners() => listeners?.Clear();

        // Runs the persistent calls, then hands back the runtime listeners as they are now (they run after).
        protected Delegate[] Begin(params object[] args)
        {
            if (calls != null) foreach (var c in calls.ToArray()) c?.Invoke(args);
            return listeners == null ? Array.Empty<Delegate>() : listeners.ToArray();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() { foreach (UnityAction a in Begin()) a(); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Begin(new object[] { arg0 })) a(arg0); }
    }
}
