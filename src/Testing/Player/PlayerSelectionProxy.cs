/*
 * Builds a PlayerSelection in Awake from six inspector IDs and stores it in the static
 * Storage.PlayerSelection. Each ID still UNASSIGNED is first replaced by the Id of the model at a
 * default position in its storage collection. The collections must therefore be loaded by then and
 * be long enough for those indexes.
 */
using UnityEngine;
using GALTARIO.Common.Model;
using GALTARIO.Common.UI;
using GALTARIO.Game.Model;

namespace Testing.Player
{
	public class PlayerSelectionProxy : MonoBehaviour
	{
		private PlayerSelection _playerSelection;

		/// <summary>
		/// These are list positions, not IDs: with defaultPilotIndex 2, an unassigned Pilot takes
		/// the Id of the third pilot model.
		/// </summary>
		public int defaultPilotIndex = 2;
		public int defaultMechIndex = 1;
		public int defaultSuitIndex = 0;
		public int defaultPilotWeapon = 0;
		/// <summary>
		/// Both mech weapons default to the fifth weapon model, while the pilot weapon defaults to
		/// the first.
		/// </summary>
		public int defaultMechWeaponLeft = 4;
		public int defaultMechWeaponRight = 4;

		public ID Pilot;
		public ID Mech;
		public ID Suit;
		public ID PilotWeapon;
		public ID MechWeaponLeft;
		public ID MechWeaponRight;
		private void Awake()
		{
			PlayerSelection playerSelection = new PlayerSelection();
			PersistentSelectionInfo selectioInfo = new PersistentSelectionInfo();

			// Must run before the ToInt conversions so that no UNASSIGNED value is copied into the
			// persistent info.
			SetDefaultForNullValues();
			selectioInfo.MechId = Mech.ToInt();
			selectioInfo.PilotId = Pilot.ToInt();
			selectioInfo.SuitId = Suit.ToInt();
			selectioInfo.PilotWeaponId = PilotWeapon.ToInt();
			selectioInfo.MechWeaponLeftId = MechWeaponLeft.ToInt();
			selectioInfo.MechWeaponRightId = MechWeaponRight.ToInt();
			playerSelection.Info = selectioInfo;
			Storage.PlayerSelection = playerSelection;
		}

		private void SetDefaultForNullValues()
		{
			Pilot = Pilot != ID.UNASSIGNED ? Pilot : Storage.Instance.GetCollection(ModelCollectionType.PILOTS).GetModels()[defaultPilotIndex].Id;
			Mech = Mech != ID.UNASSIGNED ? Mech : Storage.Instance.GetCollection(ModelCollectionType.MECHS).GetModels()[defaultMechIndex].Id;
			Suit = Suit != ID.UNASSIGNED ? Suit : Storage.Instance.GetCollection(ModelCollectionType.SUITS).GetModels()[defaultSuitIndex].Id;
			PilotWeapon = PilotWeapon != ID.UNASSIGNED ? PilotWeapon : Storage.Instance.GetCollection(ModelCollectionType.WEAPONS).GetModels()[defaultPilotWeapon].Id;
			MechWeaponLeft = MechWeaponLeft != ID.UNASSIGNED ? MechWeaponLeft : Storage.Instance.GetCollection(ModelCollectionType.WEAPONS).GetModels()[defaultMechWeaponLeft].Id;
			MechWeaponRight = MechWeaponRight != ID.UNASSIGNED ? MechWeaponRight : Storage.Instance.GetCollection(ModelCollectionType.WEAPONS).GetModels()[defaultMechWeaponRight].Id;
		}
	}
}
