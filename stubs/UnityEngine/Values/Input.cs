// Stand-in for the Unity engine: Input (keys, buttons, axes, mouse, touches as the host sets them), Touch, TouchPhase.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        // Held / went down this frame / went up this frame; changes queued by the host land on the next frame.
        sealed class Switches<T>
        {
            readonly HashSet<T> held = new HashSet<T>(), down = new HashSet<T>(), up = new HashSet<T>();
            readonly List<(T key, bool down, int delay)> pending = new List<(T, bool, int)>();

            public void Queue(T key, bool isDown, int delay) => pending.Add((key, isDown, delay));
            public bool Held(T k) => held.Contains(k);
            public bool Down(T k) => down.Contains(k);
            public bool Up(T k) => up.Contains(k);
            public bool AnyHeld => held.Count > 0;
            public bool AnyDown => down.Count > 0;
            public void Clear() { held.Clear(); down.Clear(); up.Clear(); pending.Clear(); }

            public void Advance()
            {
                down.Clear(); up.Clear();
                for (int i = 0; i < pending.Count; i++)
                {
                    var p = pending[i];
                    if (p.delay > 0) { pending[i] = (p.key, p.down, p.delay - 1); continue; }
                    if (p.down) { if (held.Add(p.key)) down.Add(p.key); }
                    else if (held.Remove(p.key)) up.Add(p.key);
                    pending.RemoveAt(i--);
                }
            }
        }

        static readonly object sync = new object();
        static readonly Switches<KeyCode> keys = new Switches<KeyCode>();
        static readonly Dictionary<string, float> axisOverride = new Dictionary<string, float>();
        static readonly Dictionary<string, float> smoothed = new Dictionary<string, float>();
        static Vector3 mouse, lastMouse, mouseDelta;
        static Touch[] touchList = new Touch[0], pendingTouches;

        // Unity's default input axes: buttons and keyboard axes.
        static readonly Dictionary<string, KeyCode[]> buttonKeys = new Dictionary<string, KeyCode[]>
        {
            ["Fire1"] = new[] { KeyCode.LeftControl, KeyCode.Mouse0 },
            ["Fire2"] = new[] { KeyCode.LeftAlt, KeyCode.Mouse1 },
            ["Fire3"] = new[] { KeyCode.LeftShift, KeyCode.Mouse2 },
            ["Jump"] = new[] { KeyCode.Space },
            ["Submit"] = new[] { KeyCode.Return, KeyCode.KeypadEnter },
            ["Cancel"] = new[] { KeyCode.Escape },
        };
        static readonly Dictionary<string, KeyCode[]> axisKeys = new Dictionary<string, KeyCode[]>
        {
            ["Horizontal"] = new[] { KeyCode.LeftArrow, KeyCode.A, KeyCode.RightArrow, KeyCode.D },
            ["Vertical"] = new[] { KeyCode.DownArrow, KeyCode.S, KeyCode.UpArrow, KeyCode.W },
        };
        const float AxisSensitivity = 3f, AxisGravity = 3f, MouseSensitivity = 0.1f;

        /// <summary>
        /// Always true in this stub, unlike Unity, which reports whether a mouse is actually
        /// detected.
        /// </summary>
        public static bool mousePresent => true;

        public static bool GetKey(KeyCode key) { lock (sync) return keys.Held(key); }
        public static bool GetKeyDown(KeyCode key) { lock (sync) return keys.Down(key); }
        public static bool GetKeyUp(KeyCode key) { lock (sync) return keys.Up(key); }

        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        public static bool anyKey { get { lock (sync) return keys.AnyHeld; } }
        public static bool anyKeyDown { get { lock (sync) return keys.AnyDown; } }

        /// <summary>
        /// A name missing from buttonKeys reads false here, in GetButtonDown and GetButtonUp too,
        /// unlike Unity, which throws an ArgumentException for a button that is not set up in the
        /// input settings.
        /// </summary>
        public static bool GetButton(string name) { lock (sync) return AnyKey(name, keys.Held); }
        public static bool GetButtonDown(string name) { lock (sync) return AnyKey(name, keys.Down); }
        public static bool GetButtonUp(string name) { lock (sync) return AnyKey(name, keys.Up); }

        static bool AnyKey(string name, Func<KeyCode, bool> test)
        {
            if (!buttonKeys.TryGetValue(name, out var ks)) return false;
            foreach (var k in ks) if (test(k)) return true;
            return false;
        }

        // Names the project's own input settings define read 0 unless the host sets them.
        public static float GetAxis(string name)
        {
            lock (sync)
            {
                if (axisOverride.TryGetValue(name, out float v)) return v;
                if (axisKeys.ContainsKey(name)) return smoothed.TryGetValue(name, out v) ? v : 0f;
                if (name == "Mouse X") return mouseDelta.x * MouseSensitivity;
                if (name == "Mouse Y") return mouseDelta.y * MouseSensitivity;
                // An axis name that is neither set by the host nor listed here reads 0, unlike
                // Unity, which throws an ArgumentException for an axis that is not set up.
                return AnyKey(name, keys.Held) ? 1f : 0f;
            }
        }

        static float RawKeyAxis(string name)
        {
            var k = axisKeys[name];
            return (keys.Held(k[2]) || keys.Held(k[3]) ? 1f : 0f) - (keys.Held(k[0]) || keys.Held(k[1]) ? 1f : 0f);
        }

        public static Touch[] touches { get { lock (sync) return (Touch[])touchList.Clone(); } }
        public static int touchCount { get { lock (sync) return touchList.Length; } }

        /// <summary>
        /// Always empty in this stub, whereas Unity lists the connected joysticks.
        /// </summary>
        public static string[] GetJoystickNames() => new string[0];

        // Called by the frame loop at the start of every frame.
        internal static void Advance()
        {
            lock (sync)
            {
                keys.Advance();
                mouseDelta = mouse - lastMouse;
                lastMouse = mouse;
                foreach (var name in axisKeys.Keys)
                {
                    float target = RawKeyAxis(name), v = smoothed.TryGetValue(name, out float s) ? s : 0f, step = StandIn.Host.FrameTime;
                    if (target != 0f && v != 0f && Math.Sign(target) != Math.Sign(v)) v = 0f;
                    smoothed[name] = target != 0f ? Mathf.MoveTowards(v, target, AxisSensitivity * step) : Mathf.MoveTowards(v, 0f, AxisGravity * step);
                }
                if (pendingTouches != null) { touchList = pendingTouches; pendingTouches = null; }
                else
                {
                    var next = new List<Touch>();
                    foreach (var t in touchList)
                        if (t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
                            next.Add(new Touch { fingerId = t.fingerId, position = t.position, phase = TouchPhase.Stationary });
                    touchList = next.ToArray();
                }
            }
        }

        internal static void Reset()
        {
            lock (sync)
            {
                keys.Clear(); axisOverride.Clear(); smoothed.Clear();
                mouse = lastMouse = mouseDelta = Vector3.zero;
                touchList = new Touch[0]; pendingTouches = null;
            }
        }

        internal static void QueueKey(KeyCode k, bool down, int delay) { lock (sync) keys.Queue(k, down, delay); }
        internal static void SetAxis(string name, float v) { lock (sync) axisOverride[name] = v; }
        internal static void SetMouse(Vector3 p) { lock (sync) mouse = p; }
        internal static void SetTouches(Touch[] t) { lock (sync) pendingTouches = (Touch[])t.Clone(); }
    }
}
