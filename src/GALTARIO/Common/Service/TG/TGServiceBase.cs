namespace GALTARIO.Common.Service.TG
{
    /// <summary>
    /// Base of the platform clients behind a facade: Start loads what the client needs, then calls
    /// onServiceReady, or onServiceError with the reason.
    /// </summary>
    public abstract class TGServiceBase
    {
        public ServiceCallback onServiceReady;
        public ServiceCallbackError onServiceError;

        public abstract void Start();
    }
}
