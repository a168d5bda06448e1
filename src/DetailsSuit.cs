/*
 * Shows one suit's details and its research-then-build purchase flow. Render finds the panels and
 * buttons, and SetContext fills the skill tab from the suit's skill ids, restores the saved skill
 * choice and calls DoButtons. DoButtons sets button labels, which buttons can be clicked and the
 * advice text from the suit's researched and owned flags. A click opens a confirmation modal, and
 * on OK the wallet is checked. PurchaseSuit then sets the matching flag, deducts the cost, saves
 * and calls SetContext again, so the buttons move on to the next state.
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

public class DetailsSuit : UITemplate {
    private UITemplate StatisticsPanel;
    private SkillTab SkillsTab;
    private Text AdviceText;
    private Button ResearchButton;
    private Button BuildButton;
    private Window _wnd;
    private SuitModel _suit;
    private TabElement _tabElement;
    private ObscuredPersistentSuitInfo _info;

    private string ResearchToken = "menu.upgrade.research";
    private string ResearchedToken = "menu.upgrade.researched";
    private string BuildToken = "menu.upgrade.build";
    private string BuiltToken = "menu.upgrade.built";
    private string SuitToken = "general.suit";
    private string MustResearchToken = "menu.upgrade.mustresearch";

    private string ResearchConfirmTitleToken = "menu.upgrade.mex.research.confirmtitle";
    private string ResearchConfirmToken = "menu.upgrade.mex.research.confirm";
    private string BuildConfirmTitleToken = "menu.upgrade.mex.build.confirmtitle";
    private string BuildConfirmToken = "menu.upgrade.mex.build.confirm";
    private string NoTech = "menu.upgrade.mex.notech";
    private string NoNano = "menu.upgrade.mex.nonano";

    public override void Render() {
        _wnd = GetComponentInParent<Window>();
        _tabElement = GetComponentInChildren<TabElement>();
        StatisticsPanel = transform.FindChild("StatPanel").GetComponent<UITemplate>();
        SkillsTab = transform.FindChild("TabPanel/Tabs/SkillTab").GetComponent<SkillTab>();

        ResearchButton = transform.FindChild("StatPanel/ResearchButton").GetComponent<Button>();
        BuildButton = transform.FindChild("StatPanel/BuildButton").GetComponent<Button>();
        AdviceText = transform.FindChild("StatPanel/AdviceText").GetComponent<Text>();

        StatisticsPanel.Render();
        SkillsTab.Render();

        _rendered = true;

        UpdateView();

        // Removing before adding keeps exactly one subscription if Render runs again.
        UIRoot.OnLanguageChange -= ForceUpdateView;
        UIRoot.OnLanguageChange += ForceUpdateView;
    }

    // The language event is static, so a destroyed screen has to leave it.
    private void OnDestroy() {
        UIRoot.OnLanguageChange -= ForceUpdateView;
    }

    private void ForceUpdateView() {
        // Unlike UpdateView, this rebuilds even when the model is unchanged, so every label takes
        // the new language.
        IModel currentContext = _wnd.GetWindowContext();
        SetContext(currentContext);
    }

    public override void SetMultiContext(IModel[] context) {
    }

    public override void UpdateView() {
        IModel currentContext = _wnd.GetWindowContext();
        // A null context or the suit already shown leaves the view as it is.
        if (currentContext != null && currentContext != _suit) {
            SetContext(currentContext);
        }
    }

    public override void SetContext(IModel context) {
        // The cast throws if the window context is not a SuitModel.
        _suit = (SuitModel)context;
        _info = _suit.GetInfo();

        ID[] skills = _suit.SkillSet;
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
        DoButtons();

        // Skill use buttons depend only on ownership, not on research.
        if (!_info.IsOwned) {
            SkillsTab.LockUseButtons();
        }
        else {
            SkillsTab.UnlockUseButtons();
        }
    }

    private void NewSkillSelected(SkillModel skill) {
        // Saves only when the choice changes.
        if (_info.SelectedSkill != skill.Id.ToInt()) {
            _info.SelectedSkill = skill.Id.ToInt();
            Storage.SaveGame();
        }
    }

    /// <summary>
    /// Three states result. Not researched: research can be clicked, build cannot, and the advice
    /// text asks for research. Researched but not owned: research shows the researched label and is
    /// off, build is on. Researched and owned: both are off and build shows the built label.
    /// Example: IsResearched true with IsOwned false gives researchInteractable false and
    /// buildInteractable true.
    /// </summary>
    private void DoButtons() {
        Debug.Log("DoButtons researched: " + _info.IsResearched + " owned: " + _info.IsOwned);
        string advice = string.Empty;
        string researchTxt = Localization.Format(ResearchToken, _suit.ResearchCost);
        string buildTxt = Localization.Format(_info.IsOwned ? BuiltToken : BuildToken, _suit.PurchaseCost);
        bool researchInteractable, buildInteractable;
        if (_info.IsResearched) {
            researchInteractable = false;
            researchTxt = Localization.Get(ResearchedToken);

            buildInteractable = !_info.IsOwned;
        }
        else {
            researchInteractable = true;
            buildInteractable = false;
            advice = Localization.Format(MustResearchToken, Localization.Get(SuitToken));
        }
        AdviceText.text = advice;

        // Passing true includes inactive children; the first Text found becomes the label, and the
        // call throws if the button has none.
        ResearchButton.GetComponentsInChildren<Text>(true)[0].text = researchTxt;
        ResearchButton.interactable = researchInteractable;

        BuildButton.GetComponentsInChildren<Text>(true)[0].text = buildTxt;
        BuildButton.interactable = buildInteractable;

        // Both lists are cleared, and a handler is added back only to a button that can be
        // clicked, so repeated calls never stack handlers.
        BuildButton.onClick.RemoveAllListeners();
        ResearchButton.onClick.RemoveAllListeners();

        if (researchInteractable) {
            ResearchButton.onClick.AddListener(() => { OnSuitResearch(_suit); });
        }
        if (buildInteractable) {
            BuildButton.onClick.AddListener(() => { OnSuitBuild(_suit); });
        }
    }

    private void OnSuitResearch(SuitModel suit) {
        string confirmMsg = Localization.Format(ResearchConfirmToken, Localization.Get(SuitToken), suit.ResearchCost);

        UnitySingleton<WindowManager>.Instance.ShowModal(ModalWindowMode.OK_CANCEL, ResearchConfirmTitleToken, confirmMsg, delegate {
            // Research is checked against the first of the three amounts, and build against the
            // second.
            if (Storage.Wallet.HasEnoughCurrency((int)suit.ResearchCost, 0, 0)) {
                PurchaseSuit(suit, false);
            }
            else {
                UnitySingleton<WindowManager>.Instance.ShowModal(ResearchConfirmTitleToken, NoTech);
            }
        });
    }

    private void OnSuitBuild(SuitModel suit) {
        string confirmMsg = Localization.Format(BuildConfirmToken, Localization.Get(SuitToken), suit.PurchaseCost);

        UnitySingleton<WindowManager>.Instance.ShowModal(ModalWindowMode.OK_CANCEL, BuildConfirmTitleToken, confirmMsg, delegate {
            if (Storage.Wallet.HasEnoughCurrency(0, (int)suit.PurchaseCost, 0)) {
                PurchaseSuit(suit, true);
            }
            else {
                UnitySingleton<WindowManager>.Instance.ShowModal(BuildConfirmTitleToken, NoNano);
            }
        });
    }

    /// <summary>
    /// purchased=true is the build path: it deducts PurchaseCost from the second slot and sets
    /// IsOwned. false is the research path: it deducts ResearchCost from the first slot and sets
    /// IsResearched. Example: research at cost 50 calls RemoveFromWallet(50, 0, 0). The final
    /// SetContext redraws the buttons for the new state.
    /// </summary>
    private void PurchaseSuit(SuitModel suit, bool purchased) {
        SmartModel smartSuit = SmartModel.ToSmartModel(suit);
        int researchValue = 0;
        int nanoValue = 0;

        if (purchased) {
            nanoValue = (int)suit.PurchaseCost;
            suit.GetInfo().IsOwned = true;
            smartSuit.ForceNotify("Info.IsOwned");
        }
        else {
            researchValue = (int)suit.ResearchCost;
            suit.GetInfo().IsResearched = true;
            smartSuit.ForceNotify("Info.IsResearched");
        }

        SmartModel.RemoveFromWallet(researchValue, nanoValue, 0);

        Storage.SaveGame();
        SetContext(suit);
    }

    /// <summary>
    /// Only saves the game; neither argument is read.
    /// </summary>
    private void ApplyUpgrade(UpgradeModel upgrade, bool isLvlUp) {
        Storage.SaveGame();
    }
}
