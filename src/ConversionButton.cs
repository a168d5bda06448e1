/*
 * Lets the player trade gold for tech or nano points with one button. Awake caches the wallet, the
 * button and two text labels, then Localize fills the labels. Convert asks for confirmation; on OK
 * it checks and takes the gold, adds the chosen points, notifies listeners and saves.
 */
using UnityEngine;
using GALTARIO.Common.Model;
using GALTARIO.Common.Unity;
using GALTARIO.Common.UI.Window;
using System;
using GALTARIO.Game.Model;
using UnityEngine.UI;

public class ConversionButton : MonoBehaviour {
	public CurrencyType CurrencyType;
	public int GoldPrice = 1;
	public int CurrencyGot = 1;
	private Button _button;
	private SmartModel _wallet;
	
	private Text _currency;
	private Text _gold;
	string _currencyString;

	string TechLabel = "menu.convert.label.tech";
	string NanoLabel = "menu.convert.label.nano";
	string GoldLabel = "menu.convert.label.gold";
	string ConfirmTitle = "menu.convert.mex.confirmtitle";
	string ConfirmText = "menu.convert.mex.confirm";
	string ConversionDone = "menu.convert.mex.done";
	string ErrorTitle = "menu.convert.mex.errortitle";
	string ConversionError = "menu.convert.mex.error";

	void Awake() {
		_wallet = SmartModel.ToSmartModel(Storage.Wallet);
		_button = GetComponentInChildren<Button>();
		_button.onClick.AddListener(Convert);
		_currency = transform.FindChild("CurrencyLabel").GetComponent<Text>();
		_gold = transform.FindChild("PriceLabel").GetComponent<Text>();
		// Awake runs before the first OnEnable, so the labels are set twice at start. Convert
		// needs _currencyString to be filled already for its prompt.
		Localize();
	}

	/// <summary>
	/// Localize is subscribed only while enabled, so a hidden button refreshes its labels when it
	/// is enabled again.
	/// </summary>
	void OnEnable(){
		UIRoot.OnLanguageChange += Localize;
		Localize();
	}

	void OnDisable(){
		UIRoot.OnLanguageChange -= Localize;
	}

	void Localize()
	{
		// Any type other than Tech is shown and credited as nano.
		if (CurrencyType == CurrencyType.Tech) {
			_currencyString = Localization.Get(TechLabel);				
		} else {
			_currencyString = Localization.Get(NanoLabel);
		}
		
		_currency.text = _currencyString;
		_gold.text = Localization.Format(GoldLabel, GoldPrice);
	}

	void Convert(){
		WindowManager.Instance.ShowModal (ModalWindowMode.OK_CANCEL, ConfirmTitle, Localization.Format(ConfirmText, GoldPrice, CurrencyGot, _currencyString), delegate() {
			// The balance is checked only after OK is pressed. With the defaults of 1 and 1, one
			// gold becomes one point.
			if (Storage.Wallet.HasEnoughCurrency(0,0, GoldPrice)) {
				SmartModel.RemoveFromWallet(0, 0, GoldPrice);
				if (CurrencyType == CurrencyType.Tech) {
					Storage.Wallet.GetInfo().TechPoints += CurrencyGot;
				} else {
					Storage.Wallet.GetInfo().NanoPoints += CurrencyGot;
				}
				// The points are changed on the raw info, so listeners learn of the change only
				// through this call.
				_wallet.ForceNotifyAll();
				Storage.SaveGame();
				WindowManager.Instance.ShowModal(ConfirmTitle, ConversionDone);
			}else{
				WindowManager.Instance.ShowModal(ErrorTitle, ConversionError);
			}
		});
	}
}
