/*
 * Adds three fixed weapon IDs from the WEAPONS collection to the list that WeaponModelLoader
 * produces, then passes the list on; Get builds a new stateless instance on every access.
 */
using GALTARIO.Common.Model;

namespace GALTARIO.Game.Model.Loader
{
    public class WeaponModelLoaderExt
    {
        public static WeaponModelLoaderExt Get
        {
            get
            {
                return new WeaponModelLoaderExt();
            }
        }

        public void LoadModels(LoadCallback onModelsLoaded)
        {
            WeaponModelLoader.Get.LoadModels((models) =>
            {
                // The models are appended first, so the caller's callback already sees the three
                // extra entries.
                extend(models);
                onModelsLoaded(models);
            });
        }

        private void extend(System.Collections.Generic.List<IModel> models)
        {
            models.Add(new WeaponModel(new ID("TEST.T1.Lumber2x2", ModelCollectionType.WEAPONS)));
            models.Add(new WeaponModel(new ID("OCN.T1.PlasmaRifle", ModelCollectionType.WEAPONS)));
            models.Add(new WeaponModel(new ID("OCN.T1.Stormrail", ModelCollectionType.WEAPONS)));
        }
    }
}
