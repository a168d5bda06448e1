/*
 * Global static slots that hold one instance of each shared service, such as Photon, persistence,
 * HTTP, analytics, store and Facebook.
 */
using GALTARIO.Common.Service.Achievement;
using GALTARIO.Common.Service.Analytics;
using GALTARIO.Common.Service.Facebook;
using GALTARIO.Common.Service.Http;
using GALTARIO.Common.Service.Record;
using GALTARIO.Common.Service.Store;
using GALTARIO.Game.Service.PhotonPUN;
using GALTARIO.Game.Service.Persistence;

namespace GALTARIO.Common.Service
{
    public static class ServiceLocator
    {
        /// <summary>
        /// These are public fields rather than properties, so any code can replace a service at any
        /// time, and each stays null until something assigns it.
        /// </summary>
        public static IPhotonService Photon;
        public static Persistence Persistence;
        public static HttpService HTTP;
        public static AnalyticsService Analytics;
        public static OpenIABStore Store;
        public static IAchievementService Achievements;
        public static IWizzo Wizzo;
        public static IAdsService Ads;
        public static IFyberContract Fyber;
        public static IRecordService Record;
        public static IFacebook Facebook;
    }
}
