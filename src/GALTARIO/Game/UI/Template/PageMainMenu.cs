/*
 * Wires the pilot, suit and weapon buttons so each click has the window manager open the matching
 * list window, passing that collection's models from storage as context. It then has the mech
 * preview proxy draw itself, all inside Render.
 */
using UnityEngine;
using UnityEngine.UI;
using GALTARIO.Common.UI;
using GALTARIO.Common.UI.Window;
using GALTARIO.Common.Unity;
using GALTARIO.Game.Model;
using GALTARIO.Game.UI.InMenu;

namespace GALTARIO.Game.UI.Template
{
    public class PageMainMenu : UITemplate
    {
        public Button PilotButton;
        public Button WeaponsButton;
        public Button SuitsButton;

        public MechDisplayProxy mechDisplayProxy = null;

        public override void Render()
        {
            // Each button is optional, and an unassigned one is skipped.
            if (PilotButton != null)
            {
                PilotButton.onClick.RemoveAllListeners();
                // The collection is read inside the handler, so the list shows storage as it is at
                // click time, not as it was when Render ran.
                PilotButton.onClick.AddListener(() =>
                {
                    UnitySingleton<WindowManager>.Instance.ShowWindowWithContext(Common.Model.ID.Windows.ListPilots, 
                        Storage.Instance.GetCollection(ModelCollectionType.PILOTS).GetModels());
                });
            }

            if (SuitsButton != null)
            {
                SuitsButton.onClick.RemoveAllListeners();
                SuitsButton.onClick.AddListener(() =>
                {
                    UnitySingleton<WindowManager>.Instance.ShowWindowWithContext(Common.Model.ID.Windows.ListSuits,
                        Storage.Instance.GetCollection(ModelCollectionType.SUITS).GetModels());
                });
            }

            if (WeaponsButton != null)
            {
                WeaponsButton.onClick.RemoveAllListeners();
                WeaponsButton.onClick.AddListener(() =>
                {
                    UnitySingleton<WindowManager>.Instance.ShowWindowWithContext(Common.Model.ID.Windows.ListWeapons,
                        Storage.Instance.GetCollection(ModelCollectionType.WEAPONS).GetModels());
                });
            }

            // Without a proxy, the page shows no preview.
            if (mechDisplayProxy != null)
            {
                mechDisplayProxy.Render();
            }
        }
    }
}
