/*
 * Displays one suit and lets the player select it. Awake makes a default suit the selection if
 * none exists yet. Render rebuilds the name, sprite, use button and boost panel from DemoUIManager
 * state, and runs on every render callback, including in edit mode.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class DemoSuitView : DemoView
{
    public Button Use;
    public Button Upgrade;
    public Text SuitNameLabel;
    public Image SpriteHolder;
    public Text SelectedSkillName;
    public Image SelectedSkillImage;

    public DemoSuit Suit;

    void Awake()
    {
        // The first default suit whose view wakes becomes the selection; later defaults leave it
        // unchanged.
        if (Suit.IsDefault && DemoUIManager.SelectedSuit == null)
        {
            DemoUIManager.SelectedSuit = Suit;
        }

        Render();
    }

    void OnRenderObject()
    {
        Render();
    }

    public void UseSuit()
    {
        DemoUIManager.SelectedSuit = Suit;
        Render();
    }

    public void UpgradeSuit()
    {

    }

    public override void Render()
    {
        SuitNameLabel.text = Suit.Name;
        SpriteHolder.sprite = Suit.SuitSprite;

        // This is a reference comparison, so only this exact DemoSuit instance shows "Suit in
        // use".
        if (DemoUIManager.SelectedSuit == Suit)
        {
            Use.transform.GetChild(0).GetComponent<Text>().text = "Suit in use";
            Use.enabled = false;
        }
        else
        {
            Use.transform.GetChild(0).GetComponent<Text>().text = "Use suit";
            Use.enabled = true;
        }

        if (Suit.Boost != null && Suit.Boost.SkillSprite != null)
        {
            SelectedSkillImage.color = new Color(1f, 1f, 1f, 1f);
            SelectedSkillImage.sprite = Suit.Boost.SkillSprite;
            SelectedSkillName.text = "Selected skill:\n" + Suit.Boost.Name;
        }
        else
        {
            // A fully transparent color hides the image without disabling it.
            SelectedSkillImage.color = new Color(0f, 0f, 0f, 0f);
            SelectedSkillName.text = "Selected skill:\nNo skill selected";
        }
    }

    /// <summary>
    /// Buttons call this so that DemoSkillView.SetSkillToSuit writes into this suit.
    /// </summary>
    public void SetSuitContext()
    {
        DemoUIManager.SuitContext = Suit;
    }
}
