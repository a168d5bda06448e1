/*
 * Describes a mech line by name, description and skill set; MechModel takes the first MechSkillSet
 * entry as a mech's default skill.
 */
using System;

namespace GALTARIO.Game.Model
{
    [Serializable]
    public class MechLineModel : Common.Model.IModel
    {
        public string LineName;        
        public string Description;        
        public Common.Model.ID[] MechSkillSet;

        public MechLineModel() :
            this(Common.Model.ID.UNASSIGNED)
        {
        }

        public MechLineModel(Common.Model.ID id) : base(id)
        {            
        }

        /// <summary>
        /// Persists nothing: always returns null and discards assignments.
        /// </summary>
        public override Common.Model.PersistentInfo Info
        {
            get { return null; }
            set { }
        }
    }
}
