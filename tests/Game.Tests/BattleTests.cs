// Player control and HUD, and damage, death and respawn, in a match started from the main menu.
using GALTARIO.Common.Model;
using GALTARIO.Game.Actor;
using GALTARIO.Game.Model;
using GALTARIO.Game.Weapon.Shooting;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Membership in the "Game" collection makes xUnit hand the shared ApiServerFixture to the
	/// constructor, and each test here points the game at its Url.
	/// </summary>
	[Collection("Game")]
	public class BattleTests
	{
		/// <summary>
		/// Prefix of the in-game HUD paths passed to Host.Find and Match.Text.
		/// </summary>
		const string Hud = "UI/InGameUI/";
		readonly ApiServerFixture api;

		public BattleTests(ApiServerFixture api) { this.api = api; }

		/// <summary>
		/// Looks a weapon model up in Storage by its id within the WEAPONS collection; it both arms
		/// the loadout and gives a loose shooter its weapon.
		/// </summary>
		static WeaponModel Weapon(string id) => Storage.GetWeapon(new ID(id, ModelCollectionType.WEAPONS));

		[Fact]
		public void KeysMoveAndTurnTheMech_FireSpendsAmmoAndWidensTheCrosshair_ReloadRefills_MenuPauses()
		{
			Match.Menu(api.Url);
			// The loadout is edited on the menu, before Match.Battle, so the mech spawned for the
			// match carries the SeaClaw with a Vulcanizer on each arm.
			PlayerSelection loadout = Storage.PlayerSelection;
			loadout.Mech = Storage.GetMech(new ID("AMI.T1.SeaClaw", ModelCollectionType.MECHS));
			loadout.MechWeaponRight = loadout.MechWeaponLeft = Weapon("AMI.T1.Vulcanizer30mm");
			PhotonMech me = Match.Battle();
			// The spawned object's name shows that the chosen mech, not the default one, was used.
			Assert.StartsWith("SeaClaw_net:L", me.name);

			// Start and facing are kept from before any key is pressed, so the later checks
			// measure movement along the mech's own axes.
			Vector3 start = me.transform.position, forward = me.transform.forward;
			Host.KeyDown(KeyCode.W);
			Host.Wait(1);
			Host.KeyUp(KeyCode.W);
			// The dot product keeps only the part of the movement along the starting facing;
			// walked is also the baseline for the sensitivity ratio below.
			float walked = Vector3.Dot(me.transform.position - start, forward);
			Assert.True(walked > 3);
			Host.KeyDown(KeyCode.D);
			Host.Wait(1);
			Host.KeyUp(KeyCode.D);
			// The strafe is read from the same start against the right axis, to which the earlier
			// forward walk adds nothing while the facing is unchanged.
			Assert.True(Vector3.Dot(me.transform.position - start, me.transform.right) > 2);
			float yaw = me.transform.eulerAngles.y;
			Host.KeyDown(KeyCode.LeftArrow);
			Host.Wait(1);
			Host.KeyUp(KeyCode.LeftArrow);
			// The left arrow lowers the yaw; adding 360 before the modulo keeps the turn positive
			// across the 0/360 wrap, so yaw 10 turning to 340 gives (10 - 340 + 360) % 360 = 30,
			// inside the 1 to 90 window.
			Assert.True(((yaw - me.transform.eulerAngles.y + 360) % 360) is > 1 and < 90);
			// The move sensitivity sets the speed: at 1 the mech walks half as far again as at the default 0.5.
			Storage.LocalSettings.MoveSensitivity = 1;
			// A fresh start point; this time the straight-line distance is compared with the first
			// walk.
			start = me.transform.position;
			Host.KeyDown(KeyCode.W);
			Host.Wait(1);
			Host.KeyUp(KeyCode.W);
			// The 1.3 to 1.7 window leaves room for frame timing around a ratio of 1.5.
			Assert.InRange(Vector3.Distance(start, me.transform.position) / walked, 1.3f, 1.7f);

			// The radar centres on the player and marks the other mechs.
			Transform radar = Host.Find(Hud + "Radar/Minimap").transform;
			// The player's own marker is the radar's first child, named after the mech.
			Assert.Equal("Pinpoint_" + me.name, radar.GetChild(0).name);
			Match.Bot().DisableShooting();
			// One frame lets the radar add the bot's marker; with the level's own bots switched
			// off by Match.Menu, there are exactly two.
			Host.Step();
			Assert.Equal(2, radar.childCount);

			// A full clip of 40 on the right-arm counter before any shot.
			Assert.Equal("40", Match.Text(Hud + "PlayerUi/AmmoRight/Ammo"));
			RectTransform corner = Host.Find(Hud + "Crosshair/tl").GetComponent<RectTransform>();
			// The top-left corner's x at rest is the baseline for the spread check.
			float rest = corner.anchoredPosition.x;
			// The crosshair follows the player's guns only, not the bot's.
			Assert.Equal(-25f, rest);
			// Space is held for 3.5 s; the extra Step lets the HUD show the count after the key is
			// released.
			Host.KeyDown(KeyCode.Space);
			Host.Wait(3.5f);
			Host.KeyUp(KeyCode.Space);
			Host.Step();
			// The test compares this gun's rounds with the right-arm counter; both arms carry the
			// same weapon here.
			BaseShooter gun = me.weaponManagers[0].GetShooter();
			int left = gun.shooterState.currentAmmoCount;
			// At least ten rounds are spent and the clip is not empty, so the reload below starts
			// from a part-used clip.
			Assert.InRange(left, 1, 30);
			Assert.Equal(left.ToString(), Match.Text(Hud + "PlayerUi/AmmoRight/Ammo"));
			// A smaller x moves the top-left corner further out, which is the widened crosshair.
			Assert.True(corner.anchoredPosition.x < rest);
			// The reload key drops the rounds left and loads a spare clip after the reload time.
			Host.Press(KeyCode.R);
			Host.Step();
			// One of the 74 spare clips that a fresh Vulcanizer holds (see the shooter-rules test)
			// is already gone, while the rounds read 0 until the reload ends.
			Assert.Equal(0, gun.shooterState.currentAmmoCount);
			Assert.Equal(73, gun.shooterState.currentClipCount);
			// After 5.1 s the counter reads a full 40 again.
			Host.Wait(5.1f);
			Assert.Equal("40", Match.Text(Hud + "PlayerUi/AmmoRight/Ammo"));

			// The first Escape opens the in-game menu; the scoreboard is checked only by the start
			// of its first line.
			Host.Press(KeyCode.Escape);
			Host.Step();
			Assert.True(me.IsPaused);
			Assert.Contains(Host.Describe(), l => l.StartsWith("UI/InGameMenu/Scoreboard: Text \"Player1   0 / 0\\n"));
			start = me.transform.position;
			Host.KeyDown(KeyCode.W);
			Host.Wait(1);
			Host.KeyUp(KeyCode.W);
			// While paused, a second of W moves the mech less than 0.01.
			Assert.True(Vector3.Distance(start, me.transform.position) < 0.01f);
			// A second Escape closes the menu and play resumes.
			Host.Press(KeyCode.Escape);
			Host.Step();
			Assert.True(me.IsPlaying);
		}

		[Fact]
		public void AHitLowersHealth_AtZeroTheMechDiesAndTheKillerScores_ThenItRespawnsAtAFreeNode()
		{
			Match.Menu(api.Url);
			// The skill is chosen on the default mech's info before the battle, so the spawned
			// mech has ToughMonstrosity's regeneration.
			Storage.PlayerSelection.Mech.GetInfo().SelectedSkill = ID.StrToID("KI.Kv1n.ToughMonstrosity").ToInt();
			PhotonMech me = Match.Battle();
			PhotonMech bot = Match.Bot();
			// With its own fire off, the bot hurts the player only through the scripted ShootAt
			// calls.
			bot.DisableShooting();

			// A 200 hit on an 800-health mech; the 600 to 799 window requires some damage without
			// requiring the full 200.
			bot.ShootAt(me, 200, me.transform.position);
			int health = me.CurrentHealth;
			Assert.InRange(health, 600, 799);
			Host.Step();
			// The HUD rounds the share of 800 to a whole percent: 640 health gives "80%".
			Assert.Equal(string.Format("{0:0}%", health * 100f / 800), Match.Text(Hud + "PlayerUi/HealthAmount"));
			// ToughMonstrosity's passive regeneration: 2 % of the initial health every 5 s.
			Host.Wait(5);
			// 2 % of 800 is 16, one regeneration tick in the 5 s waited.
			Assert.Equal(health + 16, (int)me.CurrentHealth);

			// 1000 is more than any health left, so the death and the bot's kill are counted at
			// once, before any frame.
			bot.ShootAt(me, 1000, me.transform.position);
			Assert.Equal(1, me.rewards.DeathCount);
			Assert.Equal(1, bot.rewards.KillCount);
			Assert.Equal(50 + 12, bot.rewards.TechRewardPoints);
			Assert.Equal(150 + 24, bot.rewards.NanoRewardPoints);
			// Two frames for the wreck and the death camera to appear and the head to be removed.
			Host.Step();
			Host.Step();
			Assert.NotNull(GameObject.Find("Wreck(Clone)"));
			Assert.NotNull(Host.Find("Match/Cameras/DeathCamera"));
			Assert.Null(Host.Find(me.name + "/Head"));
			Assert.False(me.IsPlaying);
			Assert.Contains("ScoreFlash: " + me.PlayerName + " was destroyed by ", Harness.Log);

			// After the respawn wait the mech is staged on a free player node and released again.
			Assert.True(Match.Until(() => me.IsPlaying && me.spawnable.clientState == GALTARIO.Game.SpawnPoint.ClientState.Playing));
			Assert.Null(Host.Find("Match/Cameras/DeathCamera"));
			Assert.NotNull(Host.Find(me.name + "/Head"));
			// Full health again after the respawn, and the HUD reads 100%.
			Assert.Equal(800, (int)me.CurrentHealth);
			// OnPlayerNode checks that the mech stands on a player node, not a bot node.
			Assert.True(OnPlayerNode(me));
			Assert.Equal("100%", Match.Text(Hud + "PlayerUi/HealthAmount"));

			// The player's kill: the bot drops, the kill and its achievement count.
			bot.transform.position = me.transform.position + me.transform.forward * 15;
			Host.KeyDown(KeyCode.Space);
			// The key stays held until the kill is counted, for up to 30 s.
			Assert.True(Match.Until(() => me.rewards.KillCount == 1));
			Host.KeyUp(KeyCode.Space);
			// A second for the kills counter to update; the achievement is found in the game's log
			// by its id.
			Host.Wait(1);
			Assert.Equal("1", Match.Text(Hud + "PlayerUi/Kills counter"));
			Assert.Contains("galtario_kill_bots_1", Harness.Log);
		}

		[Fact]
		public void AHitFromAShooterNoLongerInTheRoomStillKills_ANodeIsFreeAgainOnceItsMechWalksOff()
		{
			Match.Menu(api.Url);
			PhotonMech me = Match.Battle();
			Host.Wait(8); // past the release delay: the node's collider is back
			// Two seconds forward take the mech off its node, and one more second passes before
			// the loop requires each node to be free.
			Host.KeyDown(KeyCode.W);
			Host.Wait(2);
			Host.KeyUp(KeyCode.W);
			Host.Wait(1);
			foreach (var n in GALTARIO.Game.SpawnPoint.SpawnPointManager2.Instance.spawnPoints)
				Assert.True(n.isFree, n.ToString());

			// The shooter's view id is not in the room (it has left), so the hit has no opponent.
			me._recvUpdateHealthRPC(GALTARIO.Common.Unity.P2PMessenger.convert(-1000, 99999));
			// Two frames for the death to be counted; the mech then respawns as in the other death
			// test.
			Host.Step();
			Host.Step();
			Assert.Equal(1, me.rewards.DeathCount);
			Assert.False(me.IsPlaying);
			Assert.True(Match.Until(() => me.IsPlaying && me.spawnable.clientState == GALTARIO.Game.SpawnPoint.ClientState.Playing));
		}

		/// <summary>
		/// True when the actor is within 0.5 of a non-bot node by the sum of the x and z gaps;
		/// height is left out, so a mech at (10.2, 2, 5.1) counts as on a node at (10, 0, 5), the
		/// gaps summing to 0.3.
		/// </summary>
		static bool OnPlayerNode(BaseActor actor)
		{
			foreach (var n in GALTARIO.Game.SpawnPoint.SpawnPointManager2.Instance.spawnPoints)
				if (!n.isNetbot && Mathf.Abs(n.transform.position.x - actor.transform.position.x) + Mathf.Abs(n.transform.position.z - actor.transform.position.z) < 0.5f)
					return true;
			return false;
		}

		[Fact]
		public void ShooterRules_Clip_ReloadTime_AccuracyRecovery_ShotgunPelletsSumPerTarget()
		{
			Match.Menu(api.Url);
			PhotonMech me = Match.Battle();
			// A loose Vulcanizer built from its prefab, not one of the mech's guns, so only the
			// calls below drive its state.
			var gun = Object.Instantiate(Resources.Load<GameObject>("Game/Weapons/AMI.T1.Vulcanizer30mm/Prefabs/AMI.T1.Vulcanizer30mm_weapon")).GetComponent<RaycastShooter>();
			gun.transform.position = new Vector3(0, 50, 0);
			// The parent actor, the weapon and one UpdateState are set before the first shot.
			gun.SetParentActor(me);
			gun.SetWeapon(Weapon("AMI.T1.Vulcanizer30mm"));
			gun.UpdateState(Vector3.zero);
			// A fresh Vulcanizer starts with 40 rounds and 74 spare clips.
			Assert.Equal(40, gun.shooterState.currentAmmoCount);
			Assert.Equal(74, gun.shooterState.currentClipCount);
			// The base accuracy is kept for the recovery check at the end.
			float accuracy = gun.BaseAccuracy();

			// A second shot with no UpdateState and no frame in between is refused, and the first
			// shot already lowered the accuracy.
			Assert.True(gun.Shoot(0));
			Assert.False(gun.Shoot(0));
			Assert.True(gun.shooterState.currentAccuracy < accuracy);
			// One shot per frame until the clip is empty; 200 frames is a cap, so a gun that never
			// empties fails the test instead of looping forever.
			for (int i = 0; i < 200 && gun.shooterState.currentAmmoCount > 0; i++)
			{
				gun.UpdateState(Vector3.zero);
				gun.Shoot(0);
				Host.Step();
			}
			// The last round starts the reload: no firing until the reload time has passed, then a full clip.
			Assert.Equal(73, gun.shooterState.currentClipCount);
			// Once the last round goes, the reload timer holds the weapon's full reload time, to
			// three decimals.
			Assert.Equal(gun.weapon.reloadTime, gun.shooterState.reloadTimer, 3);
			// The time the reload should end, compared with when the rounds come back.
			float reloaded = Time.time + gun.weapon.reloadTime;
			// Each frame until the rounds return, a shot must be refused.
			while (gun.shooterState.currentAmmoCount == 0)
			{
				Assert.False(gun.Shoot(0));
				gun.UpdateState(Vector3.zero);
				Host.Step();
			}
			// The rounds come back within 0.1 s of the expected time.
			Assert.InRange(Time.time - reloaded, -0.1f, 0.1f);
			Assert.Equal(40, gun.shooterState.currentAmmoCount);
			// Recovery brings the accuracy back to the base.
			gun.Shoot(0);
			// The shot above lowered the accuracy again; up to 5000 UpdateState calls, with no
			// frame stepped, must bring it back exactly to the base.
			for (int i = 0; i < 5000 && gun.shooterState.currentAccuracy != accuracy; i++)
				gun.UpdateState(Vector3.zero);
			Assert.Equal(accuracy, gun.shooterState.currentAccuracy);

			PhotonMech bot = Match.Bot();
			bot.DisableShooting();
			// The shotgun's object stays inactive while its fields are filled and becomes active
			// only once the weapon, recoil, effects and ray origin are set.
			var go = new GameObject("Shotgun");
			go.SetActive(false);
			var shotgun = go.AddComponent<RaycastShooterShotgun>();
			shotgun.shooterState = new ShooterState();
			// Four pellets, 40 damage, accuracy 100 and an accuracyVaryFactor of 0.
			shotgun.weapon = new RayWeapon { bulletsPerShot = 4, _damageo = 40f, _accuracyo = 100f, accuracyVaryFactor = 0 };
			shotgun.recoil = new RecoilEffects();
			shotgun.effects = new WeaponEffects { shootingAnimations = new Animation[0] };
			shotgun.raycastPosition = go.transform;
			go.SetActive(true);
			shotgun.SetParentActor(me);
			// The shotgun stands 10 behind the bot along z and is aimed at the bot's position.
			go.transform.position = bot.transform.position - new Vector3(0, 0, 10);
			int hits = 0, damage = 0;
			// The handler counts the OnHit calls and adds up their damage.
			bot.OnHit += (by, d) => { hits++; damage += (int)d; };
			Assert.True(shotgun.ShootAt(bot.transform.position, 0));
			// The four pellets reach the bot as a single hit of 40, and its health drops by the
			// same 40.
			Assert.Equal(1, hits);
			Assert.Equal(40, damage);
			Assert.Equal(bot.InitialHealth - 40, (int)bot.CurrentHealth);
		}
	}
}
