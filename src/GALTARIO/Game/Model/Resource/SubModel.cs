namespace GALTARIO.Game.Model.Resource
{
	/// <summary>
	/// Base of a model part such as PlayerModel; it holds nothing of its own.
	/// </summary>
	public class SubModel
	{
	}
}
