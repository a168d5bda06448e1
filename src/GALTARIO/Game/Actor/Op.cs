/*
 * Integer constants: ids for the mech and the pilot, and the weapon mount positions for the player
 * and the mech.
 */
using GALTARIO.Common.Model;

namespace GALTARIO.Game.Actor
{
	public class OP
	{
        public const int MECH_ID = 1;
        public const int PILOT_ID = 2;
    
        public const int WEAPON_MOUNT_POSITION_PLAYER = 3;
        public const int WEAPON_MOUNT_POSITION_MECH = 4;
    }
}
