// Gold store, redeem code, achievements, rewarded ads, Facebook, analytics and recording, anti-cheat
// reports, from the main menu the player reaches, against the billing, ads, sign-in and API server stand-ins.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using GALTARIO.Common.Model;
using GALTARIO.Common.Service;
using GALTARIO.Game.Actor;
using GALTARIO.Game.Debugger;
using GALTARIO.Game.Model;
using GALTARIO.Game.Scene;
using GALTARIO.Game.Service;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static Game.Tests.Match;

namespace Game.Tests
{
	/// <summary>
	/// Like the other "Game" tests, this class does not run in parallel with them, since all share
	/// the static Host and Storage.
	/// </summary>
	[Collection("Game")]
	public class ServicesTests
	{
		const string Ok = "UI/ModalWindow(Clone)/Body/OkButton", Title = "UI/ModalWindow(Clone)/Body/TitleBar/Title";
		/// <summary>
		/// Share is a path prefix for the share popup's buttons and title.
		/// </summary>
		const string Content = "UI/ModalWindow(Clone)/Body/ContentText", Share = "UI/ShareModalWindow(Clone)/Body/";
		readonly ApiServerFixture api;

		public ServicesTests(ApiServerFixture api) { this.api = api; }

		// The main menu reached from the boot scene by a player past the tutorial (the boot scene starts the services).
		void Menu(bool fresh = true)
		{
			// A fresh start boots once to create the save, marks the language chosen and the
			// tutorial done and saves, so the boot after the restart goes straight on to MainMenu,
			// awaited for up to 10 s.
			if (fresh)
			{
				Harness.Fresh(api.Url);
				Host.Start("Boot");
				PersistentGameFlagsInfo flags = Storage.GameFlags.GetInfo();
				flags.LanguageSelected = flags.TutorialDone = true;
				Storage.SaveGame();
			}
			Harness.Restart(api.Url);
			Host.Start("Boot");
			Assert.True(Match.Until(() => Application.loadedLevelName == "MainMenu", 10));
			Host.Step();
		}

		static ObscuredPersistentWalletInfo Wallet => Storage.Wallet.GetInfo();
		/// <summary>
		/// Counts literal occurrences of text in the harness log; Regex.Escape makes characters
		/// such as "." and quotes match themselves.
		/// </summary>
		static int Count(string text) => Regex.Matches(Harness.Log, Regex.Escape(text)).Count;

		[Fact]
		public void AGoldPurchaseEndsUnpaidInTheErrorModalAndAddsNoGold_OnlyAPaidOneAddsIt()
		{
			Match.Menu(api.Url);
			Click("UI/MenuHome/GoldButton");
			Assert.Equal("€4.99", Match.Text("UI/MenuGold/Gold600/Price"));
			// The purchase starts unpaid: the error modal shows and gold stays at 100.
			Click("UI/MenuGold/Gold600");
			Assert.Equal("Store error", Match.Text(Title));
			Assert.Equal("The purchase did not go through (error 1).", Match.Text(Content));
			Click(Ok);
			Assert.Equal(100, (int)Wallet.GOLD);

			// OpenIAB's private static field paid is set by reflection so the next purchase
			// completes, and finally resets it so later tests start unpaid; the extra step lets
			// the purchase result reach the menu.
			FieldInfo paid = typeof(OnePF.OpenIAB).GetField("paid", BindingFlags.NonPublic | BindingFlags.Static);
			paid.SetValue(null, true);
			try { Click("UI/MenuGold/Gold600"); Host.Step(); }
			finally { paid.SetValue(null, false); }
			Assert.Equal("Thank you", Match.Text(Title));
			// Gold600 adds 600 (100 to 700), and a Business event is recorded in GameAnalytics.
			Assert.Equal(700, (int)Wallet.GOLD);
			Assert.Contains("Business:", string.Join("\n", GameAnalyticsSDK.GameAnalytics.Events));
		}

