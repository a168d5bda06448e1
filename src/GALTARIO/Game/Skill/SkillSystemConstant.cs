using GALTARIO.Common.Model;

namespace GALTARIO.Game.Skill
{
    /// <summary>
    /// How complete a skill's effect is.
    /// </summary>
    public enum SKillState
    {
        OK,                 // skill is fully functional
        Partial,            // skill works partially but will be ineffective
        NotImplemented      // skill is missing implementation, all calls have no effect
    }
    /// <summary>
    /// Receives the ID of the skill that was activated.
    /// </summary>
    public delegate void SkillActivateCallback(Common.Model.ID skillId);
}
