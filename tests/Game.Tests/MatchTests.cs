// Network settings and nickname, and quick match, from the main menu the player reaches.
using System;
using System.Linq;
using GALTARIO.Common.Model;
using GALTARIO.Common.Service;
using GALTARIO.Game.Actor;
using GALTARIO.Game.Model;
using GALTARIO.Game.Scene;
using GALTARIO.Game.Service.PhotonPUN;
using GALTARIO.Game.SpawnPoint;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	// The steps the tests share.
	static class Match
	{
		/// <summary>
		/// The quick-match levels; the level that a match loads must be one of them.
		/// </summary>
		public static readonly string[] Levels = { "Area01ThePassage", "Area02TheDeep", "Area04StowedAway" };

		/// <summary>
		/// Steps frames until done is true or the given seconds of unscaled time pass, then checks
		/// done once more, so a condition met on the last frame still counts.
		/// </summary>
		public static bool Until(Func<bool> done, float seconds = 30)
		{
			for (float end = Time.unscaledTime + seconds; !done() && Time.unscaledTime < end; )
				Host.Step();
			return done();
		}

		public static string Text(string path) => Host.Find(path).GetComponent<Text>().text;
		/// <summary>
		/// Whether the selectable at the path can be used.
		/// </summary>
		public static bool Enabled(string path) => Host.Find(path).GetComponent<Selectable>().IsInteractable();

		// Clicks each path in turn, a frame apart.
		public static void Click(params string[] paths)
		{
			// A failed click names its path in the assertion message.
			foreach (string p in paths) { Assert.True(Host.Click(p), p); Host.Step(); }
		}

		/// <summary>
		/// Null when there is no room manager or the local player is not a PhotonMech.
		/// </summary>
		public static PhotonMech Player => RoomManager.getRoomManager()?.GetLocalPlayer() as PhotonMech;

		// The main menu of a player past the tutorial, in a room without the level's own bots.
		public static void Menu(string url, bool fresh = true)
		{
			// Restart keeps the data folder, for tests that check what the last match saved.
			if (fresh) Harness.Fresh(url); else Harness.Restart(url);
			RoomSettings room = Storage.GameConfig.Room1;
			// Room1 loses the level's own bots, so the only bots are those that Bot makes.
			room.maxNetBots = 0;
			Storage.GameConfig.Room1 = room;
			Host.Start("MainMenu");
			// One frame for the menu to be built.
			Host.Step();
		}

		// The battle button, until the player's mech is released and has landed.
		public static PhotonMech Battle(string button = "UI/MenuHome/BattleButton")
		{
			Assert.True(Host.Click(button));
			// On a timeout, the assertion message holds the whole UI description.
			Assert.True(Until(() => Player != null && Player.spawnable.clientState == ClientState.Playing), string.Join("\n", Host.Describe()));
			return Player;
		}

		// A bot for the player to fight: a mech the master owns, as the room's bots are, released on a bot node.
		public static PhotonMech Bot()
		{
			// The instantiation data for a SentryMk1, passed on to the new scene object.
			object[] data = PhotonMechAuto.GetInstantiationData(new ID("FR.T1.SentryMk1", ModelCollectionType.MECHS), 1).instantiationData;
			// A scene object belongs to the master, as the room's bots do.
			var bot = PhotonNetwork.InstantiateSceneObject("FR.T1.SentryMk1_net", Vector3.zero, Quaternion.identity, 0, data).GetComponent<PhotonMech>();
			bot.isNetbot = true;
			Assert.True(Until(() => bot.spawnable.clientState == ClientState.Playing));
			return bot;
		}
	}

	/// <summary>
	/// Gets the shared fixture through the "Game" collection.
	/// </summary>
	[Collection("Game")]
	public class MatchTests
	{
		readonly ApiServerFixture api;

		public MatchTests(ApiServerFixture api) { this.api = api; }

		[Fact]
		public void TheBattleButtonJoinsARoom_TheMechSpawnsAndPlaysItsTime_TheEndPaysTheRewards()
		{
			Match.Menu(api.Url);
			Assert.True(Host.Click("UI/MenuHome/BattleButton"));
			// The quick match window shows while the room is being joined.
			Assert.Contains("UI/ModalWindow(Clone)/Body/TitleBar/Title: Text \"Quick match\"", Host.Describe());
			Assert.True(Match.Until(() => Match.Player != null));
			Assert.Contains(Application.loadedLevelName, Match.Levels);
			RoomManager room = (RoomManager)RoomManager.getRoomManager();
			PhotonMech me = Match.Player;

			// Alone in the room, the mech waits on its player node for the staging time, then drops to the ground.
			Assert.True(Match.Until(() => room._roomState == RoomState.Staging && me.spawnable.clientState == ClientState.Staged));
			SpawnPointNode node = me.spawnable.GetSpawnPointNode();
			Assert.False(node.isNetbot);
			// The room's play start time; the mech must not be released before the network clock
			// reaches it.
			double release = room.playStartTime;
			Assert.True(Match.Until(() => me.IsPlaying, 15));
			Assert.True(ServiceLocator.Photon.GetNetworkTime() >= release);
			Assert.True(Match.Until(() => me.spawnable.clientState == ClientState.Playing));
			// Once released, the mech stands 2 above its node, within 0.05 in x and z.
			Assert.True(Vector3.Distance(new Vector3(node.transform.position.x, 2, node.transform.position.z), me.transform.position) < 0.05f);
			// 300 s between play start and play end.
			Assert.Equal(300, room.playEndTime - room.playStartTime, 3);

			PhotonMech bot = Match.Bot();
			bot.DisableShooting();
			bot.transform.position = me.transform.position + me.transform.forward * 15;
			Host.KeyDown(KeyCode.Space);
			Assert.True(Match.Until(() => me.rewards.KillCount == 1));
			Host.KeyUp(KeyCode.Space);
			int tech = me.rewards.TechRewardPoints, nano = me.rewards.NanoRewardPoints;
			// After the kill, the rewards exceed 50 tech and 150 nano.
			Assert.True(tech > 50 && nano > 150);

			// The room closes to newcomers a minute before the end; then the end window shows what was won.
			Host.Wait((float)(room.roomCloseTime - ServiceLocator.Photon.GetNetworkTime()) + 1);
			Assert.False(PhotonNetwork.room.open);
			// Up to 70 s for the end window.
			Assert.True(Match.Until(() => Host.Find("UI/InGameEnd") != null, 70));
			Assert.Equal(tech.ToString(), Match.Text("UI/InGameEnd/Tech"));
			Assert.Equal(nano.ToString(), Match.Text("UI/InGameEnd/Nano"));
			Assert.Equal("1", Match.Text("UI/InGameEnd/Kills"));
			// The earned tech is already in the wallet.
			Assert.Equal(tech, (int)Storage.Wallet.GetInfo().TechPoints);
			// Share windows are dismissed one frame apart until none is left.
			while (Host.Click("UI/ShareModalWindow(Clone)/Body/CancelButton"))
				Host.Step();
			Assert.True(Host.Click("UI/InGameEnd/ContinueButton"));
			// Back at the menu with the network idle.
			Assert.True(Match.Until(() => Application.loadedLevelName == "MainMenu" && ServiceLocator.Photon.GetNetworkGameState() == NetworkGameState.IDLE));

			// A restart on the same data shows that the rewards were saved.
			Match.Menu(api.Url, fresh: false);
			Assert.Equal(tech, (int)Storage.Wallet.GetInfo().TechPoints);
			Assert.Equal(nano, (int)Storage.Wallet.GetInfo().NanoPoints);
			// The pilot's experience equals the tech earned.
			Assert.Equal(tech, (int)Storage.PlayerSelection.Pilot.GetInfo().ExpPoints);
			Assert.Equal(1, Storage.GameFlags.GetInfo().GamesPlayed);
			Assert.Contains("UI/MenuHome/Wallet/Tech: Text \"TECH " + tech + "\"", Host.Describe());
		}

		[Fact]
		public void CancellingWhileConnectingGoesBackToIdle_LeavingAMatchGoesBackToTheMenu()
		{
			Match.Menu(api.Url);
			Assert.True(Host.Click("UI/MenuHome/BattleButton"));
			// Cancel is pressed while the game is still connecting.
			Assert.True(Host.Click("UI/ModalWindow(Clone)/Body/CancelButton"));
			Host.Wait(3);
			Assert.Equal(NetworkGameState.IDLE, ServiceLocator.Photon.GetNetworkGameState());
			Assert.Equal("MainMenu", Application.loadedLevelName);
			Assert.DoesNotContain(Host.Describe(), l => l.StartsWith("UI/ModalWindow(Clone)"));

			PhotonMech me = Match.Battle();
			Host.Press(KeyCode.Escape);
			Host.Step();
			Assert.True(Host.Click("UI/InGameMenu/LeaveButton"));
			Assert.True(Match.Until(() => Application.loadedLevelName == "MainMenu" && ServiceLocator.Photon.GetNetworkGameState() == NetworkGameState.IDLE));
			// Leaving in the middle of a match still counts a game played.
			Assert.Equal(1, Storage.GameFlags.GetInfo().GamesPlayed);
			// The next match's skill bar gets the new skill manager only.
			while (Host.Click("UI/ShareModalWindow(Clone)/Body/CancelButton"))
				Host.Step();
			Match.Battle();
			// The log has no SkillManager.AddSkill line.
			Assert.DoesNotContain("SkillManager.AddSkill", Harness.Log);
			// The clones of the next match gather under a live group object again.
			Assert.True(GALTARIO.Util.ObjectManager.GetRootObject() != null);
		}

		[Fact]
		public void ANodeGoesToTheLeastRecentlyUsedFreeNodeOfItsKind()
		{
			Match.Menu(api.Url);
			PhotonMech me = Match.Battle();
			PhotonMech bot = Match.Bot();
			RoomManager room = (RoomManager)RoomManager.getRoomManager();
			SpawnPointNode[] nodes = SpawnPointManager2.Instance.spawnPoints;
			// Ten nodes, the last four of them for bots.
			Assert.Equal(10, nodes.Length);
			Assert.Equal(new[] { 6, 7, 8, 9 }, nodes.Where(n => n.isNetbot).Select(n => n.GetNodeId()));
			foreach (SpawnPointNode n in nodes)
				n.lastUsedTime = Time.time - 50 + n.GetNodeId();
			// Node 3 was last used 100 s ago, node 2 200 s ago but with a mech on it, and bot node
			// 7 300 s ago.
			nodes[3].lastUsedTime = Time.time - 100;
			nodes[2].lastUsedTime = Time.time - 200;
			nodes[2].setOnStay(true);
			nodes[7].lastUsedTime = Time.time - 300;
			// Among player nodes 0 to 5, node 2 is the oldest but occupied, so node 3 at 100 s ago
			// beats node 0 at 50 s.
			Assert.Equal(3, room.GetFreeNodeIdFor(me.spawnable));
			// The node just given is now the most recently used, and one a mech stands on is not free.
			Assert.Equal(0, room.GetFreeNodeIdFor(me.spawnable));
			// Among bot nodes 6 to 9, node 7 at 300 s ago is the oldest.
			Assert.Equal(7, room.GetFreeNodeIdFor(bot.spawnable));
			// Then node 6 at 44 s ago beats node 8 at 42 and node 9 at 41.
			Assert.Equal(6, room.GetFreeNodeIdFor(bot.spawnable));
		}

		[Fact]
		public void ConfirmingBestRegionOffWithNoRegionChosen_KeepsBestRegionAndGoesBack()
		{
			Match.Menu(api.Url);
			Assert.True(Host.Click("UI/MenuHome/MultiplayerButton"));
			Assert.True(Host.Click("UI/MenuMultiplayer/NetButton"));
			Host.Wait(1);
			// Best region is turned off with no region chosen, then confirmed.
			Assert.True(Host.Click("UI/MenuSettingsNet/BestRegion"));
			Assert.True(Host.Click("UI/MenuSettingsNet/ConfirmButton"));
			Host.Step();
			Assert.DoesNotContain(Host.Describe(), l => l.StartsWith("UI/MenuSettingsNet/"));
			// No exception is logged.
			Assert.DoesNotContain("Exception", Harness.Log);
			Match.Menu(api.Url, fresh: false);
			Assert.True(Storage.GameConfig.GetInfo().ChooseBestRegion);
			Assert.Equal(CloudRegionCode.none, Storage.GameConfig.GetInfo().PreferredRegion);
		}

		[Fact]
		public void TheNicknameAndTheRegionAreSavedAndUsedByTheNextMatch()
		{
			Match.Menu(api.Url);
			// A region the server does not serve: the match cannot connect, and the button works again after.
			Storage.GameConfig.GetInfo().ChooseBestRegion = false;
			Storage.GameConfig.GetInfo().PreferredRegion = CloudRegionCode.us;
			Assert.True(Host.Click("UI/MenuHome/BattleButton"));
			Assert.True(Match.Until(() => ServiceLocator.Photon.GetNetworkGameState() == NetworkGameState.IDLE));
			Assert.Contains("UI/ModalWindow(Clone)/Body/ContentText: Text \"Could not connect to the game server\"", Host.Describe());
			Assert.True(Host.Click("UI/ModalWindow(Clone)/Body/OkButton"));

			Assert.True(Host.Click("UI/MenuHome/MultiplayerButton"));
			// The name is typed with spaces around it; the match later uses it trimmed as "Ace".
			Assert.True(Host.Type("UI/MenuMultiplayer/PlayerName", " Ace "));
			Assert.True(Host.Click("UI/MenuMultiplayer/NetButton"));
			Host.Wait(1);
			// The eu region shows a ping of 1 MS.
			Assert.Contains("UI/MenuSettingsNet/Regions/eu/Ping: Text \"1 MS\"", Host.Describe());
			Assert.True(Host.Click("UI/MenuSettingsNet/Regions/eu"));
			Assert.True(Host.Click("UI/MenuSettingsNet/ConfirmButton"));

			Match.Menu(api.Url, fresh: false);
			Assert.Equal(CloudRegionCode.eu, Storage.GameConfig.GetInfo().PreferredRegion);
			Assert.False(Storage.GameConfig.GetInfo().ChooseBestRegion);
			PhotonMech me = Match.Battle();
			// The saved region and nickname reach the network layer in the next match.
			Assert.Equal(CloudRegionCode.eu, PhotonNetwork.networkingPeer.CloudRegion);
			Assert.Equal("Ace", PhotonNetwork.playerName);
			Assert.Equal("Ace", (string)me.PlayerName);
		}
	}
}
