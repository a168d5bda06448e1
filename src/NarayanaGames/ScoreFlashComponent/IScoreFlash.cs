/*
 * Interface for pushing messages to a score flash display, where each push returns a ScoreMessage.
 * The overloads fall into three positioning families: local, at a screen position, and in the
 * world, either at a position with a screen offset or following a ScoreFlashFollow3D. Within each
 * family, styling is set by a color or by a GUIStyle with an optional high-density GUIStyle. Some
 * overloads also take a message queue id.
 */
namespace NarayanaGames.ScoreFlashComponent
{
    public interface IScoreFlash
    {
        void Cleanup();
        ScoreMessage PushLocal(object message);
        ScoreMessage PushLocal(object message, UnityEngine.Color color);
        ScoreMessage PushLocal(object message, UnityEngine.GUIStyle style);
        /// <summary>
        /// styleHighDensity is a second GUIStyle passed right after the regular style.
        /// </summary>
        ScoreMessage PushLocal(object message, UnityEngine.GUIStyle style, UnityEngine.GUIStyle styleHighDensity);
        /// <summary>
        /// messageQueueID comes only after the style pair or after a color, never on its own.
        /// </summary>
        ScoreMessage PushLocal(object message, UnityEngine.GUIStyle style, UnityEngine.GUIStyle styleHighDensity, int messageQueueID);
        ScoreMessage PushLocal(object message, UnityEngine.Color color, int messageQueueID);
        /// <summary>
        /// Screen overloads take a Vector2 screen position before the message.
        /// </summary>
        ScoreMessage PushScreen(UnityEngine.Vector2 screenPosition, object message);
        ScoreMessage PushScreen(UnityEngine.Vector2 screenPosition, object message, UnityEngine.Color color);
        ScoreMessage PushScreen(UnityEngine.Vector2 screenPosition, object message, UnityEngine.GUIStyle style);
        ScoreMessage PushScreen(UnityEngine.Vector2 screenPosition, object message, UnityEngine.GUIStyle style, UnityEngine.GUIStyle styleHighDensity);
        ScoreMessage PushScreen(UnityEngine.Vector2 screenPosition, object message, UnityEngine.GUIStyle style, UnityEngine.GUIStyle styleHighDensity, int messageQueueID);
        ScoreMessage PushScreen(UnityEngine.Vector2 screenPosition, object message, UnityEngine.Color color, int messageQueueID);
        /// <summary>
        /// World overloads take a Vector3 world position plus a Vector2 screen offset.
        /// </summary>
        ScoreMessage PushWorld(UnityEngine.Vector3 worldPosition, UnityEngine.Vector2 screenOffset, object message);
        ScoreMessage PushWorld(UnityEngine.Vector3 worldPosition, UnityEngine.Vector2 screenOffset, object message, UnityEngine.Color color);
        ScoreMessage PushWorld(UnityEngine.Vector3 worldPosition, UnityEngine.Vector2 screenOffset, object message, UnityEngine.GUIStyle style);
        ScoreMessage PushWorld(UnityEngine.Vector3 worldPosition, UnityEngine.Vector2 screenOffset, object message, UnityEngine.GUIStyle style, UnityEngine.GUIStyle styleHighDensity);
        ScoreMessage PushWorld(UnityEngine.Vector3 worldPosition, UnityEngine.Vector2 screenOffset, object message, UnityEngine.GUIStyle style, UnityEngine.GUIStyle styleHighDensity, int messageQueueID);
        ScoreMessage PushWorld(UnityEngine.Vector3 worldPosition, UnityEngine.Vector2 screenOffset, object message, UnityEngine.Color color, int messageQueueID);
        /// <summary>
        /// Unlike the position-based overloads, the follow-target overloads never take a message
        /// queue id.
        /// </summary>
        ScoreMessage PushWorld(ScoreFlashFollow3D follow3D, object message);
        ScoreMessage PushWorld(ScoreFlashFollow3D follow3D, object message, UnityEngine.Color color);
        ScoreMessage PushWorld(ScoreFlashFollow3D follow3D, object message, UnityEngine.GUIStyle style);
        ScoreMessage PushWorld(ScoreFlashFollow3D follow3D, object message, UnityEngine.GUIStyle style, UnityEngine.GUIStyle styleHighDensity);
    }
}
