/*
 * Drives the settings page. Render looks up its buttons, toggles and sliders by child path,
 * rewires the button listeners and loads the current values from PlayerPrefs and
 * Storage.LocalSettings into the controls. The public Change and Toggle methods take a new control
 * value, update the screen or the audio, and write the value back: sound and music go to
 * PlayerPrefs, the rest to LocalSettings. Render calls the three Change methods itself. The
 * handlers open the language window, the achievements UI or a web page, or leave the online game
 * to load the tutorial scene.
 */
using UnityEngine;
using System.Collections;
using GALTARIO.Common.UI;
using UnityEngine.UI;
using GALTARIO.Common.Audio;
using GALTARIO.Common.Model;
using GALTARIO.Common.Service;
using GALTARIO.Common.UI.SmartUI;
using GALTARIO.Common.UI.Window;
using GALTARIO.Common.Unity;
using GALTARIO.Game.Model;

public class PageSettings : UITemplate
{
    /// <summary>
    /// Level id passed to Storage.GetLevel to find the scene that StartTutorial loads.
    /// </summary>
    public ID TutorialLevel;

    /*
     * UI items
     */

    #region Inspector Params

    [SerializeField]
    private Text MoveSensitivityLabel;

    [SerializeField]
    private Text LookSensitivityLabel;

    [SerializeField]
    private SmartLabel QualityLabel;

    #endregion

    private Button _tutorialButton;
    private Button _changeLanguage;
    private Button _achievements;
    private Button _like;
    private UrlButton _link;

    private Slider _look;
    private Slider _move;
    private Slider _quality;

    private Toggle _soundFX;
    private Toggle _music;
    private Toggle _record;

    #region Public Mehods

    public override void Render()
    {
        _tutorialButton = transform.FindChild("MenuLeft/TutorialButton").GetComponent<Button>();
        _changeLanguage = transform.FindChild("MenuLeft/LanguageButton").GetComponent<Button>();
        _achievements = transform.FindChild("MenuLeft/AchievementsButton").GetComponent<Button>();
        _link = transform.FindChild("MenuLeft/LinkButton").GetComponent<UrlButton>();
        _like = transform.FindChild("MenuLeft/LikeButton").GetComponent<Button>();
        
        _soundFX = transform.FindChild("MenuRight/FX").GetComponent<Toggle>();
        _music = transform.FindChild("MenuRight/Music").GetComponent<Toggle>();
        _record = transform.FindChild("MenuRight/Record").GetComponent<Toggle>();
        
        _look = transform.FindChild("MenuRight/LookSensitivity/Slider").GetComponent<Slider>();
        _move = transform.FindChild("MenuRight/MoveSensitivity/Slider").GetComponent<Slider>();
        _quality = transform.FindChild("MenuRight/GraphicQuality/Slider").GetComponent<Slider>();

        // Render runs again on every later show, so the listeners of the last show go first.
        _tutorialButton.onClick.RemoveAllListeners();
        _changeLanguage.onClick.RemoveAllListeners();
        _achievements.onClick.RemoveAllListeners();
        _like.onClick.RemoveAllListeners();
        _tutorialButton.onClick.AddListener(() => StartCoroutine(StartTutorial()));
        _changeLanguage.onClick.AddListener(LanguageClick);
        
        // With no achievements service the button is hidden, so it never shows without a click
        // handler.
        if (ServiceLocator.Achievements != null)
        {
            _achievements.onClick.AddListener(AchievementClick);
        }
        else
        {
            //hide achievements button
            _achievements.gameObject.SetActive(false);
        }

        _link.url = Storage.GameConfig.CompanyUrl;

        _like.GetComponentInChildren<SmartLabel>().LocalizeLabel("facebook.visitpage");
        _like.onClick.AddListener(GoToFacebookPage);
        

        // Missing keys default to 1, so a fresh install starts with sound and music on; any stored
        // value above 0 counts as on.
        float musicFloat = PlayerPrefs.GetFloat("Music", 1f);
        float soundFloat = PlayerPrefs.GetFloat("SoundFX", 1f);
        bool everyPlay = Storage.LocalSettings.GetInfo().RecordReplayEnabled;
        float lookSens = Storage.LocalSettings.LookSensitivity;
        float moveSens = Storage.LocalSettings.MoveSensitivity;
        float quality = Storage.LocalSettings.GraphicQuality;

        _soundFX.isOn = soundFloat > 0;
        _music.isOn = musicFloat > 0;
        // Without a record service the toggle is forced off and locked, and the stored flag is
        // cleared to match; Render does not save it.
        if(ServiceLocator.Record == null)
        {
            _record.isOn = false;
            _record.interactable = false;
            Storage.LocalSettings.GetInfo().RecordReplayEnabled = false;
        }
        else
        {
            _record.isOn = everyPlay;
        }

        _look.value = lookSens;
        _move.value = moveSens;
        _quality.value = quality;

        //make sure the texts get updated properly
        this.ChangeLookSensitivity(lookSens);
        this.ChangeMoveSensitivity(moveSens);
        this.ChangeGraphicLevel(quality);
    }

