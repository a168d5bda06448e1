/*
 * Holds one weapon's tuning values, fills them in bulk from a weapon model, and turns them into
 * per-shot accuracy and damage using the shooter's skill properties. setShooter must be called
 * before getAccuracy or getDamage, because both read the shooter field. adjustDamage scales the
 * stored base damage, so later getDamage calls build on the scaled value.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine;
using GALTARIO.Game.Model;
using GALTARIO.Game.Weapon;
using GALTARIO.Game.Weapon.Shooting;

namespace GALTARIO.Game.Weapon.Shooting {
    [Serializable] // we make this thing a serializable class so it can be displayed in the Unity editor
    public class RayWeapon {
        /// <summary>
        /// Set only through setShooter. getAccuracy and getDamage dereference it without a null
        /// check.
        /// </summary>
        private BaseShooter shooter;
        public string name = "RayWeapon"; // a simple name for this weapon

        public int clipCapacity = 50; // magazine volume. It means how many bullets we can have in our magazine

        public float shootTime = .2f; // delay between actual shots

        public float reloadTime = 1; // how much time does it take to reload this weapon

        public ObscuredFloat _accuracyo = 100f; // accuracy at start
        public float accuracyDropPerShot = 1f;
        public float accuracyVaryFactor = 1f;
        public float accuracyRecoverRate = .1f;

        public ObscuredFloat _damageo = 100f; // base damage
        public ObscuredFloat damageVaryo = 0f;
        
        public int bulletsPerShot = 1; // how many bullets will be fired at once
        public float _criticalHitChance;
        public float _criticalHitMultiplier;
        public float maxRaycastRange=10000;



        public float getAccuracy()
        {
            // Scaled accuracy is capped at 100, so 80 × 1.5 = 120 returns 100. Without skill
            // properties the raw value is returned uncapped.
            return shooter.skillProperties != null ? Mathf.Min(_accuracyo * shooter.skillProperties.AccuracyMultiplier, 100f) : (float)_accuracyo;
        }

        //--------------------------------------------------------------------------
        public float getDamage()
        {
            // The skill multiplier is a bonus fraction added on top of the base, so base 100 with
            // 0.2 gives 120.
            float damage = _damageo + _damageo * (shooter.skillProperties == null ? 0 : shooter.skillProperties.DamageOutputMultiplier);
            float crit_Chance = _criticalHitChance + (shooter.skillProperties == null ? 0 : shooter.skillProperties.CritHitChanceIncrement);
            float crit_Damage = _criticalHitMultiplier + (shooter.skillProperties == null ? 0 : shooter.skillProperties.CritHitDamageIncrement);

            if ((crit_Chance > 0) && (crit_Damage > 0))
            {
                // Unity's float Random.Range includes both ends, so ran lies in [0,1]. A crit
                // happens when the chance exceeds ran, so a chance of 0.25 crits about a quarter
                // of the time.
                float ran = 1 - UnityEngine.Random.Range(0.0f, 1.0f);
                if (crit_Chance > ran)
                {
                    // A crit adds damage times the multiplier, so 120 with a multiplier of 1.5
                    // gives 120 + 180 = 300.
                    float _crit_damage = damage * crit_Damage;
                    damage += _crit_damage;
                }
            }
            return damage;
        }

        //--------------------------------------------------------------------------
        public void adjustDamage(float multiplier) {
            // Each call multiplies the current base, so the effect compounds: two calls with 2
            // give four times the original.
            _damageo = _damageo * multiplier;
        }

        //--------------------------------------------------------------------------
        public void setShooter(BaseShooter shooter)
        {
            this.shooter = shooter;
        }

        // --------------------------------------------------------------------------
        public void setWeapon(WeaponModel model) {
            name = model.WeaponName;
            clipCapacity = model.ClipCapacity;
            shootTime = model.ShootTime;
            reloadTime = model.ReloadTime;
            _accuracyo = model.Accuracy;
            accuracyDropPerShot = model.AccuracyDropPerShoot;
            accuracyVaryFactor = model.AccuracyVaryFactor;
            accuracyRecoverRate = model.AccuracyRecoveryRate;
            _damageo = model.Damage;
            damageVaryo = model.DamageVary;
            bulletsPerShot = model.BulletsPerTrigger;
            _criticalHitChance = model.CriticalHitChance;
            _criticalHitMultiplier = model.CriticalHitMultiplier;
            maxRaycastRange = model.ShootingRange;
        }
    }
}
