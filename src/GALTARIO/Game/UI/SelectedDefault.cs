using UnityEngine;
using UnityEngine.EventSystems;

namespace GALTARIO.Game.UI
{
	/// <summary>
	/// Marks the element that takes the selection (keyboard and gamepad focus) when it is enabled.
	/// </summary>
	public class SelectedDefault : MonoBehaviour
	{
		void OnEnable()
		{
			SetSelected(gameObject);
		}

		public static void SetSelected(GameObject selected)
		{
			if (EventSystem.current != null)
			{
				EventSystem.current.SetSelectedGameObject(selected);
			}
		}
	}
}
