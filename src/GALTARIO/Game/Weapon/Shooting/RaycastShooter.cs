/*
 * Drives an instant-hit gun: each shot spends one round, starts a fire-rate timer, lowers
 * accuracy, casts one physics ray from raycastPosition with random spread, and hands randomized
 * damage for a hit actor to the parent actor. UpdateState runs per frame; it recovers accuracy,
 * counts down either the reload or the shoot timer (reload first), refills the magazine when a
 * reload ends and refreshes the in-world ammo counter. Ammo and spare-magazine counts live in
 * shooterState next to prev copies; StateChanged compares the two so only changes need sending.
 * UpdateShooter overwrites the counts from the network and plays remote shot effects.
 */
using UnityEngine;
using System;
using GALTARIO.Game.Actor;
using GALTARIO.Game.Model;
using GALTARIO.Common.Unity;
using GALTARIO.Game.UI.InGame;
using GALTARIO.Util;

namespace GALTARIO.Game.Weapon.Shooting {
    public class RaycastShooter : BaseShooter {

        /// <summary>
        /// Timers below this count as finished and are snapped to zero, because ShootAt and Reload
        /// require the timers to be exactly zero.
        /// </summary>
        const float timerLimit = 0.001f;
        /// <summary>
        /// Once current accuracy is within this of the base value, recovery snaps to the base
        /// instead of approaching it forever through Lerp.
        /// </summary>
        const float accuracyDeltaLimit = 0.01f;

        /// <summary>
        /// Magazine count applied in Awake before any weapon model is set; SetWeapon replaces it.
        /// </summary>
        public int _initialClipAmount = 32767;

        [Header("RaycastShooter")]
        public Transform raycastPosition = null;
        public LayerMask LayerMask;

        public RayWeapon weapon = null;
        public RecoilEffects recoil;
        public WeaponEffects effects;

        /// <summary>
        /// Spread radius of the most recent shot, recomputed from current accuracy in
        /// shootingImplementation.
        /// </summary>
        public float currentAccuracyVary = 0f;
        protected Ray currentRay = new Ray();
        /// <summary>
        /// rayHit and currentRaycastHit hold the result of the latest doRaycast and are read right
        /// after it; the shotgun overwrites them once per pellet.
        /// </summary>
        public bool rayHit = false;
        protected RaycastHit currentRaycastHit;

        private Canvas3DAmmoCounter ammoCounter = null;

        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Links shooter state and weapon back to this shooter and initializes recoil and effects
        /// before filling the magazine, since setClipCount reads weapon.clipCapacity.
        /// </summary>
        protected override void Awake() {
            base.Awake();
            shooterState.SetShooter(this);
            weapon.setShooter(this);
            recoil.initRecoilEffects();
            effects.initWeaponEffects(gameObject);
            setClipCount(_initialClipAmount);
        }

        public override float BaseAccuracy() {
            return weapon.getAccuracy();
        }

        public override void SetShootingMode(ShootingMode shootingMode) {
            base.SetShootingMode(shootingMode);
            if (shootingMode == ShootingMode.Network) {
                effects.DisableAnimations();
            }
        }

        public override void SetWeapon(WeaponModel model) {
            logger.Log("SetWeapon {0} model={1}", this, model.Id);
            SetWeaponModelId(model.Id);
            weapon.setWeapon(model);
            // Total bullets divided by clip capacity gives the magazine count, Max guarding a zero
            // capacity: 90 bullets with capacity 30 gives 3, so 30 loaded and 2 spare; integer
            // division drops leftovers, 100 / 30 also gives 3.
            setClipCount((int)model.IntialBulletCount / Mathf.Max(1, weapon.clipCapacity));
            checkWeaponCondition();
            checkWeaponParameters();
            // The callback passes its argument to BaseShooter.setupWeapon only when it is a
            // RayWeapon and ignores any other type.
            resetState = (x) => { var w = x as RayWeapon; if (w != null) BaseShooter.setupWeapon((RayWeapon) x); };
            ResetState(weapon);
        }

