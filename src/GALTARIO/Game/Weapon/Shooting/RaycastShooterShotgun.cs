/*
 * Fires several pellets per shot, each with its own spread and an equal share of the weapon's
 * damage, and sums damage per hit actor so each actor gets one combined ShootAt. Pellet hits are
 * buffered and their effects played after damage is sent. All buffers are reused between shots and
 * grow only when the pellet count exceeds their size.
 */
using UnityEngine;
using System;
using GALTARIO.Game.Actor;

namespace GALTARIO.Game.Weapon.Shooting {
    public class RaycastShooterShotgun : RaycastShooter {

        /// <summary>
        /// Parallel lists of hit actors and their summed damage; the first null actor or zero
        /// damage marks the end of this shot's entries.
        /// </summary>
        public BaseActor[] opponents;
        public int[] damage;
        private RaycastHit[] effectsToPlay = new RaycastHit[0];

        protected override void shootingImplementation(Vector3 shootDirection) {
            // Arrays only grow, so a weapon with fewer pellets reuses larger arrays.
            if (effectsToPlay.Length < weapon.bulletsPerShot) {
                effectsToPlay = new RaycastHit[weapon.bulletsPerShot];
                opponents = new BaseActor[weapon.bulletsPerShot];
                damage = new int[weapon.bulletsPerShot];
            }

            // apply accuracy
            currentAccuracyVary = weapon.accuracyVaryFactor * (100f - shooterState.currentAccuracy) / 1000f;

            // Weapon damage split evenly: 80 damage over 8 pellets gives 10 per pellet before
            // variation.
            var baseDamage = weapon.getDamage() / weapon.bulletsPerShot;
            // Starts at -1 so the pre-increment below writes index 0 first.
            var numHits = -1;
            GameObject prevHit = null;
            BaseActor opponent = null;
            // Clearing slot 0 empties the list for this shot; later slots are cleared as entries
            // are added.
            damage[0] = 0;
            opponents[0] = null;

            // shoot N(bullets per shot) times
            for (var n = 0; n < weapon.bulletsPerShot; n++) {
                var direction = shootDirection + UnityEngine.Random.insideUnitSphere * currentAccuracyVary;
                doRaycast(direction, LayerMask.value);
                if (rayHit) {
                    // apply damage
                    var actualDamage = (int)(baseDamage + UnityEngine.Random.Range(-baseDamage * weapon.damageVaryo, baseDamage * weapon.damageVaryo));
                    if (actualDamage > 0) {
                        // Repeats the BaseActor lookup only when a pellet hits a different object
                        // than the previous one.
                        if (opponent == null || prevHit != currentRaycastHit.collider.gameObject) {
                            prevHit = currentRaycastHit.collider.gameObject;
                            opponent = prevHit.GetComponent<BaseActor>();
                        }
                        if (opponent != null) {
                            bool hitecorded = false;
                            // Searches existing entries up to the first empty slot and adds to a
                            // matching actor's total.
                            for (var i = 0; i < opponents.Length; i++) {
                                if (opponents[i] == null) {
                                    break;
                                }
                                if (opponents[i] == opponent) {
                                    hitecorded = true;
                                    damage[i] += actualDamage;
                                    break;
                                }
                            }
                            if (!hitecorded) {
                                for (var i = 0; i < opponents.Length; i++) {
                                    if (opponents[i] == null) {
                                        damage[i] = actualDamage;
                                        opponents[i] = opponent;
                                        // zero next item after assign item, it could be used
                                        if (i + 1 < opponents.Length && damage[i + 1] > 0) {
                                            damage[i + 1] = 0;
                                            opponents[i + 1] = null;
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    // play hit effects
                    if (effects.hitEffects != null)
                        effectsToPlay[++numHits] = currentRaycastHit;
                }
            }

            // Sends one combined hit per actor, stopping at the first empty entry.
            for (var n = 0; n < damage.Length; n++) {
                if (damage[n] == 0)
                    break;
                shootAt(damage[n], opponents[n]);
            }

            // play hit effects
            while (numHits >= 0) {
                effects.playHitEffects(effectsToPlay[numHits]);
                --numHits;
            }
        }
    }
}
