/*
 * Holds one campaign's title, text, links and dates as plain strings, with no persistent info to
 * save.
 */
using System;
using UnityEngine;
using GALTARIO.Common.Model;

namespace GALTARIO.Game.Model
{
	[Serializable()]
	public class CampaignModel : IModel
	{
		public CampaignModel() : this(GALTARIO.Common.Model.ID.UNASSIGNED){}

		public CampaignModel(ID id) : base(id)
		{
		}

		public string CampaignTitle;

		public string Text;
		
		public string PictureUrl;

		public string WebsiteUrl;

		public string startDate;

		public string EndDate;

		public override PersistentInfo Info
		{
			// Setting Info does nothing and reading it returns null.
			set{}
			get { return null; }
		}

		
	}
}
