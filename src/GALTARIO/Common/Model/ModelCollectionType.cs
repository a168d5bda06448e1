/*
 * Categories of model collections; UNASSIGNED is zero, the default of an unset field.
 */
namespace GALTARIO.Common.Model {
	/// <summary>
	/// Model collection type
	/// </summary>
	public enum ModelCollectionType : int {
		UNASSIGNED,
		WEAPONS,
		MECHS,
		PILOTS,
		SUITS,
		SKILLS,
		UPGRADES,
		SETTINGS,
		METAMODEL,
		GENERAL,
		WINDOW,
		MECHLINES,
		GAMECONFIG,
		LEVEL,
		PRODUCT,
		CAMPAIGN
	}
}
