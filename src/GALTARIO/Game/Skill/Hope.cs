/*
 * A skill that, when its effects start, asks the SkillManager to reset cooldowns except the one
 * for its own id, then runs the DefaultSkill start effects.
 */
using GALTARIO.Game.Model;
using GALTARIO.Util;

namespace GALTARIO.Game.Skill {
	public class Hope : DefaultSkill {
		public Hope(SkillManager skillManager, SkillModel skillModel, SkillProgressEvents skillProgressEvents) : base(skillManager, skillModel, skillProgressEvents){
		}

		public override void startEffects () {
			skillManager.ResetAllCooldownsExcept(skillModel.Id);

			base.startEffects ();
		}
	}
}
