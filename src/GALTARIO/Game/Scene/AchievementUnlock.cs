/*
 * Achievement operation that logs its type name and id, then asks the service to unlock that id.
 */
using GALTARIO.Common.Service.Achievement;
using GALTARIO.Util;

namespace GALTARIO.Game.Scene {
	class AchievementUnlock : AchievementOp {
		public AchievementUnlock(IAchievementService service, string id) : base(service, id) {
		}

		public override void execute() {
			AchievementManager.logger.Log("{0} id={1}", GetType().Name, this.id);
			service.Unlock(id);
		}
	}
}
