/*
 * A weapon-carrying actor with transforms for navigation and aiming. Awake runs the base actor
 * setup first, then initComponents, which loads the weapon system and serves as the setup hook
 * that subclasses override.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using InControl;
using GALTARIO.Common.Core;
using GALTARIO.Common.Model;
using GALTARIO.Game.Scene;
using GALTARIO.Game.Service;
using GALTARIO.Util;
using UnityEngine;

namespace GALTARIO.Game.Actor
{
    /** GameActor */   
    public class GameActor : WeaponActor
    {
        [Header("Targeting")]
        public Transform NavigationPoint;
        public Transform AimingPoint;
        
        protected override void Awake()
        {
            base.Awake();
            
            initComponents();
        }
        
        protected virtual void initComponents()
        {
            loadWeaponSystem();
        }
	}
}
