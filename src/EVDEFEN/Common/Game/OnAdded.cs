/*
 * Lets code learn about every live component of a type without searching the scene. Components
 * register and unregister themselves, and listeners get a lifecycle call with true or false as
 * that happens, plus a call whenever a component reports a change. TypeConnector<T> is the lazily
 * created shared entry point for one type and forwards every call to its Connection<T>, which owns
 * the component slots and the two listener chains. A late lifecycle subscriber is first replayed
 * every component already registered, so subscribing and registering may happen in either order.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using GALTARIO.Util;

namespace EVDEFEN.Common.Game
{

    /// <summary>
    /// Static fields belong to each closed generic type, so TypeConnector&lt;A&gt; and
    /// TypeConnector&lt;B&gt; keep separate instances, slots and listeners.
    /// </summary>
    public class TypeConnector<T> where T:Component 
    {
		static Logger logger = LogManager.GetCurrentClassLogger ();

        static TypeConnector<T> _instance;
        Connection<T> connection = new Connection<T>();

        private TypeConnector()
        {
            
        }

        public static TypeConnector<T> Instance
        {
            get
            {
                if (_instance == null)
                {
					logger.Log("Create ObjectConnector for type {0}", typeof(T).Name);
                    _instance = new TypeConnector<T>();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Before this returns, the lifecycle callback is called with true once for each component
        /// already registered. Passing the same delegate again is refused and logged.
        /// </summary>
        public void SubscribeToTopic(OnComponent<T> lifecycleCallback, OnChanged<T> stateChangeCallback = null)
        {
            connection.AddListener(lifecycleCallback, stateChangeCallback);
        }

        /// <summary>
        /// Delegates are matched by target and method, so a newly created lambda will not remove an
        /// earlier one. Removing a listener sends it no false calls.
        /// </summary>
        public void UnsubscribeFromTopic(OnComponent<T> lifecycleCallback, OnChanged<T> stateChangeCallback = null)
        {
            connection.RemoveListener(lifecycleCallback, stateChangeCallback);
        }

        public void RegisterTopic(T component)
        {
            connection.AddComponent(component);
        }

        public void UnregisterTopic(T component)
        {
            connection.RemoveComponent(component);
        }

        /// <summary>
        /// Only state-change listeners hear this, and the context is passed through unchanged.
        /// </summary>
        public void NotifyTopicChanged(T component, object context)
        {
			logger.Log("nofity component={0} context={1}", component.name, context);
            connection.NotifyListeners(component, context);
        }
    }

    class Connection<T> where T : Component
    {
		static Logger logger = LogManager.GetCurrentClassLogger ();
        /// <summary>
        /// A removed component leaves a null hole instead of shifting the list, and the next added
        /// component fills the first hole. Example: removing B from [A, B, C] gives [A, null, C]
        /// with a count of 2, then adding D gives [A, D, C] with a count of 3.
        /// </summary>
        List<T> components = new List<T>(1);

        OnComponent<T> lifecycleListeners;
        OnChanged<T> stateChangeListeners;

        /// <summary>
        /// Counts live entries, because components.Count also counts the holes.
        /// </summary>
        int componentCount;

        public Connection()
        {
        }

        public int ComponentCount { get { return componentCount; } }

        public int lifecycleListenerCount
        {
            get { return lifecycleListeners == null ? 0 : lifecycleListeners.GetInvocationList().Length; }
        }
        public int stateChangeListenerCount
        {
            get { return stateChangeListeners == null ? 0 : stateChangeListeners.GetInvocationList().Length; }
        }

        public void AddComponent(T component)
        {
            // Registering a component that is already held does nothing and notifies nobody.
            if (!components.Contains(component))
            {
                bool addedAtNullIndex = false;
                for (int i = 0; i < components.Count; i++)
                {
                    if (components[i] == null)
                    {
                        components[i] = component;
                        addedAtNullIndex = true;
                        break;
                    }
                }
                if (!addedAtNullIndex)
                {
                    components.Insert(components.Count, component);
                }
                componentCount++;
                // Listeners are called after the component is stored and counted, so
                // ComponentCount already includes it.
                Enabled(component);
            }
        }

        public void RemoveComponent(T component)
        {
            for (int i = 0; i < components.Count; i++)
            {
                // Only the first matching slot is cleared. A component that is not found changes
                // nothing and sends no call.
                if (components[i] == component)
                {
                    components[i] = null;
                    componentCount--;
                    Disabled(component);
                    return;
                }
            }
        }

        public void NotifyListeners(T component, object context)
        {
            if (stateChangeListeners != null)
            {
                notifyStateChange(component, context);
            }
        }

        public void AddListener(OnComponent<T> lifecycleCallback, OnChanged<T> stateChangeCallback)
        {
            if (canAdd(lifecycleListeners, lifecycleCallback))
            {
                lifecycleListeners += lifecycleCallback;
                // Only the new callback gets the replay, so existing listeners are not told again
                // about components they already know.
                notifyEnabled(lifecycleCallback);
            }
            // A null state callback passes this check, and += null leaves the chain unchanged.
            if (canAdd(stateChangeListeners, stateChangeCallback))
            {
                stateChangeListeners += stateChangeCallback;
            }
        }

        public void RemoveListener(OnComponent<T> lifecycleCallback, OnChanged<T> stateChangeCallback)
        {
            if (lifecycleCallback != null)
            {
                lifecycleListeners -= lifecycleCallback;
            }
            if (stateChangeCallback != null)
            {
                stateChangeListeners -= stateChangeCallback;
            }
        }

        private void Enabled(T component)
        {
            notifyEnabled(component, true);
        }

        private void Disabled(T component)
        {
            notifyEnabled(component, false);
        }

        private void notifyEnabled(OnComponent<T> callback)
        {
            if (callback != null)
            {
                for (int i = 0; i < components.Count; i++)
                {
                    // Holes left by removals are skipped during the replay.
                    if (components[i] != null)
                    {
                        notifyEnabled(callback, components[i], true);
                    }
                }
            }
        }

        private void notifyEnabled(T component, bool enabled)
        {
            if (lifecycleListeners != null)
            {
                notifyEnabled(lifecycleListeners, component, enabled);
            }
        }

        private void notifyStateChange(T component, object context)
        {
            if (stateChangeListeners != null)
            {
                stateChangeListeners(component, context);
            }
        }

        /// <summary>
        /// A multicast call runs listeners in subscription order. If one throws, later ones are not
        /// reached and the exception goes to whoever registered or removed the component.
        /// </summary>
        static void notifyEnabled(OnComponent<T> callback, T component, bool enabled)
        {
            callback(component, enabled);
        }

        static bool canAdd(Delegate current, Delegate proposal)
        {
            if (current != null)
            {
                Delegate[] delegates = current.GetInvocationList();
                for (int i = 0; i < delegates.Length; i++)
                {
                    // Delegate equality compares both target and method, so the same method on two
                    // different objects counts as two listeners.
                    if (delegates[i] == proposal)
                    {
						logger.LogError("skip duplicate delegate");
                        return false;
                    }
                }
            }
            return true;
        }
    }

}
