/*
 * Builds the language picker. Buttons carrying a LocalizationLangButton switch, store and save the
 * language, and the current language's button gets the default selection marker. ChooseButton
 * raises OnLanguageConfirmed.
 */
using UnityEngine;
using UnityEngine.UI;
using GALTARIO.Common.Model;
using GALTARIO.Common.UI;
using GALTARIO.Game.Model;
using GALTARIO.Game.UI;


public class PageLanguage : UITemplate
{
    private Button[] _buttons;
    public Button ChooseButton;

    public event System.Action OnLanguageConfirmed;

    public override void Render()
    {
        _buttons = GetComponentsInChildren<Button>(); 
        string currentLanguage = Storage.GameFlags.GetInfo().Language;
        for (int i = 0; i < _buttons.Length; ++i)
        {
            LocalizationLangButton langBtn = _buttons[i].GetComponent<LocalizationLangButton>();
            // Buttons without that component get no listener.
            if (langBtn) //this is a lang button
            {
                if (langBtn.Language == currentLanguage)                //mark current lang
                {
                    _buttons[i].gameObject.AddComponent<SelectedDefault>();
                }

                // langBtn is declared inside the loop, so each lambda captures its own button.
                _buttons[i].onClick.AddListener(() => 
                {
                   SetLanguage(langBtn); 
                }); 
            }
        }

        ChooseButton.onClick.AddListener(() => 
        {
            if (OnLanguageConfirmed != null) OnLanguageConfirmed(); 
        });

    }

    /// <summary>
    /// The language is set both in the saved flags and in Localization, so the live setting and the
    /// stored one match.
    /// </summary>
    private void SetLanguage(LocalizationLangButton btn)
    {
        Storage.GameFlags.GetInfo().Language = btn.Language;
        Localization.language = btn.Language; 
        Storage.SaveGame();
    }

    public override void SetContext(IModel context)
    {
    }

    public override void SetMultiContext(IModel[] context)
    {
    }

    public override void UpdateView()
    {
    }

    public override void ResetTemplate()
    {
        // Render adds new listeners each time it runs, so clearing them here keeps one click from
        // firing twice.
        for (int i = 0; i < _buttons.Length; ++i)
        {
            _buttons[i].onClick.RemoveAllListeners();
        }
    }
}
