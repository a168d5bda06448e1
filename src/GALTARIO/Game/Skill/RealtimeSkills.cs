/*
 * Shows or hides every SkillButton under the singleton object through two static calls, which do
 * nothing while there is no Instance.
 */
using UnityEngine;

using GALTARIO.Common.Model;
using GALTARIO.Common.Core;
using GALTARIO.Common.Unity;
using GALTARIO.Game.UI.InGame;

namespace GALTARIO.Game.Skill {
public class RealtimeSkills : UnitySingleton<RealtimeSkills> {


	public static void HideSkillButtons() {
		if (Instance != null) {
			Instance.setButtonState(false);
		}
	}
	
	public static void ShowSkillButtons() {
		if (Instance != null) {
			Instance.setButtonState(true);
		}
	}
	
	private void setButtonState(bool active) {
		// Passing true also finds buttons that are inactive at the moment, so hidden buttons can
		// be shown again.
		SkillButton[] buttons = GetComponentsInChildren<SkillButton>(true);
		
		for (int i = 0; i < buttons.Length; ++i) {
			buttons[i].gameObject.SetActive(active);
		}
	}
}
}
