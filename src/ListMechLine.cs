/*
 * Lists every mech line in storage. Clicking a line opens the generic list window with the mechs
 * whose MechManufacturer equals that line's Id, drawn with MechButtonTemplatePrefab.
 */
using System.Collections.Generic;
using UnityEngine.Events;
using GALTARIO.Common.Audio;
using GALTARIO.Common.Model;
using GALTARIO.Common.UI;
using GALTARIO.Common.UI.SmartUI;
using GALTARIO.Common.Unity;
using GALTARIO.Common.UI.Window;
using GALTARIO.Game.Model;

public class ListMechLine : ScrollerPage {

    public UITemplate MechButtonTemplatePrefab;

    public override void SetContext(IModel context) {
    }

    protected override IModel[] GetContext() {
        ModelCollection modelCollection = Storage.Instance.GetCollection(ModelCollectionType.MECHLINES);
        return modelCollection.GetModels();
    }

    protected override void SetupTemplate(UITemplate tmpl) {
        SmartButton sbtn = tmpl.GetComponent<SmartButton>();
		// With context propagation off and no target window, the click listener below does all of
		// the navigation.
		sbtn.PropagateContext = false;
		sbtn.GotoWindow = ID.UNASSIGNED;
		sbtn.RegisterClickListener(delegate (IModel model) {
			MechLineModel line  = (MechLineModel)model;
			// The window gets the filtered mechs as its context; the scroller inside it is then
			// given the template, the same list and the background text.
			Window mechsWnd = UnitySingleton<WindowManager>.Instance.ShowWindowWithContext(ID.Windows.ListGeneric, FindMechsOfLine(line));
			
			ListGeneric scroller = mechsWnd.GetComponentInChildren<ListGeneric>();
            scroller.TemplatePrefab = MechButtonTemplatePrefab;
			scroller.SetMultiContext(FindMechsOfLine(line));
			scroller.SetBackgroundText(Localization.Get("menu.garage.background.mech"));
		});
	}

	/// <summary>
	/// Scans all mechs in storage once and keeps those whose manufacturer matches the line's Id; it
	/// returns an empty array when none match.
	/// </summary>
	private MechModel[] FindMechsOfLine(MechLineModel mechLine) {
		List<MechModel> mechLineMechModels = new List<MechModel>();
		IModel[] models = Storage.Instance.GetCollection(ModelCollectionType.MECHS).GetModels();
		for (int i = 0; i < models.Length; i++) {
			MechModel model = (MechModel)models[i];
			if (model.MechManufacturer == mechLine.Id) {
				mechLineMechModels.Add(model);
			}
		}
		return mechLineMechModels.ToArray();
	}
}
