// Tutorial: the settings' tutorial button, the offline level, the way back; the first start's way in is in BootTests.
using GALTARIO.Common.Service;
using GALTARIO.Game.Actor;
using GALTARIO.Game.Model;
using GALTARIO.Game.Service;
using GALTARIO.Game.Service.PhotonPUN;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Runs the tutorial from the settings menu against the shared API server fixture: it must load
	/// the offline tutorial level, move the mech, and on leaving unlock the tutorial achievement
	/// and go back online. A restart then checks the stored flag routes boot to the main menu, and
	/// a second tutorial left through the in-game menu must still let a battle start.
	/// </summary>
	[Collection("Game")]
	public class TutorialTests
	{
		readonly ApiServerFixture api;

		public TutorialTests(ApiServerFixture api) { this.api = api; }

		/// <summary>
		/// Used twice, so it asserts its own entry steps and returns the player's mech.
		/// </summary>
		static PhotonMech Tutorial()
		{
			Assert.True(Host.Click("UI/MenuHome/SettingsButton"));
			Assert.True(Host.Click("UI/MenuSettings/MenuLeft/TutorialButton"));
			Assert.True(Match.Until(() => Application.loadedLevelName == "Area00Tutorial", 5));
			Host.Step();
			Assert.True(PhotonNetwork.offlineMode);
			return Object.FindObjectOfType<PhotonMech>();
		}

		[Fact]
		public void TheTutorialRunsOffline_ItsWayBackCountsItDone_TheNextStartGoesToTheMenu_LeavingFromItsMenuKeepsMatchesWorking()
		{
			Match.Menu(api.Url);
			Storage.GameFlags.GetInfo().LanguageSelected = true;
			PhotonMech me = Tutorial();
			Vector3 start = me.transform.position;
			Host.KeyDown(KeyCode.W);
			Host.Wait(1);
			Host.KeyUp(KeyCode.W);
			// Progress is measured along the mech's facing, so it must cover more than 3 units
			// forward in one second of W.
			Assert.True(Vector3.Dot(me.transform.position - start, me.transform.forward) > 3);
			Host.KeyDown(KeyCode.Space);
			Host.Wait(1);
			Host.KeyUp(KeyCode.Space);
			Host.Step();
			Assert.NotEqual("999", Match.Text("UI/InGameUI/PlayerUi/AmmoRight/Ammo"));

			Assert.True(Host.Click("UI/LeaveTutorial"));
			Assert.True(Match.Until(() => Application.loadedLevelName == "MainMenu", 5));
			Host.Step();
			Assert.False(PhotonNetwork.offlineMode);
			Assert.Equal("Achievement unlocked - Basic training", Match.Text("UI/ShareModalWindow(Clone)/Body/TitleBar/Title"));
			Assert.True(ServiceLocator.Achievements.GetAchievement(GCAID.TUTORIAL_DONE).completed);
			Assert.True(Host.Click("UI/ShareModalWindow(Clone)/Body/CancelButton"));

			// Boot runs again from stored data, so the done flag must have been saved by the first
			// leave.
			Harness.Restart(api.Url);
			Host.Start("Boot");
			Assert.True(Storage.GameFlags.GetInfo().TutorialDone);
			Assert.True(Match.Until(() => Application.loadedLevelName == "MainMenu", 5));

			// Leaving from the in-game menu ends offline mode through the leave, and the next battle can join.
			Tutorial();
			Host.Press(KeyCode.Escape);
			Host.Step();
			Assert.True(Host.Click("UI/InGameMenu/LeaveButton"));
			Assert.True(Match.Until(() => Application.loadedLevelName == "MainMenu", 5));
			Host.Step();
			Assert.False(PhotonNetwork.offlineMode);
			// Starting a battle after the leave checks that matches still work once offline mode
			// has ended.
			Match.Battle();
		}
	}
}
