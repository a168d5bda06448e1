/*
 * Sets up input once at scene start. It loads the key map named by the assigned asset from
 * Resources, parses its JSON, starts input with automatic method choice, and links any on-screen
 * joystick in the scene to touch input. The component then disables itself.
 */
using System.Collections.Generic;

using UnityEngine;
using GALTARIO.Common.InputSystem;
using GALTARIO.Util;

namespace GALTARIO.Game.Scene {

	public class BootloaderGALTARIO : MonoBehaviour {
		private static GALTARIO.Util.Logger logger = GALTARIO.Util.LogManager.GetCurrentClassLogger();

		public TextAsset keymap;

		void Start() {
			inputSetup();
			this.enabled = false;
		}

		private void inputSetup() {
			TextAsset ta = Resources.Load(keymap.name, typeof(TextAsset)) as TextAsset;
			logger.Log("Resources.Load TextAsset {0} len={1}", keymap.name, ta == null ? 0: ta.text.Length);
			// If the resource is missing, only the log line runs and nothing else is set up here.
			if (ta != null) {
				string jsonConfigFile = ta.text;
				Dictionary<string, KeyMap> keyMapMatrix = KeyMap.JsonToKeyConfiguration(jsonConfigFile);
				GALTARIOInput.Initialize(keyMapMatrix, GALTARIO.Common.InputSystem.InputMethod.AUTO);

				TouchJoystickViewController joystickBehaviour = FindObjectOfType<TouchJoystickViewController>();
				if (joystickBehaviour != null) {
					TouchJoystick touchJoystick = GALTARIOInput.TouchInstance;
					touchJoystick.RegisterController(joystickBehaviour);
					joystickBehaviour.IsPaused = false;
				}
			}
		}
	}
}
