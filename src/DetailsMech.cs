/*
 * Shows one mech's details screen: stats, skill, upgrade and weapon tabs, plus research, build and
 * premium purchase buttons. Render must run first; it finds every child by path, renders the
 * sub-panels and joins the static language event. SetContext takes the window's mech, passes its
 * skills, upgrades and weapons to the tabs, and calls DoButtons, which uses the premium,
 * researched and owned flags to decide which actions are offered. Each action confirms in a modal
 * and checks the wallet. PurchaseMech then updates the flags, grants a weapon, takes the cost,
 * saves and re-runs SetContext on the same mech.
 */
using UnityEngine;
using GALTARIO.Common.Model;
using GALTARIO.Common.UI.Window;
using GALTARIO.Common.UI;
using GALTARIO.Game.Model;
using GALTARIO.Game.Scene;
using GALTARIO.Common.Unity;
using GALTARIO.Game.Service;
using UnityEngine.UI;

public class DetailsMech : UITemplate {
	UITemplate StatisticsPanel;
	SkillTab SkillsTab;
	UpgradeTab UpgradeTab;
	WeaponsTab WeaponsTab;
	Window _wnd;
	MechModel _mech;
	int _upgradeTabIndex; 

	TabElement _tabElement;
	public static MechModel LastSelectedMech;
	ObscuredPersistentMechInfo _info;

	string ResearchToken = "menu.upgrade.research";
	string ResearchedToken = "menu.upgrade.researched";
	string MustResearchToken = "menu.upgrade.mustresearch";
	string ResearchConfirmTitleToken = "menu.upgrade.mex.research.confirmtitle";
	string ResearchConfirmToken = "menu.upgrade.mex.research.confirm";
	string BuildToken = "menu.upgrade.build";
	string BuiltToken = "menu.upgrade.built";
	string BuildConfirmTitleToken = "menu.upgrade.mex.build.confirmtitle";
	string BuildConfirmToken = "menu.upgrade.mex.build.confirm";
	string NoTech = "menu.upgrade.mex.notech";
	string NoNano = "menu.upgrade.mex.nonano";
	string NoGold = "menu.upgrade.mex.nogold";
	string PurchaseToken = "detail.mech.purchase";
	string PurchasedToken = "detail.mech.purchased";
	string PurchaseConfirmTitleToken = "menu.upgrade.mex.purchase.confirmtitle";
	string PurchaseConfirmToken = "menu.upgrade.mex.purchase.confirm";
	string MechToken = "general.mech";

	Button ResearchButton;
	Button BuildButton;
	Text AdviceText;

	Transform PremiumPanel;
	Transform ResearchPanel;

	Button PurchaseButton;

	public override void Render ()
	{
		_wnd = GetComponentInParent<Window> ();
		_tabElement = GetComponentInChildren<TabElement> ();
		StatisticsPanel = transform.FindChild ("StatPanel").GetComponent<UITemplate>();
		SkillsTab = transform.FindChild ("TabPanel/Tabs/SkillTab").GetComponent<SkillTab>();	
		UpgradeTab = transform.FindChild("TabPanel/Tabs/UpgradeTab").GetComponent<UpgradeTab>();
		WeaponsTab = transform.FindChild("TabPanel/Tabs/WeaponsTab").GetComponent<WeaponsTab>();

		ResearchButton = transform.FindChild("StatPanel/ResearchPanel/ResearchButton").GetComponent<Button>();
		BuildButton = transform.FindChild("StatPanel/ResearchPanel/BuildButton").GetComponent<Button>();
		AdviceText = transform.FindChild("StatPanel/AdviceText").GetComponent<Text>();

		ResearchPanel = transform.FindChild("StatPanel/ResearchPanel");
		PremiumPanel = transform.FindChild("StatPanel/PremiumPanel");

		// Takes the first Button under the premium panel, inactive ones included, since that panel
		// may be hidden at this point.
		PurchaseButton = transform.FindChild("StatPanel/PremiumPanel").GetComponentsInChildren<Button>(true)[0];

		StatisticsPanel.Render ();
		UpgradeTab.Render ();
		WeaponsTab.Render ();
		SkillsTab.Render ();
		_rendered = true;
		// The upgrade tab's index is stored so that SetContext can switch that tab on or off for
		// each mech.
		_upgradeTabIndex = _tabElement.GetTabIndex(UpgradeTab.transform);
		UpdateView ();
		// Removing before adding keeps a second Render from subscribing ForceUpdateView twice.
		UIRoot.OnLanguageChange -= ForceUpdateView;
		UIRoot.OnLanguageChange += ForceUpdateView;
	}

