using UnityEngine;
using UnityEngine.UI;
using GALTARIO.Common.Event;
using GALTARIO.Common.Model;
using GALTARIO.Game.Const.UI;
using GALTARIO.Game.Const.Event.Game;
using GALTARIO.App.Config;
using GALTARIO.Game.Const.Game.Field;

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
