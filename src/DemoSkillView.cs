/*
 * Shows one DemoSkill's sprite and name, redrawing on every render callback, including in edit
 * mode. Button hooks assign the skill to whichever mech, pilot or suit is currently the context in
 * DemoUIManager.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class DemoSkillView : DemoView
{
    public Image SpriteHolder;
    public Text SkillNameLabel;
    public DemoSkill Skill;

    void Awake()
    {
        Render();
    }

    void OnRenderObject()
    {
        Render();
    }

    public void SetSkillToMech()
    {
        // Writes to the context object rather than the selected one.
        DemoUIManager.MechContext.Skill = Skill;
    }

    public void SetSkillToPilot()
    {
        DemoUIManager.PilotContext.Skill = Skill;
    }

    public void SetSkillToSuit()
    {
        DemoUIManager.SuitContext.Boost = Skill;
    }

    public override void Render()
    {
        SpriteHolder.sprite = Skill.SkillSprite;
        SkillNameLabel.text = Skill.Name;
    }
}