    public void ChangeLookSensitivity(float sens)
    {
        // Shown times 100 and truncated toward zero: 0.756 becomes 75.
        this.LookSensitivityLabel.text = ((int)(sens*100)).ToString();
        Storage.LocalSettings.LookSensitivity = sens;
    }

    public void ChangeMoveSensitivity(float sens)
    {
        this.MoveSensitivityLabel.text = ((int)(sens*100)).ToString();
        Storage.LocalSettings.MoveSensitivity = sens;
    }

    public void ChangeGraphicLevel(float quality)
    {
        var label = string.Empty;
        // Only the exact values 0, 1 and 2 pick a setting; high uses the same Unity quality level
        // as medium and differs only by turning fog on.
        if(quality == 0)
        {
            QualitySettings.SetQualityLevel(0);
            RenderSettings.fog = false;
            label = "menu.settings.slider.low";
        }
        else if(quality == 1)
        {
            QualitySettings.SetQualityLevel(1);
            RenderSettings.fog = false;
            label = "menu.settings.slider.medium";
        }
        else if(quality == 2)
        {
            QualitySettings.SetQualityLevel(1);
            RenderSettings.fog = true;
            label = "menu.settings.slider.high";
        }
        QualityLabel.LocalizeLabel(label);
        Storage.LocalSettings.GraphicQuality = quality;
    }

    public void ToggleSound(bool value)
    {
        // Effects and UI sounds share this one toggle, and volume is all or nothing, 1 or 0.
        PlayerPrefs.SetFloat("SoundFX", value ? 1 : 0);
        AudioManager.SetEffectsVolume(value ? 1 : 0);
        AudioManager.SetUIVolume(value ? 1 : 0);
    }

    public void ToggleMusic(bool value)
    {
        PlayerPrefs.SetFloat("Music", value ? 1 : 0);
        AudioManager.SetMusicVolume(value ? 1 : 0);
    }

    public void ToggleEveryPlay(bool value)
    {
        var record = ServiceLocator.Record;
        // The flag is stored before the null check, but with no record service the method returns
        // without starting, stopping or saving.
        Storage.LocalSettings.GetInfo().RecordReplayEnabled = value;
        if(record == null)
        {
            return;
        }
        if(value)
        {
            ((AbstractService)(object)record).Start();
        }
        else
        {
            ((AbstractService)(object)record).Stop();
        }

        Storage.SaveGame();
    }
    #endregion
    
    #region handlers

    void LanguageClick()
    {
        var window = WindowManager.Instance.ShowWindow(ID.Windows.BootLanguage);
        var page = window.GetComponentInChildren<PageLanguage>();
        // Removing before adding keeps GoBack subscribed once even if the same page is shown
        // again.
        page.OnLanguageConfirmed -= WindowManager.Instance.GoBack;
        page.OnLanguageConfirmed += WindowManager.Instance.GoBack;
    }

    void AchievementClick()
    {
        ServiceLocator.Achievements.ShowUI();
    }

    void GoToFacebookPage()
    {
        Application.OpenURL(Storage.GameConfig.GameFacebookUrl);
    }

    IEnumerator StartTutorial()
    {
        ServiceLocator.Photon.LeaveGame();

        // Each yield null waits one frame, so Stop runs a frame after LeaveGame and offline mode
        // is set a frame after that, just before the scene loads.
        yield return null;

        ServiceLocator.Photon.Stop();

        yield return null;

        // In offline mode, Photon calls made in the tutorial scene run without a server
        // connection.
        PhotonNetwork.offlineMode = true;

        Application.LoadLevel(Storage.GetLevel(TutorialLevel).UnitySceneName);
    }

    #endregion
}
