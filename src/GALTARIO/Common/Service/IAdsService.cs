/*
 * Interface for an ad service: initialize it, show an ad, and query support, readiness and display
 * state.
 */
namespace GALTARIO.Common.Service
{
    public interface IAdsService
    {
        void InitializeAd();
        void ShowAd();
        bool IsSupported();
        bool IsInitialized();
        bool IsReady();
        bool IsShowing();
    }
}
