namespace GALTARIO.Game.Scene
{
	/// <summary>
	/// Outcome of an action the player can also cancel, such as a Facebook post.
	/// </summary>
	public enum TriStateResult
	{
		OK,
		CANCEL,
		ERROR
	}
}
