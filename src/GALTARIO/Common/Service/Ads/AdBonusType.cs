/*
 * Two bonus sizes that can be granted for watching an ad.
 */
namespace GALTARIO.Common.Service.Ads {

		/// <summary>
		/// Size of the bonus granted for watching an ad.
		/// </summary>
		public enum AdBonusType {
				SmallBonus,
				BigBonus
		}
}
