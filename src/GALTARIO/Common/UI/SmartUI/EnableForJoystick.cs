/*
 * At Start, activates every listed object if at least one joystick name is reported and
 * deactivates them otherwise; it checks only once.
 */
namespace GALTARIO.Common.UI.SmartUI {
	using UnityEngine;
	
	public class EnableForJoystick : MonoBehaviour {
		public GameObject[] requireJoystick;

		// Use this for initialization
		void Start () {
			string [] names = Input.GetJoystickNames();
			setState(names.Length > 0);
		}

		private void setState (bool active) {
			for (int i=0; i<requireJoystick.Length; i++){
				requireJoystick[i].SetActive(active);
			}
		}
	}
}
