// Skills in battle: the skill bar and keys in a match started from the main menu.
using GALTARIO.Common.Model;
using GALTARIO.Game.Actor;
using GALTARIO.Game.Model;
using GALTARIO.Game.Skill;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	[Collection("Game")]
	public class SkillTests
	{
		const string Bar = "Match/SkillBar/";
		readonly ApiServerFixture api;

		public SkillTests(ApiServerFixture api) { this.api = api; }

		static SkillModel Skill(string id) => Storage.GetSkill(new ID(id, ModelCollectionType.SKILLS));

		static float Walk(PhotonMech me)
		{
			Host.Wait(1);
			Vector3 start = me.transform.position;
			Host.KeyDown(KeyCode.W);
			Host.Wait(1);
			Host.KeyUp(KeyCode.W);
			return Vector3.Distance(start, me.transform.position);
		}

		[Fact]
		public void SelectedSkillsShowOnTheBar_KeysAndButtonsApplyThemForTheirDuration_ThenCooldown_PassiveAtOnce_HopeEndsCooldowns()
		{
			Match.Menu(api.Url);
			// No pilot's skill set offers Hope, so the selection holds it as a save may.
			Storage.PlayerSelection.Pilot.GetInfo().SelectedSkill = Skill("Kevin.Hope").Id.ToInt();
			PhotonMech me = Match.Battle();
			SkillManager skills = me.GetComponent<SkillManager>();
			Assert.Equal("Hope", Match.Text(Bar + "PilotSkill/Button/Name"));
			Assert.Equal("Focus", Match.Text(Bar + "SuitSkill/Button/Name"));
			Assert.Equal("AI Boost", Match.Text(Bar + "MechSkill/Button/Name"));

			// Focus's passive part takes 2% off the damage from the start.
			PhotonMech bot = Match.Bot();
			bot.DisableShooting();
			bot.ShootAt(me, 200, me.transform.position);
			Assert.Equal(604, (int)me.CurrentHealth);
			// The player's skills drive the player's guns only, not the bot's.
			Assert.NotSame(skills, bot.weaponManagers[0].GetShooter().skillProperties);
			Assert.Same(skills, me.weaponManagers[0].GetShooter().skillProperties);

			// The mech skill's key: AI Boost speeds the mech up for 6 s, then its button counts down the 15 s cooldown.
			float walked = Walk(me);
			Host.Press(KeyCode.Alpha3);
			Host.Step();
			Assert.Equal(1.11f, skills.ForwardSpeedMultiplier, 3);
			Assert.Contains(Bar + "MechSkill/Button: Button (disabled)", Host.Describe());
			Assert.InRange(Walk(me) / walked, 1.08f, 1.2f);
			Host.Wait(5.5f);
			Assert.Equal(1f, skills.ForwardSpeedMultiplier);
			Assert.Equal("14", Match.Text(Bar + "MechSkill/Button/Time"));
			Host.Press(KeyCode.Alpha3);
			Host.Step();
			Assert.Equal(1f, skills.ForwardSpeedMultiplier);

			// The suit skill's button: Focus sharpens the aim for 6 s; during its cooldown the button can't be pressed.
			Assert.True(Host.Click(Bar + "SuitSkill/Button"));
			Assert.Equal(1.15f, skills.AccuracyMultiplier, 3);
			Host.Wait(6.5f);
			Assert.Equal(1f, skills.AccuracyMultiplier, 3);
			Assert.False(Host.Click(Bar + "SuitSkill/Button"));
			// The in-game menu turns the bar off while it is open, and leaves a skill on cooldown off when it closes.
			Host.Press(KeyCode.Escape);
			Host.Step();
			Assert.Contains(Bar + "PilotSkill/Button: Button (disabled)", Host.Describe());
			Host.Press(KeyCode.Escape);
			Host.Step();
			Assert.False(Host.Click(Bar + "SuitSkill/Button"));

			// Hope ends the other skills' cooldowns: both can be used again at once.
			Host.Press(KeyCode.Alpha1);
			Host.Step();
			Assert.Contains(Bar + "SuitSkill/Button: Button", Host.Describe());
			Assert.Equal("", Match.Text(Bar + "MechSkill/Button/Time"));
			Assert.True(Host.Click(Bar + "SuitSkill/Button"));
			Assert.Equal(1.15f, skills.AccuracyMultiplier, 3);
			Assert.Contains(Bar + "PilotSkill/Button: Button (disabled)", Host.Describe());
		}

		[Fact]
		public void ASkillIsAddedOnce_AndAReEnabledManagerKeepsItsSkillsAndPassives()
		{
			Harness.Fresh(api.Url);
			var skills = new GameObject("Skills").AddComponent<SkillManager>();
			skills.AddSkill(Skill("KI.Hes.Focus"), new SkillProgressEvents());
			skills.AddSkill(Skill("KI.Hes.Focus"), new SkillProgressEvents());
			Assert.Equal(0.02f, skills.DamageInputMultiplier, 3);

			skills.gameObject.SetActive(false);
			skills.gameObject.SetActive(true);
			Assert.Equal(0.02f, skills.DamageInputMultiplier, 3);
			skills.ApplySkill(Skill("KI.Hes.Focus").Id);
			Assert.Equal(1.15f, skills.AccuracyMultiplier, 3);
		}
	}
}