        public override void SetParentActor(BaseActor actor) {
            if (parentActor != actor)
                logger.Log("SetParentActor {0} actor={1}", this, actor);
            base.SetParentActor(actor);
            // Once an owner is set, raycasts use the owner's layer mask.
            if (parentActor != null)
                LayerMask = parentActor.LayerMask;

        }

        /// <summary>
        /// Only logs configuration problems; nothing here stops the weapon from being used.
        /// </summary>
        private void checkWeaponCondition() {

            if (raycastPosition == null) weaponError("raycastPosition == null");

            if (recoil.enabled) {
                if (recoil.recoilPivot == null) weaponError("recoil.recoilPivot == null");
                if (recoil.recoilModel == null) weaponError("recoil.recoilModel == null");
            }

            if (!recoil.enabled) weaponWarning("!recoil.enabled");

            if (effects.shootSound == null) weaponError("effects.shootSound == null");
            if (effects.reloadSound == null) weaponError("effects.reloadSound == null");

            // Muzzle effect and its position must be set together; either one alone is reported.
            if (effects.muzzleEffectsPosition == null && effects.muzzleEffects != null)
                weaponError("effects.muzzleEffectsPosition == null && effects.muzzleEffects != null");
            if (effects.muzzleEffectsPosition != null && effects.muzzleEffects == null)
                weaponError("effects.muzzleEffectsPosition != null && effects.muzzleEffects == null");

            if (effects.hitEffects == null) weaponWarning("effects.hitEffects == null");
        }

        private void checkWeaponParameters() {
            // Exact type comparison, so only these two types are checked: the plain gun must fire
            // exactly one bullet per shot, the shotgun at least two.
            if (GetType() == typeof(RaycastShooter)) {
                if (weapon.bulletsPerShot != 1) weaponError("weapon.bulletsPerShot != 1");
            } else if (GetType() == typeof(RaycastShooterShotgun)) {
                if (weapon.bulletsPerShot < 2) weaponError("weapon.bulletsPerShot < 2");
            }
        }

        private void weaponError(string error) {
            logger.LogError("CONFIG ERR {0} {1} : {2}", gameObject.GetHierarchy(), weapon.name, error);
        }

        private void weaponWarning(string warning) {
            logger.LogWarning("CONFIG WARN {0} {1} : {2}", gameObject.GetHierarchy(), weapon.name, warning);
        }

        /// <summary>
        /// The count includes the loaded magazine: 3 gives a full magazine and 2 spare, while 0 or
        /// less empties both. Prev copies are synced so the reset is not reported by StateChanged.
        /// </summary>
        private void setClipCount(int clipCount) {
            if (clipCount > 0) {
                shooterState.currentClipCount = clipCount - 1;
                shooterState.currentAmmoCount = weapon.clipCapacity;
            }
            else {
                shooterState.currentClipCount = 0;
                shooterState.currentAmmoCount = 0;
            }
            shooterState.prevClipCount = shooterState.currentClipCount;
            shooterState.prevAmmoCount = shooterState.currentAmmoCount;
        }

        /// <summary>
        /// Restores accuracy and both timers to the weapon's values; ammo counts are left as they
        /// are.
        /// </summary>
        public override void ResetWeapon() {
            shooterState.currentAccuracy = BaseAccuracy();
            shooterState.shootTime = weapon.shootTime;
            shooterState.shootTimer = 0f;
            shooterState.setReloadTime(weapon.reloadTime);
            shooterState.reloadTimer = 0f;
            if (ammoCounter != null) ammoCounter.UpdateState();
        }

        protected override void OnEnable() {
            base.OnEnable();
            // An empty mask would make every raycast miss, so the mask falls back to bit 1, the
            // first layer.
            if (LayerMask.value == 0) {
                int layerMask = 1;
                LayerMask = layerMask;
            }
        }

