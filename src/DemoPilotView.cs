/*
 * Shows one DemoPilot and lets the player select it; Render fills the name, sprite, Use button and
 * skill panel from the pilot and the shared DemoUIManager.SelectedPilot, and runs on Awake and on
 * every OnRenderObject, so changes made elsewhere appear without another call.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// With ExecuteInEditMode, Awake and OnRenderObject also run in the editor, so the labels fill
/// outside play mode.
/// </summary>
[ExecuteInEditMode]
public class DemoPilotView : DemoView
{
    public Button Use;
    public Text PilotNameLabel;
    public Image SpriteHolder;
    public Text SelectedSkillName;
    public Image SelectedSkillImage;

    public DemoPilot Pilot;

    void Awake()
    {
        // The first default pilot to wake becomes the selection, and only while none is chosen.
        if (Pilot.IsDefault && DemoUIManager.SelectedPilot == null)
        {
            DemoUIManager.SelectedPilot = Pilot;
        }

        Render();
    }

    void OnRenderObject()
    {
        Render();
    }

    public void UsePilot()
    {
        // Only this view re-renders; other pilot views update their Use buttons on their next
        // OnRenderObject.
        DemoUIManager.SelectedPilot = Pilot;
        Render();
    }

    public override void Render()
    {
        PilotNameLabel.text = Pilot.Name;
        SpriteHolder.sprite = Pilot.PilotSprite;

        // A reference comparison: only this view's own DemoPilot instance counts as selected, not
        // one with the same name.
        if (DemoUIManager.SelectedPilot == Pilot)
        {
            Use.transform.GetChild(0).GetComponent<Text>().text = "Pilot in use";
            Use.enabled = false;
        }
        else
        {
            Use.transform.GetChild(0).GetComponent<Text>().text = "Use pilot";
            Use.enabled = true;
        }

        // A skill without a sprite shows as no skill; alpha 0 hides the image while its previous
        // sprite stays assigned.
        if (Pilot.Skill != null && Pilot.Skill.SkillSprite != null)
        {
            SelectedSkillImage.color = new Color(1f, 1f, 1f, 1f);
            SelectedSkillImage.sprite = Pilot.Skill.SkillSprite;
            SelectedSkillName.text = "Selected skill:\n" + Pilot.Skill.Name;
        }
        else
        {
            SelectedSkillImage.color = new Color(0f, 0f, 0f, 0f);
            SelectedSkillName.text = "Selected skill:\nNo skill selected";
        }
    }

    public void SetPilotContext()
    {
        DemoUIManager.PilotContext = Pilot;
    }
}
