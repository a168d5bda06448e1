/*
 * On activation, reloads every shooter the skill manager currently tracks and switches each one to
 * ignore its reload timer.
 */
using GALTARIO.Common.Model;
using GALTARIO.Game.Model;
using GALTARIO.Game.Weapon.Shooting;

namespace GALTARIO.Game.Skill {
public class BackupClips : DefaultSkill {
    public BackupClips(SkillManager skillManager, SkillModel skillModel, 
                       SkillProgressEvents skillProgressEvents) : base(skillManager, skillModel, skillProgressEvents) {
    }

    public override void startEffects() {
        // Covers only the shooters listed at activation time; weapons added to the manager later
        // are not touched here.
        for (int i=0; i < skillManager.shooters.Length; i++) {
            BaseShooter shooter = skillManager.shooters[i];
            shooter.Reload();
            shooter.shooterState.setIgnoreReloadTimer(true);
        }
        base.startEffects();
    }
}
}
