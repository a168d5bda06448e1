// Stand-in for the ScoreFlash plug-in: the ScoreFlash component (keeps and logs the messages pushed to it), ScoreMessage, ScoreFlashFollow3D.
using System.Collections.Generic;
using NarayanaGames.ScoreFlashComponent;
using UnityEngine;

namespace NarayanaGames.ScoreFlashComponent
{
    public class ScoreMessage
    {
        public object Message;

        public string Text { get { return Message == null ? "" : Message.ToString(); } }
        public override string ToString() { return Text; }
    }

    public class ScoreFlashFollow3D : MonoBehaviour
    {
    }
}

public class ScoreFlash : MonoBehaviour, IScoreFlash
{
    private static ScoreFlash instance;
    public static IScoreFlash Instance { get { return instance; } }

    public const int Kept = 20;
    public readonly List<ScoreMessage> Messages = new List<ScoreMessage>();

    void Awake()
    {
        if (instance == null) instance = this;
    }

    void OnDestroy()
    {
        if (instance == this) instance = null;
    }

    public void Cleanup()
    {
        Messages.Clear();
    }

    // Where, in which colour and style a message shows is for the screen, which the stand-in has not.
    private ScoreMessage Push(object message)
    {
        var m = new ScoreMessage { Message = message };
        Messages.Add(m);
        if (Messages.Count > Kept) Messages.RemoveAt(0);
        Debug.Log("ScoreFlash: " + m.Text);
        return m;
    }

    public ScoreMessage PushLocal(object message) { return Push(message); }
    public ScoreMessage PushLocal(object message, Color color) { return Push(message); }
    public ScoreMessage PushLocal(object message, GUIStyle style) { return Push(message); }
    public ScoreMessage PushLocal(object message, GUIStyle style, GUIStyle styleHighDensity) { return Push(message); }
    public ScoreMessage PushLocal(object message, GUIStyle style, GUIStyle styleHighDensity, int messageQueueID) { return Push(message); }
    public ScoreMessage PushLocal(object message, Color color, int messageQueueID) { return Push(message); }
    public ScoreMessage PushScreen(Vector2 screenPosition, object message) { return Push(message); }
    public ScoreMessage PushScreen(Vector2 screenPosition, object message, Color color) { return Push(message); }
    public ScoreMessage PushScreen(Vector2 screenPosition, object message, GUIStyle style) { return Push(message); }
    public ScoreMessage PushScreen(Vector2 screenPosition, object message, GUIStyle style, GUIStyle styleHighDensity) { return Push(message); }
    public ScoreMessage PushScreen(Vector2 screenPosition, object message, GUIStyle style, GUIStyle styleHighDensity, int messageQueueID) { return Push(message); }
    public ScoreMessage PushScreen(Vector2 screenPosition, object message, Color color, int messageQueueID) { return Push(message); }
    public ScoreMessage PushWorld(Vector3 worldPosition, Vector2 screenOffset, object message) { return Push(message); }
    public ScoreMessage PushWorld(Vector3 worldPosition, Vector2 screenOffset, object message, Color color) { return Push(message); }
    public ScoreMessage PushWorld(Vector3 worldPosition, Vector2 screenOffset, object message, GUIStyle style) { return Push(message); }
    public ScoreMessage PushWorld(Vector3 worldPosition, Vector2 screenOffset, object message, GUIStyle style, GUIStyle styleHighDensity) { return Push(message); }
    public ScoreMessage PushWorld(Vector3 worldPosition, Vector2 screenOffset, object message, GUIStyle style, GUIStyle styleHighDensity, int messageQueueID) { return Push(message); }
    public ScoreMessage PushWorld(Vector3 worldPosition, Vector2 screenOffset, object message, Color color, int messageQueueID) { return Push(message); }
    public ScoreMessage PushWorld(ScoreFlashFollow3D follow3D, object message) { return Push(message); }
    public ScoreMessage PushWorld(ScoreFlashFollow3D follow3D, object message, Color color) { return Push(message); }
    public ScoreMessage PushWorld(ScoreFlashFollow3D follow3D, object message, GUIStyle style) { return Push(message); }
    public ScoreMessage PushWorld(ScoreFlashFollow3D follow3D, object message, GUIStyle style, GUIStyle styleHighDensity) { return Push(message); }
}
