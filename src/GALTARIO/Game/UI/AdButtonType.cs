using UnityEngine;
using UnityEngine.UI;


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
