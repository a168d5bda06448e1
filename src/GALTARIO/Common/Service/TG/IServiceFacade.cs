using GALTARIO.Common.Service.Achievement;

namespace GALTARIO.Common.Service.TG
{
    /// <summary>
    /// A game platform: signing in, then its clients. The sign-in callback is the plain
    /// GALTARIO.Common.Service.ServiceCallback that AchievementService passes.
    /// </summary>
    public interface IServiceFacade
    {
        AchievementClient Achievements { get; }
        GALTARIO.Common.Service.ServiceCallback onProviderSignIn { get; set; }
        ServiceCallbackError onProviderSignInError { get; set; }
        bool IsConnected { get; }
        void SignIn();
    }
}
