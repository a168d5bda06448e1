// Netbots: the room's bots in a match started from the main menu.
using System.Reflection;
using GALTARIO.Common.Model;
using GALTARIO.Game.Actor;
using GALTARIO.Game.Model;
using GALTARIO.Game.Navigation;
using GALTARIO.Game.Scene;
using GALTARIO.Game.SpawnPoint;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	[Collection("Game")]
	public class NetbotTests
	{
		readonly ApiServerFixture api;

		public NetbotTests(ApiServerFixture api) { this.api = api; }

		// The main menu, in a room of maxPlayers seats.
		static void Menu(string url, int maxPlayers, int maxNetBots)
		{
			Harness.Fresh(url);
			RoomSettings room = Storage.GameConfig.Room1;
			room.maxPlayers = maxPlayers;
			room.maxNetBots = maxNetBots;
			Storage.GameConfig.Room1 = room;
			Host.Start("MainMenu");
			Host.Step();
		}

		static MoveState State(PhotonMechAuto bot) => bot.navigator.getMoveState();

		[Fact]
		public void ABotStopsAndFiresInRange_BacksAwayFromAPlayerTooClose_FollowsAFarOne()
		{
			Menu(api.Url, 6, 1);
			PhotonMech me = Match.Battle();
			PhotonMechAuto bot = null;
			Assert.True(Match.Until(() => (bot = Object.FindObjectOfType<PhotonMechAuto>()) != null && bot.spawnable.clientState == ClientState.Staged));

			// Its first target stands in range, to its side: it stays where it landed, turns its turret and fires.
			Vector3 side = bot.transform.right;
			me.transform.position = Vector3.Scale(bot.transform.position + side * 17, new Vector3(1, 0, 1)) + Vector3.up * me.transform.position.y;
			int health = me.CurrentHealth;
			Assert.True(Match.Until(() => bot.IsPlaying));
			Vector3 landed = bot.transform.position;
			Host.Wait(5);
			Assert.Equal(MoveState.Stopped, State(bot));
			Assert.Equal(landed, bot.transform.position);
			Assert.True(Vector3.Dot(bot.TurretTransform.forward, side) > 0.99f);
			Assert.True(me.CurrentHealth < health);

			// Too close: it backs away, from where the player is now, until it is 15 away.
			me.transform.position = bot.transform.position + side * 8;
			Assert.True(Match.Until(() => State(bot) == MoveState.Fleeing));
			Host.Wait(0.5f);
			me.transform.position = bot.transform.position - side * 8;
			Assert.True(Match.Until(() => State(bot) == MoveState.Stopped));
			Assert.True(Vector3.Dot(bot.transform.position - me.transform.position, side) > 14);

			// Far: it comes closer and stops 20 away.
			me.transform.position = bot.transform.position + side * 40;
			Assert.True(Match.Until(() => State(bot) == MoveState.Following));
			Assert.True(Match.Until(() => State(bot) == MoveState.Stopped));
			Assert.InRange(bot.targetDistance, 19, 20);
		}

		[Fact]
		public void BotsComeOneAWaitApart_AKilledBotRespawnsAfterItsWait_BotsLeaveWhenPlayersNeedTheirSeats()
		{
			// An unassigned bot id answers after the wait, as a bot would come, and is not asked for again meanwhile.
			FieldInfo ids = typeof(NetBotManager).GetField("NetBotIds", BindingFlags.NonPublic | BindingFlags.Instance);
			Menu(api.Url, 3, 4);
			Assert.True(Host.Click("UI/MenuHome/BattleButton"));
			Assert.True(Match.Until(() => Object.FindObjectOfType<NetBotManager>() != null));
			NetBotManager manager = Object.FindObjectOfType<NetBotManager>();
			object botIds = ids.GetValue(manager);
			ids.SetValue(manager, new[] { ID.UNASSIGNED });
			Assert.True(Match.Until(() => Match.Player != null && Match.Player.IsPlaying));
			PhotonMech me = Match.Player;
			me.CurrentHealth = 100000;
			RoomManager room = (RoomManager)RoomManager.getRoomManager();
			Assert.True(Match.Until(() => room.isWaitingNetBot));
			float asked = Time.time;
			Host.Wait(9);
			Assert.True(room.isWaitingNetBot);
			ids.SetValue(manager, botIds);

			// The first bot comes as soon as it is asked for, the next one its wait (10 s) after.
			PhotonMechAuto first = null, second = null;
			Assert.True(Match.Until(() => (first = Object.FindObjectOfType<PhotonMechAuto>()) != null));
			Assert.InRange(Time.time - asked, 10, 10.5f);
			float firstTime = Time.time;
			Assert.True(Match.Until(() => (second = System.Array.Find(Object.FindObjectsOfType<PhotonMechAuto>(), b => b != first)) != null));
			Assert.InRange(Time.time - firstTime, 10, 12);
			Assert.True(Match.Until(() => second.spawnable.clientState == ClientState.Staged));
			Assert.True(second.spawnable.GetSpawnPointNode().isNetbot);

			// Killed, a bot comes back to life after 2 s, and plays again, on a bot node, after its wait (10 s).
			me.ShootAt(first, 10000, first.transform.position);
			Assert.True(first.IsDead);
			float died = Time.time;
			Assert.True(Match.Until(() => !first.IsDead));
			Assert.InRange(Time.time - died, 2, 2.5f);
			Assert.False(first.IsPlaying);
			Assert.True(Match.Until(() => first.spawnable.clientState == ClientState.Staged));
			Assert.InRange(Time.time - died, 10, 11);
			Assert.True(first.spawnable.GetSpawnPointNode().isNetbot);
			Assert.True(Match.Until(() => first.IsPlaying));

			// The room is full (3 seats): no third bot comes. A player joins: the next bot killed leaves for good.
			Host.Wait(12);
			Assert.Equal(2, Object.FindObjectsOfType<PhotonMechAuto>().Length);
			object[] data = PhotonMech.GetInstantiationData(Storage.PlayerSelection).instantiationData;
			PhotonNetwork.Instantiate("KI.T1.Kv1n_net", Storage.GameConfig.Room1.instantiationPosition, Quaternion.identity, 0, data);
			me.ShootAt(second, 10000, second.transform.position);
			Assert.True(Match.Until(() => second == null));
			Assert.Equal(1, room.curNetBots);
			Host.Wait(12);
			Assert.Equal(new[] { first }, Object.FindObjectsOfType<PhotonMechAuto>());
		}
	}
}
