/*
 * Base for model objects that carry a fixed identifier and a persistent data record, plus
 * null-or-unassigned checks. Reading Info stamps the model's Id into a record still marked -1.
 * Assigning Info copies the given record's fields into the existing record rather than replacing
 * it, so holders of the old reference see the new values.
 */
using UnityEngine;

namespace GALTARIO.Common.Model
{
    public abstract class IModel
    {
        protected PersistentInfo _info;
        public readonly ID Id;

        public IModel() : this(ID.UNASSIGNED) { }

        public IModel(ID id)
        {
            this.Id = id;
        }
	
        public virtual PersistentInfo Info
        {
            get
            {
                if (_info != null && _info.Id == -1)
                    _info.Id = (int)Id;
                return _info;
            }
            set { _info.CopyInfo(value); }
        }

        public virtual string TypeName()
        {
            return GetType().Name;
        }
    }

    public static class ModelExtensions
    {
        public static bool IsNullOrUnassinged(this ID id)
        {
                return id == null || id.IsUnassinged;
        }

        public static bool IsNullOrUnassinged(this IModel model)
        {
            return model == null || model.Id.IsNullOrUnassinged();
        }
    }
}
