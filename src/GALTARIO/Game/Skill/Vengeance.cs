/*
 * A skill that adds nothing to DefaultSkill; the constructor passes manager, model and progress
 * events to the base.
 */
using GALTARIO.Game.Model;
using GALTARIO.Util;

namespace GALTARIO.Game.Skill {
	public class Vengeance : DefaultSkill {
		public Vengeance(SkillManager skillManager, SkillModel skillModel, SkillProgressEvents skillProgressEvents) : base(skillManager, skillModel, skillProgressEvents){
		}
	}
}
