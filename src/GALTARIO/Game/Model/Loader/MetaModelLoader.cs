/*
 * Creates one empty model for each of eleven collection kinds, each keyed by its ID.Models entry,
 * and hands the list to the callback synchronously before returning.
 */
using System.Collections.Generic;
using GALTARIO.Common;
using GALTARIO.Common.Model;

namespace GALTARIO.Game.Model.Loader
{
    public class MetaModelLoader : ModelLoader
    {
        /// <summary>
        /// Each access builds a new loader; the loader keeps no state between calls.
        /// </summary>
        public static MetaModelLoader Get
        {
            get { return new MetaModelLoader(); }
        }

        public override void LoadModels(LoadCallback onModelsLoaded)
        {
            var result = new List<IModel>();
            result.Add(new WeaponModel(ID.Models.Weapon));
            result.Add(new PilotModel(ID.Models.Pilot));
            result.Add(new MechModel(ID.Models.Mech));
            result.Add(new SuitModel(ID.Models.Suit));
            result.Add(new SkillModel(ID.Models.Skill));
            result.Add(new UpgradeModel(ID.Models.Upgrade));
            result.Add(new MechLineModel(ID.Models.MechLine));
            result.Add(new WalletModel(ID.Models.Wallet));
            result.Add(new LocalSettings(ID.Models.Setting));
            result.Add(new GALTARIO.Common.Model.ProductModel(ID.Models.Product));
            result.Add(new CampaignModel(ID.Models.Campaign));

            // With a null callback the list is built and then simply dropped.
            if (onModelsLoaded != null)
                onModelsLoaded(result);
        }
    }
}
