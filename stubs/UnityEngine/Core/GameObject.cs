// Stand-in for the Unity engine: GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        [ThreadStatic] internal static GameObject constructingOwner;
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene, keep;
        bool activeFlag = true;
        Transform tr;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool rect)
        {
            this.name = name;
            inScene = !Engine.assetMode;
            tr = (Transform)Create(rect ? typeof(RectTransform) : typeof(Transform));
            components.Add(tr);
            if (inScene) { Engine.roots.Add(this); Engine.version++; }
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted as a tag here, unlike Unity, which gives an error for a tag that
        /// is not defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored here, unlike Unity, which only allows layers 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public bool isStatic { get; set; }
        public bool activeSelf => activeFlag;
        public bool activeInHierarchy
        {
            get
            {
                for (var t = tr; t != null; t = t.parentT) if (!t.owner.activeFlag) return false;
                return true;
            }
        }
        internal bool IsLive => inScene && !destroyed && activeInHierarchy;

        public void SetActive(bool value)
        {
            if (activeFlag == value) return;
            bool was = IsLive;
            activeFlag = value;
            if (was != IsLive) Engine.ActivationChanged(this, !was);
        }

        /// <summary>
        /// This only compares strings. Unity also logs an error when the tag is not defined.
        /// </summary>
        public bool CompareTag(string tag) => this.tag == tag;

        internal Component Create(Type type)
        {
            var prev = constructingOwner;
            constructingOwner = this;
            try { return (Component)Cloner.InitSerialized(Activator.CreateInstance(type, true), 0); }
            finally { constructingOwner = prev; }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        /// <summary>
        /// DisallowMultipleComponent is not checked here, so a second component of such a type is
        /// added. Unity refuses it.
        /// </summary>
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return tr;
            if (componentType == typeof(RectTransform)) return tr as RectTransform ?? ToRect();
            if (componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
            {
                Debug.LogError("AddComponent: '" + componentType + "' is not a component type");
                return null;
            }
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { r.m_Type0, r.m_Type1 })
                    if (req != null && GetComponent(req) == null)
                    {
                        var added = AddComponent(req);
                        if (Engine.Building && added != null) Engine.autoAdded.Add(added);
                    }
            var c = Create(componentType);
            components.Add(c);
            Engine.version++;
            if (!Engine.Building && IsLive) Engine.WakeAndEnable(c);
            return c;
        }

        RectTransform ToRect()
        {
            var r = (RectTransform)Create(typeof(RectTransform));
            r.CopyFrom(tr);
            components[0] = r;
            Engine.version++;
            tr.destroyed = true;
            tr = r;
            return r;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t) return t;
            return default(T);
        }
        public T[] GetComponents<T>() { var l = new List<T>(); GetComponents(l); return l.ToArray(); }
        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (var c in components) if (c is T t) results.Add(t);
        }

        internal void Collect(Type type, bool includeInactive, List<Component> result, bool first)
        {
            if (!includeInactive && !activeFlag) return;
            foreach (var c in components)
                if (type.IsInstanceOfType(c)) { result.Add(c); if (first) return; }
            foreach (var t in tr.children)
            {
                t.owner.Collect(type, includeInactive, result, first);
                if (first && result.Count > 0) return;
            }
        }
        Component[] InChildren(Type type, bool includeInactive, bool first)
        {
            var l = new List<Component>();
            if (includeInactive || activeInHierarchy) Collect(type, includeInactive, l, first);
            return l.ToArray();
        }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) { var a = InChildren(typeof(T), includeInactive, true); return a.Length > 0 ? (T)(object)a[0] : default(T); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive) => InChildren(type, includeInactive, false);
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Array.ConvertAll(InChildren(typeof(T), includeInactive, false), c => (T)(object)c);

        public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
        {
            var l = new List<Component>();
            for (var t = tr; t != null; t = t.parentT)
                if (includeInactive || t.owner.activeInHierarchy)
                    foreach (var c in t.owner.components) if (type.IsInstanceOfType(c)) l.Add(c);
            return l.ToArray();
        }
        public Component GetComponentInParent(Type type) { var a = GetComponentsInParent(type); return a.Length > 0 ? a[0] : null; }
        public T GetComponentInParent<T>() { var c = GetComponentInParent(typeof(T)); return c == null ? default(T) : (T)(object)c; }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool got = IsLive && Messages.Send(this, methodName, value);
            if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool got = IsLive && Broadcast(methodName, parameter);
            if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
        bool Broadcast(string methodName, object parameter)
        {
            if (!activeFlag || destroyed) return false;
            bool got = Messages.Send(this, methodName, parameter);
            foreach (var t in tr.children.ToArray()) got |= t.owner.Broadcast(methodName, parameter);
            return got;
        }

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rooted = name.StartsWith("/");
            var parts = name.TrimStart('/').Split('/');
            foreach (var g in Engine.AllLive())
            {
                var t = g.tr;
                int i = parts.Length - 1;
                while (i >= 0 && t != null && t.owner.name == parts[i]) { t = t.parentT; i--; }
                if (i < 0 && (!rooted || t == null)) return g;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        /// <summary>
        /// An undefined tag gives null here, and an empty array in FindGameObjectsWithTag, unlike
        /// Unity, which throws a UnityException for it.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var g in Engine.AllLive()) if (g.tag == tag) return g;
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var l = new List<GameObject>();
            foreach (var g in Engine.AllLive()) if (g.tag == tag) l.Add(g);
            return l.ToArray();
        }
    }
}
