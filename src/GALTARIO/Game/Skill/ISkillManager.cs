/*
 * Skill contract: start and stop play, add skills with progress events, and apply or remove them
 * by ID.
 */
using GALTARIO.Common.Model;
using GALTARIO.Game.Model;

namespace GALTARIO.Game.Skill
{
    public interface ISkillManager
    {
        void StartPlaying();
        void StopPlaying();
        void ApplySkill(ID skillModelId);
		void AddSkill(SkillModel model, SkillProgressEvents skillProgressEvents);
		void RemoveSkill(ID skillModelId);
	}
}
