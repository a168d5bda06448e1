/*
 * Lists every mech flagged premium as the data for a generic list page, and sets up each item so
 * that a click opens the mech details window with that item's model.
 */
using GALTARIO.Common.Model;
using GALTARIO.Common.UI.SmartUI;
using GALTARIO.Common.Unity;
using GALTARIO.Game.Model;


namespace GALTARIO.Common.UI
{
    public class PagePremiumMechs : ListGeneric
    {
        protected override IModel[] GetContext()
        {
            return FindPremiumMechs();
        }

        protected override void SetupTemplate(UITemplate tmpl)
        {
            base.SetupTemplate(tmpl);
            SmartButton button = tmpl.GetComponent<SmartButton>();
            // Passing the context on lets the details window receive this item's mech.
            button.PropagateContext = true;
            button.GotoWindow = ID.Windows.DetailsMech;

            GrayscaleTexture image = tmpl.GetComponent<GrayscaleTexture>();
            if (image != null)
            {
                Destroy(image); //dont need it here
            }
        }

        private MechModel[] FindPremiumMechs()
        {
            System.Collections.Generic.List<MechModel> models = new System.Collections.Generic.List<MechModel>();
            IModel[] list = Storage.Instance.GetCollection(ModelCollectionType.MECHS).GetModels();
            for (int i = 0; i < list.Length; ++i)
            {
                // Assumes the mechs collection holds only MechModel entries; the cast fails on any
                // other type.
                MechModel m = (MechModel)list[i];
                if (m.IsPremium)
                {
                    models.Add(m);
                }
            }

            return models.ToArray();
        }
    }
}
