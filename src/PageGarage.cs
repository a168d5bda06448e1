/*
 * Builds the garage page from storage as three button lists: owned mechs sorted by tier, unlocked
 * pilots sorted by name and owned suits sorted by name. Render refills each container through
 * RenderList and keeps the last array it rendered for each list. It then marks the first mech
 * button as the default selection and gives it focus. The context setters are empty, so the page's
 * data comes only from storage.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using GALTARIO.Common.Model;
using GALTARIO.Common.UI;
using GALTARIO.Common.Unity;
using GALTARIO.Game.Model;
using GALTARIO.Game.UI;

public class PageGarage : UITemplate
{
    //templates
    public UITemplate MechButtonPrefab; 
    public UITemplate PilotButtonPrefab; 
    public UITemplate SuitButtonPrefab; 

    //container
    public Transform MechContainer;
    public Transform PilotContainer;
    public Transform SuitContainer;

    private MechModel[] _mechs;
    private PilotModel[] _pilots;
    private SuitModel[] _suits;

    public override void Render()
    {
        // Each result replaces the cached array, so the next Render compares against what is shown
        // now.
        _mechs = (MechModel[])RenderList(_mechs, OwnedMechs(),MechContainer, MechButtonPrefab);
        _pilots = (PilotModel[])RenderList(_pilots, OwnedPilots(), PilotContainer, PilotButtonPrefab);
        _suits = (SuitModel[])RenderList(_suits, OwnedSuits(), SuitContainer, SuitButtonPrefab);

        //set first item as selected if there's nothing already selected
        if (MechContainer.GetChild(0).GetComponent<SelectedDefault>() == null)
        {
            MechContainer.GetChild(0).gameObject.AddComponent<SelectedDefault>();
            SelectedDefault.SetSelected(MechContainer.GetChild(0).gameObject);
        }

        MechContainer.GetComponentInChildren<Button>().Select();
    }

    public override void SetContext(IModel context)
    {
    }

    public override void SetMultiContext(IModel[] context)
    {
    }
          

    /// <summary>
    /// Only counts are compared: if 3 mechs were shown and 3 are owned now, the existing buttons
    /// are kept even when the models differ. Any other count, or a first call with null, clears the
    /// container and builds one button per model.
    /// </summary>
    private IModel[] RenderList(IModel[] oldContext, IModel[] newContext, Transform container, UITemplate prefab)
    {
        //same length as before
        if (oldContext != null && oldContext.Length == newContext.Length)
        {
            return oldContext;
        } 

        KillChildren(container);
        for (int i = 0; i < newContext.Length; i++)  
        {
            UITemplate tmpl = Instantiate(prefab) as UITemplate;
            // Passing false keeps the prefab's local layout values under the container rather than
            // its world position.
            tmpl.transform.SetParent(container, false);
            tmpl.SetContext(newContext[i]);
            tmpl.name = newContext[i].Id; //Id is required for SelectedDefault to work
        }

        return newContext;
    } 

    private MechModel[] OwnedMechs()
    {
        List<MechModel> models = new List<MechModel>();
        IModel[] list = Storage.Instance.GetCollection(ModelCollectionType.MECHS).GetModels();
        for (int i = 0; i < list.Length; ++i)
        {
            MechModel m = (MechModel)list[i];
            if (m.GetInfo().IsOwned)
            {
                models.Add(m);
            }
        }

        return models.OrderBy(m => m.Tier).ToArray(); 
    }

    private PilotModel[] OwnedPilots()
    {
        List<PilotModel> models = new List<PilotModel>();
        IModel[] list = Storage.Instance.GetCollection(ModelCollectionType.PILOTS).GetModels();
        for (int i = 0; i < list.Length; ++i)
        {
            PilotModel m = (PilotModel) list[i];
            // Pilots are filtered by the unlocked flag, while mechs and suits use ownership.
            if (m.GetInfo().Unlocked)
            {
                models.Add(m);
            }
        }

       return models.OrderBy(m => m.PilotName).ToArray();
    }

    private SuitModel[] OwnedSuits()
    {
        List<SuitModel> models = new List<SuitModel>();
        IModel[] list = Storage.Instance.GetCollection(ModelCollectionType.SUITS).GetModels();
        for (int i = 0; i < list.Length; ++i)
        {
            SuitModel m = (SuitModel)list[i];
            if (m.GetInfo().IsOwned)
            {
                models.Add(m);
            }
        }

        return models.OrderBy(m => m.SuitName).ToArray();
    }
}
