/*
 * Shows the player's loadout (mech, pilot, suit, their skills and two weapon mounts) and lets each
 * part be changed. Render finds the child templates, registers click listeners, then fills them
 * through UpdateView from Storage.PlayerSelection. Clicking a part opens the shared PickGeneric
 * window with a row prefab and a list of owned or unlocked models; the pick callback updates the
 * icon, writes the choice to PlayerSelection and saves the game. Clicking a skill icon opens a
 * details window for the current selection. Weapon choices are also written into the mech's own
 * info, which is where UpdateView and a later mech pick read them from.
 */
using UnityEngine;
using UnityEngine.UI;
using GALTARIO.Common.Model;
using GALTARIO.Common.Service;
using GALTARIO.Common.UI;
using GALTARIO.Common.UI.SmartUI;
using GALTARIO.Common.UI.Window;
using GALTARIO.Common.Unity;
using GALTARIO.Game.Model;
using System.Linq;

public class PageSetup : UITemplate
{
    #region Inspector Params

    /// <summary>
    /// Row prefabs handed to PickGeneric as TemplatePrefab, one per kind of list; both weapon
    /// mounts use WeaponButtonListPrefab.
    /// </summary>
    public UITemplate MechButtonListPrefab;
    public UITemplate PilotButtonListPrefab;
    public UITemplate SuitButtonListPrefab;
    public UITemplate WeaponButtonListPrefab;

    #endregion

    /// <summary>
    /// Child templates found by path in Render; they must be assigned before any listener or
    /// UpdateView runs.
    /// </summary>
    private UITemplate Mech;
    private UITemplate MechSkill;
    private UITemplate Pilot;
    private UITemplate PilotSkill;
    private UITemplate Suit;
    private UITemplate SuitSkill;
    private UITemplate WeaponLeft;
    private UITemplate WeaponRight;
    
    #region public methods

