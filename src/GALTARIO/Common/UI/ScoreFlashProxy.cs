namespace GALTARIO.Common.UI {
	using System;
	
	using UnityEngine;
	
	/// <summary>
	/// Static gate in front of ScoreFlash that looks up the component once and drops repeats of the
	/// same message within two seconds.
	/// </summary>
	public class ScoreFlashProxy {
		private const float expirationTimeDelay = 2f;

		private static bool hasScoreFlash = false;
		private static bool checkedScoreFlash = false;

		static string prevMessage;
		static float expirationTime = 0;

		public static void PushLocal(string message)
		{
			// If the lookup failed the message is dropped silently until Reset allows another
			// lookup; the retry cannot recurse twice because the check flag is set first.
			if (hasScoreFlash) {
				// has ScoreFlash, call it directly for efficiency
				pushMessage(message);
			} else if (!checkedScoreFlash) {
				// first time, check Canvas for ScoreFlash
				checkScoreFlash();
				// try again
				PushLocal(message);
			}
		}

		public static void PushLocal(string message, Color color) {
			if (hasScoreFlash) {
				// has ScoreFlash, call it directly for efficiency
				pushMessage(message, color);
			} else if (!checkedScoreFlash) {
				// first time, check Canvas for ScoreFlash
				checkScoreFlash();
				// try again
				PushLocal(message, color);
			}
		}

		/// <summary>
		/// Hiding also resets the flags, so the next push searches again.
		/// </summary>
		public static void Hide() {
			GameObject obj = checkScoreFlash();
			if (obj != null) {
				obj.SetActive(false);
				Reset();
			}
		}

		public static void Reset() {
			hasScoreFlash = false;
			checkedScoreFlash = false;
		}

		// duplicated messages in certain time window are ignored
		static private void pushMessage(string message) {
			// A message that differs from the previous one is shown at once and restarts the two
			// second window.
			if (Time.time > expirationTime || message.CompareTo(prevMessage) != 0) {
				prevMessage = message;
				expirationTime = Time.time + expirationTimeDelay;
				ScoreFlash.Instance.PushLocal (message);
			}
		}

		static private void pushMessage(string message, Color color) {
			// Clearing the previous message after expiry lets the comparison below handle a null
			// previous message.
			if (Time.time > expirationTime) {
				prevMessage = null;
			}
			
			// duplicated messages in certain time window are ignored
			if (Time.time > expirationTime || message.CompareTo(prevMessage) != 0) {
				prevMessage = message;
				expirationTime = Time.time + expirationTimeDelay;
				ScoreFlash.Instance.PushLocal(message, color);
			}
		}

		// check the Canvas and look for ScoreFlash
		static GameObject checkScoreFlash() {
			checkedScoreFlash = true;
			
			// Without an active instance, inactive ScoreFlash children of the object named Canvas
			// are searched too.
			MonoBehaviour flash = (ScoreFlash.Instance as MonoBehaviour);
			if (flash != null) {
				hasScoreFlash = true;
				return flash.gameObject;
			} else {
				GameObject canvasObj = GameObject.Find("Canvas");
				if (canvasObj != null) {
					Canvas canvas = canvasObj.GetComponent<Canvas>();
					if (canvas != null) {
						ScoreFlash[] flashes = canvasObj.GetComponentsInChildren<ScoreFlash>(true);
						if (flashes.Length > 0) {
							hasScoreFlash = true;
							return flashes[0].gameObject;
						}
					}
				}
			}
			return null;
		}
	}
}
