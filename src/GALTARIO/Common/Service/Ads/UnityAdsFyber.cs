/*
 * Answers rewarded-video requests from the state of Unity Ads and plays the ad, turning Unity's
 * results into the contract's. A request reads two flags: whether Unity Ads is initialised, and
 * whether its default placement is ready. Listeners hear only of an available ad, and hear it
 * before the request's own callback runs.
 */
using System;
using UnityEngine.Advertisements;

namespace GALTARIO.Common.Service.Ads
    {
    /// <summary>
    /// Rewarded video (the Fyber contract) over Unity Ads, which AdsManager initialises. The listeners hear of
    /// each ad that a request finds available.
    /// </summary>
    public class UnityAdsFyber : IFyberContract
        {
        /// <summary>
        /// Multicast delegate, null while no listener is registered.
        /// </summary>
        private Action< AdType > adListener;

        public void RegisterAdListener( Action< AdType > callback )
            {
            adListener += callback;
            }

        public void UnregisterAdListener( Action< AdType > callback )
            {
            adListener -= callback;
            }

        public void RequestRewardedVideoAd( Action< RequestAdResult > onRequestAdResult )
            {
            // The initialisation check comes first, so an uninitialised SDK reports RequestFailed
            // rather than AdNotAvailable.
            RequestAdResult result = !IsReady() ? RequestAdResult.RequestFailed
                : IsAdAvailable() ? RequestAdResult.AdAvailable : RequestAdResult.AdNotAvailable;

            if( result == RequestAdResult.AdAvailable && adListener != null ) adListener( AdType.REWARDED_VIDEO );
            if( onRequestAdResult != null ) onRequestAdResult( result );
            }

        public bool IsReady()
            {
            return Advertisement.isInitialized;
            }

        public bool IsAdAvailable()
            {
            return Advertisement.IsReady();
            }

        public void ShowRewardedVideoAd( Action< ShowAdResult > onShowAdResult )
            {
            ShowOptions options = new ShowOptions();
            options.resultCallback = result =>
                {
                // Finished maps to AdFinished and Skipped to AdSkipped; any other result, such as
                // Failed, becomes RequestError.
                if( onShowAdResult != null ) onShowAdResult( result == ShowResult.Finished ? ShowAdResult.AdFinished
                    : result == ShowResult.Skipped ? ShowAdResult.AdSkipped : ShowAdResult.RequestError );
                };
            // A null placement uses the default placement.
            Advertisement.Show( null, options );
            }
        }
    }