	// The language event is static, so a destroyed screen has to leave it.
	void OnDestroy ()
	{
		UIRoot.OnLanguageChange -= ForceUpdateView;
	}
 
 	//These are useless here...
	public override void SetMultiContext (GALTARIO.Common.Model.IModel[] context)
	{}

	public override void UpdateView ()
	{
		// Skips SetContext when the window holds no model or still holds the same mech, so an
		// unchanged mech is not rebuilt.
		IModel tempModel = _wnd.GetWindowContext ();	
		if (tempModel!=null && tempModel!=_mech)
			SetContext (tempModel);
	}

	/// <summary>
	/// PurchaseMech clears this for a single SetContext call, so the screen stays on the open tab
	/// after a purchase. Otherwise SetContext goes back to the first tab.
	/// </summary>
	bool _resetTab = true;

	void ForceUpdateView ()
	{
		// Unlike UpdateView, this rebuilds even for the same mech, so every localized text is
		// refreshed.
		_resetTab = true;
		IModel tempModel = _wnd.GetWindowContext ();	
		SetContext (tempModel);
	}
	public override void SetContext (IModel context)
	{
		// The context must be a MechModel whose Info is an ObscuredPersistentMechInfo; any other
		// type makes these casts throw.
		_mech = (MechModel)context;
		_info = (ObscuredPersistentMechInfo)_mech.Info;

		LastSelectedMech = _mech;

		// Skills come from the manufacturer's line and upgrades from the mech itself. Each ID is
		// resolved to its model in order.
		ID[] _skills = Storage.GetMechLine (_mech.MechManufacturer).MechSkillSet;
		ID[] _upgrades = _mech.UpgradeIds;

		SkillModel[] _models = new SkillModel[_skills.Length];
		for (int i=0; i<_skills.Length; i++)
			_models [i] = Storage.GetSkill (_skills [i]);

		UpgradeModel[] _upmodels = new UpgradeModel[_upgrades.Length];
		for (int i=0; i<_upgrades.Length; i++)
			_upmodels [i] = Storage.GetUpgrade (_upgrades [i]);

		StatisticsPanel.SetContext (context);
		SkillsTab.SetMultiContext (_models);
		SkillsTab.SetSelectedSkill (Storage.GetSkill (ID.IntToID (_info.SelectedSkill)));
		SkillsTab.AddSkillSelectListener (NewSkillSelected);

		WeaponsTab.SetContext (context);
		// A mech with no upgrades gets its upgrade tab disabled instead of an empty one.
		if (_upmodels.Length > 0) {
			_tabElement.EnableTab(_upgradeTabIndex);
			UpgradeTab.SetMultiContext (_upmodels);
			UpgradeTab.RemoveUpgradeListener (ApplyUpgrade);
			UpgradeTab.AddUpgradeListener (ApplyUpgrade);			
		} else {
			_tabElement.DisableTab(_upgradeTabIndex);
		}
		if (_resetTab)
			_tabElement.OpenTab (0);
		else
			_resetTab = true;
		DoButtons ();

		// Unowned mechs can be browsed, but their skill use and upgrade buttons stay locked.
		if (!_info.IsOwned){
			SkillsTab.LockUseButtons();
			UpgradeTab.LockButtons();
		} else {
			SkillsTab.UnlockUseButtons();
			UpgradeTab.UnlockButtons();
		}
		

	}

