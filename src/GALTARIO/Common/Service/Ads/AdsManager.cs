/*
 * Puts the static Unity Ads API behind the service interface. InitializeAd must run before an ad
 * is shown, because it wires the show result to adShowPostSteps. ShowAd does nothing until an ad
 * is ready. OnAdShown fires only for a Finished result, so skipped or failed ads trigger no
 * handler.
 */
using UnityEngine;
using UnityEngine.Advertisements;

using System;

namespace GALTARIO.Common.Service.Ads
    {
    public class AdsManager : AbstractService, IAdsService 
        {
        protected ShowOptions unityAdOpt = new ShowOptions();
        /// <summary>
        /// A public delegate field: subscribers add and remove handlers directly, and it is invoked
        /// only from adShowPostSteps.
        /// </summary>
        public Action OnAdShown;

        public bool IsSupported()
            {
            return UnityAdSupported();
            }
        
        public bool IsInitialized()
            {
            return UnityAdInitialized();
            }
        
        public bool IsReady()
            {
            return UnityAdReady();
            }

        public bool IsShowing()
            {
            return UnityAdShowing();
            }

        public void InitializeAd()
            {
            if( IsSupported() ) InitUnityAd();
            else XDebug.Log( "Platform not Supported" );
            }
        
        public void ShowAd()
            {
            if( IsReady() ) ShowUnityAd();
            }

        #region Unity Ads
        void InitUnityAd() 
            {
            // The second argument turns Unity Ads test mode off.
            Advertisement.Initialize ( "YOUR_UNITY_ADS_GAME_ID", false );
            unityAdOpt.resultCallback = result => adShowPostSteps( result ); // prevent warning: comparing a delegate created to a method group...
            }
        
        void ShowUnityAd() 
            {
            Advertisement.Show( null, unityAdOpt );
            }

        bool UnityAdSupported()
            {
            return Advertisement.isSupported;
            }
        
        bool UnityAdInitialized()
            {
            return Advertisement.isInitialized;
            }
        
        bool UnityAdReady()
            {
            return Advertisement.IsReady();
            }
        
        bool UnityAdShowing()
            {
            return Advertisement.isShowing;
            }

        private void adShowPostSteps( ShowResult result )
            {
            // Skipped and Failed results fall through here and leave any subscribed handlers in
            // place for a later ad.
            if( result == ShowResult.Finished && OnAdShown != null ) OnAdShown ();
            }
        #endregion
        }
    }