		[Fact]
		public void AValidCodeUnlocksItsItemsAndSaves_AMalformedOneIsRefusedBeforeAnyRequest_AnUnknownOneByTheServer()
		{
			const string input = "UI/MenuRedeem/InputField", redeem = "UI/MenuRedeem/RedeemButton", message = "UI/MenuRedeem/Message";
			Match.Menu(api.Url);
			Click("UI/MenuHome/RedeemButton");
			// "gift-vec" fails the local check, so no request to /redeem_code is logged at all.
			Assert.True(Host.Type(input, "gift-vec"));
			Click(redeem);
			Assert.Equal("The code is not valid", Match.Text(message));
			Assert.Equal(0, Count("/redeem_code"));

			// "gift-nocode" passes that check and is refused by the server; the message is awaited
			// for up to 5 s.
			Host.Type(input, "gift-nocode");
			Click(redeem);
			Assert.True(Match.Until(() => Host.Find(message) != null && Match.Text(message) == "The code was refused", 5));

			// Shown again, the page still posts once a click.
			Click("UI/MenuRedeem/Back", "UI/MenuHome/RedeemButton");
			Host.Type(input, "gift-seaclw");
			Click(redeem);
			Assert.True(Match.Until(() => Host.Find(Ok) != null, 5));
			Assert.Equal("You unlocked: \nSeaClaw\nDualMinigun 20mm", Match.Text(Content));
			// Counting the refused request, two posts in all means this click posted once.
			Assert.Equal(2, Count("POST /redeem_code"));

			// After a restart both unlocked items are owned and researched.
			Match.Menu(api.Url, fresh: false);
			var mech = Storage.GetMech(ID.StrToID("AMI.T1.SeaClaw")).GetInfo();
			var weapon = Storage.GetWeapon(ID.StrToID("AMI.T1.DualMinigun20mm")).GetInfo();
			Assert.True(mech.IsOwned && mech.IsResearched && weapon.IsOwned && weapon.IsResearched);
		}

		[Fact]
		public void AFinishedAdPaysItsBonusOnceAndStartsItsCooldown_TheNextMatchGetsTheBonusOnce()
		{
			const string small = "UI/MenuHome/Ads/Ad3h";
			Menu();
			Click(small);
			// Finishing the ad takes one more step; then the bonus modal shows, this button is
			// disabled with a countdown from 3 hours, and the Ad8h button stays enabled.
			Host.Step();
			Assert.Equal("+50% rewards in your next match", Match.Text(Content));
			Assert.False(Enabled(small));
			Assert.Matches(@"^2:59:\d\d$", Match.Text(small + "/Label"));
			Assert.True(Enabled("UI/MenuHome/Ads/Ad8h"));

			// After a restart the countdown and the small bonus remain, with NextAdTimestamp, in
			// ticks, between 2.9 and 3 hours ahead.
			Menu(fresh: false);
			Host.Wait(1.5f);
			Assert.Matches(@"^2:59:\d\d$", Match.Text(small + "/Label"));
			PersistentGameFlagsInfo flags = Storage.GameFlags.GetInfo();
			Assert.True(flags.SmallBonusActive && !flags.BigBonusActive);
			Assert.InRange(new TimeSpan(flags.NextAdTimestamp - DateTime.UtcNow.Ticks).TotalHours, 2.9, 3);
			// The cooldown, seen after a restart, runs out: the label shows its text again.
			flags.NextAdTimestamp = DateTime.UtcNow.Ticks - 1;
			// Waiting 1.5 s gives the label time to refresh once the timestamp is in the past.
			Host.Wait(1.5f);
			Assert.Equal("WATCH A VIDEO", Match.Text(small + "/Label"));

			// The small bonus applies to the first rewards only: 50 tech and 150 nano become 75
			// and 225, then the next object earns the base 50 and 150.
			var first = new GameplayRewards();
			first.OpponendKilled();
			first.GameplaySuccess();
			var next = new GameplayRewards();
			next.OpponendKilled();
			next.GameplaySuccess();
			Assert.Equal(new[] { 75, 225, 50, 150 }, new[] { first.TechRewardPoints, first.NanoRewardPoints, next.TechRewardPoints, next.NanoRewardPoints });
		}

		[Fact]
		public void TheFirstMatchUnlocksItsAchievement_ItsClaimPopupShowsOnceAndSharesToTheFeed()
		{
			Match.Menu(api.Url);
			PhotonMech me = Match.Battle(), bot = Match.Bot();
			// After the bot is shot, the share popup is awaited for up to 330 s.
			me.ShootAt(bot, 10000, bot.transform.position);
			Assert.True(Match.Until(() => Host.Find(Share + "OkButton") != null, 330));
			Click(Share + "CancelButton"); // "Scrap metal": the next popup still offers SHARE
			// Once the first popup is cancelled, the achievement popup shows, and Continue stays
			// disabled while it is open.
			Assert.Equal("Achievement unlocked - First battle", Match.Text(Share + "TitleBar/Title"));
			Assert.True(ServiceLocator.Achievements.GetAchievement(GCAID.PLAY_GAME_1).completed);
			Assert.DoesNotContain("Coroutine couldn't be started", Harness.Log);
			Assert.False(Enabled("UI/InGameEnd/ContinueButton"));

			// Sharing posts to the feed, confirmed by a modal; after Ok no popup remains and no
			// achievement is left unclaimed, and the feed read back holds the title and the image
			// name.
			Click(Share + "OkButton");
			Host.Step();
			Assert.Equal("Shared on Facebook.", Match.Text(Content));
			Click(Ok);
			Assert.Null(Host.Find(Share + "OkButton"));
			Assert.Empty(Storage.GameFlags.UnclaimedAchievements);
			string feed = null;
			FB.API("/me/feed", Facebook.HttpMethod.GET, result => feed = result.Text);
			Host.Step();
			Assert.Contains("First battle", feed);
			Assert.Contains("game.jpg", feed);

			// Back on the main menu, the claimed achievement's popup does not show again.
			Click("UI/InGameEnd/ContinueButton");
			Assert.True(Match.Until(() => Application.loadedLevelName == "MainMenu"));
			Host.Wait(1);
			Assert.Null(Host.Find(Share + "OkButton"));
		}

