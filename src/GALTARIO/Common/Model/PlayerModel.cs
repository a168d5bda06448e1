/*
 * Empty SubModel subclass; it adds no state or behavior of its own.
 */
using UnityEngine;
using GALTARIO.Game.Model.Resource;

namespace GALTARIO.Common.Model
{
	public class PlayerModel : SubModel
	{
		public PlayerModel ()
		{
			
		}
	}
}
