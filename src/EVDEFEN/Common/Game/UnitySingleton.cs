/*
 * Keeps one static reference per derived type to its live scene instance. The reference is set in
 * Awake and again in OnEnable, and it is cleared when that instance is disabled or destroyed.
 */
using GALTARIO.Util;
using UnityEngine;

namespace EVDEFEN.Common.Game
{
    public class UnitySingleton<T>: UnityBehaviour where T: MonoBehaviour
    {
        protected static T _instance=null;
        protected static Logger logger = LogManager.GetCurrentClassLogger ();
        public UnitySingleton():base(){}

        /// <summary>
        /// Returns null and logs a warning when no instance is live, for example before the first
        /// Awake or while the object is disabled.
        /// </summary>
        public static T Instance
        {
            get {

                if (_instance == null)
                {
                    logger.LogWarning("Singleton '{0}' is NULL", typeof(T).FullName);
                }
                return _instance;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            if (_instance == null)
            {
                _instance = this as T;
            }
            else
            {
                logger.LogError("Singleton '{0}' is used in scene more than ONCE!",
                    GetType().FullName);
            }
        }

        protected override void OnEnable()
        {
            // Runs after Awake on each enable, so a duplicate that logged an error in Awake still
            // takes the slot here, and the most recently enabled instance wins.
            if (_instance != this as T)
            {
                _instance = this as T;
            }
        }
        protected override void OnDisable()
        {
            // Disabling the current instance empties the slot even if another copy is enabled, and
            // it stays empty until one is enabled again.
            if (_instance == this as T)
            {
                _instance = null;
            }
        }
        protected override void OnDestroy()
        {
            if (_instance == this as T)
            {
                _instance = null;
            }
            base.OnDestroy();
        }
    }

}