        public override void UpdateState(Vector3 point) {

            // update CurrentAccuracy
            float baseAccuracy = BaseAccuracy();
            // Lerp with t = recoverRate * deltaTime: current 80, base 90, rate 2, 0.02 s frame
            // gives t 0.04 and 80.4. If current is above base the difference is negative and it
            // snaps at once.
            if (shooterState.currentAccuracy != baseAccuracy) {
                shooterState.currentAccuracy = Mathf.Lerp(shooterState.currentAccuracy,
                                                  baseAccuracy,
                                                  weapon.accuracyRecoverRate * Time.deltaTime);
                if (baseAccuracy - shooterState.currentAccuracy < accuracyDeltaLimit) {
                    shooterState.currentAccuracy = baseAccuracy;
                }
            }

            // reload timer
            if (shooterState.reloadTimer > 0f) {

                // A set ignore flag ends the running reload in this frame and is then cleared.
                if (shooterState.getIgnoreReloadTimer()) {
                    shooterState.reloadTimer = 0f;
                    shooterState.setIgnoreReloadTimer(false);
                }
                else {
                    shooterState.reloadTimer -= Time.deltaTime;
                }

                // Finishing a reload fills the magazine; the spare count was already lowered when
                // Reload started.
                if (shooterState.reloadTimer < timerLimit) {
                    shooterState.reloadTimer = 0f;
                    shooterState.currentAmmoCount = weapon.clipCapacity;
                }
            }
            // shoot timeer
            else if (shooterState.shootTimer > 0f) {
                shooterState.shootTimer -= Time.deltaTime;
                if (shooterState.shootTimer < timerLimit) {
                    // Restores the base fire interval, discarding any jitter added by
                    // updateShootingState.
                    shooterState.shootTime = weapon.shootTime;
                    shooterState.shootTimer = 0f;
                }
            }

            // update recoil
            if (recoil.enabled)
                recoil.playRecoilRecovery();

            // update 3D text canvases
            if (ammoCounter != null)
                ammoCounter.UpdateState();
        }

        public override bool Shoot(float shootDelay) {
            // A zero point tells shootOnce to fire along raycastPosition.forward instead of toward
            // a target.
            return ShootAt(Vector3.zero, shootDelay);
        }

        public override bool ShootAt(Vector3 point, float shootDelay) {
            // Firing needs a loaded round and both timers at exactly zero, which the timerLimit
            // snapping provides once they run out.
            if (shooterState.currentAmmoCount > 0
                && shooterState.shootTimer == 0f && shooterState.reloadTimer == 0f) {

                // After the last round a reload starts on its own; with no spare magazines Reload
                // returns false and the gun stays empty.
                shootOnce(point, shootDelay);

                // was last bullet in clip?
                if (shooterState.currentAmmoCount < 1)
                    Reload();

                return true;
            }

            // cant shoot
            return false;
        }

        public override void StopShooting() {
            effects.stopShootingEffects();
        }

        public override bool Reload() {

            // Needs a partly empty magazine, a spare and no reload in progress. Rounds still
            // loaded are dropped rather than returned: 12 of 30 left becomes 0 and one spare is
            // used.
            if (shooterState.currentAmmoCount < weapon.clipCapacity
                && shooterState.currentClipCount > 0 && shooterState.reloadTimer == 0f) {

                // decrease clip count
                (shooterState.currentClipCount)--;

                // Prev copies follow the reload change, so StateChanged does not report it.
                shooterState.prevClipCount = shooterState.currentClipCount;

                if (shooterState.currentAmmoCount > 0) {
                    shooterState.currentAmmoCount = 0;
                    shooterState.prevAmmoCount = shooterState.currentAmmoCount;
                }

                // set timer and reset firing timer
                shooterState.setReloadTime(weapon.reloadTime);
                // The magazine is refilled later, by UpdateState, when this timer runs out.
                shooterState.reloadTimer = shooterState.getReloadTime();
                shooterState.shootTime = weapon.shootTime;
                shooterState.shootTimer = 0f;

                // stop shooting (if smth is shooting)
                StopShooting();

                // play reload sound
                if (effects.reloadSound != null)
                    effects.playReloadEffects();

                return true;
            }

            // cant reload
            return false;
        }

