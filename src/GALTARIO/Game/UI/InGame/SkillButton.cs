using UnityEngine;
using UnityEngine.UI;
using GALTARIO.Common.Core;
using GALTARIO.Game.Model;
using GALTARIO.Game.Skill;
using GALTARIO.Util;

namespace GALTARIO.Game.UI.InGame
{
    /// <summary>
    /// One skill slot of the HUD: adds the selected skill of its pilot, suit or mech to the local
    /// SkillManager, applies it on click and shows the effect and cooldown time left.
    /// </summary>
    public class SkillButton : MonoBehaviour
    {
        public SkillButtonType Type;
        public Image Progress;  // optional: fill of the effect or cooldown time left
        public Text TimeLabel;  // optional: whole seconds left
        public Text NameLabel;  // optional: the skill's name

        private Button _button;
        private SkillManager _skillManager;
        private SkillModel _skill;
        private SkillProgressEvents _events;
        private bool _running;

        /// <summary>
        /// Has a skill to apply that is neither running nor cooling down.
        /// </summary>
        public bool Ready { get { return _skillManager != null && _skill != null && !_running; } }

        private static Logger logger = LogManager.GetCurrentClassLogger();

        void Awake()
        {
            _button = GetComponentInChildren<Button>(true);
            _button.onClick.AddListener(OnClick);
            _button.interactable = false;

            // The button stays off from the start of the effect until its cooldown ends.
            _events = new SkillProgressEvents();
            _events.effectsStarted = () => { _running = true; _button.interactable = false; show(_skill.Duration, _skill.Duration); };
            _events.effectsRunning = (remaining) => show(remaining, _skill.Duration);
            _events.effectsStopped = () => show(_skill.Cooldown, _skill.Cooldown);
            _events.cooldownRunning = (remaining) => show(remaining, _skill.Cooldown);
            _events.cooldownStopped = () => { _running = false; _button.interactable = _skillManager != null; show(0f, 0f); };

            // Subscribed for the whole life of the button, because RealtimeSkills hides and shows it.
            TypeConnector<SkillManager>.Instance.SubscribeToTopic(OnSkillManager);
        }

        void OnDestroy()
        {
            TypeConnector<SkillManager>.Instance.UnsubscribeFromTopic(OnSkillManager);
        }

        void OnSkillManager(SkillManager instance, bool activated)
        {
            if (!activated)
            {
                if (instance == _skillManager)
                {
                    _skillManager = null;
                    _button.interactable = false;
                }
                return;
            }

            _skillManager = instance;
            _skill = Storage.GetSkill(selectedSkill());
            if (_skill == null)
            {
                logger.LogWarning("OnSkillManager {0} {1} NO_SKILL", gameObject.name, Type);
                _button.interactable = false;
                return;
            }

            logger.Log("OnSkillManager {0} {1} skill={2}", gameObject.name, Type, _skill.Id);
            if (NameLabel != null) NameLabel.text = Localization.Get(_skill.SkillName);
            // The manager refuses a skill it holds already, so a second activation keeps the running timers.
            _skillManager.AddSkill(_skill, _events);
            _button.interactable = true;
            show(0f, 0f);
        }

        int selectedSkill()
        {
            PlayerSelection selection = Storage.PlayerSelection;
            switch (Type)
            {
                case SkillButtonType.Pilot:
                    return selection.Pilot.GetInfo().SelectedSkill;
                case SkillButtonType.Suit:
                    return selection.Suit.GetInfo().SelectedSkill;
                default:
                    return (int)selection.Mech.GetInfo().SelectedSkill;
            }
        }

        void OnClick()
        {
            if (_skillManager != null && _skill != null)
            {
                _skillManager.ApplySkill(_skill.Id);
            }
        }

        void show(float remaining, float total)
        {
            if (Progress != null)
            {
                Progress.fillAmount = total > 0f ? remaining / total : 0f;
            }
            if (TimeLabel != null)
            {
                TimeLabel.text = remaining > 0f ? Mathf.CeilToInt(remaining).ToString() : string.Empty;
            }
        }
    }
}
