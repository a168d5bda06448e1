/*
 * A local enemy mech that adds no behaviour of its own. Its initComponents override only calls the
 * base, so its setup is exactly LocalEnemyActor's.
 */
using InControl;
using UnityEngine;
using GALTARIO.Common.Model;
using GALTARIO.Game.Model;
using GALTARIO.Game.Scene;
using GALTARIO.Game.Skill;
using GALTARIO.Util;
using CodeStage.AntiCheat.ObscuredTypes;
using GALTARIO.Common.Core;

namespace GALTARIO.Game.Actor
{
    /**
     * State Logic
     * Player, Enemy = LocalEnemyActor
     * Netbot = NetworkEnemyActor 
     */
    public class BipedTurretMech : LocalEnemyActor
	{
        protected override void initComponents()
        {
            base.initComponents();
        }
    }
}
