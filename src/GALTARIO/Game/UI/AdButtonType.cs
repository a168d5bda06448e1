using UnityEngine;
using UnityEngine.UI;

using GALTARIO.Common.Event;
using GALTARIO.Common.Event.Game;
using GALTARIO.Game.Const.Event.Global;

namespace GALTARIO.Game.UI
{
    /// <summary>
    /// 광고 버튼 타입.
    /// </summary>
    public enum AdButtonType
    {
        Unkown,
        SmallBonus,
        BigBonus,
        GameOver
    }
}
