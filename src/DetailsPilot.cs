/*
 * Shows one pilot's details: Render looks up the child panels once, then UpdateView and SetContext
 * fill them from the model held by the parent window. SetContext turns the pilot's skill ids into
 * skill models for the skill tab, restores the saved skill choice, and shows either an experience
 * bar (unlocked pilot) or a revive button (locked pilot). Reviving goes through a confirmation
 * modal and a wallet check, then marks the pilot unlocked, deducts the cost, saves and rebuilds
 * the view. Render has to run first, because every other method uses the references it finds.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using GALTARIO.Common.Model;
using GALTARIO.Common.Unity;
using GALTARIO.Common.UI;
using GALTARIO.Common.UI.Window;
using GALTARIO.Game.Model;
using GALTARIO.Game.UI;

public class DetailsPilot : UITemplate {
    private UITemplate StatisticsPanel;
    private SkillTab SkillsTab;
    private Button _reviveButton;
    private Window _wnd;
    private PilotModel _pilot;
    private TabElement _tabElement;
    private ObscuredPersistentPilotInfo _info;
    private Slider _expSlider;
    private Text _expLabel;

    private string Revive = "detail.pilot.button.revive";
    private string MustRevive = "detail.pilot.label.mustrevive";
    private string ToLevel = "detail.pilot.label.nextlevel";
    private string LevelMax = "detail.pilot.label.nextlevel";
    private string NoNano = "menu.upgrade.mex.nonano";

    private string ReviveConfirmTitle = "detail.pilot.mex.reviveconfirmtitle";
    private string ReviveConfirmMex = "detail.pilot.mex.reviveconfirm";

    /// <summary>
    /// Children are found by fixed hierarchy paths; if a path is missing, FindChild returns null
    /// and the GetComponent call on it throws.
    /// </summary>
    public override void Render() {
        _wnd = GetComponentInParent<Window>();
        _tabElement = GetComponentInChildren<TabElement>();
        StatisticsPanel = transform.FindChild("StatPanel").GetComponent<UITemplate>();
        SkillsTab = transform.FindChild("TabPanel/Tabs/SkillTab").GetComponent<SkillTab>();
        _reviveButton = StatisticsPanel.transform.FindChild("ReviveButton").GetComponent<Button>();
        _expSlider = StatisticsPanel.transform.FindChild("ExpSlider").GetComponent<Slider>();
        _expLabel = StatisticsPanel.transform.FindChild("ExpLabel").GetComponent<Text>();

        StatisticsPanel.Render();
        SkillsTab.Render();

        _rendered = true;

        UpdateView();

        // Removing before adding keeps exactly one subscription even if Render runs more than
        // once.
        UIRoot.OnLanguageChange -= ForceUpdateView;
        UIRoot.OnLanguageChange += ForceUpdateView;
    }

    // The language event is static, so a destroyed screen has to leave it.
    private void OnDestroy() {
        UIRoot.OnLanguageChange -= ForceUpdateView;
    }

    public override void SetMultiContext(IModel[] context) {
    }

    /// <summary>
    /// Rebuilds only when the window holds a different model from the one shown, so repeated calls
    /// for the same pilot do nothing and a null context leaves the view unchanged.
    /// </summary>
    public override void UpdateView() {
        IModel currentContext = _wnd.GetWindowContext();
        if (currentContext != null && currentContext != _pilot) {
            SetContext(currentContext);
        }
    }

    /// <summary>
    /// On a language change the whole panel is rebuilt, so every label takes the new language.
    /// </summary>
    private void ForceUpdateView() {
        // Skips UpdateView's same-model check, so the pilot already shown is rebuilt with freshly
        // localized text.
        SetContext(_wnd.GetWindowContext());
    }

    public override void SetContext(IModel context) {
        // The cast throws if the window context is not a PilotModel.
        _pilot = (PilotModel)context;
        _info = _pilot.GetInfo();

        // The skill model array keeps the order of the pilot's skill ids, one model per id.
        ID[] skills = _pilot.Skillset;
        SkillModel[] skillModels = new SkillModel[skills.Length];
        for (int i = 0; i < skills.Length; i++) {
            skillModels[i] = Storage.GetSkill(skills[i]);
        }

        StatisticsPanel.SetContext(context);
        SkillsTab.SetMultiContext(skillModels);
        // Both 0 and ID.UNASSIGNED mean no saved choice, so the tab's default selection is kept in
        // those cases.
        if (_info.SelectedSkill != 0 && _info.SelectedSkill != (int)ID.UNASSIGNED) {
            SkillsTab.SetSelectedSkill(Storage.GetSkill(_info.SelectedSkill));
        }

        SkillsTab.AddSkillSelectListener(NewSkillSelected);

        _tabElement.OpenTab(0);

        // An unlocked pilot gets usable skills and the experience bar; a locked one gets locked
        // skills and the revive button with its cost.
        if (_info.Unlocked) {
            SkillsTab.UnlockUseButtons();

            _expSlider.gameObject.SetActive(true);
            _reviveButton.gameObject.SetActive(false);

            CalculateExperience();
        }
        else {
            SkillsTab.LockUseButtons();

            _expSlider.gameObject.SetActive(false);
            _reviveButton.gameObject.SetActive(true);
            _reviveButton.GetComponentInChildren<Text>().text = Localization.Format(Revive, _pilot.UnlockCost);

            _expLabel.text = Localization.Get(MustRevive);
            // Clearing first leaves a single handler after repeated SetContext calls; the lambda
            // reads the _pilot field when clicked.
            _reviveButton.onClick.RemoveAllListeners();
            _reviveButton.onClick.AddListener(() => { OnPilotRevive(_pilot); });
        }
    }

    private void NewSkillSelected(SkillModel skill) {
        // Saves only when the choice actually changes, so picking the already selected skill
        // writes nothing.
        if (_info.SelectedSkill != skill.Id.ToInt()) {
            _info.SelectedSkill = skill.Id.ToInt();
            Storage.SaveGame();
        }
    }

    /// <summary>
    /// At level 60 the bar is shown full. Otherwise progress is the experience gained within the
    /// current level over that level's span. Example: if LevelToExp(5)=1000, LevelToExp(6)=1500 and
    /// ExpPoints=1200, the span is 500, 300 remain, 200 are gained and progress is 0.4, so the
    /// label shows level 6 and 300.
    /// </summary>
    private void CalculateExperience() {
        if (_info.Level == 60) {
            _expLabel.text = Localization.Get(LevelMax);
            _expSlider.value = 1;
            return;
        }

        int prevLvlExpPts = PilotModel.LevelToExp(_info.Level);
        int nextLvlExpPts = PilotModel.LevelToExp(_info.Level + 1);
        int levelExp = nextLvlExpPts - prevLvlExpPts;
        int expRemaining = nextLvlExpPts - _info.ExpPoints;
        int expThisLevel = _info.ExpPoints - prevLvlExpPts;
        // The cast to float comes before the division; plain integer division would give 0 for any
        // partly filled level.
        float progress = (float)expThisLevel / levelExp;

        _expLabel.text = Localization.Format(ToLevel, _info.Level + 1, expRemaining);
        _expSlider.value = progress;

        Debug.Log("lvl: " + _info.Level + ", exp: " + _info.ExpPoints);
        Debug.Log(prevLvlExpPts + " " + nextLvlExpPts + " " + expRemaining + " " + progress);
    }

    private void OnPilotRevive(PilotModel pilot) {
        string confirmMsg = Localization.Format(ReviveConfirmMex, pilot.UnlockCost);

        // The wallet is checked in the OK callback, when the player confirms, and the cost goes in
        // the second of the three amounts, the same slot PurchasePilot deducts from.
        UnitySingleton<WindowManager>.Instance.ShowModal(ModalWindowMode.OK_CANCEL, ReviveConfirmTitle, confirmMsg, delegate {
            if (Storage.Wallet.HasEnoughCurrency(0, (int)pilot.UnlockCost, 0)) {
                PurchasePilot(pilot);
            }
            else {
                UnitySingleton<WindowManager>.Instance.ShowModal(ReviveConfirmTitle, NoNano);
            }
        });
    }

    /// <summary>
    /// The flag is set and announced under the path "Info.Unlocked" before the cost is deducted and
    /// the game saved; the final SetContext redraws the screen in its unlocked state.
    /// </summary>
    private void PurchasePilot(PilotModel pilot) {
        SmartModel smartPilot = SmartModel.ToSmartModel(pilot);
        pilot.GetInfo().Unlocked = true;
        smartPilot.ForceNotify("Info.Unlocked");
        SmartModel.RemoveFromWallet(0, (int)pilot.UnlockCost, 0);

        Storage.SaveGame();
        SetContext(pilot);
    }

    /// <summary>
    /// Only saves the game; neither argument is read.
    /// </summary>
    private void ApplyUpgrade(UpgradeModel upgrade, bool isLvlUp) {
        Storage.SaveGame();
    }
}
