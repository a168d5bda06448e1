using UnityEngine;
using UnityEngine.UI;
using GALTARIO.Common.Model;

namespace GALTARIO.Game.UI.InGame
{
    /// <summary>
    /// Skill button's type
    /// </summary>
    public enum SkillButtonType {
        Mech,
        Pilot,
        Suit
    }
}
