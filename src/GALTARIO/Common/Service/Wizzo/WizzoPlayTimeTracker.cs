/*
 * Counts the time the local player spends playing and reports a gameplay-time action to the
 * service in ServiceLocator.Wizzo once per full interval. It also holds platform proxies that take
 * these tracking calls. The tracker subscribes to the BaseActor topic in Start and keeps the local
 * actor when it is activated. Update adds frame time only while that actor is playing. The Android
 * proxy turns actions into message strings and calls a static Java method on the current activity,
 * and the test proxy only logs.
 */
namespace GALTARIO.Common.Service.Wizzo {
	using UnityEngine;
	using GALTARIO.Common.Core;
	using GALTARIO.Game.Actor;

	public class WizzoPlayTimeTracker : MonoBehaviour {
		/// <summary>
		/// Seconds carried between reports: after a report the remainder stays, so 60.5 with a
		/// 60-second interval becomes 0.5.
		/// </summary>
		public float trackedTime; // meadsure playing
		public float trackingInterval = 60f; // 1 min
		public BaseActor player;
		private bool _registered = false;

		void Start() {
			if (ServiceLocator.Wizzo == null) {
				Debug.LogWarning("Wizzo SDK not started");
				// Removes only this component. _registered is still false here, so OnDestroy has
				// nothing to unsubscribe.
				Destroy(this);
				return;
			}

			// Pairs the subscription with the unsubscribe in OnDestroy so the handler is added at
			// most once.
			if (!_registered) {
				_registered = true;
				TypeConnector<BaseActor>.Instance.SubscribeToTopic(OnBaseActor, null);
			}
		}

		void OnDestroy()
		{
			if (_registered) {
				TypeConnector<BaseActor>.Instance.UnsubscribeFromTopic(OnBaseActor, null);
				_registered = false;
			}
		}

		void OnBaseActor(BaseActor instance, bool activated) {
			// Only an activation of a local actor is stored; other actors and deactivation events
			// leave player unchanged.
			if (activated && instance.isLocal) {
				player = instance;
			}
		}
		
		void Update() {
			if (player != null && player.IsPlaying) {
				trackedTime += Time.deltaTime;
			}

			// At most one interval is subtracted per frame, so 60.2 seconds gives one report and
			// leaves 0.2.
			if (trackedTime > trackingInterval) {
				trackedTime -= trackingInterval;
				// Checked again because the service may no longer be present after Start.
				if (ServiceLocator.Wizzo != null) {
					ServiceLocator.Wizzo.Track(WappierAction.GAMEPLAY_TIME);
				}
			}
		}
	}

	public class WappierAndroidProxy : WappierProxy {
		public override string MyKey() {
			throw new System.NotImplementedException ("Wizzo SDK API key");
		}
		/// <summary>
		/// An empty message means no Java call; a LEVEL_COMPLETE reported while "Training_Level" is
		/// loaded is dropped this way.
		/// </summary>
		public override void Track(WappierAction action) {
			Debug.Log ("Wappier Track " + Application.loadedLevelName + " " + action.ToString ());
			using (AndroidJavaClass jClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject activity = jClass.GetStatic<AndroidJavaObject>("currentActivity")) {
					string message;
					switch (action) {
						case WappierAction.ACHIEVEMENT_COMPLETE:
							message = "ACHIEVEMENT";
							Debug.Log ("Wappier Track " + message);
							break;
						case WappierAction.GAMEPLAY_TIME:
							message = "GAMEPLAYTIME";
							Debug.Log ("Wappier Track " + message);
							break;
						case WappierAction.LEVEL_COMPLETE:
							if (Application.loadedLevelName == "Training_Level") {
								// ignore tutorial level
								message = string.Empty;
							} else {
								message = "LEVELCOMPLETE";
							}
							Debug.Log ("Wappier Track " + message);
							break;
						default:
							message = string.Empty;
							break;
					}

					if (message != string.Empty) {
						activity.CallStatic ("wTrackActions", new object[] { message });
					}
				}
			}
		}

		public override void TrackPurchase(float revenue, string currencyCode, string receiptNumber) {
			Debug.Log ("Wappier TrackPurchase " + Application.loadedLevelName + " " + currencyCode + " " + revenue + " " + receiptNumber);
			using (AndroidJavaClass jClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject activity = jClass.GetStatic<AndroidJavaObject>("currentActivity")) {
					
					// The three values are joined with "=", so 4.99, "USD", "r1" becomes
					// "4.99=USD=r1"; revenue is converted with the current culture.
					string arg = System.Convert.ToString(revenue)
						+ "=" + currencyCode
						+ "=" + receiptNumber;

					activity.CallStatic ("wTrackPurchase", new object[] { arg });
				}
			}
		}
	}

	public class WappierIosProxy : WappierProxy {
		public override string MyKey() {
			// This proxy overrides only MyKey, and MyKey throws NotImplementedException.
			throw new System.NotImplementedException ("Wizzo SDK API key");
		}

	}

	public class WappierTestProxy : WappierProxy {
		private static GALTARIO.Util.Logger logger = GALTARIO.Util.LogManager.GetCurrentClassLogger(); 

		public override string MyKey() {
			return "dummy_zizzo_key";
		}

		public override void Track(WappierAction action) {
			// Nothing is logged when the logger is disabled; the test proxy never calls an SDK.
			if (logger.LogEnabled) {
				logger.Log("Wappier Track " + Application.loadedLevelName + " : " + action.ToString());
			}
		}
		
		public override void TrackPurchase(float revenue, string currencyCode, string receiptNumber) {
			if (logger.LogEnabled) {
				logger.Log("Wappier TrackPurchase " + Application.loadedLevelName
				           + " : " + revenue.ToString("0.00") + " " + currencyCode + " : " + receiptNumber);
			}
		}
	}
}
