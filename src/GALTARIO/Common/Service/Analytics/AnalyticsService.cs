/*
 * Implements the analytics interface on top of the GameAnalytics SDK. Initialize creates the SDK's
 * scene object from the Service/GameAnalytics resource and then initializes the event helper.
 * Button and player events go through that helper. Errors, upgrades, purchases and level progress
 * call the SDK directly. GameStart and GameQuit record nothing.
 */
using UnityEngine;

using GALTARIO.Common.Model; // for ID
using GALTARIO.Common.Unity;
using GALTARIO.Game.Model; // for Storage
using GALTARIO.Game.Scene; // for Room class

namespace GALTARIO.Common.Service.Analytics
    {
    public class AnalyticsService : AbstractService, IAnalytics
        {
        private GameObject _analytics = null;
        // The button and player events are those of the fuller event set.
        private readonly GALTARIO.Game.Service.AnalyticsEvents _events = new GALTARIO.Game.Service.AnalyticsEvents();

        /// <summary>
        /// Replaces the base step without calling it, so it sets the flag itself, and Start won't
        /// run it twice. The scene object is kept across Uninitialize and reused by a later
        /// Initialize.
        /// </summary>
        public override void Initialize()
            {
            if( _analytics == null )
                {
                _analytics = Object.Instantiate( ResourceLoader.Load< GameObject >( "Service/GameAnalytics" ) ) as GameObject;
                }
            if( _initialized == false )
                {
                _initialized = true;
                _events.Initialize();
                }
            }

        public void ButtonClicked( string category, string name )
            {
            _events.ButtonClicked( category, name );
            }

        public void PlayerEvent( string category )
            {
            _events.PlayerEvent( category );
            }

        public void Error( ErrorSeverity severity, string message )
            {
            // The cast maps by numeric value, so each ErrorSeverity member must share its number
            // with the matching SDK severity.
            GameAnalyticsSDK.GA_Error.GAErrorSeverity severityConverted = ( GameAnalyticsSDK.GA_Error.GAErrorSeverity ) severity;
            GameAnalyticsSDK.GameAnalytics.NewErrorEvent ( severityConverted, message );
            }

        public void GameUpgraded( string from, string to )
            {
            // Upgrading from "a" to "b" sends the design event Application:Upgrade:a:b.
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent ( "Application:Upgrade:" + from + ":" + to );
            }

        /// <summary>
        /// The price is multiplied by 100 and truncated to an int, so 2.5 becomes 250. The currency
        /// code and product type come from the stored product, which must exist for productId.
        /// </summary>
        public void Purchase( string productId, string storeId, float price, string receipt )
            {
            // convert price to cents
            int convertedPrice = ( int ) ( price * 100 );

            // get the ProductModel from the productId
            GALTARIO.Common.Model.ProductModel product = Storage.GetProduct ( ID.StrToID ( productId ) );

            // register purchase
            GameAnalyticsSDK.GameAnalytics.NewBusinessEventGooglePlay ( product.CurrencyCode, convertedPrice, product.ProductType, product.Id.ToString(), storeId, receipt);
            }

        public void LevelStarted( string levelId )
            {
            // Progress is reported with the stored level's own id, so levelId must name a level
            // that Storage holds. LevelCompleted and LevelGameOver take the same path with
            // Complete and Fail status.
            GALTARIO.Game.Model.LevelModel level = Storage.GetLevel ( ID.StrToID ( levelId ) );
            GameAnalyticsSDK.GameAnalytics.NewProgressionEvent ( GameAnalyticsSDK.GA_Progression.GAProgressionStatus.GAProgressionStatusStart, ( string ) level.Id );
            }

        public void LevelCompleted( string levelId )
            {
            GALTARIO.Game.Model.LevelModel level = Storage.GetLevel ( ID.StrToID ( levelId ) );
            GameAnalyticsSDK.GameAnalytics.NewProgressionEvent ( GameAnalyticsSDK.GA_Progression.GAProgressionStatus.GAProgressionStatusComplete, ( string ) level.Id );
            }

        public void LevelGameOver( string levelId )
            {
            GALTARIO.Game.Model.LevelModel level = Storage.GetLevel ( ID.StrToID ( levelId ) );
            GameAnalyticsSDK.GameAnalytics.NewProgressionEvent ( GameAnalyticsSDK.GA_Progression.GAProgressionStatus.GAProgressionStatusFail, ( string ) level.Id );
            }

        public void GameStart(  ) {}
        public void GameQuit(  ) {}
        }
    }
