/*
 * A UI button that fires one of three skill kinds (mech, pilot or suit) from the current loadout,
 * drains a shared power slider and shows a cooldown on a child image. Start hides the button when
 * no mech is selected, or when the matching skill or its sprite is missing. Otherwise it copies
 * that sprite to both images and wires clicks to Activate. Activate notifies
 * DemoUIManager.OnSkillClick subscribers, applies a local effect for the kind and starts the
 * cooldown, which Update runs until the child fill reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class DemoSkillButton : MonoBehaviour
{
    public SkillType Type;
    public Slider Powerbar;

    public float Cooldown = 5f;
    public float PowerDrain = 0.2f;

    private Button _btn;
    private Image _img;
    private Image _childImg;
    private bool _onCd;
    private float _elapsed;

    void Start()
    {
        // Without a selected mech the button is hidden before any listener is added, so a click
        // can never reach Activate.
        if(DemoUIManager.SelectedMech == null)
        {
            gameObject.SetActive(false);
            return;
        }

        _btn = GetComponent<Button>();
        _img = GetComponent<Image>();
        // The first child is the cooldown overlay and must carry an Image component.
        _childImg = transform.GetChild(0).GetComponent<Image>();
        _btn.onClick.AddListener(Activate);

        if (Type == SkillType.MECH)
        {
            if (DemoUIManager.SelectedMech.Skill != null && DemoUIManager.SelectedMech.Skill.SkillSprite != null)
            {
                _img.sprite = DemoUIManager.SelectedMech.Skill.SkillSprite;
                _childImg.sprite = DemoUIManager.SelectedMech.Skill.SkillSprite;
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        else if (Type == SkillType.PILOT)
        {
            if (DemoUIManager.SelectedPilot.Skill != null && DemoUIManager.SelectedPilot.Skill.SkillSprite != null)
            {
                _img.sprite = DemoUIManager.SelectedPilot.Skill.SkillSprite;
                _childImg.sprite = DemoUIManager.SelectedPilot.Skill.SkillSprite;
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        else if (Type == SkillType.SUIT)
        {
            if (DemoUIManager.SelectedSuit.Boost != null && DemoUIManager.SelectedSuit.Boost.SkillSprite != null)
            {
                _img.sprite = DemoUIManager.SelectedSuit.Boost.SkillSprite;
                _childImg.sprite = DemoUIManager.SelectedSuit.Boost.SkillSprite;
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }

    public void Activate()
    {
        // The comparison is strict: with PowerDrain 0.2, a bar at exactly 0.2 ignores the click,
        // while a bar at 0.25 fires and is left at 0.05.
        if (!_onCd && Powerbar.value > PowerDrain)
        {
            if (DemoUIManager.OnSkillClick != null)
            {
                DemoUIManager.OnSkillClick(Type);
            }
            // Resetting _elapsed makes Update start the overlay fill again at 1.
            _onCd = true;
            _elapsed = 0f;
            Powerbar.value -= PowerDrain;

            if (Type == SkillType.PILOT)
            {
                // Looks up the object tagged Player and calls BoostMovementSpeed on its controller
                // with 0.75 and 5.
                var player = GameObject.FindGameObjectWithTag("Player").GetComponent<Testing.FPS.FirstPersonController>();
                player.BoostMovementSpeed(0.75f, 5f);
            }

            else if (Type == SkillType.SUIT)
            {
                var health = GameObject.FindGameObjectWithTag("Player").GetComponent<Health>();
                health.HealOverTime(0.4f, 4f);
            }

            else if (Type == SkillType.MECH)
            {
                EVDEFEN.Common.UI.Window.ScoreFlashProxy.PushLocal("Damage Boost Activated: +15%", Color.green);
            }
        }
    }

    void Update()
    {
        if (!_onCd) { return; }

        _elapsed += Time.deltaTime;

        // Lerp clamps its factor to the range 0 to 1. With Cooldown 5 the fill is 0.5 at 2.5 s and
        // stays exactly 0 from 5 s on, so the equality check below is reached and ends the
        // cooldown.
        _childImg.fillAmount = Mathf.Lerp(1f, 0f, _elapsed/Cooldown);

        if(_childImg.fillAmount == 0)
        {
            _onCd = false;
        }
    }
}
