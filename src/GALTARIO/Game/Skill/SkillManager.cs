/*
 * Holds one object's skill runners and serves as the skill properties whose multipliers the skills
 * modify. AddSkill places a skill in a free or newly appended SkillRunner, ApplySkill fires it by
 * id, and a coroutine feeds elapsed time to every in-use runner. RealtimeSkills.Instance decides
 * where that coroutine starts: OnEnable starts it when an instance exists, and StartPlaying starts
 * it when none does. Topic subscriptions link the manager to the local actor, its movement
 * settings and its weapons' shooters, and OnDestroy undoes them.
 */
using System.Collections;
using System.Collections.Generic;
using GALTARIO.Common.Controller;
using GALTARIO.Common.Core;
using GALTARIO.Common.Model;
using GALTARIO.Common.Unity;
using GALTARIO.Game.Actor;
using GALTARIO.Game.Model;
using GALTARIO.Game.Weapon;
using GALTARIO.Game.Weapon.Shooting;
using GALTARIO.Util;

namespace GALTARIO.Game.Skill {
public class SkillManager : AbstractSkillManager, ITopic  {
    private const float INFINITE_TIMER = -1f;
    private const int INITIAL_SKILL_COUNT = 3;
    [UnityEngine.Header("Live data")]
    public BaseActor actor;
    public MechCharacterController characterController;
    /// <summary>
    /// Derived list that updatehooters rebuilds from weaponManagers whenever a manager is added or
    /// removed.
    /// </summary>
    public BaseShooter[] shooters;
    public PlayerWeaponManager[] weaponManagers;
    /// <summary>
    /// Time.time difference between the last two timer passes; it is 0 on the first pass.
    /// </summary>
    public float elapsedTime;
    private float prevTime;
    private bool registered;
    private string myName;
    public SkillRunner[] runners;
    [UnityEngine.Header("Configuration")]
    public float timerDelay = 0.2f;
    public event SkillActivateCallback OnSkillActivate;

    private static Logger logger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Runs until its coroutine is stopped. Each pass hands the in-use runners the Time.time
    /// elapsed since the previous pass, not timerDelay itself, so a late pass still counts its full
    /// gap.
    /// </summary>
    private IEnumerator timerLoop() {
        var waitTime = new UnityEngine.WaitForSeconds(timerDelay);
        prevTime = UnityEngine.Time.time;
        for (;;) {
            elapsedTime = UnityEngine.Time.time - prevTime;
            prevTime = UnityEngine.Time.time;
            for (int i = 0; i < runners.Length; i++) {
                if (runners[i].inUse) {
                    runners[i].updateTimer(elapsedTime);
                }
            }
            yield return waitTime;
        }
    }

    /// <summary>
    /// Activates only the first in-use runner with this id, raising OnSkillActivate before the
    /// runner's startEffects; an unknown id only logs a warning.
    /// </summary>
    public override void ApplySkill(ID skillModelId) {
        for (int i = 0; i < runners.Length; i++) {
            if (runners[i].inUse && runners[i].skillModelId == skillModelId) {
                logger.Log("ApplySkill {0} skillModelId={1}", myName, skillModelId);
                if (OnSkillActivate != null) OnSkillActivate(skillModelId);
                runners[i].startEffects();
                return;
            }
        }
        logger.LogWarning("ApplySkill {0} skillModelId={1} NOT_FOUND", myName, skillModelId);
    }

    override public void StartPlaying() {
        logger.Log("StartPlaying {0} registered={1} runners={2}", myName, registered, runners.Length);
        // Starts the timer only in non-realtime mode. Each call starts another loop, and
        // StopPlaying's StopAllCoroutines ends all of them.
        if (RealtimeSkills.Instance == null) {
            resetSkills();
            StartCoroutine(timerLoop());
        }
    }

    override public void StopPlaying() {
        logger.Log("StopPlaying {0} registered={1} runners={2}", myName, registered, runners == null ? -1 : runners.Length);
        // In realtime mode the loop started by OnEnable is not stopped here.
        if (RealtimeSkills.Instance == null) {
            StopAllCoroutines();
        }
    }

