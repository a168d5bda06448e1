using GALTARIO.Common.Service;

namespace GALTARIO.Game.Service.Persistence {
	/// <summary>
	/// The save service (ServiceLocator.Persistence); it keeps objects through a
	/// PlayerPrefsPersistor.
	/// </summary>
	public class Persistence : AbstractService, IPersistence {
		private readonly IPersistor _persistor = new PlayerPrefsPersistor();

		public void PersistObject (object obj, string id, SaveCallback callback) {
			_persistor.PersistObject(obj, id, callback);
		}

		public void LoadObject (string id, LoadCallback callback) {
			_persistor.LoadObject(id, callback);
		}
	}
}
