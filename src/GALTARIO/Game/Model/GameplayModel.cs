/*
 * Holds the tunable numbers of one gameplay settings prefab as a Unity component: netbot, team
 * colour, UI and shooting-distance values, which GameReferee loads for each level and room type.
 */
using UnityEngine;

namespace GALTARIO.Game.Model
{
    [System.Serializable]
    public class TeamColors
    {
        public Color teamColor;
    }

    /// <summary>
    /// Gameplay stuff
    /// </summary>
    [System.Serializable]
    public class UISettings
    {
        public string notUsed = "Not used";
    }

    public class GameplayModel : MonoBehaviour
    {
        [Header("Netbot settings")]
        public float NetbotWeaponDamageModifier;
        public float MaxDetectionRange;
        public float MinDetectionRange;
        public float NetbotRescanTimeInterval;
        public float NetbotRescanDistance;

        [Header("Team settings")]
        public TeamColors[] TeamColors;

        [Header("UI settings")]
        public UISettings UISettings;

        [Header("ACTk")]
        public float MaxShootingDmgDistance;

        /// <summary>
        /// Indexes the array directly; GameReferee passes 0 for the local player's team and 1 for
        /// any other, so TeamColors needs at least two entries.
        /// </summary>
        public TeamColors GetTeamColors(int teamIndex)
        {
            return TeamColors[teamIndex];
        }
    }
}