    public override void Render()
    {
        Mech = transform.FindChild("MechSelection/MechIcon").GetComponent<UITemplate>();
        MechSkill = transform.FindChild("MechSelection/SkillIcon").GetComponent<UITemplate>();
        Pilot = transform.FindChild("PilotSelection/PilotIcon").GetComponent<UITemplate>();
        PilotSkill = transform.FindChild("PilotSelection/SkillIcon").GetComponent<UITemplate>();
        Suit = transform.FindChild("SuitSelection/SuitIcon").GetComponent<UITemplate>();
        SuitSkill = transform.FindChild("SuitSelection/SkillIcon").GetComponent<UITemplate>();
        WeaponLeft = transform.FindChild("MountButtons/MountLeft").GetComponent<UITemplate>();
        WeaponRight = transform.FindChild("MountButtons/MountRight").GetComponent<UITemplate>();

        Mech.GetComponent<SmartButton>().RegisterClickListener(m =>
        {
            // Each listener opens the picker window first and then configures the page found
            // inside that window.
            var window = WindowManager.Instance.ShowWindow(ID.Windows.PickGeneric);

            var page = window.GetComponentInChildren<PickGeneric>();
            page.TemplatePrefab = MechButtonListPrefab;
            page.SetMultiContext(OwnedMechs().ToArray());
            page.SetBackgroundText(Localization.Get("menu.label.mechs"));
            // OncePick replaces any earlier callback, so only this mech handler runs on the next
            // pick.
            page.OncePick(chosen =>
            {
                var chosenMech = (MechModel) chosen;
                Mech.SetContext(chosen);
                MechSkill.SetContext(Storage.GetSkill((int)chosenMech.GetInfo().SelectedSkill));

                //also set left and right weapon, as per new mech
                var wltemp = Storage.GetWeapon((int)chosenMech.GetInfo().SelectedWeaponLeft);
                var wrtemp = Storage.GetWeapon((int)chosenMech.GetInfo().SelectedWeaponRight);
              
                // A newly picked mech brings back the weapons stored in its own info, so switching
                // from mech A to B and back restores A's weapons.
                WeaponLeft.SetContext(wltemp);
                WeaponRight.SetContext(wrtemp);
                
                Storage.PlayerSelection.Mech = chosenMech;
                Storage.PlayerSelection.MechWeaponLeft = wltemp;
                Storage.PlayerSelection.MechWeaponRight = wrtemp;

                Storage.SaveGame();

                //hide left weapon panel if we only have one weapon
                if (chosenMech.WeaponSlots == 1)
                {
                    WeaponLeft.gameObject.SetActive(false);
                }
                else
                {
                    WeaponLeft.gameObject.SetActive(true);
                }
            });
        });

        Pilot.GetComponent<SmartButton>().RegisterClickListener(m =>
        {
            var window = WindowManager.Instance.ShowWindow(ID.Windows.PickGeneric);

            var page = window.GetComponentInChildren<PickGeneric>();
            page.TemplatePrefab = PilotButtonListPrefab;
            page.SetMultiContext(OwnedPilots().ToArray());
            page.SetBackgroundText(Localization.Get("menu.label.pilots"));
            page.OncePick(chosen =>
            {
                var chosenPilot = (PilotModel) chosen;
                Pilot.SetContext(chosen);
                PilotSkill.SetContext(Storage.GetSkill(chosenPilot.GetInfo().SelectedSkill));
                Storage.PlayerSelection.Pilot = chosenPilot;
                Storage.SaveGame();
            });
        });

        Suit.GetComponent<SmartButton>().RegisterClickListener(m =>
        {
            var window = WindowManager.Instance.ShowWindow(ID.Windows.PickGeneric);

            var page = window.GetComponentInChildren<PickGeneric>();
            page.TemplatePrefab = SuitButtonListPrefab;
            page.SetMultiContext(OwnedSuits().ToArray());
            page.SetBackgroundText(Localization.Get("menu.label.suits"));
            page.OncePick(chosen =>
            {
                var chosenSuit = (SuitModel) chosen;
                Suit.SetContext(chosen);
                SuitSkill.SetContext(Storage.GetSkill(chosenSuit.GetInfo().SelectedSkill));
                Storage.PlayerSelection.Suit = chosenSuit;
                Storage.SaveGame();
            });
        });

        WeaponLeft.GetComponent<SmartButton>().RegisterClickListener(m =>
        {
            var window = WindowManager.Instance.ShowWindow(ID.Windows.PickGeneric);

            var page = window.GetComponentInChildren<PickGeneric>();
            page.TemplatePrefab = WeaponButtonListPrefab;
            // Both mounts offer the same list: owned weapons compatible with the mech selected at
            // the moment of the click.
            page.SetMultiContext(OwnedWeaponsByMech().ToArray());
            page.SetBackgroundText(Localization.Get("menu.label.weapons"));
            page.OncePick(chosen =>
            {
                var chosenWeapon = (WeaponModel) chosen;
                WeaponLeft.SetContext(chosen);
                // The weapon goes both to PlayerSelection and to the current mech's
                // SelectedWeaponLeft, because UpdateView and the mech picker read mounts from the
                // mech info.
                Storage.PlayerSelection.MechWeaponLeft = chosenWeapon;
                Storage.PlayerSelection.Mech.GetInfo().SelectedWeaponLeft = chosenWeapon.Id;
                Storage.SaveGame();

            });
        });

        WeaponRight.GetComponent<SmartButton>().RegisterClickListener(m =>
        {
            var window = WindowManager.Instance.ShowWindow(ID.Windows.PickGeneric);

            var page = window.GetComponentInChildren<PickGeneric>();
            page.TemplatePrefab = WeaponButtonListPrefab;
            page.SetMultiContext(OwnedWeaponsByMech().ToArray());
            page.SetBackgroundText(Localization.Get("menu.label.weapons"));
            page.OncePick(chosen =>
            {
                var chosenWeapon = (WeaponModel) chosen;
                WeaponRight.SetContext(chosen);
                Storage.PlayerSelection.MechWeaponRight = chosenWeapon;
                // Same double write as the left mount, here for SelectedWeaponRight.
                Storage.PlayerSelection.Mech.GetInfo().SelectedWeaponRight = chosenWeapon.Id;
                Storage.SaveGame();
            });
        });


        MechSkill.GetComponent<SmartButton>().RegisterClickListener(m =>
        {
            // Detail windows get the current selection, not the icon's context; the two match
            // because each mech, pilot and suit pick sets both.
            WindowManager.Instance.ShowWindowWithContext(ID.Windows.DetailsMech, Storage.PlayerSelection.Mech);
        });

        PilotSkill.GetComponent<SmartButton>().RegisterClickListener(ignored =>
        {
            WindowManager.Instance.ShowWindowWithContext(ID.Windows.DetailsPilot, Storage.PlayerSelection.Pilot);
        });

        SuitSkill.GetComponent<SmartButton>().RegisterClickListener(m =>
        {
            WindowManager.Instance.ShowWindowWithContext(ID.Windows.DetailsSuit, Storage.PlayerSelection.Suit);
        });

        this.UpdateView();
    }

