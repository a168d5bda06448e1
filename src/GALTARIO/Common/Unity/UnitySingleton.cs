using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace GALTARIO.Common.Unity
{
	/**
	 * MonoBehaviour implementation of Singleton pattern.
	 * 
	 * <p>This class behaves a bit unusually for a Singleton, because Unity has
	 * a slightly odd way of instantiating MonoBehaviours. Unlike regular Singleton,
	 * the user never explicitly calls the constructor. Unity instantiates Singletons
	 * indirectly when a script containing a MonoBehaviour subclass is referenced
	 * in the hierarchy. </p>
	 */
	public class UnitySingleton<T> : UnityBehaviour where T : MonoBehaviour
	{
		protected static T _instance;

		public static T Instance
		{
			get {
				return _instance;
			}
		}

		/// <summary>
		/// The first instance to wake claims Instance; later ones take over only when enabled.
		/// </summary>
		protected override void Awake ()
		{
			base.Awake();
			if (_instance == null)
			{
				_instance = this as T;
			}
		}

		protected override void OnEnable ()
		{
			base.OnEnable();
			// Enabling any instance makes it the current one, even if another instance exists.
			if (_instance != (this as T))
			{
				_instance = this as T;
			}
		}

		/// <summary>
		/// Disabling clears Instance, and no other live instance claims it until it is enabled
		/// again.
		/// </summary>
		protected override void OnDisable ()
		{
			base.OnDisable();
			if (_instance == (this as T))
			{
				_instance = null;
			}
		}

		protected override void OnDestroy ()
		{
			if (_instance == (this as T))
			{
				_instance = null;
			}
			base.OnDestroy();
		}
	}
}
