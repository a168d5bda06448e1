/*
 * Handles in-game input for skills and the menu. A SkillManager arrives and leaves through a topic
 * subscription. Skill keys act only while one is present and the in-game menu is not open. The
 * menu key opens that menu, or returns to the initial screen when it is already open.
 */
using UnityEngine;
using GALTARIO.Common.Core;
using GALTARIO.Common.InputSystem;
using GALTARIO.Common.Model;
using GALTARIO.Common.UI.Window;
using GALTARIO.Common.Unity;
using static GALTARIO.Game.Model.Storage;
using GALTARIO.Game.Skill;

namespace GALTARIO.Game.Scene {
	public class GameSceneLoader : DefaultSceneLoader {

		public VirtualKey MenuButton = VirtualKey.MENU;

		private Skill.SkillManager _skillMan;

		private Window _menuWindow = null;

		protected override void Start() {
			base.Start();
			TypeConnector<Skill.SkillManager>.Instance.SubscribeToTopic(OnSkillManager);
			// The play-time tracker is added only when that service exists.
			if (GALTARIO.Common.Service.ServiceLocator.Wizzo != null) {
				gameObject.AddOrCreate<GALTARIO.Common.Service.Wizzo.WizzoPlayTimeTracker>();
			}
		}


		void Update() {
			if (_skillMan != null) {
				if (_menuWindow == null || !_menuWindow.IsOpen) {
					// Skill keys 1, 2 and 3 apply the selected skill of the pilot, suit and mech,
					// in that order.
					if (GALTARIOInput.GetButtonDown(VirtualKey.SKILL1))
						_skillMan.ApplySkill(ID.IntToID(PlayerSelection.Pilot.GetInfo().SelectedSkill));
					if (GALTARIOInput.GetButtonDown(VirtualKey.SKILL2))
						_skillMan.ApplySkill(ID.IntToID(PlayerSelection.Suit.GetInfo().SelectedSkill));
					if (GALTARIOInput.GetButtonDown(VirtualKey.SKILL3))
						_skillMan.ApplySkill(ID.IntToID((int)PlayerSelection.Mech.GetInfo().SelectedSkill));
				}
			}

			if (GALTARIOInput.GetButtonDown(MenuButton)) {
				if (_menuWindow == null || !_menuWindow.IsOpen) {
					_menuWindow = WindowManager.Instance.ShowWindow(ID.Windows.InGameMenu);
				} else {
					WindowManager.Instance.GoToInitialScreen();
				}
			}
		}

		void OnSkillManager(Skill.SkillManager instance, bool activated) {
			_skillMan = activated ? instance : null;
		}
	}
}
