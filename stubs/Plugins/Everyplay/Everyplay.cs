// Stand-in for the Everyplay recording SDK: keeps the recording state and logs what it is given.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

public static class Everyplay
{
    private static bool recording;
    private static bool paused;

    public static readonly Dictionary<string, object> Metadata = new Dictionary<string, object>();

    // A listener hears on the next frame that recording is ready, as the SDK reports once it has started.
    public static event Action<bool> ReadyForRecording
    {
        add { Host.Post(() => value(true)); }
        // Removing does nothing, so a listener removed before the next frame still hears true,
        // where the SDK would no longer call it.
        remove { }
    }
    public static event Action RecordingStarted;
    public static event Action RecordingStopped;

    public static bool IsSupported() { return true; }
    public static bool IsRecordingSupported() { return true; }
    public static bool IsRecording() { return recording; }
    public static bool IsPaused() { return paused; }

    public static void StartRecording()
    {
        if (recording) return;
        recording = true;
        paused = false;
        Debug.Log("Everyplay: recording started");
        RecordingStarted?.Invoke();
    }

    public static void StopRecording()
    {
        if (!recording) return;
        recording = false;
        paused = false;
        Debug.Log("Everyplay: recording stopped");
        RecordingStopped?.Invoke();
    }

    public static void PauseRecording()
    {
        if (recording) paused = true;
        Debug.Log("Everyplay: recording paused");
    }

    public static void ResumeRecording()
    {
        paused = false;
        Debug.Log("Everyplay: recording resumed");
    }

    public static void SetMetadata(string key, object value)
    {
        Metadata[key] = value;
        Debug.Log("Everyplay: metadata " + key + " = " + value);
    }

    /// <summary>
    /// Only logs, unlike the SDK, which opens its sharing view.
    /// </summary>
    public static void ShowSharingModal() { Debug.Log("Everyplay: sharing modal"); }

    public static void ShowWithPath(string path) { Debug.Log("Everyplay: show " + path); }
}
