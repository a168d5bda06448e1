// Main menu: windows, loadout, research and purchases, upgrades, conversion, settings, from the
// main menu scene the player reaches, on clicks and keys.
using System.Linq;
using GALTARIO.Common.Model;
using GALTARIO.Common.Service;
using GALTARIO.Common.UI.Window;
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
	/// Tests in the "Game" collection do not run in parallel with each other, which matters here
	/// because every test drives the static Host, Storage and WindowManager.
	/// </summary>
	[Collection("Game")]
	public class MenuTests
	{
		/// <summary>
		/// These paths name the one modal window open at a time; Unity appends "(Clone)" to the
		/// name of an instantiated copy of a prefab.
		/// </summary>
		const string Ok = "UI/ModalWindow(Clone)/Body/OkButton", Cancel = "UI/ModalWindow(Clone)/Body/CancelButton";
		const string Message = "UI/ModalWindow(Clone)/Body/ContentText";
		/// <summary>
		/// The fixture's Url is handed to Harness before each scene start, so menu actions that
		/// reach the server reach this fixture.
		/// </summary>
		readonly ApiServerFixture api;

		public MenuTests(ApiServerFixture api) { this.api = api; }

		/// <summary>
		/// With fresh true the stored game is reset; with false Harness.Restart keeps what was
		/// saved, which is how the tests check that a choice survives a restart. One frame is
		/// stepped after MainMenu starts so its windows exist before the first click.
		/// </summary>
		void Menu(bool fresh = true)
		{
			if (fresh) Harness.Fresh(api.Url); else Harness.Restart(api.Url);
			Host.Start("MainMenu");
			Host.Step();
		}

		/// <summary>
		/// The key is followed by two frame steps so that the window change it causes has happened
		/// before the caller asserts on it.
		/// </summary>
		static void Press(KeyCode key) { Host.Press(key); Host.Step(); Host.Step(); }
		/// <summary>
		/// Name of the top window on WindowManager's stack, compared against plain names such as
		/// "DetailsMech".
		/// </summary>
		static string Current => WindowManager.Instance.CurrentWindow.name;
		/// <summary>
		/// Read through GetInfo on each access; setting its fields changes the live wallet the
		/// menus spend from, e.g. the 2500 tech set below is 0 after one research.
		/// </summary>
		static ObscuredPersistentWalletInfo Wallet => Storage.Wallet.GetInfo();
		static ID Id(string name) => ID.StrToID(name);

		[Fact]
		public void BackButtonAndKeysWalkTheWindowStack_AModalBlocksTheWindowUnderAndRunsItsHandler()
		{
			const string research = "UI/DetailsMech/StatPanel/ResearchPanel/ResearchButton";
			Menu();
			// The clicks go in order: mech lines, the OCN line, then one mech, landing on its
			// details window.
			Click("UI/MenuHome/MechsButton", "UI/ListMechLines/Scroll/Content/OCN", "UI/ListGeneric/Scroll/Content/OCN.T1.iBall");
			Assert.Equal("DetailsMech", Current);
			// Build stays disabled on a mech not yet researched.
			Assert.False(Enabled("UI/DetailsMech/StatPanel/ResearchPanel/BuildButton"));

			// Research opens a confirmation modal; while it is open the research button is
			// disabled and Back under the modal does not take the click, so Host.Click reports
			// false.
			Click(research);
			Assert.False(Enabled(research));
			Assert.False(Host.Click("UI/DetailsMech/Back"));
			// Confirming runs the handler, which finds the fresh wallet short of tech and shows
			// the error; closing that leaves no modal, re-enables research and leaves the mech
			// unresearched.
			Click(Ok);
			Assert.Equal("Not enough tech", Text(Message));
			Click(Ok);
			Assert.Null(Host.Find(Ok));
			Assert.True(Enabled(research));
			Assert.False(Storage.GetMech(Id("OCN.T1.iBall")).GetInfo().IsResearched);

			// Backspace pops one window: the list is shown again with its entry still there.
			Press(KeyCode.Backspace);
			Assert.Equal("ListGeneric", Current);
			Assert.NotNull(Host.Find("UI/ListGeneric/Scroll/Content/OCN.T1.iBall"));
			Click("UI/ListGeneric/Back");
			Assert.Equal("ListMechLines", Current);
			Click("UI/ListMechLines/Scroll/Content/AMI");
			// Escape from a list goes straight home, and the list window is no longer found under
			// UI.
			Press(KeyCode.Escape);
			Assert.Equal("MenuHome", Current);
			Assert.Null(Host.Find("UI/ListGeneric"));
			// At home there is nothing below, so Backspace leaves MenuHome on top.
			Press(KeyCode.Backspace);
			Assert.Equal("MenuHome", Current);
		}

		[Fact]
		public void TheLoadoutOffersOnlyOwnedCompatibleWeapons_TheSelectionSurvivesARestart()
		{
			Menu();
			// Both weapons are owned, yet only the KW one is offered next to the default rapid
			// cannon, so the OCN one is left out of this mount's list; the list keeps the asserted
			// order.
			Storage.GetWeapon(Id("KW.T1.Vector")).GetInfo().IsOwned = true;
			Storage.GetWeapon(Id("OCN.T1.Defiant20mm")).GetInfo().IsOwned = true;
			Click("UI/MenuHome/SetupButton", "UI/MenuSetup/MountButtons/MountLeft");
			Transform list = Host.Find("UI/PickGeneric/Scroll/Content").transform;
			Assert.Equal(new[] { "KW.T1.RapidCannon50mm", "KW.T1.Vector" }, Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i).name));
			// Picking closes the pick window, and the mount label shows the weapon's name
			// upper-cased.
			Click("UI/PickGeneric/Scroll/Content/KW.T1.Vector");
			Assert.Equal("MenuSetup", Current);
			Assert.Equal("VECTOR", Text("UI/MenuSetup/MountButtons/MountLeft/Name"));

			// After the restart the left mount of KI.T1.Kv1n holds the VECTOR id as an int, and
			// the right mount keeps its rapid cannon.
			Menu(fresh: false);
			Assert.Equal(Id("KW.T1.Vector").ToInt(), (int)Storage.GetMech(Id("KI.T1.Kv1n")).GetInfo().SelectedWeaponLeft);
			Click("UI/MenuHome/SetupButton");
			Assert.Equal("VECTOR", Text("UI/MenuSetup/MountButtons/MountLeft/Name"));
			Assert.Equal("RAPIDCANNON 50MM", Text("UI/MenuSetup/MountButtons/MountRight/Name"));
		}

		[Fact]
		public void ResearchCostsTechBuildNanoPremiumGoldReviveNano_ShortCurrencyShowsTheErrorAndChangesNothing()
		{
			const string research = "UI/DetailsWeapon/StatPanel/ResearchButton", build = "UI/DetailsWeapon/StatPanel/BuildButton";
			const string buy = "UI/DetailsMech/StatPanel/PremiumPanel/PurchaseButton";
			Menu();
			// With these amounts, research takes all 2500 tech; the build costs more than 7000
			// nano, and building plus the pilot revive use exactly 12500.
			Wallet.TechPoints = 2500;
			Wallet.NanoPoints = 7000;
			WeaponModel spark = Storage.GetWeapon(Id("KW.T1.ScatterSpark"));
			Click("UI/MenuHome/WeaponsButton", "UI/ListWeapons/Scroll/Content/KW.T1.ScatterSpark");
			Assert.False(Enabled(build));
			// Each action's click is followed by Ok on its confirmation modal.
			Click(research, Ok);
			Assert.Equal(0, (int)Wallet.TechPoints);
			Assert.True(spark.GetInfo().IsResearched);
			// Short of nano, the error modal shows and nothing changes: the weapon stays unowned
			// and the nano stays 7000.
			Click(build, Ok);
			Assert.Equal("Not enough nano", Text(Message));
			Click(Ok);
			Assert.False(spark.GetInfo().IsOwned);
			Assert.Equal(7000, (int)Wallet.NanoPoints);
			Wallet.NanoPoints = 12500;
			Click(build, Ok);
			Assert.True(spark.GetInfo().IsOwned);
			Assert.Equal("Built", Text(build + "/Label"));

			Press(KeyCode.Escape);
			// The revive spends the rest of the nano, down to 0.
			Click("UI/MenuHome/PilotsButton", "UI/ListPilots/Scroll/Content/SeaClaw.MercDoe", "UI/DetailsPilot/StatPanel/ReviveButton", Ok);
			Assert.True(Storage.GetPilot(Id("SeaClaw.MercDoe")).GetInfo().Unlocked);
			Assert.Equal(0, (int)Wallet.NanoPoints);

			Press(KeyCode.Escape);
			MechModel sphere = Storage.GetMech(Id("OCN.T2.Premium.NightSphere"));
			// Gold is the fresh 100 here, which is short for this premium mech.
			Click("UI/MenuHome/PremiumButton", "UI/MenuStoreMechs/Scroll/Content/OCN.T2.Premium.NightSphere", buy, Ok);
			Assert.Equal("Not enough gold", Text(Message));
			Click(Ok);
			Assert.False(sphere.GetInfo().IsOwned);
			// With 700 gold the purchase goes through and, per the final check, leaves 50, so the
			// mech costs 650.
			Wallet.GOLD = 700;
			Click(buy, Ok);
			Assert.True(sphere.GetInfo().IsOwned);
			// The tier-2 achievement is checked only after a one-second wait.
			Host.Wait(1);
			Assert.True(ServiceLocator.Achievements.GetAchievement(GCAID.UNLOCK_MECH_TIER_2.id).completed);

			Menu(fresh: false);
			Assert.True(Storage.GetWeapon(Id("KW.T1.ScatterSpark")).GetInfo().IsOwned);
			Assert.True(Storage.GetMech(Id("OCN.T2.Premium.NightSphere")).GetInfo().IsOwned);
			Assert.Equal(new[] { 0, 0, 50 }, new[] { (int)Wallet.TechPoints, (int)Wallet.NanoPoints, (int)Wallet.GOLD });
		}

		[Fact]
		public void UpgradesAreResearchedInOrderThenBuilt_TheMechStatFollows_TheChosenSkillIsKept()
		{
			// Paths under the mech's upgrade tab; research and build act on the upgrade chosen by
			// a side button.
			const string tab = "UI/DetailsMech/TabPanel/Tabs/UpgradeTab/", research = tab + "UpgradeDetails/ResearchButton", build = tab + "UpgradeDetails/BuildButton";
			Menu();
			Wallet.TechPoints = 1000;
			Wallet.NanoPoints = 1000;
			// Parking.Guide is chosen first: its research is disabled with advice, since it is not
			// the next upgrade in order.
			Click("UI/MenuHome/MechsButton", "UI/ListMechLines/Scroll/Content/K-Industries", "UI/ListGeneric/Scroll/Content/KI.T1.Kv1n",
				"UI/DetailsMech/TabPanel/TabButtons/UpgradeTab", tab + "SideButtons/button_Kv1n.Parking.Guide");
			Assert.False(Enabled(research));
			Assert.Equal("Research this upgrade first", Text(tab + "UpgradeDetails/AdviceText"));
			Click(tab + "SideButtons/button_Kv1n.Drivetrain.Upgrade");
			Assert.False(Enabled(build));
			// Research costs 300 tech (1000 to 700) and leaves speed at 12; only the build raises
			// it to 13, for 900 nano (1000 to 100), and build is disabled afterwards.
			Click(research, Ok);
			Assert.Equal(700, (int)Wallet.TechPoints);
			Assert.Equal("12", Text("UI/DetailsMech/StatPanel/Speed/StatValue"));
			Click(build, Ok);
			Assert.Equal("13", Text("UI/DetailsMech/StatPanel/Speed/StatValue"));
			Assert.Equal(100, (int)Wallet.NanoPoints);
			Assert.False(Enabled(build));

			// The chosen skill is checked only after the restart below.
			Click("UI/DetailsMech/TabPanel/TabButtons/SkillTab", "UI/DetailsMech/TabPanel/Tabs/SkillTab/SideButtons/button_KI.Kv1n.ToughMonstrosity",
				"UI/DetailsMech/TabPanel/Tabs/SkillTab/SkillDetails/UseButton");

			// The restart brings back upgrade level 1, the raised speed of 13 and the chosen
			// skill's id.
			Menu(fresh: false);
			MechModel mech = Storage.GetMech(Id("KI.T1.Kv1n"));
			Assert.Equal(1, (int)Storage.GetUpgrade(Id("Kv1n.Drivetrain.Upgrade")).GetInfo().Level);
			Assert.Equal(13f, (float)mech.Speed);
			Assert.Equal(Id("KI.Kv1n.ToughMonstrosity").ToInt(), (int)mech.GetInfo().SelectedSkill);
		}

		[Fact]
		public void ConversionSpendsGoldOnlyAfterTheConfirmation_AndIsRefusedWhenGoldIsShort()
		{
			Menu();
			// Cancel on the confirmation spends nothing: gold stays at the fresh 100.
			Click("UI/MenuHome/ConvertButton", "UI/MenuConverter/Tech/Button", Cancel);
			Assert.Equal(100, (int)Wallet.GOLD);
			// Each conversion takes two Ok clicks, the confirmation and the modal after it; tech
			// then nano give 1000 tech and 3000 nano for 20 gold in all (100 to 80), and the
			// wallet label follows.
			Click("UI/MenuConverter/Tech/Button", Ok, Ok, "UI/MenuConverter/Nano/Button", Ok, Ok);
			Assert.Equal("TECH 1000", Text("UI/MenuConverter/Wallet/Tech"));
			Assert.Equal(new[] { 1000, 3000, 80 }, new[] { (int)Wallet.TechPoints, (int)Wallet.NanoPoints, (int)Wallet.GOLD });
			// With 5 gold the confirmation leads to the error, and tech and gold stay 1000 and 5.
			Wallet.GOLD = 5;
			Click("UI/MenuConverter/Tech/Button", Ok);
			Assert.Equal("Not enough gold", Text(Message));
			Assert.Equal(new[] { 1000, 5 }, new[] { (int)Wallet.TechPoints, (int)Wallet.GOLD });

			// The gold written directly above was never saved: the restart brings back 80, the
			// last saved wallet.
			Menu(fresh: false);
			Assert.Equal(new[] { 1000, 3000, 80 }, new[] { (int)Wallet.TechPoints, (int)Wallet.NanoPoints, (int)Wallet.GOLD });
		}

		[Fact]
		public void EachSettingIsStoredAndApplied_ANewLanguageRelocalizesTheLabelsAndIsSaved()
		{
			const string right = "UI/MenuSettings/MenuRight/";
			Menu();
			// Settings are opened, left and opened again before Like, and the log still holds
			// exactly one OpenURL line.
			Click("UI/MenuHome/SettingsButton", "UI/MenuSettings/Back", "UI/MenuHome/SettingsButton", "UI/MenuSettings/MenuLeft/LikeButton");
			Assert.Single(Harness.Log.Split('\n'), l => l.StartsWith("OpenURL:"));
			Click(right + "LookSensitivity/Slider/High", right + "MoveSensitivity/Slider/Low", right + "GraphicQuality/Slider/Low",
				right + "FX", right + "Music");
			// Look sensitivity 1 shows as "100"; low graphics sets Unity's quality level 0 and
			// turns fog off. PlayerPrefs.GetFloat returns the given default 1 for a missing key,
			// so the 0s show the sound settings were written.
			Assert.Equal("100", Text(right + "LookSensitivity/Value"));
			Assert.Equal("LOW", Text(right + "GraphicQuality/Value"));
			Assert.Equal(0, QualitySettings.GetQualityLevel());
			Assert.False(RenderSettings.fog);
			Assert.Equal(new[] { 1f, 0f, 0f, 0f, 0f }, new[] { Storage.LocalSettings.LookSensitivity, Storage.LocalSettings.MoveSensitivity,
				Storage.LocalSettings.GraphicQuality, PlayerPrefs.GetFloat("SoundFX", 1), PlayerPrefs.GetFloat("Music", 1) });

			// Choosing a language returns to the settings window, already relabelled in Finnish.
			Click("UI/MenuSettings/MenuLeft/LanguageButton", "UI/BootLanguage/Finnish", "UI/BootLanguage/Choose");
			Assert.Equal("MenuSettings", Current);
			Assert.Equal("ASETUKSET", Text("UI/MenuSettings/Title"));
			Assert.StartsWith("Versio ", Text("UI/MenuSettings/Version"));

			// After the restart the stored language is "fi", the home title is Finnish, and the
			// settings keep FX off and look at 100.
			Menu(fresh: false);
			Assert.Equal("fi", Storage.GameFlags.GetInfo().Language);
			Assert.Equal("PÄÄVALIKKO", Text("UI/MenuHome/Title"));
			Click("UI/MenuHome/SettingsButton");
			// Host.Describe gives one line per object starting with its path; the last word of the
			// FX line is its toggle state.
			Assert.Equal("off", Host.Describe().First(l => l.StartsWith(right + "FX:")).Split(' ').Last());
			Assert.Equal("100", Text(right + "LookSensitivity/Value"));
		}
	}
}