	void DoButtons()
	{
		ObscuredPersistentMechInfo _myInfo = _mech.GetInfo ();
		// The advice stays a single space unless a non-premium mech is still unresearched.
		string _advice = " ";

		string _researchText = Localization.Format(ResearchToken, _mech.ResearchCost);
		string _buildText = _myInfo.IsOwned ? Localization.Get (BuiltToken) : Localization.Format (BuildToken, _mech.PurchaseCost);
		string _purchaseText = _myInfo.IsOwned ? Localization.Get (PurchasedToken) : Localization.Format (PurchaseToken, _mech.PremiumCost);

		// Premium mechs show only the purchase panel; all other mechs show only the research and
		// build panel.
		if (_mech.IsPremium) {
						PremiumPanel.gameObject.SetActive (true);
						ResearchPanel.gameObject.SetActive (false);
				} else {
						PremiumPanel.gameObject.SetActive (false);
						ResearchPanel.gameObject.SetActive (true);
			}

		bool _building, _purchasing, _researching;
	
		// Example: a non-premium mech that is researched but not owned gets research off, build on
		// and purchase off. If it is unresearched, it gets research on and the must-research
		// advice. An unresearched premium mech still has _researching true, but its research panel
		// is hidden.
		if (_mech.IsPremium && !_myInfo.IsOwned) { _purchasing = true; }
				else { _purchasing = false; }
		
		if (_myInfo.IsResearched) { //Is researched, disable button and set text to researched
			_researching = false;
			_researchText = Localization.Get(ResearchedToken);
			if (_myInfo.IsOwned){ _building = false; }
			else { _building = true; }
		} else { //NOT researched
			_researching = true;
			_building = false;
			if (!_mech.IsPremium){//can't build non-premium mechs without research
			_advice = Localization.Format(MustResearchToken, Localization.Get(MechToken)); }
		}

		AdviceText.text = _advice;
		ResearchButton.GetComponentsInChildren<Text>(true)[0].text = _researchText; 
		ResearchButton.interactable = _researching;

		BuildButton.GetComponentsInChildren<Text>(true)[0].text = _buildText; 
		BuildButton.interactable = _building;

		PurchaseButton.GetComponentsInChildren<Text>(true)[0].text = _purchaseText;
		PurchaseButton.interactable = _purchasing;

		// Old handlers are cleared on every call and only enabled actions get a new one, so
		// repeated SetContext calls never stack click handlers.
		BuildButton.onClick.RemoveAllListeners ();
		ResearchButton.onClick.RemoveAllListeners ();
		PurchaseButton.onClick.RemoveAllListeners ();

		if (_researching) ResearchButton.onClick.AddListener (delegate() { OnMechResearch(_mech); });
		if (_building) BuildButton.onClick.AddListener(delegate() {OnMechBuild(_mech);});
		if (_purchasing) PurchaseButton.onClick.AddListener(delegate() {OnMechPremiumBuy(_mech);});
	}

	void OnMechPremiumBuy(MechModel mech)
	{
		string _model = Localization.Get (MechToken);
		string _body = Localization.Format (PurchaseConfirmToken, _model, mech.PremiumCost);
		WindowManager.Instance.ShowModal (ModalWindowMode.OK_CANCEL, PurchaseConfirmTitleToken, _body, delegate {
			// Each confirm callback checks the wallet only after OK, with costs in tech, nano,
			// gold order. Premium purchase uses gold, research uses tech and build uses nano.
			if(Storage.Wallet.HasEnoughCurrency((int)0, (int)0, (int)mech.PremiumCost))
				PurchaseMech(mech, true);
			else
				WindowManager.Instance.ShowModal(PurchaseConfirmTitleToken, NoGold);
		});
	}

	void OnMechResearch(MechModel mech)
	{
		string _model = Localization.Get (MechToken);
		string _body = Localization.Format (ResearchConfirmToken, _model, mech.ResearchCost);
		WindowManager.Instance.ShowModal (ModalWindowMode.OK_CANCEL, ResearchConfirmTitleToken, _body, delegate {
						// Research passes false, so PurchaseMech only marks the mech researched
						// and takes tech.
						if(Storage.Wallet.HasEnoughCurrency((int)mech.ResearchCost, (int)0, (int)0))
							PurchaseMech(mech, false);
						else
							WindowManager.Instance.ShowModal(ResearchConfirmTitleToken, NoTech);
				});


	}

