// Start and boot chain, and save and load progress, against the API server stand-in.
using GALTARIO.Common.Service;
using GALTARIO.Game.Model;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Gets the shared ApiServerFixture through the "Game" collection, like the other test classes.
	/// </summary>
	[Collection("Game")]
	public class BootTests
	{
		/// <summary>
		/// The OK button of the modal window clone that the boot shows on errors.
		/// </summary>
		const string Ok = "UI/ModalWindow(Clone)/Body/OkButton";
		readonly ApiServerFixture api;

		public BootTests(ApiServerFixture api) { this.api = api; }

		[Fact]
		public void FirstStartAsksTheLanguageThenGoesToTheTutorial_TheNextStartDoesNotAsk()
		{
			// A new data folder has no save, so this run is a first start.
			string data = Harness.NewDataFolder();
			// run/ starts in its own process; each "show" prints the UI lines with "> ", so the
			// label is seen before and after Finnish is picked.
			string first = Harness.Run(api.Url, data, "wait 1", "show", "click UI/BootLanguage/Finnish", "show",
				"click UI/BootLanguage/Choose", "wait 1", "show");
			Assert.Contains("> UI/BootLanguage/Choose/Label: Text \"CONTINUE\"", first);
			Assert.Contains("> UI/BootLanguage/Choose/Label: Text \"JATKA\"", first);
			Assert.Contains("> scene Area00Tutorial", first);

			// With the same data folder, the language saved by the first run is found and the boot
			// skips the language screen.
			string next = Harness.Run(api.Url, data, "wait 1", "show");
			Assert.DoesNotContain("BootLanguage", next);
			Assert.Contains("> scene Area00Tutorial", next);
		}

		[Fact]
		public void ANewerVersionOnTheServerShowsTheUpdateWindow_ItsButtonOpensTheStore()
		{
			// The server now reports 2 as the latest binary version; the finally restores the
			// default, so later tests see the game as up to date.
			api.Start(latest: "2");
			string output;
			try { output = Harness.Run(api.Url, Harness.NewDataFolder(), "wait 1", "click UI/BootUpdate/Update"); }
			finally { api.Start(); }
			// The update button was clicked and opened the store URL from the game config, and the
			// boot did not reach the tutorial.
			Assert.Contains("> clicked UI/BootUpdate/Update", output);
			Assert.Contains("OpenURL: " + Storage.GameConfig.GameStoreUrl, output);
			Assert.DoesNotContain("scene Area00Tutorial", output);
		}

		[Fact]
		public void ACertificateThatDoesNotLoadFailsTheHandshake_TheBootHearsIt()
		{
			// Every request goes to "ping", which answers "pong": the ping passes, get_certificate gets no certificate.
			string output = Harness.Run(api.Url + "ping?to=/", Harness.NewDataFolder(), "wait 1", "show");
			// The failure is logged, and the boot shows its update screen.
			Assert.Contains("LoadCertificate didn't load correctly", output);
			Assert.Contains("> UI/BootUpdate/Update: Button", output);
		}

		[Fact]
		public void WithTheServerDownTheErrorModalShows_OkRetriesUntilTheServerIsUp_EveryServiceIsStarted()
		{
			// The server stays down until the test restarts it; the finally starts it again
			// however the test ends.
			api.Stop();
			try
			{
				Harness.Fresh(api.Url);
				Host.Start("Boot");
				Host.Wait(1);
				Assert.Contains("UI/ModalWindow(Clone)/Body/TitleBar/Title: Text \"Network connection error\"", Host.Describe());
				// OK while the server is still down brings the error modal back.
				Assert.True(Host.Click(Ok));
				Host.Wait(1);
				Assert.Contains(Ok + ": Button", Host.Describe());
				// Once the server is up, OK lets the boot go on to the language screen.
				api.Start();
				Assert.True(Host.Click(Ok));
				Host.Wait(1);
				Assert.DoesNotContain(Ok + ": Button", Host.Describe());
				Assert.Contains("UI/BootLanguage/Choose: Button", Host.Describe());
				// The boot scene made and started every service.
				foreach (object s in new object[] { ServiceLocator.Persistence, ServiceLocator.HTTP, ServiceLocator.Store, ServiceLocator.Analytics,
					ServiceLocator.Achievements, ServiceLocator.Wizzo, ServiceLocator.Facebook })
					Assert.True(((IService)s).IsRunning, s.GetType().Name);
				// Ads and Fyber are checked through their own readiness calls, and Record and
				// Photon only for being set.
				Assert.True(ServiceLocator.Ads.IsInitialized());
				Assert.True(ServiceLocator.Fyber.IsReady());
				Assert.NotNull(ServiceLocator.Record);
				Assert.NotNull(ServiceLocator.Photon);
			}
			finally { api.Start(); }
		}

		[Fact]
		public void TheSaveLoadsBeforeTheLanguageAndSurvivesARestart_AnUnreadableSaveCountsAsNone()
		{
			// A first boot, then gold and language are set and saved.
			Harness.Fresh(api.Url);
			Host.Start("Boot");
			Storage.Wallet.GetInfo().GOLD = 1234;
			Storage.GameFlags.GetInfo().Language = "fi";
			Storage.SaveGame();

			// Restart keeps the data folder, so the second boot finds the save.
			Harness.Restart(api.Url);
			Host.Start("Boot");
			Assert.Equal(1234, (int)Storage.Wallet.GetInfo().GOLD);
			// The saved language is applied on load, with no language screen.
			Assert.Equal("fi", Localization.language);
			Assert.False(Storage.IsFirstTimeEver);

			// The save's PlayerPrefs entry is overwritten with text that does not parse.
			PlayerPrefs.SetString("data_gamedata", "not a save");
			Harness.Restart(api.Url);
			Host.Start("Boot");
			// The defaults are back: 100 gold, English and a first start.
			Assert.Equal(100, (int)Storage.Wallet.GetInfo().GOLD);
			Assert.Equal("en", Localization.language);
			Assert.True(Storage.IsFirstTimeEver);
		}
	}
}
