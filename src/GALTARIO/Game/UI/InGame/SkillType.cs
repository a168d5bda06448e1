/*
 * Three skill categories: Mech, Pilot and Suit.
 */
using UnityEngine;

namespace GALTARIO.Game.UI.InGame
{
    public enum SkillType
    {
        Mech,
        Pilot,
        Suit
    }
}
