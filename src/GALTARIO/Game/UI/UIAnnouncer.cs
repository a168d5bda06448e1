/*
 * End-of-match banner controls. One animated text label eases in or out with a given message, and
 * the separate Win, Lose and Draw objects are each switched on by their own call.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GALTARIO.Game.UI
{
		public class UIAnnouncer: MonoBehaviour
		{
				[SerializeField]
				private Transform WinText;

				[SerializeField]
				private Transform LoseText;

				[SerializeField]
				private Transform DrawText;

				[SerializeField]
				private Animator AnimatedStuff;

				[SerializeField]
				private Text TextLabel;

				/// <summary>
				/// The animator's object is activated before the trigger is set, so the trigger
				/// reaches an active animator. EaseOutText differs only in the trigger name.
				/// </summary>
				public void EaseInText (string mex)
				{
						TextLabel.text = mex;
						AnimatedStuff.gameObject.SetActive (true);
						AnimatedStuff.SetTrigger ("EaseIn");
				}

				public void EaseOutText (string mex)
				{
						TextLabel.text = mex;
						AnimatedStuff.gameObject.SetActive (true);
						AnimatedStuff.SetTrigger ("EaseOut");
				}

				/// <summary>
				/// Win, Lose and Draw only activate their banner; nothing here hides them again.
				/// </summary>
				public void Win ()
				{
						WinText.gameObject.SetActive (true);
				}

				public void Lose ()
				{
						LoseText.gameObject.SetActive (true);
				}

				public void Draw ()
				{
						DrawText.gameObject.SetActive (true);
				}
		}
}
