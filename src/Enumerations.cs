/******************************************************************* 
 * Enumerations
 ******************************************************************/
public enum ModelCollectionType
{
	/// <summary>
	/// UNASSIGNED is 0, so it is the default value of an uninitialised field.
	/// </summary>
	UNASSIGNED,							// Not specified
	WEAPONS,							// /model/weapcoll
	MECHS,								// /model/mechcoll
	PILOTS,								// /model/pilotcoll
	SUITS,								// /model/suitcoll
	SKILLS,								// /model/skillcoll
	UPGRADES,							// /model/upgradecoll
	SETTINGS,							// /model/settings
	METAMODEL,							// /model/metamodel
	GENERAL,							// /model/general
	WINDOW,								// /model/window
    MECHLINES,                          // /model/mechlines
    GAMECONFIG,                         // /model/gameconfigures
	LEVEL,								// /model/level
    PRODUCT,                            // /model/product
    CAMPAIGN                            // /model/campaign
}	// this must be kept in sync with Core:Model.addModel()

/// <summary>
/// Stored as short. The codes are grouped by tens: data and health from 0 to 6, node ids from 10 to
/// 12, timing from 20 to 23, and staging and room state from 30 to 36. The explicit values keep
/// each code fixed if members are reordered.
/// </summary>
public enum P2PMSG : short 
{
	SEND_TEXT = 0,
	SEND_BYTES = 1,
	SET_HEALTH = 2,
	ON_DEAD = 3,
	ON_RESURRECT = 4,
	UPDATE_HEALTH = 5,
	UPDATE_SHOOTER= 6,

	SEND_NODE_ID  = 10,
	REQUEST_NODE_ID = 11,
	RELEASE_PEERS = 12,

	QUERY_TIME = 20,
	SET_PLAY_START_TIME = 21,
	SET_PLAY_END_TIME = 22,
	SET_ROOM_CLOSE_TIME = 23,

	START_STAGING = 30,
	START_RELEASING = 31,
	START_PLAYING = 32,
	SET_GAME_OVER = 33,
	ROOM_UPDATE = 34,

	/// <summary>
	/// These continue the 30s group, so 35 and 36 follow ROOM_UPDATE.
	/// </summary>
	CLIENT_UPDATE = 35,
	CAN_RELEASE = 36
};
