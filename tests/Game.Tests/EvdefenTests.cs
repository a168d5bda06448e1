// The older single-player kit in the DemoLevel01 scene, the demo garage, TestSecureHTTP and the test tools.
using System.Reflection;
using EVDEFEN.Common.UI.Window;
using GALTARIO.Common.Service;
using GALTARIO.Game.Model;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.Match;

namespace Game.Tests
{
	/// <summary>
	/// Gets the shared ApiServerFixture through the "Game" collection.
	/// </summary>
	[Collection("Game")]
	public class EvdefenTests
	{
		/// <summary>
		/// Path prefix of the modal dialog on the level's canvas.
		/// </summary>
		const string Dialog = "Canvas/Windows/ModalDialog/";
		readonly ApiServerFixture api;

		public EvdefenTests(ApiServerFixture api) { this.api = api; }

		// Health.CurrentHealth answers 9999 whatever the health, so the tests read the kept value.
		static int Hp(Health h) => (int)Mathf.Round((float)typeof(Health).GetField("currentHealth", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(h));

		/// <summary>
		/// A fresh harness, the demo level and one frame so that its objects exist; returns the
		/// player's object.
		/// </summary>
		GameObject StartLevel()
		{
			Harness.Fresh(api.Url);
			Host.Start("DemoLevel01");
			Host.Step();
			return Host.Find("Player");
		}

		[Fact]
		public void AnEnemyMechClosesIn_HoldsItsRange_AimsItsTurretAndWantsToFire()
		{
			GameObject player = StartLevel();
			GameObject enemy = Host.Find("EnemyMech");
			var ai = enemy.GetComponent<MechNavmeshAi>();
			var fire = enemy.GetComponent<MechFireController>();
			// The player is not seen at the start.
			Assert.False(enemy.GetComponent<MechPlayerDetector>().isTargetVisible);

			// Six seconds to close in; the window allows a unit of slack above the minimum.
			Host.Wait(6);
			float held = Vector3.Distance(enemy.transform.position, player.transform.position);
			Assert.InRange(held, ai.minimumDistance + 1, ai.maximumDistance);
			Assert.False(ai.moving);
			Assert.True(enemy.GetComponent<MechPlayerDetector>().isTargetVisible);
			Assert.True(enemy.GetComponent<MechLookAtControl>().IsTargetOnRange);
			Assert.False(fire.IsFirePressed()); // the first sighting waits a second
			Host.Wait(1.1f);
			Assert.True(fire.IsFirePressed());

			// Too close: it backs off to its minimum distance; far away: it comes back into range.
			player.transform.position = enemy.transform.position + new Vector3(2, 0, 0);
			Host.Wait(1);
			Assert.True(ai.fleeing);
			Host.Wait(3);
			Assert.False(ai.fleeing); // back in range and seen as its sensor turns: it holds
			Assert.InRange(Vector3.Distance(enemy.transform.position, player.transform.position), ai.minimumDistance, ai.maximumDistance + 1);
			// 20 south of the origin is out of range; eight seconds to come back into it.
			player.transform.position = new Vector3(0, 0, -20);
			Host.Wait(8);
			Assert.InRange(Vector3.Distance(enemy.transform.position, player.transform.position), ai.minimumDistance + 1, ai.maximumDistance);
		}

		[Fact]
		public void HealthTakesDamage_HealsOverTime_DiesAndResurrects()
		{
			GameObject player = StartLevel();
			GameObject enemy = Host.Find("EnemyMech");
			var health = player.GetComponent<Health>();
			// Full health is 100, as the resurrection below shows, so a 30 hit leaves 70.
			health.ChangeHealth(-30);
			Assert.Equal(70, Hp(health));
			health.HealOverTime(0.2f, 2f); // 10 a second for 2 s
			Host.Wait(1);
			// One second of the heal gives 80, within a point either way for frame timing.
			Assert.InRange(Hp(health), 79, 81);
			Host.Wait(3);
			// The heal stops after its 2 s: 70 + 20 = 90.
			Assert.Equal(90, Hp(health));

			// 95 more from 90 goes past zero, so the player dies.
			health.ChangeHealth(-95);
			Host.Step();
			Assert.False(player.activeSelf);
			Assert.False(enemy.activeSelf); // enemies wait while the player is dead
			// The respawn button brings the player back at full health, and the enemy with it.
			Assert.True(Host.Click("Canvas/Respawn"));
			Host.Step();
			Assert.True(player.activeSelf);
			Assert.Equal(100, Hp(health));
			Assert.True(enemy.activeSelf);

			// A 100 hit kills the enemy, whose object is gone from the scene after one frame.
			enemy.GetComponent<Health>().ChangeHealth(-100);
			Host.Step();
			Assert.Null(Host.Find("EnemyMech"));
		}

		[Fact]
		public void SpawnPointsSpawnEnemiesAsThePlayerNears_UpToTheirLimits()
		{
			GameObject player = StartLevel();
			// After two seconds near the start, only the level's own enemy exists.
			Host.Wait(2);
			Assert.Single(GameObject.FindGameObjectsWithTag("Enemy"));

			// The player is moved over to the spawn points.
			player.transform.position = new Vector3(20, 0, 0);
			Host.Wait(1);
			Transform spawned = Host.Find("SpawnedObjects").transform;
			Assert.Equal(2, spawned.childCount); // one from each point: three alive is the cap
			// Four more seconds bring no third spawn.
			Host.Wait(4);
			Assert.Equal(2, spawned.childCount);

			// A kill frees a place: only the north point (two in all) has one left to give.
			for (int kill = 0; kill < 2; kill++)
			{
				// Killing the first child and waiting 4 s, twice: the north point replaces the
				// first kill, keeping two, then has none left for the second, leaving one.
				spawned.GetChild(0).GetComponent<Health>().ChangeHealth(-100);
				Host.Wait(4);
			}
			Assert.Equal(1, spawned.childCount);
			// The spawned mech's AI turns a turret inside its own clone.
			Assert.True(spawned.GetChild(0).GetComponent<MechNavmeshAi>().turret.IsChildOf(spawned.GetChild(0)));
		}

		[Fact]
		public void ASpawnPointKeepsItsOwnBand_AReplayedLevelCountsItsSpawnsAfresh()
		{
			GameObject player = StartLevel();
			foreach (SpawnPoint point in Object.FindObjectsOfType<SpawnPoint>())
				if (point.transform.position.z > 0) point.MaxSpawnDistance = 22; // north, 25 away below; south is 21 away
			// At (20, 0, -5) only the south point has the player within its band.
			player.transform.position = new Vector3(20, 0, -5);
			Host.Wait(4);
			// Only the south point spawned.
			Assert.Equal(1, Host.Find("SpawnedObjects").transform.childCount);

			// Played again with a cap of one spawn in all, the group still gets its first.
			Host.Start("DemoLevel01");
			Host.Step();
			// The cap is set before the player moves into reach.
			Object.FindObjectOfType<SpawnPointConfig>().maxCumulativeInstanceCount = 1;
			Host.Find("Player").transform.position = new Vector3(20, 0, 0);
			Host.Wait(4);
			// Spawned mechs are named with an "EnemyMech-" prefix, which tells them from the
			// level's own enemy.
			Assert.Contains(GameObject.FindGameObjectsWithTag("Enemy"), e => e.name.StartsWith("EnemyMech-"));
		}

		[Fact]
		public void TheTriggerDialogPausesTheGame_OkCallsBackOnce()
		{
			GameObject player = StartLevel();
			// The gold held before the cache.
			int gold = GameResources.Gold;
			// (0, 0, -10) is inside the dialog trigger.
			player.transform.position = new Vector3(0, 0, -10);
			Host.Wait(0.5f);
			var ui = Host.Describe();
			Assert.Contains(Dialog + "Question: Text \"Supply cache found. Take it?\"", ui);
			Assert.Contains(Dialog + "Content/DialogContent(Clone): Text \"100 gold\"", ui);
			Assert.Null(Resources.Load<GameObject>("Evdefen/DialogContent").transform.parent); // a copy is shown
			// The game is paused while the dialog is open.
			Assert.Equal(0f, Time.timeScale);

			// OK resumes time, pays the 100 gold and closes the dialog.
			Assert.True(Host.Click(Dialog + "Ok"));
			Host.Wait(0.5f);
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal(gold + 100, GameResources.Gold);
			// The expected text is built with the same digit-grouping format that the HUD uses.
			Assert.Contains("Canvas/Resources/Gold: Text \"" + (gold + 100).ToString("### ### ##0") + "\"", Host.Describe());
			Assert.DoesNotContain(Host.Describe(), l => l.StartsWith(Dialog));

			// A one-time trigger: walking out and in again opens nothing.
			player.transform.position = Vector3.zero;
			Host.Wait(0.5f);
			player.transform.position = new Vector3(0, 0, -10);
			Host.Wait(0.5f);
			Assert.DoesNotContain(Host.Describe(), l => l.StartsWith(Dialog));
			Assert.Equal(gold + 100, GameResources.Gold);
		}

		[Fact]
		public void AFollowUpDialogOpenedFromACloseCallbackReportsItsResult()
		{
			StartLevel();
			var results = new System.Collections.Generic.List<DialogResult>();
			// The first dialog's callback opens the second dialog while the first is still being
			// closed.
			DialogManager.Instance.ShowDialog(new DialogData { dialogType = DialogType.OK_CANCEL, titleText = "First?",
				callback = (r, c) => {
					results.Add(r);
					DialogManager.Instance.ShowDialog(new DialogData { dialogType = DialogType.OK_CANCEL, titleText = "Second?", callback = (r2, c2) => results.Add(r2) });
				} });
			Host.Step();
			// OK on the first dialog runs its callback, which puts up the second.
			Assert.True(Host.Click(Dialog + "Ok"));
			Host.Step();
			Assert.Contains(Dialog + "Question: Text \"Second?\"", Host.Describe());
			Assert.True(Host.Click(Dialog + "Cancel"));
			Host.Step();
			// The results arrive in order: OK from the first dialog, CANCEL from the second.
			Assert.Equal(new[] { DialogResult.OK, DialogResult.CANCEL }, results);
		}

		[Fact]
		public void TheDetectorArrowPointsAtAQuestItemBehindThePlayer()
		{
			GameObject player = StartLevel();
			Transform cam = player.transform.Find("Camera");
			// The trigger is put 10 behind the camera and 2 to its right, out of view.
			Host.Find("DialogTrigger").transform.position = cam.position - cam.forward * 10 + cam.right * 2;
			Host.Step();
			// The arrow is a clone that the detector makes.
			Transform arrow = Host.Find("Canvas/Radar/Detector/Arrow(Clone)").transform;
			Assert.True(arrow.gameObject.activeSelf);
			Assert.InRange(arrow.eulerAngles.z, 260f, 280f); // to the right: angle 0, rotation -90
		}

		[Fact]
		public void TheGarageResearchesAndBuysAWeapon_ThenStartsTheLevelWithTheChosenKit()
		{
			// The garage's choices are statics on DemoUIManager, which Harness.Fresh does not
			// reset, so they are cleared here.
			Harness.Fresh(api.Url);
			DemoUIManager.SelectedMech = null; DemoUIManager.SelectedPilot = null; DemoUIManager.SelectedSuit = null;
			DemoUIManager.SelectedWeaponLeft = DemoUIManager.SelectedWeaponRight = DemoUIManager.SelectedWeaponPilot = null;
			DemoUIManager.WeaponNumberContext = 0;
			int gold = GameResources.Gold, tech = GameResources.Tech;
			// Named "Garage" so that the paths below start at its root.
			Object.Instantiate(Resources.Load<GameObject>("Demo/Garage")).name = "Garage";
			Host.Step();
			const string h = "Garage/Windows/Hangar/", w = "Garage/Windows/Weapons/";
			// The heavy suit is put on and the Regeneration skill is assigned to it.
			foreach (string b in new[] { "SuitHeavy/Use", "SuitHeavy/Skill", "Skills/Regeneration/Assign" })
				Click(h + b);
			var hangar = Host.Describe(); // every view re-renders after the frame's rendering
			Assert.Contains(h + "SuitLight/Use/Label: Text \"Use suit\"", hangar);
			Assert.Contains(h + "SuitHeavy/SkillName: Text \"Selected skill:\\nRegeneration\"", hangar);
			// Next leads to the weapons, where Slot1 shows the Laser.
			Click(h + "Next");
			Click(w + "Slots/Slot1");
			Assert.Contains(w + "Name: Text \"Laser\"", Host.Describe());
			Click(w + "Purchase"); // not researched yet: nothing is bought
			Assert.Equal(gold, GameResources.Gold);
			// Research spends the tech, the purchase spends the gold and the laser goes on the
			// right arm: 400 tech and 250 gold in all.
			Click(w + "Research");
			Click(w + "Purchase");
			Click(w + "UseRight");
			Assert.Equal(tech - 400, GameResources.Tech);
			Assert.Equal(gold - 250, GameResources.Gold);
			var ui = Host.Describe();
			Assert.Contains(w + "Purchase/Label: Text \"Purchased\"", ui);
			Assert.Contains("Garage/Resources/Gold: Text \"" + (gold - 250).ToString("### ### ##0") + "\"", ui);

			Click(w + "Next");
			Click("Garage/Windows/Setup/Next");
			// The overview lists the kit; the left arm keeps its Vulcan.
			Assert.Contains("Garage/Windows/Overview/Info: Text \"Vehicle:\\nSentinel\\nWeapon Left:\\nVulcan\\nWeapon Right:\\nLaser"
				+ "\\nPilot:\\nAria\\nSuit:\\nHeavy suit\"", Host.Describe());
			Click("Garage/Windows/Overview/Start");
			// Start loads the demo level.
			Assert.Equal("DemoLevel01", Application.loadedLevelName);

			// The suit's Regeneration skill is on the level's HUD and heals the player.
			Host.Step();
			var health = Host.Find("Player").GetComponent<Health>();
			// 50 health lost; the mech has no skill button, so the suit's skill is used, and after
			// 5 s the health is 90.
			health.ChangeHealth(-50);
			Assert.DoesNotContain("Canvas/Skills/Mech: Button", Host.Describe());
			Click("Canvas/Skills/Suit");
			Host.Wait(5);
			Assert.Equal(90, Hp(health));
		}

		[Fact]
		public void TestSceneLoaderStartsPersistenceAndLoadsTheSave()
		{
			Harness.Fresh(api.Url);
			Host.Start("Boot");
			Storage.Wallet.GetInfo().GOLD = 1234;
			Storage.SaveGame();

			// Restart keeps the data folder; the demo level is started instead of the boot scene,
			// so only the loader can load the save.
			Harness.Restart(api.Url);
			Host.Start("DemoLevel01");
			// The loader is added to an inactive object, so Store is set before the object is
			// activated.
			var go = new GameObject("Loader");
			go.SetActive(false);
			go.AddComponent<Testing.Models.TestSceneLoader>().Store = false;
			go.SetActive(true);
			Host.Step();
			Assert.True(ServiceLocator.Persistence.IsRunning);
			Assert.Equal(1234, (int)Storage.Wallet.GetInfo().GOLD);
		}

		[Fact]
		public void AScreenshotSessionNumbersOnFromTodaysKeptShots()
		{
			Harness.Fresh(api.Url);
			// An empty kept shot numbered 007 is written to the data folder before the capture
			// component is made, and the component reads its index from that file.
			System.IO.File.WriteAllText(System.IO.Path.Combine(Application.persistentDataPath, "galtario_captured-007-MainMenu.png"), "");
			var shot = new GameObject("Shot").AddComponent<CaptureScreenshot>();
			Assert.Equal(7, shot.imageIndex);
		}

		[Fact]
		public void TestSecureHttpRunsItsRequestsAgainstTheServer()
		{
			Harness.Fresh(api.Url);
			// The tool runs its requests without further calls; one second for them to finish.
			GameObject tool = Object.Instantiate(Resources.Load<GameObject>("Tools/TestSecureHTTP"));
			Host.Wait(1);
			string panel = tool.transform.Find("Panel").GetComponent<Text>().text;
			foreach (string line in new[] { "armando: cisterna", "*** Test GET : success!", "*** Test POST : success!", "*** Test Campaigns : success! 2", "*** Test SECURE GET : success!", "*** Test SECURE POST : success!" })
				Assert.Contains(line, panel);

			// A GET the server answers with an error and a text body reports the error.
			int status = 0;
			// The success callback sets 200 and the failure callback sets the status code; the
			// server answers api/none with 404.
			new GALTARIO.Common.Service.Http.HttpService().Get(api.Url + "api/none", null, (data, headers) => status = 200, (code, headers) => status = code);
			Host.Wait(1);
			Assert.Equal(404, status);
		}
	}
}
