/*
 * Service lifecycle interface with initialize, start, stop and uninitialize steps, a running flag,
 * and Action<bool> run-state listeners.
 */
using System;

namespace GALTARIO.Common.Service
{
    public interface IService
    {
        void Initialize();

        void Start();

        void Stop();

        void Uninitialize();

        bool IsRunning { get; }

        void RegisterRunStateListener(Action<bool> callback);

        void UnregisterRunStateListener(Action<bool> callback);
    }
}
