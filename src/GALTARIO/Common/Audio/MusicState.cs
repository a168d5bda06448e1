/*
 * Music setting with three states: off, on, or not yet determined.
 */
namespace GALTARIO.Common.Audio {
	/// <summary>
	/// Music state.
	/// </summary>
	public enum MusicState {
		OFF,
		ON,
		INDETERMINATE
	}
}
