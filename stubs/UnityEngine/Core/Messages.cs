// Stand-in for the Unity engine: finding and calling message methods by name (cached per type).
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        internal sealed class Lifecycle
        {
            public Func<Component, object> Awake, OnEnable, Start, Update, LateUpdate, OnRenderObject, FixedUpdate, OnDisable, OnDestroy;
            public MethodInfo OnLevelWasLoaded;
        }

        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, Lifecycle> lifecycles = new Dictionary<Type, Lifecycle>();
        static readonly Dictionary<(Type, string), MethodInfo[]> byName = new Dictionary<(Type, string), MethodInfo[]>();
        static readonly object[] none = new object[0];

        // The methods of that name on the most-derived type declaring one (0 or 1 parameter).
        internal static MethodInfo[] Find(Type type, string name)
        {
            lock (byName)
            {
                if (byName.TryGetValue((type, name), out var found)) return found;
                found = new MethodInfo[0];
                for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
                {
                    var l = new List<MethodInfo>();
                    foreach (var m in t.GetMethods(Flags))
                        if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters) l.Add(m);
                    if (l.Count > 0) { found = l.ToArray(); break; }
                }
                byName[(type, name)] = found;
                return found;
            }
        }

        static MethodInfo Pick(MethodInfo[] ms, object value)
        {
            MethodInfo zero = null, one = null;
            foreach (var m in ms)
            {
                var ps = m.GetParameters();
                if (ps.Length == 0) zero = zero ?? m;
                else if (value == null || ps[0].ParameterType.IsInstanceOfType(value)) one = one ?? m;
            }
            return value != null ? one ?? zero : zero ?? one;
        }

        internal static Lifecycle Of(Type type)
        {
            lock (lifecycles)
            {
                if (lifecycles.TryGetValue(type, out var l)) return l;
                Func<Component, object> P(string n)
                {
                    var m = Array.Find(Find(type, n), x => x.GetParameters().Length == 0);
                    if (m == null) return null;
                    var p = Expression.Parameter(typeof(Component));
                    Expression call = Expression.Call(Expression.Convert(p, m.DeclaringType), m);
                    call = m.ReturnType == typeof(void) ? Expression.Block(call, Expression.Constant(null)) : (Expression)Expression.Convert(call, typeof(object));
                    return Expression.Lambda<Func<Component, object>>(call, p).Compile();
                }
                MethodInfo P1(string n) { var ms = Find(type, n); return ms.Length == 0 ? null : Pick(ms, 0); }
                l = new Lifecycle
                {
                    Awake = P("Awake"), OnEnable = P("OnEnable"), Start = P("Start"), Update = P("Update"),
                    LateUpdate = P("LateUpdate"), OnRenderObject = P("OnRenderObject"), FixedUpdate = P("FixedUpdate"), OnDisable = P("OnDisable"),
                    OnDestroy = P("OnDestroy"), OnLevelWasLoaded = P1("OnLevelWasLoaded"),
                };
                lifecycles[type] = l;
                return l;
            }
        }

        internal static object Call(Component c, Func<Component, object> f)
        {
            if (f == null) return null;
            try { return f(c); }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }

        // Calls m on target; an exception is logged, as the engine does, and the caller goes on.
        internal static object Call(object target, MethodInfo m, object value = null)
        {
            if (m == null) return null;
            try
            {
                var ps = m.GetParameters();
                object[] args = none;
                if (ps.Length == 1)
                    args = new object[] { value != null || !ps[0].ParameterType.IsValueType ? value : Activator.CreateInstance(ps[0].ParameterType) };
                return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }

        internal static bool Send(GameObject g, string name, object value)
        {
            bool got = false;
            foreach (var c in g.components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed) continue;
                var ms = Find(c.GetType(), name);
                if (ms.Length == 0) continue;
                got = true;
                Call(c, Pick(ms, value), value);
            }
            return got;
        }

        internal static void CallByName(MonoBehaviour mb, string name)
        {
            var ms = Find(mb.GetType(), name);
            if (ms.Length == 0) Debug.LogError("Trying to call method " + mb.GetType().Name + "." + name + " which does not exist");
            else Call(mb, Pick(ms, null));
        }
    }
}
