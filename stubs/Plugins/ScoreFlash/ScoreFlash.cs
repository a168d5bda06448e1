// Stand-in for the ScoreFlash plug-in: the ScoreFlash component (logs the messages pushed to it), ScoreMessage, ScoreFlashFollow3D.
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

    void Awake()
    {
        if (instance == null) instance = this;
    }

    void OnDestroy()
    {
        if (instance == this) instance = null;
    }

    // Nothing is kept, so nothing is cleared.
    public void Cleanup()
    {
    }

    // Where, in which colour and style a message shows is for the screen, which the stand-in has not.
    private ScoreMessage Push(object message)
    {
        var m = new ScoreMessage { Message = message };
        Debug.Log("ScoreFlash: " + m.Text);
        return m;
    }

    /// <summary>
    /// Every overload hands only the message on. Position, screen offset, follow target and queue
    /// id are dropped along with colour and style, so no message tracks a world object or waits in
    /// a queue as the plug-in's do.
    /// </summary>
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