    /// <summary>
    /// A duplicate id is ignored with a warning, so AddSkill never puts one skill model into two
    /// runners.
    /// </summary>
    override public void AddSkill(SkillModel model, SkillProgressEvents skillProgressEvents) {
        for (int i = 0; i < runners.Length; i++) {
            if (runners[i].inUse && runners[i].skillModelId == model.Id) {
                logger.LogWarning("AddSkill {0} skillModelId={1} EXISTS_ALREADY", myName, model.Id);
                return;
            }
        }
        int freeIndex = getFreeRunnerIndex();
        logger.Log("AddSkill {0} #{1} skillModelId={2}", myName, freeIndex, model.Id);
        runners[freeIndex].setSkill(this, model, skillProgressEvents);
    }

    override public void RemoveSkill(ID skillModelId) {
        // runners is null after OnDestroy, and removal then does nothing.
        if (runners != null) {
            for (int i = 0; i < runners.Length; i++) {
                if (runners[i].inUse && runners[i].skillModelId == skillModelId) {
                    runners[i].reset();
                    logger.Log("RemoveSkill {0} #{1} skillModelId={2}", myName, i, skillModelId);
                    return;
                }
            }
            logger.LogWarning("RemoveSkill {0} skillModelId={1} NOT_FOUND", myName, skillModelId);
        }
    }

    /// <summary>
    /// Ends the cooldown of every other running skill; one still in its effect phase stops right
    /// after its effects end.
    /// </summary>
    public void ResetAllCooldownsExcept(ID skillModelId) {
        for (int i = 0; i < runners.Length; i++) {
            if (runners[i].inUse && runners[i].isRunning && runners[i].skillModelId != skillModelId) {
                logger.Log("ResetAllCooldownsExcept {0} #{1} skillModelId={2}", myName, i, runners[i].skillModelId);
                runners[i].cooldownTimer = 0f;
                // A skillTimer of 0 marks a runner past its effect phase, so stopCooldown is
                // called now.
                if (runners[i].skillTimer == 0f) {
                    runners[i].stopCooldown();
                }
            }
        }
    }

    void OnEnable() {
        myName = gameObject.GetIDX();
        // Keeps an existing array of three or more runners. Otherwise it replaces the array with
        // three fresh runners and discards any it held.
        if (runners == null || INITIAL_SKILL_COUNT > runners.Length) {
            runners = new SkillRunner[INITIAL_SKILL_COUNT];
            for (int i = 0; i < runners.Length; i++) {
                runners[i] = new SkillRunner(this);
            }
            resetSkills();
        }
        if (RealtimeSkills.Instance != null) {
            RealtimeSkills.ShowSkillButtons();
            StartCoroutine(timerLoop());
        }
        // registered survives disable and enable cycles, so the topic subscriptions are made once
        // until OnDestroy clears the flag.
        if (!registered) {
            registered = true;
            TypeConnector<BaseActor>.Instance.SubscribeToTopic(OnBaseActor, null);
            TypeConnector<PlayerWeaponManager>.Instance.SubscribeToTopic(OnWeaponManager, OnWeaponChange);
        }
    }

    void OnDestroy() {
        logger.Log("OnDestroy {0} registered={1} runners={2}", myName, registered, runners);
        if (registered) {
            TypeConnector<PlayerWeaponManager>.Instance.UnsubscribeFromTopic(OnWeaponManager, OnWeaponChange);
            TypeConnector<BaseActor>.Instance.UnsubscribeFromTopic(OnBaseActor, null);
            TypeConnector<SkillManager>.Instance.UnregisterTopic(this);
            registered = false;
        }
        // Stops the timer loop in either mode before dropping the runners it walks.
        if (runners != null) {
            StopAllCoroutines();
            runners = null;
        }
    }

