using System.IO;
using System.Linq;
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
		readonly ApiServerFixture api;
		public SkillTests(ApiServerFixture api) { this.api = api; }

		static void P(string s) => File.AppendAllText("/tmp/skills/explore.txt", s + "\n");
		static string D() => string.Join("\n", Host.Describe().Where(l => l.Contains("Skill/Button")));

		[Fact]
		public void Explore()
		{
			File.WriteAllText("/tmp/skills/explore.txt", "");
			Match.Menu(api.Url);
			var sel = Storage.PlayerSelection;
			P("sel pilot=" + sel.Pilot.Id + " skill=" + ID.IntToID(sel.Pilot.GetInfo().SelectedSkill) + " suit=" + ID.IntToID(sel.Suit.GetInfo().SelectedSkill) + " mech=" + ID.IntToID((int)sel.Mech.GetInfo().SelectedSkill));
			PhotonMech me = Match.Battle();
			var sm = me.GetComponent<SkillManager>();
			P("sm enabled=" + sm.enabled + " runners=" + string.Join(",", sm.runners.Select(r => r.inUse + ":" + r._skillModel)) + " RS=" + (RealtimeSkills.Instance != null));
			P(D());
			P("fwd=" + sm.ForwardSpeedMultiplier + " acc=" + sm.AccuracyMultiplier + " dmgIn=" + sm.DamageInputMultiplier + " crit=" + sm.CritHitChanceIncrement + " reload=" + sm.ClipReloadTimeMultiplier);
			Host.Press(KeyCode.Alpha1);
			Host.Step(); Host.Step();
			P("after key1 fwd=" + sm.ForwardSpeedMultiplier + " acc=" + sm.AccuracyMultiplier + " dmgIn=" + sm.DamageInputMultiplier);
			P(D());
			Host.Wait(3);
			P(D());
			Host.Press(KeyCode.Escape); Host.Step();
			P("menu paused=" + me.IsPaused + " RS=" + (RealtimeSkills.Instance != null) + " fwd=" + sm.ForwardSpeedMultiplier);
			Host.Wait(1);
			Host.Press(KeyCode.Escape); Host.Step();
			P("resumed playing=" + me.IsPlaying + " RS=" + (RealtimeSkills.Instance != null) + " fwd=" + sm.ForwardSpeedMultiplier + " runner0 timer=" + sm.runners[0].skillTimer + "/" + sm.runners[0].cooldownTimer);
			Host.Wait(2);
			P("later runner0 timer=" + sm.runners[0].skillTimer + "/" + sm.runners[0].cooldownTimer);
			P(D());
			Host.Wait(30);
			P("end runner0 timer=" + sm.runners[0].skillTimer + "/" + sm.runners[0].cooldownTimer + " fwd=" + sm.ForwardSpeedMultiplier + " acc=" + sm.AccuracyMultiplier);
			P(D());
			// death & respawn
			PhotonMech bot = Match.Bot(); bot.DisableShooting();
			bot.ShootAt(me, 5000, me.transform.position);
			Host.Step(); Host.Step();
			P("dead sm.enabled=" + sm.enabled + " active=" + me.gameObject.activeInHierarchy);
			Match.Until(() => me.IsPlaying);
			P("respawn runners=" + string.Join(",", sm.runners.Select(r => r.inUse + ":" + r._skillModel)) + " fwd=" + sm.ForwardSpeedMultiplier + " acc=" + sm.AccuracyMultiplier);
			P(D());
			File.AppendAllText("/tmp/skills/explore.txt", Harness.Log);
		}
	}
}
