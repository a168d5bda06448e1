using UnityEngine;
using UnityEngine.UI;
using GALTARIO.Common.UI;
using GALTARIO.Common.UI.Window;
using GALTARIO.Common.Unity;
using GALTARIO.Game.UI.InGame;
/// <summary>
/// While this menu is enabled, every skill button in the scene is made non-interactable; those ready
/// for use are turned back on when it is disabled.
/// </summary>
public class InGameMenuTemplate : UITemplate
{
    private PrintScoreboard Scoreboard;

    private void OnEnable()
    {
        EnableSkillButtons(false);
    }
    private void OnDisable()
    {
        EnableSkillButtons(true);
    }
    /// <summary>
    /// The first show renders, later shows update: both print the scores.
    /// </summary>
    public override void Render()
    {
        UpdateView();
    }

    public override void UpdateView()
    {
        if (Scoreboard == null)
        {
            // The scoreboard is found lazily on the first view update and cached after that.
            Scoreboard = GetComponentInChildren<PrintScoreboard>();
        }
        Scoreboard.UpdateScores();
    }

    public void Close()
    {
        UnitySingleton<WindowManager>.Instance.GoToInitialScreen();
    }

    private void EnableSkillButtons(bool enable)
    {
        // Searches the scene each time, so skill buttons created after the menu opened are also
        // covered.
        SkillButton[] SkillButtons = FindObjectsOfType<SkillButton>();
        for (int i = 0; i < SkillButtons.Length; i++)
        {
            SkillButtons[i].GetComponentInChildren<Button>().interactable = enable && SkillButtons[i].Ready;
        }
    }
}
