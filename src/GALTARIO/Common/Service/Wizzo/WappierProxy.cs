namespace GALTARIO.Common.Service.Wizzo {
	using GALTARIO.Util;

	/// <summary>
	/// Sends the rewards partner's events on one platform. A platform without its own sending
	/// only logs them.
	/// </summary>
	public abstract class WappierProxy {
		private static Logger logger = LogManager.GetCurrentClassLogger();

		public abstract string MyKey();

		public virtual void Track(WappierAction action) {
			logger.Log("Wappier Track {0} not sent on this platform", action);
		}

		public virtual void TrackPurchase(float revenue, string currencyCode, string receiptNumber) {
			logger.Log("Wappier TrackPurchase {0} {1} {2} not sent on this platform", revenue, currencyCode, receiptNumber);
		}
	}
}
