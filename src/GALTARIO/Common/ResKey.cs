namespace GALTARIO.Common
{
	/// <summary>
	/// Keys of the values read through TLoader.
	/// </summary>
	public enum ResKey
	{
		/// <summary>
		/// The password that encrypts the saved game.
		/// </summary>
		SavePasswd
	}
}
