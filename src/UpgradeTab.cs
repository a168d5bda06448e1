/*
 * Lists upgrades as side buttons beside a details panel with research and build buttons.
 * SetMultiContext creates one button per upgrade and opens the first not yet at max level.
 * OnUpgradeClick then uses that upgrade and the one before it to decide whether research and build
 * are possible, sets labels and advice, and wires the buttons to confirmation modals. A confirmed
 * purchase checks the wallet, updates the upgrade's info, charges the wallet, redraws and calls
 * the upgrade listeners. LockButtons keeps locked labels until UnlockButtons redraws. Render must
 * run first.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using GALTARIO.Common.Model;
using GALTARIO.Common.UI;
using GALTARIO.Common.UI.Window;
using GALTARIO.Common.Unity;
using GALTARIO.Game.Model;

public class UpgradeTab : UITemplate
{
	public UITemplate ButtonPrefab;
	public Sprite SpriteSelected;

	public Transform UpgradeDetailsPanel;
	public Button ResearchButton;
	public Button BuildButton;
	public Text AdviceText;

	/// <summary>
	/// Every SmartComponent under the details panel, inactive ones included; each is bound to the
	/// upgrade being shown.
	/// </summary>
	private SmartComponent[] _details;

	private Transform _upgradeButtons;
	private Sprite _previousSprite;
	private int _currentSelection;
	private Text _researchText;
	private Text _buildText;
	/// <summary>
	/// While set, OnUpgradeClick still rewires the handlers but leaves labels, advice and
	/// interactable state as LockButtons set them.
	/// </summary>
	private bool _areButtonsLocked;

	/// <summary>
	/// The flag is true after a build and false after research.
	/// </summary>
	private Action<UpgradeModel, bool> _onUpgradeChange;
	private UpgradeModel[] _upgrades;

	private readonly string ResearchToken = "menu.upgrade.research";
	private readonly string ResearchedToken = "menu.upgrade.researched";
	private readonly string MustResearchToken = "menu.upgrade.mustresearch";

	private readonly string ResearchConfirmTitleToken = "menu.upgrade.mex.research.confirmtitle";
	private readonly string ResearchConfirmToken = "menu.upgrade.mex.research.confirm";
	private readonly string BuildConfirmTitleToken = "menu.upgrade.mex.build.confirmtitle";
	private readonly string BuildConfirmToken = "menu.upgrade.mex.build.confirm";

	private readonly string NoTech = "menu.upgrade.mex.notech";
	private readonly string NoNano = "menu.upgrade.mex.nonano";

	private readonly string ResearchLock = "menu.upgrade.researchlocked";
	private readonly string BuildLock = "menu.upgrade.buildlocked";

	private readonly string Max = "menu.upgrade.max";
	private readonly string MaxLevel = "menu.upgrade.maxreached";
	private readonly string BuildLevel = "menu.upgrade.build.level";
	private readonly string UpgradeToken = "general.upgrade";

	public override void Render()
	{
		if (this.UpgradeDetailsPanel == null) {
			this.UpgradeDetailsPanel = this.transform.FindChild("UpgradeDetails");
		}

		if(this.ResearchButton == null) {
			this.ResearchButton = this.transform.FindChild("UpgradeDetails/ResearchButton").GetComponent<Button>();
		}

		if(this.BuildButton == null) {
			this.BuildButton = this.transform.FindChild("UpgradeDetails/BuildButton").GetComponent<Button>();
		}

		if(this.AdviceText == null) {
			this.AdviceText = this.transform.FindChild("UpgradeDetails/AdviceText").GetComponent<Text>();
		}

		// The first Text under each button, inactive ones included, is taken as its label.
		this._researchText = this.ResearchButton.GetComponentsInChildren<Text>(true)[0];
		this._buildText = this.BuildButton.GetComponentsInChildren<Text>(true)[0];
		this._details = this.UpgradeDetailsPanel.GetComponentsInChildren<SmartComponent>(true);
		this._upgradeButtons = this.transform.FindChild("SideButtons");
		this.KillChildren(this._upgradeButtons);

		this._rendered = true;

		// Unsubscribing first means repeated Render calls leave a single handler.
		UIRoot.OnLanguageChange -= this.Localize;
		UIRoot.OnLanguageChange += this.Localize;
	}

	// The language event is static, so a destroyed tab has to leave it.
	private void OnDestroy()
	{
		UIRoot.OnLanguageChange -= this.Localize;
	}

	public override void UpdateView()
	{
		// Redraws the shown upgrade and the side button colours, as needed after a purchase.
		this.OnUpgradeClick(this._currentSelection);
		this.FixButtonsInteractability();
	}

	public override void SetContext(IModel context)
	{

	}

	public override void SetMultiContext(IModel[] context)
	{
		this._upgrades = (UpgradeModel[])context;
		this._currentSelection = 0;
		this.KillChildren(this._upgradeButtons);

		bool selected = false;

		for (int i = 0; i < this._upgrades.Length; i++) {
			int value = i;
			var upgradeButton = Instantiate(this.ButtonPrefab) as UITemplate;
			var buttonObj = upgradeButton.GetComponent<Button>();

			upgradeButton.name = "button_" + this._upgrades[i].Id;
			this.SetModelReference(upgradeButton, ID.Models.Upgrade);
			upgradeButton.SetContext(this._upgrades[i]);
			buttonObj.onClick.AddListener(() => {
				this.OnUpgradeClick(value);
			});
			upgradeButton.transform.SetParent(this._upgradeButtons, false);

			// Opens the first upgrade not at max level; for [max, max, not max] that is index 2.
			// If all are maxed, none is opened and _currentSelection stays 0.
			if (selected == false && this._upgrades[i].IsMaxLevel() == false) {
				this.OnUpgradeClick(i);
				selected = true;
			}
		}
		
		this.FixButtonsInteractability();
	}

	public void AddUpgradeListener(Action<UpgradeModel, bool> cb) 
	{
		this._onUpgradeChange += cb;
	}

	public void RemoveUpgradeListener(Action<UpgradeModel, bool> cb) 
	{
		this._onUpgradeChange -= cb;
	}

	public void LockButtons()
	{
		this._areButtonsLocked = true;
		this.BuildButton.interactable = false;
		this.ResearchButton.interactable = false;

		this._buildText.text = Localization.Get(this.BuildLock);
		this._researchText.text = Localization.Get(this.ResearchLock);
		this.AdviceText.text = string.Empty;
	}

	public void UnlockButtons()
	{
		// Redraws only when a lock was in effect; calling it while unlocked does nothing.
		if (this._areButtonsLocked) {
			this._areButtonsLocked = false;
			this.OnUpgradeClick(this._currentSelection);
		}
	}

	private void FixButtonsInteractability()
	{
		for (int i = 0; i < this._upgrades.Length; i++) {
			// Child i is upgrade i because buttons are parented in array order.
			var childButton = this._upgradeButtons.GetChild(i).GetComponent<Button>();
			var colors = childButton.colors;

			if (this._upgrades[i].IsMaxLevel()) {
				colors.normalColor = new Color32(200, 200, 200, 128);
				colors.highlightedColor = new Color32(200, 200, 200, 128);
			} else {
				colors.normalColor = new Color32(50, 125, 150, 255);
				colors.highlightedColor = new Color32(31, 184, 234, 255);
			}

			// ColorBlock is a struct, so the edited copy must be assigned back to take effect.
			this._upgradeButtons.GetChild(i).GetComponent<Button>().colors = colors;
		}
	}

	private void OnUpgradeClick(int index)
	{
		if(this._upgrades == null || this._upgrades.Length <= index)
			return;

		var cur = this._upgrades[index];
		var info = cur.GetInfo();
		// Research is a chain: an upgrade can be researched only once the one before it is; the
		// first has no prerequisite.
		var prev = index == 0 ? null : this._upgrades[index - 1];
		var prevInfo = prev == null ? null : prev.GetInfo();
		string researchAdvice = string.Empty;
		string researchText = Localization.Format(ResearchToken, cur.ResearchCost);
		// The build label shows the next level and the cost for the current level: at level 2 it
		// names level 3 and CostPerLevel[2]. The cost is looked up only when not at max level.
		string buildText = cur.IsMaxLevel() ? Localization.Get(Max) : Localization.Format(BuildLevel, (int)info.Level + 1, cur.CostPerLevel[(int)info.Level]);
		bool canResearch;
		bool canBuild;

		for(int i = 0; i < this._details.Length; i ++) {
			this._details[i].SetContextModel(cur);
		}

		if(info.IsResearched == true) {
			canResearch = false;
			researchText = Localization.Get(ResearchedToken);
		} else {
			// Example: upgrade 1, unresearched, can be researched if upgrade 0 is researched; if
			// upgrade 0 is not, it cannot, and the advice asks for research first.
			if(prev == null) {
				canResearch = true;
			} else if(prevInfo.IsResearched == true) {
				canResearch = true;
			} else {
				canResearch = false;
				researchAdvice = Localization.Format(MustResearchToken, Localization.Get(UpgradeToken));
			}
		}

		// Max level wins over everything: build is off and the max-level advice replaces any
		// research advice; otherwise build needs research.
		if(cur.IsMaxLevel()) {
			canBuild = false;
			buildText = Localization.Get(Max);
			researchAdvice = Localization.Get(MaxLevel);
		} else if(info.IsResearched) {
			canBuild = true;
		} else {
			canBuild = false;
		}

		if(this._areButtonsLocked == false) {
			this.AdviceText.text = researchAdvice;
			this._researchText.text = researchText;
			this.ResearchButton.interactable = canResearch;
			this.BuildButton.interactable = canBuild;
			this._buildText.text = buildText;
		}

		// Handlers are cleared and rewired on every call, locked or not, so only the shown
		// upgrade's actions remain.
		this.BuildButton.onClick.RemoveAllListeners();
		this.ResearchButton.onClick.RemoveAllListeners();

		if (canResearch) {
			this.ResearchButton.onClick.AddListener(() => {
				// The lambda captures cur, so it acts on the upgrade shown when the buttons were
				// wired.
				this.OnUpgradeResearch(cur);
			});
		}

		if (canBuild) {
			this.BuildButton.onClick.AddListener(() => {
				this.OnUpgradeBuild(cur);
			});
		}
		
		this._currentSelection = index;
	}

	private void OnUpgradeResearch(UpgradeModel upgrade)
	{
		string typeString = Localization.Get(this.UpgradeToken);
		string content = Localization.Format(this.ResearchConfirmToken, typeString, upgrade.ResearchCost);

		UnitySingleton<WindowManager>.Instance.ShowModal (ModalWindowMode.OK_CANCEL, this.ResearchConfirmTitleToken, content, () =>
		{
			// The wallet is checked only after confirmation; the research cost goes in the first
			// amount, as in the RemoveFromWallet call in PurchaseUpgrade.
			if(Storage.Wallet.HasEnoughCurrency((int)upgrade.ResearchCost, 0, 0)) {
				this.PurchaseUpgrade(upgrade, false);
				if (this._onUpgradeChange != null) {
					this._onUpgradeChange(upgrade, false);
				}
			} else {
				UnitySingleton<WindowManager>.Instance.ShowModal(this.ResearchConfirmTitleToken, this.NoTech);
			}
		});
	}

	private void OnUpgradeBuild(UpgradeModel upgrade)
	{
		ObscuredPersistentUpgradeInfo info = (ObscuredPersistentUpgradeInfo)upgrade.Info;
		// Cost of going from the current level to the next, shown in the confirmation and checked
		// as the second amount.
		int cost = upgrade.CostPerLevel[(int)info.Level];
		string typeString = Localization.Get(this.UpgradeToken);
		string content = Localization.Format(this.BuildConfirmToken, typeString, cost);

		UnitySingleton<WindowManager>.Instance.ShowModal(ModalWindowMode.OK_CANCEL, this.BuildConfirmTitleToken, content,  () =>
		{
			if(Storage.Wallet.HasEnoughCurrency(0, cost, 0)) {
				this.PurchaseUpgrade(upgrade, true);
				if(this._onUpgradeChange != null) {
					this._onUpgradeChange(upgrade, true);
				}
			} else {
				UnitySingleton<WindowManager>.Instance.ShowModal(this.BuildConfirmTitleToken, this.NoNano);
			}
		});
	}

	private void ChangeIcon(int index)
	{
		var prevSkillImage = this._upgradeButtons.GetChild(this._currentSelection).GetComponent<Image>();
		var newSkillImage = this._upgradeButtons.GetChild(index).GetComponent<Image>();

		prevSkillImage.color = Color.white;
		newSkillImage.color = Color.red;

		if(this._previousSprite != null) {
			prevSkillImage.sprite = this._previousSprite;
		}

		this._previousSprite = newSkillImage.sprite;
		newSkillImage.sprite = this.SpriteSelected;
	}

	private void PurchaseUpgrade(UpgradeModel upgrade, bool lvlUp)
	{
		SmartModel model = SmartModel.ToSmartModel(upgrade);
		int researchCost = 0;
		int buildCost = 0;

		// A build charges CostPerLevel at the current level and raises the level by one, so level
		// 1 charges CostPerLevel[1] and becomes 2; research charges ResearchCost and marks the
		// upgrade researched.
		if(lvlUp) {
			int currLvl = (int)upgrade.GetInfo().Level;
			buildCost = upgrade.CostPerLevel[currLvl];
			upgrade.GetInfo().Level = (ObscuredInt)(currLvl + 1);
			// ForceNotify on the changed property path lets components bound to this model
			// refresh.
			model.ForceNotify("Info.Level");
		} else {
			researchCost = (int)upgrade.ResearchCost;
			upgrade.GetInfo().IsResearched = true;
			model.ForceNotify("Info.IsResearched");
		}

		// Only one of the two costs is non-zero, depending on the kind of purchase.
		SmartModel.RemoveFromWallet(researchCost, buildCost, 0);
		this.UpdateView();
	}
};
