/*
 * Sets both offsets to zero when the object starts, so its RectTransform edges sit exactly on its
 * anchors.
 */
using UnityEngine;

namespace EVDEFEN.Test.UI.Window
{
	public class ShowOnCanvas : MonoBehaviour
	{

		// Use this for initialization
		void Start()
		{
			showOnCanvas();
		}

		private void showOnCanvas()
		{
			RectTransform rt = GetComponent<RectTransform>();
			rt.offsetMax = Vector2.zero;
			rt.offsetMin = Vector2.zero;
		}

	}
}
