/*
 * Static description of a skill (texts, cooldown, duration, tier and kind). Its Info getter
 * returns null and its setter ignores input, so Storage.GetGameState skips skills and nothing
 * about a skill is saved.
 */
using UnityEngine;
using System;
using GALTARIO.Common.Model;

namespace GALTARIO.Game.Model
{
    [Serializable]
    public class SkillModel : IModel
    {
        public string SkillName;
        public string Description;
        public string ActiveDescription;
        public string PassiveDescription;
        public float Cooldown;
        public float Duration;
        public int Tier;
        public SkillType Type;

        public enum SkillType
        {
            ACTIVE,
            PASSIVE,
            COMBINED,
            INNATE
        }
        public string FactoryDescriptor;


        public SkillModel() : this(ID.UNASSIGNED) { }
        public SkillModel(ID id) : base(id) {}

        public override PersistentInfo Info
        {
            // A null here is what keeps skills out of the saved GameState.
            get { return null; }
            set {  }
        }

    }
}
