/*
 * Kinds of object a radar can show: enemies, bosses, players and quest items.
 */
using UnityEngine;
using UnityEngine.UI;

namespace EVDEFEN.Common.UI.Radar
{
    public enum RadarObject
    {
        ENEMY,
        BOSS,
        PLAYER,
        QUEST_ITEM,
    }
}
