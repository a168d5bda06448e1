/*
 * Base behaviour that exposes Unity's lifecycle hooks as overridable methods. It also supplies
 * static helpers for walking the transform hierarchy: finding the root, the nearest tagged
 * ancestor, tagged descendants including inactive ones, and a backslash-separated path name that
 * fullName caches per object.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

namespace EVDEFEN.Common
{
    public class UnityBehaviour : MonoBehaviour
    {
        [HideInInspector]
        public string _fullName = null;
        /// <summary>
        /// The path is built on first read and kept, so renaming or reparenting the object
        /// afterwards leaves the earlier value.
        /// </summary>
        public string fullName
        {
            get
            {
                if (_fullName == null)
                {
                    _fullName = GetHierarchy(gameObject);
                }
                return _fullName;
            }
            private set
            {
                _fullName = value;
            }
        }
        /// <summary>
        /// Unity calls these by name even when they are protected. Subclasses that override them
        /// should call the base version so that chained bookkeeping, such as the singleton slot
        /// handling, still runs.
        /// </summary>
        protected virtual void Awake()
        {
        }
        protected virtual void Start()
        {
        }
        protected virtual void OnEnable()
        {
        }
        protected virtual void OnDisable()
        {
        }
        protected virtual void OnDestroy()
        {
        }

        public static string GetHierarchy(Component component)
        {
            if (component == null)
            {
                return string.Empty;
            }
            return GetHierarchy(component.gameObject);
        }
        public static GameObject GetRoot(Component component)
        {
            if (component == null)
            {
                return null;
            }
            return GetRoot(component.gameObject);
        }
        /// <summary>
        /// Climbs parents until it reaches one with none. For Level\Enemy\Gun, passing Gun returns
        /// Level.
        /// </summary>
        public static GameObject GetRoot(GameObject obj)
        {
            if (obj == null)
            {
                return null;
            }
            if (obj.transform.parent == null)
            {
                return obj;
            }
            while (obj.transform.parent != null)
            {
                obj = obj.transform.parent.gameObject;
            }
            return obj;
        }
        public static List<GameObject> FindGameObjectsWithTag(GameObject root, string tag)
        {
            // Passing true includes inactive objects, unlike GameObject.FindGameObjectsWithTag.
            // The result also contains root itself and follows depth-first order with root first.
            Transform[] allTransforms = root.GetComponentsInChildren<Transform>(true);
            List<GameObject> ret = new List<GameObject>();
            for (int i = 0; i < allTransforms.Length; i++)
            {
                if (tag == allTransforms[i].gameObject.tag)
                {
                    ret.Add(allTransforms[i].gameObject);
                }
                else if (allTransforms[i].gameObject.tag != Tags._Untagged)
                {
                }
            }
            return ret;
        }
        public static GameObject FindGameObjectWithTag(GameObject root, string tag)
        {
            // Returns the first match in that order, so root wins if it carries the tag; with no
            // match it returns null.
            List<GameObject> hits = FindGameObjectsWithTag(root, tag);
            if (hits.Count > 0)
            {
                return hits[0];
            }
            return null;
        }
        public static GameObject FindParentWithTag(GameObject child, string tag)
        {
            GameObject x = child;
            // Checks the child itself before its ancestors and returns the nearest match, or null
            // once it reaches a root without one.
            while (x != null)
            {
                if (x.gameObject.tag == tag)
                {
                    return x;
                }
                if (x.transform.parent == null)
                {
                    break;
                }
                x = x.transform.parent.gameObject;
            }
            return null;
        }


        public static string GetHierarchy(GameObject obj)
        {
            if (obj == null)
            {
                return string.Empty;
            }

            if (obj.transform.parent == null)
            {
                return obj.name;
            }

            // Each ancestor is prepended with a separator, so Gun under Enemy under Level becomes
            // Level\Enemy\Gun. A root object returns its bare name.
            StringBuilder builder = new StringBuilder(obj.name);
            while (obj.transform.parent != null)
            {
				obj = obj.transform.parent.gameObject;
                builder.Insert(0, '\\').Insert(0, obj.name);
            }
            return builder.ToString();
        }

    }

    /// <summary>
    /// Extension forms of the hierarchy helpers, for components and objects that are no
    /// UnityBehaviour.
    /// </summary>
    public static class UnityBehaviourExtensions
    {
        public static GameObject GetRoot(this Component component)
        {
            return UnityBehaviour.GetRoot(component);
        }

        public static GameObject FindParentWithTag(this GameObject child, string tag)
        {
            return UnityBehaviour.FindParentWithTag(child, tag);
        }

        public static GameObject FindGameObjectWithTag(this GameObject root, string tag)
        {
            return UnityBehaviour.FindGameObjectWithTag(root, tag);
        }
    }
}