    /// <summary>
    /// The context setters and ResetTemplate do nothing; the page takes all its data from
    /// Storage.PlayerSelection.
    /// </summary>
    public override void SetContext(IModel context)
    {
    }

    public override void SetMultiContext(IModel[] context)
    {
    }

    public override void ResetTemplate()
    {
    }

    public override void UpdateView()
    {
        // Mech, Pilot and Suit of the selection are all dereferenced, so each must be set before
        // this runs; weapons come from the mech's SelectedWeaponLeft and SelectedWeaponRight, not
        // from PlayerSelection's weapon fields.
        GALTARIO.Game.Model.PlayerSelection sel = Storage.PlayerSelection;
        var info = sel.GetInfo();
        Mech.SetContext(sel.Mech);
        MechSkill.SetContext(Storage.GetSkill((int)sel.Mech.GetInfo().SelectedSkill));
        Pilot.SetContext(sel.Pilot);
        PilotSkill.SetContext(Storage.GetSkill(sel.Pilot.GetInfo().SelectedSkill));
        Suit.SetContext(sel.Suit);
        SuitSkill.SetContext(Storage.GetSkill(sel.Suit.GetInfo().SelectedSkill));
        WeaponLeft.SetContext(Storage.GetWeapon((int)sel.Mech.GetInfo().SelectedWeaponLeft));
        WeaponRight.SetContext(Storage.GetWeapon((int)sel.Mech.GetInfo().SelectedWeaponRight));

        //show/hide left weapon selection
        if (sel.Mech.WeaponSlots == 1)
        {
            // A mech with one weapon slot shows only the right mount.
            WeaponLeft.gameObject.SetActive(false);
        }
        else
        {
            WeaponLeft.gameObject.SetActive(true);
        }
    }
    #endregion

    #region private methods

    /// <summary>
    /// Keeps mechs whose info says IsOwned and sorts them by Tier ascending; OrderBy is stable, so
    /// equal tiers keep collection order. An empty collection gives an empty array.
    /// </summary>
    MechModel[] OwnedMechs()
    {
        var tmp = new System.Collections.Generic.List<MechModel>();
        var arr = Storage.Instance.GetCollection(ModelCollectionType.MECHS).GetModels();
        for(var i = 0; i < arr.Length; i++)
        {
            var m = (MechModel) arr[i];
            if(m.GetInfo().IsOwned)
            {
                tmp.Add(m);
            }
        }

        var sort = tmp.OrderBy(m => m.Tier).ToArray();
        Debug.Log("sort is "+arr.Length);
        return sort;
    }

    /// <summary>
    /// Pilots are filtered by Unlocked rather than IsOwned, in collection order.
    /// </summary>
    PilotModel[] OwnedPilots()
    {
        var tmp = new System.Collections.Generic.List<PilotModel>();
        var arr = Storage.Instance.GetCollection(ModelCollectionType.PILOTS).GetModels();
        for(var i = 0; i < arr.Length; i++)
        {
            var m = (PilotModel) arr[i];
            if(m.GetInfo().Unlocked)
            {
                tmp.Add(m);
            }
        }
        return tmp.ToArray();
    }

    /// <summary>
    /// Suits are filtered by IsOwned, in collection order.
    /// </summary>
    SuitModel[] OwnedSuits()
    {
        var tmp = new System.Collections.Generic.List<SuitModel>();
        var arr = Storage.Instance.GetCollection(ModelCollectionType.SUITS).GetModels();
        for(var i = 0; i < arr.Length; i++)
        {
            var m = (SuitModel) arr[i];
            if(m.GetInfo().IsOwned)
            {
                tmp.Add(m);
            }
        }
        return tmp.ToArray();
    }

    /// <summary>
    /// Walks the selected mech's CompatibleWeaponIds in order and keeps the owned weapons; each id
    /// is expected to resolve to a weapon through Storage.GetWeapon.
    /// </summary>
    WeaponModel[] OwnedWeaponsByMech()
    {
        var tmp = new System.Collections.Generic.List<WeaponModel>();

        ID[] ids = GALTARIO.Game.Model.Storage.PlayerSelection.Mech.CompatibleWeaponIds;

        foreach (ID id in ids)
        {
            var weapon = Storage.GetWeapon(id);
            if (weapon.GetInfo().IsOwned)
            {
                tmp.Add(weapon);
            }
        }

        return tmp.ToArray();

    }

    #endregion
}
