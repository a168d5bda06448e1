/*
 * Clicking the required Button calls GoBack on the WindowManager instance read once in Start, when
 * the listener is added.
 */
using UnityEngine;
using UnityEngine.UI;
using GALTARIO.Common.UI.Window;
using GALTARIO.Common.Unity;

[RequireComponent(typeof(Button))]
public class GoBackButton : MonoBehaviour {
	void Start() {
		GetComponent<Button>().onClick.AddListener(UnitySingleton<WindowManager>.Instance.GoBack);
	}
}
