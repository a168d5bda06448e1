/*
 * Actor delegates for respawn and hit events, a three-way match result, and the team number
 * constants used for comparisons.
 */
using UnityEngine;

using GALTARIO.Common.Core;
using GALTARIO.Game.Model;
using GALTARIO.Game.Service;
using GALTARIO.Game.UI.InGame;
using GALTARIO.Common.Service;
using GALTARIO.Game.Service.PhotonPUN;
using GALTARIO.Game.Weapon;
using GALTARIO.Game.Weapon.Shooting;
using GALTARIO.Game.UI;
using GALTARIO.Game.Scene;

namespace GALTARIO.Game.Actor {
		public delegate void RespawnEvent(BaseActor actor);

		public delegate void HitEvent(BaseActor hitBy, float damage);

		public enum TeamplayWinType { Draw, Win, Loose}

}

namespace GALTARIO.Game.Scene {

        /// <summary>
        /// These are int constants rather than an enum, so any team value above UNKOWN (0) counts
        /// as assigned, as in TeamScoreCounter.
        /// </summary>
        public static class TeamNumber {
            public const int UNKOWN = 0;
            public const int FRIENDLY = 1;
            public const int HOSTILE = 2;
        }

}
