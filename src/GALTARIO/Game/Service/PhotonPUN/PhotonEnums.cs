/*
 * Match enumerations: how the player left a game and which kind of room it was, where None means
 * no room.
 */
namespace GALTARIO.Game.Service.PhotonPUN {

	/// <summary>
	/// How a game was left.
	/// </summary>
	public enum LeaveGameState {
		UNKNOWN,
		NORMAL,
		USER_ABORT,
		SERVICE_ABORT
	}

	/// <summary>
	/// Kind of room.
	/// </summary>
	public enum PhotonRoom {
		None,
		PvE,
		PvP,
		TeamDM
	}
}
