/*
 * Holds tag and control names as compile-time string constants, so a misspelled reference fails to
 * build instead of matching nothing.
 */
namespace EVDEFEN.Common
{
    public abstract class Tags
    {
        /// <summary>
        /// These first seven match Unity's built-in tags. The rest must also be defined in the
        /// project's tag list, because Unity rejects lookups by tags it does not know.
        /// </summary>
        public const string _Untagged = "Untagged";
        public const string _Respawn = "Respawn";
        public const string _Finish = "Finish";
        public const string _EditorOnly = "EditorOnly";
        public const string _MainCamera = "MainCamera";
        public const string _Player = "Player";
        public const string _GameController = "GameController";
        public const string Breadcrumb = "Breadcrumb";
        public const string Enemy = "Enemy";
        public const string Enemy_Ai_Eye_Position = "Enemy Ai Eye Position";
        public const string Enemy_Ai_Turret_Position = "Enemy Ai Turret Position";
        public const string Waypoint = "Waypoint";

        /// <summary>
        /// Weapon slot names come in sets of four that differ only by the trailing number, so slot
        /// 1 and slot 2 are looked up the same way.
        /// </summary>
        public const string WeaponNumber1 = "WeaponNumber1";
        public const string Weapon_MuzzleFlash_Position1 = "Weapon MuzzleFlash Position1";
        public const string Weapon_Shell_Exit_Position1 = "Weapon Shell Exit Position1";
        public const string Weapon_Shoot_Position1 = "Weapon Shoot Position1";

        public const string WeaponNumber2 = "WeaponNumber2";
        public const string Weapon_MuzzleFlash_Position2 = "Weapon MuzzleFlash Position2";
        public const string Weapon_Shell_Exit_Position2 = "Weapon Shell Exit Position2";
        public const string Weapon_Shoot_Position2 = "Weapon Shoot Position2";

        /// <summary>
        /// These are matched as exact, case-sensitive strings, so the dotted spelling must agree
        /// character for character wherever they are compared.
        /// </summary>
        public const string touch_axis_look = "touch.axis.look";
        public const string touch_axis_move = "touch.axis.move";
        public const string touch_button_ammo = "touch.button.ammo";
        public const string touch_button_fire = "touch.button.fire";
        public const string touch_button_heal = "touch.button.heal";
        public const string touch_button_tidal = "touch.button.tidal";


    }

}
