/*
 * Holds the state all actors share: health, the playing, paused and dead flags, an id and the
 * per-match rewards. startPlaying and stopPlaying toggle play, run the rewards' play clock, and
 * start or cancel passive regeneration. Damage enters through ShootAt and goes through
 * UpdateHealth, which scales it by the skill multiplier, fires OnHit and calls OnDead at zero
 * health; Resurrect restores InitialHealth. Actors join the BaseActor topic in Start when a
 * subclass allows it, and leave it on destroy.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using GALTARIO.Game.Skill;
using GALTARIO.Game.Scene;
using GALTARIO.Common.Core;
using GALTARIO.Common.Audio;
using InControl;
using UnityEngine;
using GALTARIO.Common.Unity;
using GALTARIO.Game.Model;
using GALTARIO.Util;
using GALTARIO.Game.Service;
using GALTARIO.Common.Model;

namespace GALTARIO.Game.Actor
{
    /**
        Actor base class with very little functionality
    */
    public abstract class BaseActor : MonoBehaviourEx, ITopic
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();
        
        public LayerMask LayerMask;
        public ObscuredString PlayerName;
        
        public ObscuredInt InitialHealth;
        public ObscuredInt CurrentHealth;
        
        /// <summary>
        /// Seconds before the first regeneration tick and between later ones. The field is static,
        /// so it is shared by every actor.
        /// </summary>
        public static ObscuredFloat PassivetHealthRegenTimerInterval = 5f;
        
        public bool isLocal = false;
        public bool isNetbot = false;

        /// <summary>
        /// Team number (see TeamNumber), taken from the team the rewards are linked to.
        /// </summary>
        public int Team { get { return rewards != null && rewards.TeamRewards != null ? rewards.TeamRewards.Team : TeamNumber.UNKOWN; } }
        public int Rank;

        /// <summary>
        /// A local actor that is not a netbot counts as the local player.
        /// </summary>
        public bool IsLocalPlayer { get { return isLocal && !isNetbot; } }
        /// <summary>
        /// Score is the kill count of this actor's rewards, or 0 when there are no rewards.
        /// </summary>
        public int PlayerScore { get { return rewards != null ? rewards.KillCount : 0; } }

        public event HitEvent OnHit;
        public event RespawnEvent OnSpawn;

        public bool IsDead;
        public bool IsPaused;
        public bool IsPlaying;

        /// <summary>
        /// Set in OnDestroy so that stopPlaying leaves the skill manager alone once the object is
        /// being torn down.
        /// </summary>
        public bool _destroyed = false;

        /// <summary>
        /// Paused actors can still be targeted. After OnDead both flags are false, so a dead actor
        /// is not a valid target.
        /// </summary>
        public bool IsValidTarget { get { return IsPlaying || IsPaused; } }

        /// <summary>
        /// Guards RegisterTopicMe and UnregisterTopicMe so the actor is added to and removed from
        /// the topic at most once per registration.
        /// </summary>
        [SerializeField]
        protected bool isRegisteredSelf;

        [SerializeField]
        private int _actorId;

        
        /// <summary>
        /// Static counter shared by all actors. setActorId(0) takes its next value, so the first
        /// actor through Awake gets id 1 and the next gets 2.
        /// </summary>
        private static int lastActorId = 0;
        
        public int actorId {
            get {
                return _actorId;
            }
        }
        
        public AudioClip hitSound;
        public AudioSource audioSource;
        
        private Vector3 hitPoint;
        
        public GameplayRewards rewards;
        
        protected ISkillManager skillManager;
        protected ISkillProperties skillProperties;

        public virtual AchievementManager getAchievementManager() {
            return null;
        }

        #region Unity Life Cycle
        
        /// <summary>
        /// Each actor running this Awake gets an automatic id and is marked local. A fresh rewards
        /// object is created here, so rewards is non-null from Awake on.
        /// </summary>
        protected override void Awake()
        {        
            base.Awake();
            
            setActorId(0);
            isLocal = true;
            
            rewards = new GameplayRewards();
        }
        
        protected virtual void Start()
        {
            // An InitialHealth of 0 means unset, and the serialized CurrentHealth becomes the
            // initial value; for example, CurrentHealth 300 gives InitialHealth 300.
            if (InitialHealth == 0) {
                InitialHealth = CurrentHealth;
            }
            
            // An actor starting with no health begins dead, so startPlaying refuses it until
            // Resurrect succeeds.
            IsDead = CurrentHealth <= 0;

            if (canRegister()) {
                RegisterTopicMe();
            }
        }

        /// <summary>
        /// Adds an AudioSource only for local actors that have a hit sound but no source.
        /// playHitEffects uses that source.
        /// </summary>
        protected virtual void internalSetup() {
            if (isLocal) {
                if (hitSound != null  && audioSource == null) {
                    audioSource = gameObject.AddOrCreate<AudioSource>();
                }
            }
        }

        protected virtual void OnDestroy() 
        {
            _destroyed = true;
            UnregisterTopicMe();
        }

        #endregion
        
        /// <summary>
        /// Subclasses return true to have Start register the actor. The base class never registers.
        /// </summary>
        protected virtual bool canRegister()
        {
            return false;
        }
        
        /// <summary>
        /// Zero requests the next automatic id. Any other value is used as given and leaves the
        /// counter untouched.
        /// </summary>
        protected void setActorId(int newActorId)
        {
            if (newActorId == 0) {
                lastActorId++;
                _actorId = lastActorId;
            } else {
                _actorId = newActorId;
            }
        }
        
        public void setSkillManager(ISkillManager skillManager)
        {
            this.skillManager = skillManager;
        }
        
        public void setSkillProperties(ISkillProperties skillProperties)
        {
            this.skillProperties = skillProperties;
        }

        /// <summary>
        /// For local actors, rotates the crypto key of one of the four obscured values. The integer
        /// Random.Range(0, 8) excludes 8, so each value is picked with a chance of 2 in 8.
        /// </summary>
        public virtual void updateSkills()
        {
            if (isLocal) {
                switch (UnityEngine.Random.Range(0, 8)) {
                case 0: PassivetHealthRegenTimerInterval.RandomizeCryptoKey(); break;
                case 1: PlayerName.RandomizeCryptoKey(); break;
                case 2: CurrentHealth.RandomizeCryptoKey(); break;
                case 3: InitialHealth.RandomizeCryptoKey(); break;
                case 4: PassivetHealthRegenTimerInterval.RandomizeCryptoKey(); break;
                case 5: PlayerName.RandomizeCryptoKey(); break;
                case 6: CurrentHealth.RandomizeCryptoKey(); break;
                case 7: InitialHealth.RandomizeCryptoKey(); break;
                }
            }
        }
        
        /// <summary>
        /// Refuses dead actors and unpauses. Only on the transition into playing does it start the
        /// rewards clock and, for local actors with skill properties, schedule regenerateHealth.
        /// Calling it while already playing adds no second timer.
        /// </summary>
        public virtual void startPlaying()
        {
            logger.Log("startPlaying {0}", this);
            if (IsDead) {
                logger.LogError("startPlaying {0} CAN NOT DO WHEN DEAD", this);
                return;
            }
        
            if (IsPaused) {
                IsPaused = false;
            }
            
            if (!IsPlaying) {
                IsPlaying = true;
                rewards.startPlaying();
                logger.Log("startPlaying {0} rewards={1}", this, rewards);
                if (isLocal && skillProperties != null) {
                    InvokeRepeating("regenerateHealth", PassivetHealthRegenTimerInterval, PassivetHealthRegenTimerInterval);
                }
            }
            
            // The skill manager is told to start on every call made while playing, not only on the
            // transition.
            if (skillManager != null && IsPlaying) {
                skillManager.StartPlaying();
                if (isLocal) {
                    updateSkills();
                }
            }
        }
        
        /// <summary>
        /// Order matters here: GameplaySuccess applies the ad bonus and freezes the totals before
        /// ApplyRewards reads them.
        /// </summary>
        public void GameplaySuccess()
        {
            rewards.GameplaySuccess();
            rewards.ApplyRewards();
        }
        
        /// <summary>
        /// Only a living actor can be left paused; paused=false stops it fully. Leaving the playing
        /// state stops the rewards clock and cancels the regeneration timer.
        /// </summary>
        public virtual void stopPlaying(bool paused)
        {
            logger.Log("stopPlaying {0} paused={1}", this, paused);
        
            if (!IsDead) {
                IsPaused = paused;
            }
            
            if (IsPlaying) {
                IsPlaying = false;
                rewards.stopPlaying();
                logger.Log("stopPlaying {0} rewards={1}", this, rewards);
                CancelInvoke("regenerateHealth");
            }
        
            // Once OnDestroy has run, the skill manager is not touched.
            if (_destroyed) {
                return;
            }
            
            if (skillManager != null && !IsPlaying) {
                skillManager.StopPlaying();
                if (isLocal) {
                    updateSkills();
                }
            }
        }
        
        /// <summary>
        /// The first call marks the actor dead, counts a death for it and a kill for the opponent.
        /// A repeated call only logs that part, but still zeroes health, stops play and hands off
        /// to the death handler again. Without an ActorDeathHandler component the game object is
        /// destroyed.
        /// </summary>
        protected virtual void OnDead(BaseActor opponent)
        {
            if (IsDead) {
                logger.LogWarning("OnDead {0} IS_DEAD", this);
            } else {
                IsDead = true;
                IsPaused = false;
                rewards.MeKilled();
                // The opponent is tested with Unity's implicit bool, so a null or already
                // destroyed opponent gets no kill credit.
                if (opponent) {
                    opponent.rewards.OpponendKilled();
                }
            }
            
            if (CurrentHealth > 0) {
                CurrentHealth = 0;
            }
            
            stopPlaying(false);
            
            ActorDeathHandler deathHandler = GetComponent<ActorDeathHandler>();
            
            if (deathHandler != null) {
                deathHandler.OnDeath(this, hitPoint);
            } else {
                logger.LogWarning("OnDead DESTROY {0} (by {1})", this, opponent);
                Destroy (gameObject);
            }
        }

        /// <summary>
        /// Works only for dead actors. Health resets to InitialHealth, clamped at 0; with an
        /// InitialHealth of 0 or less the actor stays dead and OnSpawn does not fire. Play is not
        /// restarted here.
        /// </summary>
        public virtual void Resurrect()
        {
            if (IsDead) {
                logger.Log("=== Resurrect {0}", this);
                CurrentHealth = InitialHealth;
                if (CurrentHealth < 0) {
                    CurrentHealth = 0;
                } 
                if (CurrentHealth == 0) {
                    IsDead = true;
                    IsPaused = false;
                } else {
                    IsDead = false;
                    if (OnSpawn != null) {
                        OnSpawn(this);
                    }
                }
            } else {
                logger.LogWarning("=== Resurrect {0} NOT_IS_DEAD", this);
            }        
        }
        
        /// <summary>
        /// Damage lands only on an opponent that is playing or paused. Zero or negative damage only
        /// records the hit point. Self-hits reduce health but earn no damage reward.
        /// </summary>
        public virtual void ShootAt(BaseActor opponent, int damage, Vector3 hitPoint)
        {
            if (logger.LogEnabled && this == opponent) {
                logger.LogWarning("SHOOT MYSELF {0} -> {1} damage={2} hitPoint={3}", 
                                this, opponent, damage, hitPoint);
            }
            
            if (opponent.IsPlaying || opponent.IsPaused) {
                // The hit point is stored on the victim so that OnDead can pass it to the death
                // handler.
                opponent.hitPoint = hitPoint;
                if (damage > 0) {
                    opponent.UpdateHealth(-damage, this);
                    if (this != opponent) {
                        rewards.DamageInflicted(damage);
                    }
                }
             }
        }

        protected virtual void UpdateShooters()
        {
        }

        /// <summary>
        /// Positive changes heal and negative ones are damage. With a DamageInputMultiplier above
        /// 0, damage is reduced by damage × multiplier, capped at the full damage. For example, 40
        /// damage at 0.25 adds back 10 and leaves -30, while a multiplier of 1 or more cancels the
        /// damage entirely.
        /// </summary>
        protected virtual void UpdateHealth(int healthChange, BaseActor opponent)
        {
            if (healthChange < 0 && skillProperties != null && skillProperties.DamageInputMultiplier > 0) {
                int damage = Math.Abs(healthChange);
                healthChange += Math.Min(damage, (int)(damage * skillProperties.DamageInputMultiplier));
            }
        
            CurrentHealth += healthChange;
            
            // OnHit reports the reduced damage as a positive amount, and only for hits from
            // another actor.
            if (healthChange < 0 && OnHit != null && opponent != null && opponent != this) {
                OnHit(opponent, -healthChange);
            }

            // Health is clamped at zero, and reaching zero through any change calls OnDead.
            if (CurrentHealth < 0) {
                CurrentHealth = 0;
            }

            if (CurrentHealth == 0) {
                OnDead(opponent);
            } else {
                // Only survivable hits from another actor play the hit sound and rotate the keys.
                if (hitSound != null && opponent != this && opponent != null) {                    		    
                    playHitEffects();

                    if (isLocal) {
                        updateSkills();
                    }
                }
            }
        }
        
        protected virtual void RegisterTopicMe()
        {
            logger.Log("RegisterTopicMe isRegistered={0} {1} ", isRegisteredSelf, this.GetType());
            if (!isRegisteredSelf) {
                isRegisteredSelf = true;
                TypeConnector<BaseActor>.Instance.RegisterTopic(this);
            }
        }
        
        protected virtual void UnregisterTopicMe()
        {
            logger.Log("UnregisterTopicMe isRegistered={0} {1} ", isRegisteredSelf, this.GetType());
            if (isRegisteredSelf) {
                isRegisteredSelf = false;
                TypeConnector<BaseActor>.Instance.UnregisterTopic(this);
            }
        }

        public abstract void DisableShooting();
        public abstract void EnableShooting();
        
        
        /// <summary>
        /// Passive regeneration: the initial health times the regen multiplier above its default,
        /// up to the initial health, through the same path as damage.
        /// </summary>
        void regenerateHealth()
        {
            // For example, with 200 initial, 150 current and a multiplier 0.1 above
            // NORMAL_DEFAULT, regen is min(50, 20) = 20. At or below NORMAL_DEFAULT regen is 0 or
            // less and nothing happens. The null opponent keeps OnHit and the hit effects silent.
            int regen = Math.Min(InitialHealth - CurrentHealth, Mathf.RoundToInt(InitialHealth * (skillProperties.HealthRegenMultiplier - AbstractSkillManager.NORMAL_DEFAULT)));
            if (regen > 0) {
                UpdateHealth(regen, null);
            }
        }

        void playHitEffects()
        {
            // Relies on audioSource, which internalSetup creates for local actors when it is
            // missing.
            audioSource.PlayOneShot(hitSound, AudioManager.EffectsVolume);
        }

    }
}
