// Stand-in for the Unity engine: the host's input API (what the player's devices would send).
namespace UnityEngine.StandIn
{
    public static partial class Host
    {
        public static void KeyDown(KeyCode k) => Input.QueueKey(k, true, 0);
        public static void KeyUp(KeyCode k) => Input.QueueKey(k, false, 0);
        // Down on the next frame, up on the frame after.
        public static void Press(KeyCode k) { Input.QueueKey(k, true, 0); Input.QueueKey(k, false, 1); }
        public static void SetAxis(string name, float v) => Input.SetAxis(name, v);
        public static void SetMouse(Vector3 position) => Input.SetMouse(position);
        // Touches seen from the next frame; afterwards Began/Moved read Stationary and Ended/Canceled are gone.
        public static void SetTouches(params Touch[] touches) => Input.SetTouches(touches);
    }
}