	void OnMechBuild(MechModel mech)
	{
		string _model = Localization.Get (MechToken);
		string _body = Localization.Format (BuildConfirmToken, _model, mech.PurchaseCost);
		WindowManager.Instance.ShowModal (ModalWindowMode.OK_CANCEL, BuildConfirmTitleToken, _body, delegate {
			// Build passes true; for a non-premium mech PurchaseMech then takes nano and marks it
			// owned.
			if(Storage.Wallet.HasEnoughCurrency((int)0, (int)mech.PurchaseCost, (int)0))
				PurchaseMech(mech, true);
			else
				WindowManager.Instance.ShowModal(BuildConfirmTitleToken, NoNano);

		});


	}
	//If "purchase" is true, will check if the mech is premium and therefore will reduce the premium cost from the wallet. If not premium, will just unlock. If it is false, will just research.
	void PurchaseMech(MechModel mech, bool purchased)
	{
		SmartModel _smartModel = SmartModel.ToSmartModel (mech);
		int _tech = 0, _nano = 0, _gold = 0;
		// Only one of the three costs is ever nonzero. A premium purchase sets both owned and
		// researched for gold, a build sets owned for nano, and research sets researched for tech.
		if (purchased && mech.IsPremium)
		{
			 _gold = (int)mech.PremiumCost;
			mech.GetInfo().IsOwned = true;
			mech.GetInfo().IsResearched = true;
			_smartModel.ForceNotify("Info.IsOwned");
			_smartModel.ForceNotify("Info.IsResearched");
		}
		else if (purchased) {
			_nano = (int)mech.PurchaseCost;
			mech.GetInfo().IsOwned = true;
			_smartModel.ForceNotify("Info.IsOwned");
		} else {
			_tech = (int)mech.ResearchCost;
			mech.GetInfo().IsResearched = true;
			_smartModel.ForceNotify("Info.IsResearched");
		}

		// Tier achievements follow any purchase, premium or built, and never research.
		if(purchased && mech.Tier == 2){
			AchievementManager.Unlock(GCAID.UNLOCK_MECH_TIER_2);
		}

		if(purchased && mech.Tier == 3){
			AchievementManager.Unlock(GCAID.UNLOCK_MECH_TIER_3);
		}

		// Every call, research included, grants the first compatible weapon and equips it on both
		// arms. The mech must list at least one compatible weapon.
		WeaponModel _weapon = Storage.GetWeapon (mech.CompatibleWeaponIds [0]);
		SmartModel _weaponModel = SmartModel.ToSmartModel (_weapon);
		_weapon.GetInfo ().IsOwned = true;
		_weapon.GetInfo ().IsResearched = true;
		mech.GetInfo ().SelectedWeaponLeft = _weapon.Id;
		mech.GetInfo ().SelectedWeaponRight = _weapon.Id;
		SmartModel.RemoveFromWallet(_tech, _nano, _gold);
		_weaponModel.ForceNotify ("Info.IsOwned");
		_weaponModel.ForceNotify ("Info.IsResearched");
		Storage.SaveGame ();
		_resetTab = false;
		// SetContext is called directly because UpdateView would skip the unchanged mech. With
		// _resetTab false, it keeps the current tab and redraws the buttons.
		SetContext ((IModel)mech);
	}

	void NewSkillSelected(SkillModel skill)
	{
		// Saves only when the choice actually changes, so picking the same skill again costs no
		// save.
		if (_info.SelectedSkill != skill.Id.ToInt ()) {
			_info.SelectedSkill = skill.Id.ToInt();
			Storage.SaveGame ();
		}
	}

	void ApplyUpgrade(UpgradeModel upgrade, bool isLvlUp)
	{
		// Only a level-up changes stats, so only then are they recomputed and all listeners
		// notified. The game is saved either way.
		if (isLvlUp) {
			_mech.UpdateStats ();
			SmartModel.ToSmartModel (_mech).ForceNotifyAll ();		
		}
		Storage.SaveGame ();
	}
}
