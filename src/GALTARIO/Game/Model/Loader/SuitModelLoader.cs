/*
 * Builds the fixed list of suit definitions and passes it to the caller's callback, in the same
 * shape as the skill loader. Get returns a new loader, and LoadModels creates four SuitModel
 * entries tagged with the SUITS collection type, in source order. Each suit names its mech line
 * and its skills as strings passed through ID.StrToID and ID.StrArrayToIDs. The skill strings are
 * the ID strings defined in SkillModelLoader.
 */
using System.Collections.Generic;
using GALTARIO.Common.Model;
using GALTARIO.Game.Model.Loader;

namespace GALTARIO.Game.Model.Loader
{
public class SuitModelLoader : ModelLoader
{
    public ModelCollectionType ModelType = ModelCollectionType.SUITS;

    public static SuitModelLoader Get
    {
        get { return new SuitModelLoader(); }
    }


    public override void LoadModels(LoadCallback onModelsLoaded)
    {
        List<IModel> models = new List<IModel>();

        // Only KI.Hes passes the extra true constructor argument, and it is also the only suit
        // with zero research and purchase cost.
        models.Add(new SuitModel(new ID("KI.Hes", ModelType), true)
        {
            SuitName = "Hes",
            Description = string.Empty,
            MechLineId = ID.StrToID("K-Industries"),
            BonusHealth = 0,
            BonusCarry = 0,
            BonusSpeed = 0.0F,
            BonusInterface = 0.0F,
            BonusInterfaceMechLine = 0.0F,
            ResearchCost = 0,
            PurchaseCost = 0,
            SkillSet = ID.StrArrayToIDs(new string[] {"KI.Hes.Focus", "KI.Hes.Sprint"})
        });

        models.Add(new SuitModel(new ID("FR.ShellTech", ModelType))
        {
            SuitName = "ShellTech",
            Description = string.Empty,
            MechLineId = ID.StrToID("Feng-Ryu"),
            BonusHealth = 0,
            BonusCarry = 0,
            BonusSpeed = 0.0F,
            BonusInterface = 0.0F,
            BonusInterfaceMechLine = 0.0F,
            ResearchCost = 4500,
            PurchaseCost = 7500,
            SkillSet = ID.StrArrayToIDs(new string[] {"FR.ShellTech.IMachine"})
        });

        // Research and purchase costs are set separately for each suit: SliverSkin costs 6500 to
        // research but 3500 to buy, while ShellTech costs 4500 and 7500.
        models.Add(new SuitModel(new ID("OCN.SliverSkin", ModelType))
        {
            SuitName = "SliverSkin",
            Description = string.Empty,
            MechLineId = ID.StrToID("OCN"),
            BonusHealth = 0,
            BonusCarry = 0,
            BonusSpeed = 0.0f,
            BonusInterface = 0.0f,
            BonusInterfaceMechLine = 0.0f,
            ResearchCost = 6500,
            PurchaseCost = 3500,
            SkillSet = ID.StrArrayToIDs(new string[] {"OCN.SliverSkin.Overpower", "OCN.SliverSkin.Vector"})
        });

        models.Add(new SuitModel(new ID("AMI.SynCar", ModelType))
        {
            SuitName = "Syn Car",
            Description = string.Empty,
            MechLineId = ID.StrToID("AMI"),
            BonusHealth = 0,
            BonusCarry = 0,
            BonusSpeed = 0.0F,
            BonusInterface = 0.0F,
            BonusInterfaceMechLine = 0.0F,
            ResearchCost = 5000,
            PurchaseCost = 5000,
            SkillSet = ID.StrArrayToIDs(new string[] {"AMI.SynCar.DekickSystems"})
        });

        if (onModelsLoaded != null)
        {
            onModelsLoaded(models);
        }
    }

}
}
