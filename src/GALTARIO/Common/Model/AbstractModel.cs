/*
 * Base model holding an ID, unassigned by default, and a PersistentInfo. The info's Id is filled
 * in from the model's Id lazily, the first time the getter sees it still at -1. The setter copies
 * fields into the existing info object through CopyInfo rather than replacing the reference.
 */
using GALTARIO.Common;
using UnityEngine;


namespace GALTARIO.Common.Model
{
	public abstract class AbstractModel : IModel
	{
        protected PersistentInfo _info;
        public ID Id { get; private set; }
		
        public AbstractModel() : this(ID.UNASSIGNED) {}
		public AbstractModel(ID id)
		{
			Id = id;
		}

        public virtual PersistentInfo Info
        {
            get {
                // This must be done, because i need to fill the id inside the info
                // but i can find my id as soon i get from the database.
                // This way, the check will be done only when i use the info
                // NOTICE:: THE ID MAY NOT BE TRANSFERRED IN OTHER WAYS AS WELL
                if ( _info != null && _info.Id == -1 )
                    _info.Id = (int)this.Id;
                return _info;
            }
            set
            {
                _info.CopyInfo(value);
            }
        }

        public virtual string TypeName()
        {
            return GetType().Name;
        }
	}
}
