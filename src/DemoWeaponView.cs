/*
 * A weapon shop view over a list of weapons. It shows slot buttons, stats for the weapon picked by
 * DemoUIManager.WeaponNumberContext, research and purchase buttons, an upgrade row and an equip
 * button. Awake fills any empty left, right or pilot slot from the weapons' default flags, caches
 * the upgrade buttons and renders. Button handlers change the weapon or shared state, and Render
 * rebuilds every widget from that state. Weapons and WeaponSlots are indexed together, so Weapons
 * needs at least as many entries as WeaponSlots.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class DemoWeaponView : DemoView
{
    public bool IsThisPilotView;
    public DemoWeapon[] Weapons;
    public Button[] WeaponSlots;
    public RectTransform UpgradesPanel;
    public Button Use;
    public Button Research;
    public Button Purchase;
    public Text WeaponName;
    public Text WeaponData;
    public Image WeaponImage;

    private int _selection;
    private Button[] _upgrades;

    void Awake()
    {
        // A weapon with several default flags can fill several slots, and slots that are already
        // set are kept.
        for (int i = 0; i < Weapons.Length; i++)
        {
            if(Weapons[i].IsDefaultLeft && DemoUIManager.SelectedWeaponLeft == null)
            {
                DemoUIManager.SelectedWeaponLeft = Weapons[i];
            }
            if (Weapons[i].IsDefaultRight && DemoUIManager.SelectedWeaponRight == null)
            {
                DemoUIManager.SelectedWeaponRight = Weapons[i];
            }
            if (Weapons[i].IsDefaultPilot && DemoUIManager.SelectedWeaponPilot == null)
            {
                DemoUIManager.SelectedWeaponPilot = Weapons[i];
            }
        }

        // Every child of UpgradesPanel must carry a Button. Child i is upgrade i, which Render
        // matches against UpgradeLevel.
        _upgrades = new Button[UpgradesPanel.childCount];
        for (int i = 0; i < UpgradesPanel.childCount; i++)
        {
            _upgrades[i] = UpgradesPanel.GetChild(i).GetComponent<Button>();
            _upgrades[i].enabled = false;
        }

        Render();
    }

	void OnRenderObject()
	{
		Render();
	}

    public void ResearchWeapon()
    {
        var curr = getWeaponIndex();
        Weapons[curr].IsResearched = true;
        // The float cost is cast to int, which truncates toward zero: 12.9 deducts 12 tech.
        GameResources.addTech(-(int)Weapons[curr].ResearchCost);
        Render();
    }

    public void PurchaseWeapon()
    {
        var curr = getWeaponIndex();
        Weapons[curr].IsPurchased = true;
        GameResources.addGold(-(int)Weapons[curr].PurchaseCost);
        Render();
    }

    public override void Render()
    {
        // The index comes from shared context, so when another view changes WeaponNumberContext,
        // this view follows on its next render.
        _selection = getWeaponIndex();

        for (int i = 0; i < WeaponSlots.Length; i++)
        {
            WeaponSlots[i].enabled = true;
            WeaponSlots[i].transform.FindChild("Text").GetComponent<Text>().text = Weapons[i].Name;
            WeaponSlots[i].transform.FindChild("Image").GetComponent<Image>().sprite = Weapons[i].WeaponSprite;
            WeaponSlots[i].transform.FindChild("Image").GetComponent<Image>().color = Color.white;

            // Slot i unlocks only once weapon i-1 is researched; a locked slot gets a black image
            // and a disabled button. Slot 0 is always open.
            if (i > 0)
            {
                if (!Weapons[i - 1].IsResearched)
                {
                    WeaponSlots[i].enabled = false;
                    WeaponSlots[i].transform.FindChild("Image").GetComponent<Image>().color = Color.black;
                }
            }
        }

        WeaponName.text = Weapons[_selection].Name;
        WeaponImage.sprite = Weapons[_selection].WeaponSprite;
        // Shows one value per line: tier, damage, accuracy, reload speed, magazine size and
        // magazine reload, with "n1" giving one decimal.
        WeaponData.text = Weapons[_selection].Tier
            + "\n" + Weapons[_selection].Damage.ToString("n1")
            + "\n" + Weapons[_selection].Accuracy.ToString("n1")
            + "\n" + Weapons[_selection].ReloadSpeed.ToString("n1")
            + "\n" + Weapons[_selection].MagazineSize
            + "\n" + Weapons[_selection].MagazineReload.ToString("n1");

        // Only the button at index UpgradeLevel is clickable, so upgrades go in order. Buttons
        // above the level get their cost restored, and those below keep the text set by
        // fixUpgradeBtn. For example, at level 2 of 4, button 2 is enabled, 0 and 1 stay upgraded,
        // and 3 is reset. At level 0 every button is reset.
        for (int i = 0; i < _upgrades.Length; i++)
        {
            if (Weapons[_selection].UpgradeLevel == i)
            {
                _upgrades[i].enabled = true;
            }
            else
            {
                if(i > Weapons[_selection].UpgradeLevel)
                {
                    resetUpgradeBtn(i);
                }
                _upgrades[i].enabled = false;
            }

            if(Weapons[_selection].UpgradeLevel == 0)
            {
                resetUpgradeBtn(i);
            }
        }

        // Use stays disabled unless the weapon turns out to be purchased below.
        Use.enabled = false;

        if (Weapons[_selection].IsResearched)
        {
            // Purchase opens only after research; the purchased branch below closes it again.
            Research.enabled = false;
            Purchase.enabled = true;
            Research.transform.GetChild(0).GetComponent<Text>().text = "Researched";
        }
        else
        {
            Research.enabled = true;
            Purchase.enabled = false;
            // A cost of zero or less is shown as "Free".
            Research.transform.GetChild(0).GetComponent<Text>().text = "Research Cost\n" + (Weapons[_selection].ResearchCost <= 0 ? "Free" : "" + Weapons[_selection].ResearchCost);
        }

        if (!Weapons[_selection].IsPurchased)
        {
            Purchase.transform.GetChild(0).GetComponent<Text>().text = "Purchase Cost\n" + (Weapons[_selection].PurchaseCost <= 0 ? "Free" : "" + Weapons[_selection].PurchaseCost);
        }
        else
        {
			Purchase.enabled = false;
            Purchase.transform.GetChild(0).GetComponent<Text>().text = "Purchased";
            Use.enabled = true;
            // In the pilot view, Use reflects whether this weapon is the equipped pilot weapon.
            // Other views leave its label unchanged.
            if (IsThisPilotView)
            {
                // The pilot view equips the selected weapon.
                if (DemoUIManager.SelectedWeaponPilot == Weapons[_selection])
                {
                    Use.enabled = false;
                    Use.transform.GetChild(0).GetComponent<Text>().text = "Weapon Equipped";
                }
                else
                {
                    Use.enabled = true;
                    Use.transform.GetChild(0).GetComponent<Text>().text = "Equip Weapon";
                }
            }
		}
    }

    public void ChangeWeapon(int index)
    {
        // Only stores the index; the new weapon appears on the next Render, which OnRenderObject
        // triggers.
        DemoUIManager.WeaponNumberContext = index;
    }

    public void UseWeapon(int position)
    {
        // Position 0 equips the left slot and any other value the right slot. Unlike
        // UseWeaponPilot, no Render follows.
        if(position == 0)
        {
            DemoUIManager.SelectedWeaponLeft = Weapons[getWeaponIndex()];
        }
        else
        {
            DemoUIManager.SelectedWeaponRight = Weapons[getWeaponIndex()];
        }
    }

    public void UseWeaponPilot()
    {
        DemoUIManager.SelectedWeaponPilot = Weapons[getWeaponIndex()];
        Render();
    }

    public void UpgradeAccuracy()
    {
        var curr = getWeaponIndex();
        // Accuracy rises by 5%, so 70.5 becomes 74.025. fixUpgradeBtn must receive the level
        // before the increment, so the button just used is the one marked done.
        Weapons[curr].Accuracy += Weapons[curr].Accuracy * 0.05f;
        fixUpgradeBtn(Weapons[curr].UpgradeLevel);
        Weapons[curr].UpgradeLevel += 1;
    }

    public void UpgradeReload()
    {
        var curr = getWeaponIndex();
        // Reload speed rises by 10%, so 3.2 becomes 3.52.
        Weapons[curr].ReloadSpeed += Weapons[curr].ReloadSpeed * 0.1f;
        fixUpgradeBtn(Weapons[curr].UpgradeLevel);
        Weapons[curr].UpgradeLevel += 1;
    }

    public void UpgradeMagazine()
    {
        var curr = getWeaponIndex();
        // Adds a flat two rounds, so 6 becomes 8.
        Weapons[curr].MagazineSize += 2;
        fixUpgradeBtn(Weapons[curr].UpgradeLevel);
        Weapons[curr].UpgradeLevel += 1;
    }

    public void UpgradeMagazineReload()
    {
        var curr = getWeaponIndex();
        // Magazine reload rises by 10%, so 8.5 becomes 9.35.
        Weapons[curr].MagazineReload += Weapons[curr].MagazineReload * 0.1f;
        fixUpgradeBtn(Weapons[curr].UpgradeLevel);
        Weapons[curr].UpgradeLevel += 1;
    }

    public void UpgradeStability()
    {
        var curr = getWeaponIndex();
        // Gives the same 5% accuracy gain as UpgradeAccuracy.
        Weapons[curr].Accuracy += Weapons[curr].Accuracy * 0.05f;
        fixUpgradeBtn(Weapons[curr].UpgradeLevel);
        Weapons[curr].UpgradeLevel += 1;
    }

    public void UpgradeDamage()
    {
        var curr = getWeaponIndex();
        // Adds a flat 20 damage, so 80 becomes 100.
        Weapons[curr].Damage += 20f;
        fixUpgradeBtn(Weapons[curr].UpgradeLevel);
        Weapons[curr].UpgradeLevel += 1;
    }

    private void fixUpgradeBtn(int i)
    {
        // The button needs a child named "Cost" with a Text component. Its own children are hidden
        // here and shown again by resetUpgradeBtn.
        var cost = _upgrades[i].transform.FindChild("Cost").GetComponent<Text>();
        cost.text = "Cost: Upgraded";
        foreach (Transform child in cost.transform)
        {
            child.gameObject.SetActive(false);
        }
    }

    private void resetUpgradeBtn(int i)
    {
        var cost = _upgrades[i].transform.FindChild("Cost").GetComponent<Text>();
        cost.text = "Cost:";
        foreach (Transform child in cost.transform)
        {
            child.gameObject.SetActive(true);
        }
    }

    private int getWeaponIndex()
    {
        // A context of -1 means no choice has been made, and falls back to weapon 0.
        if (DemoUIManager.WeaponNumberContext != -1)
        {
            return DemoUIManager.WeaponNumberContext;
        }
        else
        {
            return 0;
        }
    }
}
