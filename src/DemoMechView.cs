/*
 * Shows one DemoMech and lets the player select it; Render fills the name, sprite, Use button and
 * skill panel from the mech and the shared DemoUIManager.SelectedMech, and runs on Awake and on
 * every OnRenderObject, so changes made elsewhere appear without another call.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// With ExecuteInEditMode, Awake and OnRenderObject also run in the editor, so the labels fill
/// outside play mode.
/// </summary>
[ExecuteInEditMode]
public class DemoMechView : DemoView
{
    public Button Use;
    public Text MechNameLabel;
    public Image SpriteHolder;
    public Text SelectedSkillName;
    public Image SelectedSkillImage;

    public DemoMech Mech;

    void Awake()
    {
        // The first default mech to wake becomes the selection, and only while none is chosen.
        if (Mech.IsDefault && DemoUIManager.SelectedMech == null)
        {
            DemoUIManager.SelectedMech = Mech;
        }

        Render();
    }

    void OnRenderObject()
    {
        Render();
    }

    public void UseMech()
    {
        // Only this view re-renders; other mech views update their Use buttons on their next
        // OnRenderObject.
        DemoUIManager.SelectedMech = Mech;
        Render();
    }

    public override void Render()
    {
        MechNameLabel.text = Mech.Name;
        SpriteHolder.sprite = Mech.MechSprite;

        // A reference comparison: only this view's own DemoMech instance counts as selected, not
        // an equal-looking one.
        if (DemoUIManager.SelectedMech == Mech)
        {
            Use.transform.GetChild(0).GetComponent<Text>().text = "Mech in use";
            Use.enabled = false;
        }
        else
        {
            Use.transform.GetChild(0).GetComponent<Text>().text = "Use mech";
            Use.enabled = true;
        }

        // A skill without a sprite shows as no skill; alpha 0 hides the image while its previous
        // sprite stays assigned.
        if (Mech.Skill != null && Mech.Skill.SkillSprite != null)
        {
            SelectedSkillImage.color = new Color(1f, 1f, 1f, 1f);
            SelectedSkillImage.sprite = Mech.Skill.SkillSprite;
            SelectedSkillName.text = "Selected skill:\n" + Mech.Skill.Name;
        }
        else
        {
            SelectedSkillImage.color = new Color(0f, 0f, 0f, 0f);
            SelectedSkillName.text = "Selected skill:\nNo skill selected";
        }
    }

    public void SetMechContext()
    {
        DemoUIManager.MechContext = Mech;
    }
}
