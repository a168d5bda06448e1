/*
 * Contract for a rewarded video backend, with the result enums it reports. A caller registers a
 * listener that receives the ad type, requests an ad and receives a RequestAdResult, and then
 * shows the ad and receives a ShowAdResult. Every step reports its outcome through a callback
 * instead of a return value.
 */
using System;

namespace GALTARIO.Common.Service {
		/// <summary>
		/// Ad Type
		/// </summary>
		public enum AdType {
				/// <summary>
				/// This is the only ad type, so every Action&lt;AdType&gt; listener receives this
				/// value.
				/// </summary>
				REWARDED_VIDEO
		}

		/// <summary>
		/// Request ad result
		/// </summary>
		public enum RequestAdResult {
				/// <summary>
				/// The request outcome splits into an ad being ready, no ad being available, and
				/// the request itself failing.
				/// </summary>
				AdAvailable,
				AdNotAvailable,
				RequestFailed
		}

		/// <summary>
		/// Show ad result
		/// </summary>
		public enum ShowAdResult {
				/// <summary>
				/// Showing an ad ends in finished, skipped or error, so a caller can grant a bonus
				/// only on AdFinished.
				/// </summary>
				AdFinished,
				AdSkipped,
				RequestError
		}

		/// <summary>
		/// Fyber Backend
		/// </summary>
		public interface IFyberContract {

				/// <summary>
				/// Register listener for callbacks.
				/// </summary>
				/// <param name="callback">A callback which requires the AdType</param>
				void RegisterAdListener(Action<AdType> callback);

				/// <summary>
				/// Unregister listener for callbacks.
				/// </summary>
				/// <param name="callback">A callback which requires the AdType</param>
				void UnregisterAdListener(Action<AdType> callback);

				/// <summary>
				/// Request a Rewarded Video.
				/// </summary>
				/// <param name="onRequestAdResult">On request ad result.</param>
				void RequestRewardedVideoAd(Action<RequestAdResult> onRequestAdResult);

				/// <summary>
				/// Gets a value indicating whether this instance is ready.
				/// This is decided by the backend and probably will never be false.
				/// </summary>
				/// <value><c>true</c> if this instance is ready; otherwise, <c>false</c>.</value>
				bool IsReady();

				/// <summary>
				/// Gets a value indicating whether this instance is ad available.
				/// </summary>
				/// <value><c>true</c> if this instance is ad available; otherwise, <c>false</c>.</value>
				bool IsAdAvailable();

				/// <summary>
				/// Shows the rewarded video ad.
				/// </summary>
				/// <param name="onShowAdResult">The callback, you can query ShowAdResult for details.</param>
				void ShowRewardedVideoAd(Action<ShowAdResult> onShowAdResult);
		}
}
