/*
 * A weapon card in the shop screen shows one DemoWeapon's name, sprites, stat sliders and upgrade
 * list, and drives its research, purchase, upgrade and equip buttons. Each action changes the
 * weapon or upgrade flags, spends resources through GameResources, or writes the equipped weapon
 * into DemoUIManager's static slots, and then calls Render. Render rebuilds every label, button
 * state and slider from that state. Because Render also runs from OnRenderObject, and the class
 * runs in edit mode, the card keeps matching the data even when other cards change the shared
 * selections.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class DemoWeaponView2 : DemoView
{
	public bool IsThisPilotView;
	public RectTransform SlidersParent;
	public RectTransform UpgradesPanel;
	public Button Use;
	public Button Buy;
	public Button BuyUpgrade;
	public Text WeaponName;
	public Image WeaponImage;
	public Image WeaponImageBig;
	public Text UpgradeName;
	public Text UpgradeDescription;

	public DemoWeapon Weapon;
	public DemoUpgrade[] Upgrades;
	/// <summary>
	/// Index of the upgrade shown in the detail panel; -1 until the first Render sets it to 0.
	/// </summary>
	private int _selection = -1;

	/// <summary>
	/// Fills each empty selection slot with this weapon if it is marked as that slot's default, so
	/// the first default card to wake claims the slot and later ones leave it alone.
	/// </summary>
	private void Awake()
	{
		if (Weapon.IsDefaultLeft && DemoUIManager.SelectedWeaponLeft == null)
		{
			DemoUIManager.SelectedWeaponLeft = Weapon;
		}

		if (Weapon.IsDefaultRight && DemoUIManager.SelectedWeaponRight == null)
		{
			DemoUIManager.SelectedWeaponRight = Weapon;
		}

		if (Weapon.IsDefaultPilot && DemoUIManager.SelectedWeaponPilot == null)
		{
			DemoUIManager.SelectedWeaponPilot = Weapon;
		}
		Render();
	}

	/// <summary>
	/// Re-renders whenever a camera renders, so button labels follow equip changes made by other
	/// cards without an explicit refresh.
	/// </summary>
	private void OnRenderObject()
	{
		Render();
	}


	/// <summary>
	/// Two-step button: the first call researches the weapon for tech and the next call buys it for
	/// gold. Costs are passed as negative amounts, and GameResources clamps the totals at zero.
	/// </summary>
	public void ResearchWeapon()
	{
		Debug.Log("ResearchWeapon IsResearched=" + Weapon.IsResearched + " IsPurchased=" + Weapon.IsPurchased);
		if (Weapon.IsResearched == false)
		{
			Weapon.IsResearched = true;
			GameResources.addTech(-(int)Weapon.ResearchCost);
		}
		else
		{
			Weapon.IsPurchased = true;
			GameResources.addGold(-(int)Weapon.PurchaseCost);
		}
		Render();
	}

	/// <summary>
	/// Acts on the selected upgrade: the first press marks it researched, and the second marks it
	/// purchased and applies its stat boost through the matching Upgrade method, each of which
	/// raises UpgradeLevel.
	/// </summary>
	public void ResearchUpgrade()
	{

		if (Upgrades[_selection].IsResearched == false)
		{
			Upgrades[_selection].IsResearched = true;
		}
		else
		{
			Upgrades[_selection].IsPurchased = true;

			switch (Upgrades[_selection].Type)
			{
				case UpgradeType.ACCURACY:
					UpgradeAccuracy();
					break;

				case UpgradeType.DPM:
					UpgradeDPM();
					break;

				case UpgradeType.DAMAGE:
					UpgradeDamage();
					break;
				case UpgradeType.ROF:
					UpgradeROF();
					break;
				case UpgradeType.RANGE:
					UpgradeRange();
					break;
				case UpgradeType.RELOAD:
					UpgradeReload();
					break;
			}
		}
		Render();
	}




	public override void Render()
	{
		WeaponName.text = Weapon.Name;
		WeaponImage.sprite = Weapon.WeaponSprite;
		if (WeaponImageBig != null)
		{
			WeaponImageBig.sprite = Weapon.WeaponSpriteBack;
		}


		// The Buy label moves through Research, Purchase and Purchased, and the button component
		// is disabled once both steps are done.
		Text t = Buy.transform.GetChild(0).GetComponent<Text>();
		if (Weapon.IsResearched == false)
		{
			Buy.enabled = true;
			t.text = "Research for " + (Weapon.ResearchCost <= 0 ? "Free" : "" + Weapon.ResearchCost);
		}
		else if (Weapon.IsPurchased == false)
		{
			Buy.enabled = true;
			t.text = "Purchase for " + (Weapon.PurchaseCost <= 0 ? "Free" : "" + Weapon.PurchaseCost);
		}
		else
		{
			Buy.enabled = false;
			t.text = "Purchased";
		}

		if (IsThisPilotView)
		{
			Debug.Log("selected weapon is " + (DemoUIManager.SelectedWeaponPilot != null ? DemoUIManager.SelectedWeaponPilot.Name : "none") + " and this is " + Weapon.Name);
			if (DemoUIManager.SelectedWeaponPilot == Weapon)
			{
				Use.enabled = false;
				Use.transform.GetChild(0).GetComponent<Text>().text = "Weapon Equipped"; ;
			}
			else
			{
				Use.enabled = true;
				Use.transform.GetChild(0).GetComponent<Text>().text = "Equip Weapon";
			}
		}
		else
		{
			if (Weapon.IsPurchased)
			{

				string useText;

				// The label names the sides that do not already hold this weapon; for example, a
				// weapon equipped only on the left reads "Equip Weapon (R)", and one on both sides
				// reads "Weapon Equipped" and is disabled.
				if (DemoUIManager.SelectedWeaponLeft != Weapon && DemoUIManager.SelectedWeaponRight != Weapon)
				{
					useText = "Equip Weapon (L/R)";
				}
				else if (DemoUIManager.SelectedWeaponLeft != Weapon)
				{
					useText = "Equip Weapon (L)";
				}
				else if (DemoUIManager.SelectedWeaponRight != Weapon)
				{
					useText = "Equip Weapon (R)";
				}
				else
				{
					useText = "Weapon Equipped";
				}
				Use.transform.GetChild(0).GetComponent<Text>().text = useText;
				Use.enabled = useText != "Weapon Equipped";
			}
			else
			{
				Use.transform.GetChild(0).GetComponent<Text>().text = "Equip Weapon";
				Use.enabled = false;
			}
		}

		// Shoot stats

		Slider s = SlidersParent.GetChild(0).GetComponent<Slider>();
		// Each slider is scaled to the static maximum for its stat, so the bars compare weapons on
		// a common scale; the stats are expected in SlidersParent's child order.
		s.maxValue = DemoWeapon.MaxDPM;
		s.value = Weapon.DPM;


		s = SlidersParent.GetChild(1).GetComponent<Slider>();
		s.maxValue = DemoWeapon.MaxDamage;
		s.value = Weapon.Damage;

		s = SlidersParent.GetChild(2).GetComponent<Slider>();
		s.maxValue = DemoWeapon.MaxROF;
		s.value = Weapon.ROF;

		s = SlidersParent.GetChild(3).GetComponent<Slider>();
		s.maxValue = DemoWeapon.MaxAccuracy;
		s.value = (Weapon.Accuracy);

		s = SlidersParent.GetChild(4).GetComponent<Slider>();
		s.maxValue = DemoWeapon.MaxRange;
		s.value = (Weapon.Range);

		s = SlidersParent.GetChild(5).GetComponent<Slider>();
		s.maxValue = DemoWeapon.MaxReload;
		s.value = (Weapon.ReloadSpeed);



		if (_selection == -1)
		{
			_selection = 0;
		}

		// Buttons past the end of Upgrades are disabled. A button is also disabled once its
		// upgrade is both researched and purchased, or while the previous upgrade is not yet
		// researched, so upgrades unlock in order.
		for (int i = 0; i < UpgradesPanel.childCount; i++)
		{
			Button b = UpgradesPanel.GetChild(i).GetComponent<Button>();

			if (i >= Upgrades.Length)
			{
				b.enabled = false;
				continue;
			}

			DemoUpgrade upgrade = Upgrades[i];
	
			b.enabled = true;
			if (upgrade.IsPurchased && upgrade.IsResearched)
			{
				b.enabled = false;
			}

			if (i > 0 && Upgrades[i - 1].IsResearched == false)
			{
				b.enabled = false;
			}

			if (_selection == i)
			{
				RenderUpgrade(i);
			}
		}
	}



	/// <summary>
	/// Shows the chosen upgrade's details and cost, or hides the buy button once UpgradeLevel
	/// reaches the number of upgrades.
	/// </summary>
	public void RenderUpgrade(int index)
	{
		if (index < Upgrades.Length && Weapon.UpgradeLevel < Upgrades.Length)
		{
			DemoUpgrade upgrade = Upgrades[index];
			Text buyText = BuyUpgrade.transform.GetChild(0).GetComponent<Text>();

			UpgradeName.text = upgrade.Name;
			UpgradeDescription.text = upgrade.Description;

			BuyUpgrade.gameObject.SetActive(true);
			BuyUpgrade.enabled = true;
			if (upgrade.IsResearched == false)
			{
				buyText.text = "Research Cost: " + (upgrade.ResearchCost <= 0 ? "Free" : "" + upgrade.ResearchCost);
			}
			else if (upgrade.IsPurchased == false)
			{
				buyText.text = "Purchase Cost: " + (upgrade.PurchaseCost <= 0 ? "Free" : "" + upgrade.PurchaseCost);
			}
			else
			{
				buyText.text = "Purchased";
				BuyUpgrade.enabled = false;
			}
		}
		else
		{
			UpgradeName.text = "Weapon fully upgraded";
			UpgradeDescription.text = "\n\nGo, my son, and ROCK!";
			BuyUpgrade.gameObject.SetActive(false);
		}


		// This runs after either branch, so an unowned weapon always overrides the upgrade button
		// with "Purchase weapon first".
		if (Weapon.IsPurchased == false)
		{
			BuyUpgrade.enabled = false;
			BuyUpgrade.transform.GetChild(0).GetComponent<Text>().text = "Purchase weapon first";
		}

	}


	public void SelectUpgrade(int upgradeIndex)
	{
		_selection = upgradeIndex;
		Render();
	}

	/// <summary>
	/// Only stores the index in DemoUIManager and does not re-render.
	/// </summary>
	public void ChangeWeapon(int index)
	{
		DemoUIManager.WeaponNumberContext = index;
	}

	/// <summary>
	/// Position 0 equips the left slot and any other value equips the right slot. The label updates
	/// on the next Render.
	/// </summary>
	public void UseWeapon(int position)
	{
		if (position == 0)
		{
			DemoUIManager.SelectedWeaponLeft = Weapon;
		}
		else
		{
			DemoUIManager.SelectedWeaponRight = Weapon;
		}
	}
	public void UseWeaponPilot()
	{
		DemoUIManager.SelectedWeaponPilot = (Weapon);
		Render();
	}

	// Upgrades

	public void UpgradeAccuracy()
	{
		// Adds a fixed 20% of the stat's maximum, so five purchases raise the stat by one full
		// maximum.
		Weapon.Accuracy += DemoWeapon.MaxAccuracy * 0.2f;
		Weapon.UpgradeLevel++;
	}

	public void UpgradeROF()
	{
		// Grows by 20% of the current value, so it compounds: for example, 10 becomes 12 and then
		// 14.4.
		Weapon.ROF += Weapon.ROF * 0.2f;
		Weapon.UpgradeLevel++;
	}

	public void UpgradeDPM()
	{
		Weapon.DPM += DemoWeapon.MaxDPM * 0.2f;
		Weapon.UpgradeLevel++;
	}

	public void UpgradeRange()
	{
		Weapon.Range += DemoWeapon.MaxRange * 0.2f;
		Weapon.UpgradeLevel++;
	}

	public void UpgradeReload()
	{
		// Adds a step of 10% of the maximum, half the size of the other fixed-step upgrades.
		Weapon.ReloadSpeed += DemoWeapon.MaxReload * 0.1f;
		Weapon.UpgradeLevel++;
	}


	public void UpgradeMagazine()
	{
		Weapon.MagazineSize += 2;
		Weapon.UpgradeLevel++;
	}

	public void UpgradeMagazineReload()
	{
		Weapon.MagazineReload += DemoWeapon.MaxReload * 0.2f;
		Weapon.UpgradeLevel++;
	}

	public void UpgradeStability()
	{
		Weapon.Accuracy += Weapon.Accuracy * 0.2f;
		Weapon.UpgradeLevel++;
	}
	public void UpgradeDamage()
	{
		Weapon.Damage += DemoWeapon.MaxDamage * 0.2f;
		Weapon.UpgradeLevel++;
	}

}