        /// <summary>
        /// A one-round clip counts its spare clips, as the in-world ammo counter shows them.
        /// </summary>
        public override int getShootingPotential() {
            return weapon.clipCapacity == 1 ? shooterState.currentClipCount : shooterState.currentAmmoCount;
        }

        public override int getReloadAmount() {
            return weapon.clipCapacity == 1 ? shooterState.currentClipCount : weapon.clipCapacity;
        }

        /// <summary>
        /// Refills the loaded magazine without touching the spare count.
        /// </summary>
        public override void Resurrect() {
            base.Resurrect();
            shooterState.currentAmmoCount = weapon.clipCapacity;
            shooterState.prevAmmoCount = shooterState.currentAmmoCount;
            if (ammoCounter != null) ammoCounter.UpdateState();
        }

        protected virtual void shootingImplementation(Vector3 shootDirection) {
            // apply accuracy
            if (shooterState.currentAccuracy < 100f) {
                currentAccuracyVary = weapon.accuracyVaryFactor * (100f - shooterState.currentAccuracy) / 1000f;
                shootDirection += UnityEngine.Random.insideUnitSphere * currentAccuracyVary;
            }
            // shoot
            doRaycast(shootDirection, LayerMask.value);
            if (rayHit) {
                // apply damage
                float baseDamage = weapon.getDamage();
                // Damage varies by plus or minus damageVaryo of the base: base 20 with 0.25 gives
                // 15 to 25, truncated toward zero. Hit effects below still play when damage is
                // zero or the collider has no actor.
                int actualDamage = (int)(baseDamage + UnityEngine.Random.Range(-baseDamage * weapon.damageVaryo, baseDamage * weapon.damageVaryo));
                if (actualDamage > 0) {
                    var opponent = currentRaycastHit.collider.gameObject.GetComponent<BaseActor>();
                    shootAt(actualDamage, opponent);
                }

                // play hit effects
                if (effects.hitEffects != null)
                    effects.playHitEffects(currentRaycastHit);
            }
        }

        private void shootOnce(Vector3 point, float shootDelay) {
            // Ammo, timers and accuracy are updated before the ray, so a miss still spends the
            // round.
            updateShootingState(shootDelay);
            Vector3 direction;
            if (point == Vector3.zero) {
                direction = raycastPosition.forward;
            }
            else {
                direction = (point - raycastPosition.position).normalized;
            }
            shootingImplementation(direction);

            // play shooting sound
            effects.playShootingEffects();

            // play recoil
            if (recoil.enabled)
                recoil.playRecoil();
        }

        /// <summary>
        /// Range and mask come from the weapon and caller; the results land in the shared rayHit
        /// and currentRaycastHit fields.
        /// </summary>
        protected void doRaycast(Vector3 direction, int layerMask) {
            currentRay.origin = raycastPosition.position;
            currentRay.direction = direction;
            rayHit = Physics.Raycast(currentRay, out currentRaycastHit, weapon.maxRaycastRange, layerMask);
        }

        /// <summary>
        /// Any change to a positive ammo count, including a refill after a remote reload, plays
        /// remote shooting effects. Prev copies are then synced so the received state is not
        /// reported back as a change.
        /// </summary>
        public override void UpdateShooter(int currentClipCount, int currentAmmoCount) {
            // became ready to shoot
            if (shooterState.currentAmmoCount != currentAmmoCount && currentAmmoCount > 0) {
                if (effects.muzzleEffects == null) {
                    logger.LogWarning("UpdateShooter {0} effects.muzzleEffects is NULL", this);
                }
                effects.playRemoteShootingEffects();
            }

            shooterState.currentClipCount = currentClipCount;
            shooterState.currentAmmoCount = currentAmmoCount;
            shooterState.prevClipCount = shooterState.currentClipCount;
            shooterState.prevAmmoCount = shooterState.currentAmmoCount;
        }

