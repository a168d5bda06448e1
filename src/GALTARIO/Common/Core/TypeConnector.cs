/*
 * Keeps one publish/subscribe hub per topic type. A lazily created singleton for each TOPIC holds
 * the registered topic instances and two multicast listener chains. Registering an instance fires
 * the lifecycle chain with activated true, and unregistering fires it with false. A newly
 * subscribed lifecycle callback is at once replayed with every currently registered instance, so
 * late subscribers catch up. State changes go only to the change chain, through
 * NotifyTopicChanged. Every public method forwards to one private Connection that owns the list
 * and delegates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALTARIO.Util;


namespace GALTARIO.Common.Core
{
    public static class TypeConnectorExtension
    {
        /// <summary>
        /// Formats the absolute hash code as hex for log lines, so a hash of -255 gives "FF".
        /// </summary>
        public static string GetHashID(this ITopic instance)
        {
            return String.Format("{0:X}", Math.Abs(instance.GetHashCode()));
        }
    }

    public class TypeConnector<TOPIC> where TOPIC : ITopic
	{
        private static Logger logger = LogManager.GetCurrentClassLogger();

        private static TypeConnector<TOPIC> _instance;


        /// <summary>
        /// Static fields are per closed generic type, so each TOPIC gets its own instance, created
        /// on first access and returned on every later one.
        /// </summary>
        public static TypeConnector<TOPIC> Instance
        {
            get
            {
                if (_instance == null)
                {
                    if (logger.LogEnabled)
                        logger.Log("Create TypeConnector<{0}>", typeof (TOPIC).Name);

					_instance = new TypeConnector<TOPIC>();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Holds all instances and listeners for this TOPIC; every public method below simply
        /// delegates to it.
        /// </summary>
        private Connection<TOPIC> connection = new Connection<TOPIC>();

        /// <summary>
        /// Private so the only way to get a connector is through Instance.
        /// </summary>
        private TypeConnector()
        {
        }

        public void RegisterTopic(TOPIC instance)
        {
            connection.AddInstance(instance);
        }

        public void UnregisterTopic(TOPIC instance)
        {
            connection.RemoveInstance(instance);
        }

        /// <summary>
        /// The state-change callback is optional; the lifecycle callback is replayed at once for
        /// already registered instances.
        /// </summary>
        public void SubscribeToTopic(OnActivated<TOPIC> lifecycleCallback, OnChanged<TOPIC> stateChangeCallback = null)
        {
            connection.AddListener(lifecycleCallback, stateChangeCallback);
        }

        public void UnsubscribeFromTopic(OnActivated<TOPIC> lifecycleCallback, OnChanged<TOPIC> stateChangeCallback = null)
        {
            connection.RemoveListener(lifecycleCallback, stateChangeCallback);
        }

		/// <summary>
		/// Only state-change listeners are called, and the instance does not have to be registered.
		/// </summary>
		public void NotifyTopicChanged(TOPIC instance, object data)
        {
            connection.NotifyListeners(instance, data);
        }

        class Connection<TYPE> where TYPE : ITopic
        {
            private static Logger logger = LogManager.GetCurrentClassLogger();

            /// <summary>
            /// Multicast chains, null when empty.
            /// </summary>
            private OnActivated<TYPE> lifecycleListeners;
            private OnChanged<TYPE> stateChangeListeners;
            /// <summary>
            /// Counts live registrations, unlike instances.Count, which also counts freed slots.
            /// </summary>
            private int instanceCount = 0;
            /// <summary>
            /// Removed entries are overwritten with nullMarker rather than deleted, and AddInstance
            /// reuses those slots.
            /// </summary>
            private List<TYPE> instances = new List<TYPE>(1);
            /// <summary>
            /// default(TYPE), which is null for reference types, written into freed slots.
            /// </summary>
            private TYPE nullMarker = default(TYPE);
            /// <summary>
            /// Number of delegates in the chain, 0 when it is null.
            /// </summary>
            private int lifecycleListenerCount
            {
                get { return lifecycleListeners == null ? 0 : lifecycleListeners.GetInvocationList().Length; }
            }

            private int stateChangeListenerCount
            {
                get { return stateChangeListeners == null ? 0 : stateChangeListeners.GetInvocationList().Length; }
            }


            public void AddInstance(TYPE instance)
            {
                // An instance that is already registered is ignored, and no second activation is
                // sent.
                if (!instances.Contains(instance))
                {
                    var added = false;
                    // Fills the first freed slot; if there is none, Insert at Count appends.
                    for (int i = 0; i < instances.Count; i++)
                    {
                        if (instances[i] == null)
                        {
                            instances[i] = instance;
                            added = true;
                            break;
                        }
                    }
                    if (!added)
                    {
                        instances.Insert(instances.Count, instance);
                    }

                    instanceCount++;
                    // The instance is stored before listeners run, and only the existing chain is
                    // notified.
                    notifyActivationAll(instance);
                }
            }

            public void RemoveInstance(TYPE instance)
            {
                for (int i = 0; i < instances.Count; i++)
                {
                    // Only the first match is cleared; an unregistered instance triggers no
                    // notification.
                    if (instance.Equals(instances[i]))
                    {
                        instances[i] = nullMarker;
                        instanceCount--;
                        notifyDeactivationAll(instance);
                        break;
                    }
                }
            }

            public void NotifyListeners(TYPE instance, object data)
            {
                if (stateChangeListeners != null)
                {
                    _notifyStateChange(instance, data);
                }
            }

            public void AddListener(OnActivated<TYPE> lifecycleCallback, OnChanged<TYPE> stateChangeCallback)
            {
                // A null callback passes this check, but adding null leaves the chain unchanged.
                if (checkCanAdd(lifecycleListeners, lifecycleCallback))
                {
                    lifecycleListeners += lifecycleCallback;
                    // The replay goes only to the new callback, so existing listeners hear no
                    // duplicate activations.
                    notifyActivationNew(lifecycleCallback);
                }
                if (checkCanAdd(stateChangeListeners, stateChangeCallback))
                {
                    stateChangeListeners += stateChangeCallback;
                }
            }

            public void RemoveListener(OnActivated<TYPE> lifecycleCallback, OnChanged<TYPE> stateChangeCallback)
            {
                // Removing a delegate not in the chain leaves it unchanged; removing the last one
                // leaves null.
                if (lifecycleCallback != null)
                {
                    lifecycleListeners -= lifecycleCallback;
                }
                if (stateChangeCallback != null)
                {
                    stateChangeListeners -= stateChangeCallback;
                }
            }

            private void notifyActivationAll(TYPE instance)
            {
                if (lifecycleListeners != null)
                {
                    _notifyActivationChange(lifecycleListeners, instance, true);
                }
            }

            private void notifyActivationNew(OnActivated<TYPE> callback)
            {
                if (callback != null)
                {
                    for (int i = 0; i < instances.Count; i++)
                    {
                        // Freed slots are skipped.
                        if (instances[i] != null)
                            _notifyActivationChange(callback, instances[i], true);
                    }
                }
            }

            private void notifyDeactivationAll(TYPE instance)
            {
                if (lifecycleListeners != null)
                {
                    _notifyActivationChange(lifecycleListeners, instance, false);
                }
            }

			private void _notifyStateChange(TYPE instance, object data)
            {
                if (stateChangeListeners != null)
                {
                    if (logger.LogEnabled)
                        logger.Log("notifyStateChange #{0} {1}={2} data={3}", stateChangeListeners.GetInvocationList().Length,
                            instance.GetType().Name, instance.GetHashID(), data);
                    // The multicast call runs each listener in subscription order; an exception
                    // stops the later ones.
                    stateChangeListeners(instance, data);
                }
            }

            private static void _notifyActivationChange(OnActivated<TYPE> callback, TYPE instance, bool activated)
            {
                if (logger.LogEnabled)
                    logger.Log("notifyActivated #{0} {1}={2} activated={3}", callback.GetInvocationList().Length,
                        instance.GetType().Name, instance.GetHashID(), activated);
                callback(instance, activated);
            }

            /// <summary>
            /// Delegate == compares target and method, so a new delegate for the same method on the
            /// same object counts as already registered.
            /// </summary>
            private static bool checkCanAdd(Delegate current, Delegate proposal)
            {
                if (current != null)
                {
                    var invocation = current.GetInvocationList();
                    for (int i = 0; i < invocation.Length; i++)
                    {
                        if (invocation[i] == proposal)
                        {
                            logger.LogError("IGNORE delegate addition request because it has been registered already!");
                            return false;
                        }
                    }
                }

                return true;
            }
        }
    }
}
