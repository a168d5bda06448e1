/*
 * Radar marker kinds, with the same members and order as RadarObject.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GALTARIO.Common.UI.Radar
{
    public enum RadarObjectType
    {
        ENEMY,
        BOSS,
        PLAYER,
        QUEST_ITEM,
    }
}
