/*
 * Opens url with Application.OpenURL when the Button on this object is clicked; without a Button
 * nothing is wired.
 */
namespace GALTARIO.Common.UI.SmartUI {
	using UnityEngine;
	using UnityEngine.UI;
	
	public class UrlButton : MonoBehaviour {
		public string url;
		
		public void Start () {
			var button = GetComponent<Button>();
			if (button != null) {
				button.onClick.AddListener(UrlClicked);
			}
		}
		
		public void UrlClicked() {
			Application.OpenURL (url);
		}
	}
}
