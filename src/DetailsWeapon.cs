/*
 * Shows one weapon's details, its research-then-build purchase flow and a 3D preview of the
 * weapon. Render finds the panels, the buttons and the scene's floating rotator. SetContext fills
 * the upgrade tab, which is hidden when the weapon has no upgrades, and calls DoButtons to set
 * button states the same way as the other detail screens. The preview prefab is loaded for the
 * current weapon and placed under the rotator. Each confirmation modal removes the preview, and
 * every way out of the modal (success, not enough currency, cancel) builds it again. Disabling the
 * screen also removes it.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using GALTARIO.Common.Model;
using GALTARIO.Common.Unity;
using GALTARIO.Common.UI;
using GALTARIO.Common.UI.Window;
using GALTARIO.Game.Model;
using GALTARIO.Game.Scene;
using GALTARIO.Game.UI;

public class DetailsWeapon : UITemplate {
    private UITemplate StatisticsPanel;

    [SerializeField]
    private Text DamageLabel;

    private UpgradeTab UpgradeTab;
    private Window _wnd;
    private WeaponModel _weapon;
    private Text AdviceText;

    private string ResearchToken = "menu.upgrade.research";
    private string ResearchedToken = "menu.upgrade.researched";
    private string BuildToken = "menu.upgrade.build";
    private string BuiltToken = "menu.upgrade.built";
    private string WeaponToken = "general.weapon";
    private string MustResearchToken = "menu.upgrade.mustresearch";

    private string ResearchConfirmTitleToken = "menu.upgrade.mex.research.confirmtitle";
    private string ResearchConfirmToken = "menu.upgrade.mex.research.confirm";
    private string BuildConfirmTitleToken = "menu.upgrade.mex.build.confirmtitle";
    private string BuildConfirmToken = "menu.upgrade.mex.build.confirm";
    private string NoTech = "menu.upgrade.mex.notech";
    private string NoNano = "menu.upgrade.mex.nonano";

    private Button ResearchButton;
    private Button BuildButton;

    private FloatingWeapon _3Drotator;
    private GameObject _3DWeapon;
    private string _weaponStr;


    public override void Render() {
        _wnd = GetComponentInParent<Window>();
        // Needs a MainMenuSceneLoader in the loaded scene; if there is none, FindObjectOfType
        // returns null and this line throws.
        _3Drotator = FindObjectOfType<MainMenuSceneLoader>().WeaponRotator.GetComponent<FloatingWeapon>();
        StatisticsPanel = transform.FindChild("StatPanel").GetComponent<UITemplate>();
        UpgradeTab = transform.FindChild("TabPanel/Tabs/UpgradeTab").GetComponent<UpgradeTab>();

        ResearchButton = transform.FindChild("StatPanel/ResearchButton").GetComponent<Button>();
        BuildButton = transform.FindChild("StatPanel/BuildButton").GetComponent<Button>();
        AdviceText = transform.FindChild("StatPanel/AdviceText").GetComponent<Text>();


        StatisticsPanel.Render();
        UpgradeTab.Render();

        _rendered = true;

        UpdateView();
        // Called after UpdateView because the preview prefab is chosen from _weapon, which
        // SetContext sets.
        Render3DModel();

        UIRoot.OnLanguageChange -= ForceUpdateView;
        UIRoot.OnLanguageChange += ForceUpdateView;
    }

    // The language event is static, so a destroyed screen has to leave it.
    private void OnDestroy() {
        UIRoot.OnLanguageChange -= ForceUpdateView;
    }

    /// <summary>
    /// Hides the rotator and destroys the preview whenever the screen is disabled, so it does not
    /// stay visible behind other screens.
    /// </summary>
    private void OnDisable() {
        Remove3DModel();
    }

    public override void SetMultiContext(IModel[] context) {
    }

    /// <summary>
    /// The preview is rebuilt on every call, even when the weapon has not changed.
    /// </summary>
    public override void UpdateView() {
        IModel currentContext = _wnd.GetWindowContext();
        if (currentContext != null && currentContext != _weapon) {
            SetContext(currentContext);
        }

        Render3DModel();
    }

    private void ForceUpdateView() {
        IModel currentContext = _wnd.GetWindowContext();
        // Rebuilds the current weapon regardless of UpdateView's same-model check, so labels take
        // the new language.
        SetContext(currentContext);
    }

    public override void SetContext(IModel context) {
        // The cast throws if the window context is not a WeaponModel.
        _weapon = (WeaponModel)context;
        ID[] upgrades = _weapon.UpgradeIds;

        StatisticsPanel.SetContext(context);

        // A null or empty upgrade list hides the whole upgrade tab.
        if (upgrades != null && upgrades.Length > 0) {
            UpgradeModel[] upgradeModels = new UpgradeModel[upgrades.Length];
            for (int i = 0; i < upgrades.Length; i++) {
                upgradeModels[i] = Storage.GetUpgrade(upgrades[i]);
            }

            UpgradeTab.gameObject.SetActive(true);
            UpgradeTab.SetMultiContext(upgradeModels);
            // Removing before adding keeps one ApplyUpgrade listener across repeated SetContext
            // calls.
            UpgradeTab.RemoveUpgradeListener(ApplyUpgrade);
            UpgradeTab.AddUpgradeListener(ApplyUpgrade);
            // Upgrades can be bought only for an owned weapon.
            if (!_weapon.GetInfo().IsOwned) {
                UpgradeTab.LockButtons();
            }
            else {
                UpgradeTab.UnlockButtons();
            }
        }
        else {
            UpgradeTab.gameObject.SetActive(false);
        }

        DoButtons();
    }

    private void DoButtons() {
        // Caches the localized weapon word, which the confirm handlers use later; it is always set
        // here before any handler can be clicked.
        _weaponStr = Localization.Get(WeaponToken);
        ObscuredPersistentWeaponInfo info = _weapon.GetInfo();
        string advice = string.Empty;
        string researchTxt = Localization.Format(ResearchToken, _weapon.ResearchCost);
        string buildTxt = Localization.Format(info.IsOwned ? BuiltToken : BuildToken, _weapon.PurchaseCost);
        bool researchInteractable, buildInteractable;
        // Research and build are never both clickable, so at most one of the two SetSelected calls
        // below runs.
        if (info.IsResearched) {
            researchInteractable = false;
            researchTxt = Localization.Get(ResearchedToken);

            buildInteractable = !info.IsOwned;
        }
        else {
            researchInteractable = true;
            buildInteractable = false;
            advice = Localization.Format(MustResearchToken, _weaponStr);
        }
        AdviceText.text = advice;

        ResearchButton.GetComponentsInChildren<Text>(true)[0].text = researchTxt;
        ResearchButton.interactable = researchInteractable;

        BuildButton.GetComponentsInChildren<Text>(true)[0].text = buildTxt;
        if (BuildButton.interactable != buildInteractable) {
            BuildButton.interactable = buildInteractable;
        }

        BuildButton.onClick.RemoveAllListeners();
        ResearchButton.onClick.RemoveAllListeners();
        if (researchInteractable) {
            ResearchButton.onClick.AddListener(() => { OnWeaponResearch(_weapon); });
            // Gives focus to the one button that can currently be clicked.
            SelectedDefault.SetSelected(ResearchButton.gameObject);
        }
        if (buildInteractable) {
            BuildButton.onClick.AddListener(() => { OnWeaponBuild(_weapon); });
            SelectedDefault.SetSelected(BuildButton.gameObject);
        }
    }

    private void OnWeaponResearch(WeaponModel weapon) {
        string confirmMsg = Localization.Format(ResearchConfirmToken, _weaponStr, weapon.ResearchCost);
        // The preview is removed while the modal is open; each of the three callbacks below
        // renders it again.
        Remove3DModel();

        UnitySingleton<WindowManager>.Instance.ShowModal(ModalWindowMode.OK_CANCEL, ResearchConfirmTitleToken, confirmMsg, delegate {
            // Research is paid from the first of the three amounts, and build from the second.
            if (Storage.Wallet.HasEnoughCurrency((int)weapon.ResearchCost, 0, 0)) {
                PurchaseWeapon(weapon, false);
                Render3DModel();
            }
            else {
                // After the not-enough-currency modal is closed, the preview is restored.
                UnitySingleton<WindowManager>.Instance.ShowModal(ResearchConfirmTitleToken, NoTech, delegate {
                    Render3DModel();
                });
            }
        }, delegate {
            Render3DModel();
        });
    }

    private void OnWeaponBuild(WeaponModel weapon) {
        string confirmMsg = Localization.Format(BuildConfirmToken, _weaponStr, weapon.PurchaseCost);
        Remove3DModel();

        UnitySingleton<WindowManager>.Instance.ShowModal(ModalWindowMode.OK_CANCEL, BuildConfirmTitleToken, confirmMsg, delegate {
            if (Storage.Wallet.HasEnoughCurrency(0, (int)weapon.PurchaseCost, 0)) {
                PurchaseWeapon(weapon, true);
                Render3DModel();
            }
            else {
                UnitySingleton<WindowManager>.Instance.ShowModal(BuildConfirmTitleToken, NoNano, delegate {
                    Render3DModel();
                });
            }
        }, delegate {
            Render3DModel();
        });
    }

    /// <summary>
    /// purchased=true is the build path (PurchaseCost, second slot, IsOwned); false is the research
    /// path (ResearchCost, first slot, IsResearched). Example: build at cost 200 calls
    /// RemoveFromWallet(0, 200, 0). The final SetContext redraws the buttons and upgrade locks.
    /// </summary>
    private void PurchaseWeapon(WeaponModel weapon, bool purchased) {
        SmartModel smartWeapon = SmartModel.ToSmartModel(weapon);
        int researchValue = 0;
        int nanoValue = 0;
        if (purchased) {
            nanoValue = (int)weapon.PurchaseCost;
            weapon.GetInfo().IsOwned = true;
            smartWeapon.ForceNotify("Info.IsOwned");
        }
        else {
            researchValue = (int)weapon.ResearchCost;
            weapon.GetInfo().IsResearched = true;
            smartWeapon.ForceNotify("Info.IsResearched");
        }

        SmartModel.RemoveFromWallet(researchValue, nanoValue, 0);

        Storage.SaveGame();
        SetContext(weapon);
    }

    /// <summary>
    /// Saving after an upgrade applied in the upgrade tab; neither argument is read.
    /// </summary>
    private void ApplyUpgrade(UpgradeModel upgrade, bool isLvlUp) {
        Storage.SaveGame();
    }

    /// <summary>
    /// Destroys any previous preview, turns the rotator back on, then loads the prefab for the
    /// current weapon and instantiates it as the rotator's child. Unity's Destroy takes effect at
    /// the end of the frame, so the old and new objects exist together for that frame.
    /// </summary>
    private void Render3DModel() {
        if (_3DWeapon != null) {
            Destroy(_3DWeapon);
        }

        _3Drotator.gameObject.SetActive(true);
        _3Drotator.enabled = true;

        GameObject weaponRes = ResourceResolver.Load<GameObject>(_weapon, ResourceResolver.Suffix.WEAPON);
        _3DWeapon = Instantiate(weaponRes) as GameObject;
        // Setting parent keeps the world position, so the local position and rotation are reset on
        // the next lines to centre the model on the rotator.
        _3DWeapon.transform.parent = _3Drotator.transform;
        _3DWeapon.transform.localPosition = Vector3.zero;
        _3DWeapon.transform.localRotation = Quaternion.identity;
        _3DWeapon.SetActive(true);
    }

    /// <summary>
    /// The null checks let this run before Render has found the rotator, or when no preview exists
    /// yet.
    /// </summary>
    private void Remove3DModel() {
        if (_3DWeapon != null) {
            Destroy(_3DWeapon);
        }
        if (_3Drotator != null) {
            _3Drotator.gameObject.SetActive(false);
            _3Drotator.enabled = false;
        }
    }
}