		[Fact]
		public void LikeAndHasLikedSignInFirst_TheAnswerReachesTheCaller()
		{
			// A new random page id means no earlier like can exist for it.
			string page = Guid.NewGuid().ToString("N");
			var results = new List<string>();
			Match.Menu(api.Url);
			// Logged out, each call signs in first: the page is not liked, then liked, then
			// reported liked. With no Facebook service Like answers CANCEL at once, with no wait
			// before the assert.
			FB.Logout();
			FacebookHelper.HasLiked(page, (result, liked) => results.Add(result + " " + liked));
			Host.Wait(0.2f);
			FacebookHelper.Like(page, result => results.Add(result.ToString()));
			Host.Wait(0.2f);
			FacebookHelper.HasLiked(page, (result, liked) => results.Add(result + " " + liked));
			Host.Wait(0.2f);
			ServiceLocator.Facebook = null;
			FacebookHelper.Like(page, result => results.Add(result.ToString()));
			Assert.Equal(new[] { "OK False", "OK", "OK True", "CANCEL" }, results);
		}

		[Fact]
		public void WithReplaysOnTheMatchIsRecordedPausedAtTheEndAndShared_AdClicksReachAnalytics()
		{
			// Events is a static list, so it is cleared, and any running recording stopped, before
			// the Record setting is turned on.
			Everyplay.StopRecording();
			GameAnalyticsSDK.GameAnalytics.Events.Clear();
			Match.Menu(api.Url);
			Click("UI/MenuHome/SettingsButton", "UI/MenuSettings/MenuRight/Record", "UI/MenuSettings/Back");
			Match.Battle();
			Assert.True(Match.Until(() => Everyplay.IsRecording(), 5) && !Everyplay.IsPaused());
			Assert.True(Match.Until(() => Host.Find(Share + "CancelButton") != null, 330));
			// At the match end the recording is paused while the share popup shows.
			Assert.True(Everyplay.IsPaused());
			// Continued unshared, the next match records itself.
			Click(Share + "CancelButton", "UI/InGameEnd/ContinueButton");
			Assert.True(Match.Until(() => Application.loadedLevelName == "MainMenu"));
			Match.Battle();
			Assert.True(Match.Until(() => !Everyplay.IsPaused(), 5) && Everyplay.IsRecording());
			Assert.True(Match.Until(() => Host.Find("UI/InGameEnd/ShareReplay") != null, 330));
			// The extra step comes before the ShareReplay click, which stops the recording; the
			// menu and share clicks reached analytics.
			Host.Step();
			Click("UI/InGameEnd/ShareReplay");
			Assert.False(Everyplay.IsRecording());
			Assert.Contains("Design:Button:InGameUI:MenuAM", GameAnalyticsSDK.GameAnalytics.Events);
			Assert.Contains("Design:Button:Social:ShareAM", GameAnalyticsSDK.GameAnalytics.Events);

			// The ad button goes away once clicked, and its event is the last one recorded.
			Click("UI/InGameEnd/Ads/AdButton");
			Host.Step();
			Assert.Null(Host.Find("UI/InGameEnd/Ads/AdButton"));
			Assert.Equal("Design:Button:VideoAd:AdAM", GameAnalyticsSDK.GameAnalytics.Events[^1]);
		}

		[Fact]
		public void AFailedGenuineCheckIsPostedToTheServer_RepeatedValidationDetectionsWaitTheirCooldown()
		{
			Match.Menu(api.Url);
			// Within 7 s of the menu, exactly one report with data 5 is logged.
			Host.Wait(7);
			Assert.Equal(1, Count("\"data\":\"5\""));

			// Two detections in a row give only one report with data 4 in the next 7 s, so the
			// second waits its cooldown; both reports were answered 200.
			ValidationDetector.Instance.OnCheatingDetected();
			ValidationDetector.Instance.OnCheatingDetected();
			Host.Wait(7);
			Assert.Equal(1, Count("\"data\":\"4\""));
			Assert.Equal(2, Count("POST /analytics 200"));
		}
	}
}
