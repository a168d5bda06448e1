/*
 * Supplies a fixed list of four mech manufacturer lines and passes it to the callback
 * synchronously. Each line has a display name, a description key and two skill IDs converted from
 * strings by ID.StrArrayToIDs.
 */
namespace GALTARIO.Game.Model.Loader {

    using System.Collections.Generic;
    using GALTARIO.Common.Model;

    public class MechLineModelLoader : ModelLoader {

        public ModelCollectionType ModelType = ModelCollectionType.MECHLINES;

        /// <summary>
        /// Each access creates a new loader, so the list is rebuilt on every call.
        /// </summary>
        public static MechLineModelLoader Get { get { return new MechLineModelLoader(); } }

        public MechLineModelLoader() { }

        public override void LoadModels(LoadCallback onModelsLoaded) {
            List<IModel> models = new List<IModel>();

            // Descriptions here are dotted keys, unlike LineName, which holds display text; each
            // skill string starts with the line's short code.
            models.Add(new MechLineModel(new ID("K-Industries", ModelType)) {
                LineName = "K-Industries",
                Description = "manufacturer.ki.desc",
                MechSkillSet = ID.StrArrayToIDs(new string[] { "KI.Kv1n.AiBoost", "KI.Kv1n.ToughMonstrosity" })
            });

            models.Add(new MechLineModel(new ID("OCN", ModelType)) {
                LineName = "OCN Technologies",
                Description = "manufacturer.ocn.desc",
                MechSkillSet = ID.StrArrayToIDs(new string[] { "OCN.iBall.SuperSonic", "OCN.iBall.Ambush" })
            });

            models.Add(new MechLineModel(new ID("Feng-Ryu", ModelType)) {
                LineName = "Feng-Ryu Robotics",
                Description = "manufacturer.fr.desc",
                MechSkillSet = ID.StrArrayToIDs(new string[] { "FR.SentryMk1.MarkTarget", "FR.SentryMk1.BackupClips" })
            });

            models.Add(new MechLineModel(new ID("AMI", ModelType)) {
                LineName = "Ami Limitted",
                Description = "manufacturer.ami.desc",
                MechSkillSet = ID.StrArrayToIDs(new string[] { "AMI.SeaClaw.TargetLock", "AMI.SeaClaw.Agile" })
            });

            // A null callback means the built list is discarded.
            if (onModelsLoaded != null) {
                onModelsLoaded(models);
            }
        }
    }
}
