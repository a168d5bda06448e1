/*
 * The pre-level summary shows the selected vehicle, both weapons, pilot and suit as text and
 * images, and it starts the level.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelOverviewView : DemoView
{
	public Text InfoLabel;
	public Image MechImage;
	public Image SuitImage;
	public Image PilotImage;

	/// <summary>
	/// Reads all five static selections directly, so each must be set before this view renders.
	/// </summary>
	public override void Render()
	{
		InfoLabel.text = "Vehicle:\n" + DemoUIManager.SelectedMech.Name +
						"\nWeapon Left:\n" + DemoUIManager.SelectedWeaponLeft.Name +
						"\nWeapon Right:\n" + DemoUIManager.SelectedWeaponRight.Name +
						"\nPilot:\n" + DemoUIManager.SelectedPilot.Name +
						"\nSuit:\n" + DemoUIManager.SelectedSuit.Name;

		MechImage.sprite = DemoUIManager.SelectedMech.MechSprite;
		SuitImage.sprite = DemoUIManager.SelectedSuit.SuitSprite;
		PilotImage.sprite = DemoUIManager.SelectedPilot.PilotSprite;
	}

	public void GoToLevel()
	{
		// Loads the level scene by name.
		Application.LoadLevel("DemoLevel01");
	}

}