    void OnBaseActor(BaseActor instance, bool activated) {
        // Only the local player's actor is wired up; other actors are ignored for both activation
        // and deactivation.
        if (instance.isLocal) {
            if (activated) {
                if (logger.LogEnabled) {
                    var selection = Storage.PlayerSelection;
                    logger.Log("OnBaseActor SelectedSkill Mech={0} Pilot={1} Suit={2}", selection.Mech.GetInfo().SelectedSkill,
                               selection.Pilot.GetInfo().SelectedSkill, selection.Suit.GetInfo().SelectedSkill);
                }

                // Sets this manager as the actor's skill manager and as the skill properties of
                // both the actor and its controller's movement settings, then registers it as a
                // SkillManager topic.
                actor = instance;
                actor.setSkillManager(this);
                actor.setSkillProperties(this);
                myName = string.Format("{0}:{1}", gameObject.GetIDX(), actor.PlayerName);
                MechCharacterController controller = actor.GetComponent<MechCharacterController>();               
                MovementSettings movementSettings = controller.MoveSettings;
                movementSettings.skillProperties = this;
                TypeConnector<SkillManager>.Instance.RegisterTopic(this);

            } else {
                TypeConnector<SkillManager>.Instance.UnregisterTopic(this);
            }
        }
    }

    /// <summary>
    /// If the manager is already listed, only the shooters array is rebuilt, which picks up the
    /// manager's current shooter.
    /// </summary>
    void OnWeaponChange(PlayerWeaponManager manager, object data) {
        addShooter(manager);
    }

    void OnWeaponManager(PlayerWeaponManager manager, bool active) {
        if (active) {
            addShooter(manager);
        } else {
            removeShooter(manager);
        }
    }

    private void addShooter(PlayerWeaponManager manager) {
        logger.Log("addShooter {0} manager={1} shooter={2}", myName, manager, manager.GetShooter());
        // Ignores managers whose parent actor is not actor. Before OnBaseActor sets actor it is
        // null, so at that point only managers with no BaseActor parent pass.
        if (manager.GetComponentInParent<BaseActor>() != actor) return;
        // Copies to a list and back so the array is replaced, and each manager is listed at most
        // once.
        List<PlayerWeaponManager> newList = new List<PlayerWeaponManager>(weaponManagers);
        if (!newList.Contains(manager)) {
            newList.Add(manager);
            weaponManagers = newList.ToArray();
        }
        updatehooters();
    }

    private void removeShooter(PlayerWeaponManager manager) {
        logger.Log("removeShooter {0} manager={1} shooter={2}", myName, manager, manager.GetShooter());
        List<PlayerWeaponManager> newList = new List<PlayerWeaponManager>(weaponManagers);
        if (newList.Contains(manager)) {
            newList.Remove(manager);
            weaponManagers = newList.ToArray();
        }
        updatehooters();
    }

    /// <summary>
    /// Rebuilds shooters from scratch, skipping managers without a shooter, and points each
    /// shooter's skillProperties at this manager.
    /// </summary>
    private void updatehooters() {
        List<BaseShooter> newList = new List<BaseShooter>();
        for (int i = 0; i < weaponManagers.Length; i++) {
            if (weaponManagers[i].GetShooter() != null) {
                weaponManagers[i].GetShooter().skillProperties = this;
                newList.Add(weaponManagers[i].GetShooter());
            }
        }
        shooters = newList.ToArray();
    }

    /// <summary>
    /// Returns the first free slot. If every slot is in use the array grows by one; for example,
    /// three busy runners become four and index 3 is returned.
    /// </summary>
    private int getFreeRunnerIndex() {
        if (runners.Length > 0) {
            for (int i = 0; i < runners.Length; i++) {
                if (!runners[i].inUse) {
                    return i;
                }
            }
        }
        List<SkillRunner> newList = new List<SkillRunner>(runners);
        newList.Add(new SkillRunner(this));
        runners = newList.ToArray();
        return runners.Length - 1;
    }
}
}
