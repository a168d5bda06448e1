/*
 * Holds a static Initialize method whose body runs no statements.
 */
namespace GALTARIO.Game.Scene {
  public static class PhotonMessages {

	public static void Initialize() {
	}
  }
}