        /// <summary>
        /// True when ammo or spare count differs from the copy last marked by ResetStateChanged or
        /// another sync point.
        /// </summary>
        public override bool StateChanged() {
            return shooterState.currentAmmoCount != shooterState.prevAmmoCount
                   || shooterState.currentClipCount != shooterState.prevClipCount;
        }

        public override void ResetStateChanged() {
            shooterState.prevClipCount = shooterState.currentClipCount;
            shooterState.prevAmmoCount = shooterState.currentAmmoCount;
        }

        private void updateShootingState(float shootDelay) {
            // decrease remaining bullets
            --shooterState.currentAmmoCount;

            // set timer and reset reloading timer
            if (shootDelay > 0f) {
                // Jitter around the base interval: shootTime 0.1 and delay 0.05 gives 0.05 to
                // 0.15. If a delay larger than shootTime yields a negative timer, it is rolled
                // again only upward, base to base plus delay.
                shooterState.shootTime = weapon.shootTime + UnityEngine.Random.Range(-shootDelay, shootDelay);
                shooterState.shootTimer = shooterState.shootTime;
                if (shooterState.shootTimer < 0f) {
                    shooterState.shootTime = weapon.shootTime + UnityEngine.Random.Range(0f, shootDelay);
                    shooterState.shootTimer = shooterState.shootTime;
                }
            }
            else {
                shooterState.shootTime = weapon.shootTime;
                shooterState.shootTimer = shooterState.shootTime;
            }

            // update weapon accuracy
            if (shooterState.currentAccuracy < weapon.accuracyDropPerShot) {
                shooterState.currentAccuracy = 0f;
            }
            else {
                shooterState.currentAccuracy -= weapon.accuracyDropPerShot;
            }
        }

        protected void shootAt(int actualDamage, BaseActor opponent) {
            // Hits on colliders without an actor or on the owner deal nothing; damage goes through
            // parentActor.ShootAt with the hit point, so a parent actor must be set.
            if (opponent != null && opponent != parentActor) {
                parentActor.ShootAt(opponent, actualDamage, currentRaycastHit.point);
            }
        }

        /// <summary>
        /// Weapon name, object index, owner index or NULL, and a :NET suffix for anything not in
        /// local mode.
        /// </summary>
        public override string ToString() {
            return string.Format("{0}:{1}[{2}]{3}"
                , weapon.name
                , gameObject.GetIDX()
                , parentActor == null ? "NULL" : parentActor.gameObject.GetIDX()
                , shootingMode == ShootingMode.Local ? string.Empty : ":NET"
                );
        }

        /// <summary>
        /// The mount side picks the opposite-side prefab and attach point: a right mount uses the
        /// Left variants. The attach point must be a direct child of this transform; the counter it
        /// creates is refreshed each frame by UpdateState.
        /// </summary>
        public override void Setup3DCanvas(WeaponMountPosition pos) {
            var prefab = "UI/3DCanvas";
            var attachPoint = "CanvasAttachPoint";

            if (pos == WeaponMountPosition.Right) {
                prefab += "Left";
                attachPoint += "Left";
            }
            else {
                prefab += "Right";
                attachPoint += "Right";
            }

            var cap = transform.FindChild(attachPoint);
            var prefabCanvas = ResourceLoader.Load<GameObject>(prefab);
            var canvas = ObjectManager.Instantiate(cap.gameObject, prefabCanvas, cap.position, cap.rotation);
            ammoCounter = canvas.GetComponent<Canvas3DAmmoCounter>();
            ammoCounter.SetShooter(this);
        }
    }
}
