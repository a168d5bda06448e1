/*
 * Copies the player's current selections, read from DemoUIManager members, into this view's labels
 * and images whenever Render runs. Render sets the three skill icons through SetSkillImage, then
 * fills in the names and pictures, then the three weapons. DemoSkill holds one skill's name and
 * icon sprite.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DemoSetupView : DemoView
{
	public Text MechNameLabel;
    public Image MechSkillImage;
	public Image MechImage;

	public Text SuitNameLabel;
	public Image SuitSkillImage;
    public Image SuitImage;

    public Text PilotNameLabel;
    public Image PilotSkillImage;
    public Image PilotImage;

    public Text LeftWeaponLabel;
    public Image LeftWeaponImage;

    public Text RightWeaponLabel;
    public Image RightWeaponImage;

    public Text PilotWeaponLabel;
    public Image PilotWeaponImage;

    /// <summary>
    /// Every selection must be non-null here, because each one is read without a check. A missing
    /// right or left weapon throws first, in the debug logs.
    /// </summary>
    public override void Render()
	{
        Debug.Log("Selected Right " +  DemoUIManager.SelectedWeaponRight.Name);
        Debug.Log("Selected Left " + DemoUIManager.SelectedWeaponLeft.Name); 
        SetSkillImage(MechSkillImage, DemoUIManager.SelectedMech.Skill);
        SetSkillImage(SuitSkillImage, DemoUIManager.SelectedSuit.Boost);
        SetSkillImage(PilotSkillImage, DemoUIManager.SelectedPilot.Skill);

        MechNameLabel.text = DemoUIManager.SelectedMech.Name;
        SuitNameLabel.text = DemoUIManager.SelectedSuit.Name;
         PilotNameLabel.text = DemoUIManager.SelectedPilot.Name;

        MechImage.sprite = DemoUIManager.SelectedMech.MechSprite;
        SuitImage.sprite = DemoUIManager.SelectedSuit.SuitSprite;
        PilotImage.sprite = DemoUIManager.SelectedPilot.PilotSprite;

        LeftWeaponLabel.text = DemoUIManager.SelectedWeaponLeft.Name;
        LeftWeaponImage.sprite = DemoUIManager.SelectedWeaponLeft.WeaponSprite;

        RightWeaponLabel.text = DemoUIManager.SelectedWeaponRight.Name;
        RightWeaponImage.sprite = DemoUIManager.SelectedWeaponRight.WeaponSprite;

        PilotWeaponLabel.text = DemoUIManager.SelectedWeaponPilot.Name;
        PilotWeaponImage.sprite = DemoUIManager.SelectedWeaponPilot.WeaponSprite;
    }

    /// <summary>
    /// A skill with no sprite keeps the image's old sprite but makes it invisible by setting alpha
    /// to 0. A later valid skill restores opaque white, so its sprite shows with no tint.
    /// </summary>
    private void SetSkillImage(Image img, DemoSkill skill)
    {
        if(skill != null && skill.SkillSprite != null)
        {
            img.sprite = skill.SkillSprite;
            img.color = new Color(1f, 1f, 1f, 1f);
        }
        else
        {
            img.color = new Color(0f, 0f, 0f, 0f);
        }
    }
}

/// <summary>
/// Serializable lets Unity save and edit DemoSkill values inside the objects that contain them.
/// </summary>
[Serializable]
public class DemoSkill
{
    public string Name;
    public Sprite SkillSprite;
}
