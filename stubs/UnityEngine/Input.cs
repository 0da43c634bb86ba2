// Stand-in for the Unity engine's Input: plain state that the start holds (keys, mouse buttons, touches, tilt), written from what the game's scripts call.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly Dictionary<KeyCode, int> pressedAt = new Dictionary<KeyCode, int>();
        static readonly Dictionary<KeyCode, int> releasedAt = new Dictionary<KeyCode, int>();
        static Touch[] current = new Touch[0];

        public static Vector3 mousePosition { get; set; }

        public static Vector3 acceleration { get; set; }

        // A key pressed between two frames is "down" during the next frame; a mouse button is KeyCode.Mouse0 + button.
        public static void SetKey(KeyCode key, bool isHeld)
        {
            if (isHeld && held.Add(key))
            {
                pressedAt[key] = Time.frameCount;
            }
            else if (!isHeld && held.Remove(key))
            {
                releasedAt[key] = Time.frameCount;
            }
        }

        public static void SetMouseButton(int button, bool isHeld)
        {
            SetKey(KeyCode.Mouse0 + button, isHeld);
        }

        public static void SetTouches(Touch[] touches)
        {
            current = touches ?? new Touch[0];
        }

        internal static void Clear()
        {
            held.Clear();
            pressedAt.Clear();
            releasedAt.Clear();
            current = new Touch[0];
            mousePosition = Vector3.zero;
            acceleration = Vector3.zero;
        }

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return pressedAt.TryGetValue(key, out int frame) && frame == Time.frameCount;
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return releasedAt.TryGetValue(key, out int frame) && frame == Time.frameCount;
        }

        public static bool GetMouseButton(int button)
        {
            return GetKey(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return GetKeyUp(KeyCode.Mouse0 + button);
        }

        // Straight from the keys, without smoothing; the mouse axes stay 0.
        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal":
                    return Axis(KeyCode.LeftArrow, KeyCode.A, KeyCode.RightArrow, KeyCode.D);
                case "Vertical":
                    return Axis(KeyCode.DownArrow, KeyCode.S, KeyCode.UpArrow, KeyCode.W);
                default:
                    return 0f;
            }
        }

        public static float GetAxisRaw(string axisName)
        {
            return GetAxis(axisName);
        }

        static float Axis(KeyCode negative, KeyCode negativeAlt, KeyCode positive, KeyCode positiveAlt)
        {
            return (GetKey(positive) || GetKey(positiveAlt) ? 1f : 0f) - (GetKey(negative) || GetKey(negativeAlt) ? 1f : 0f);
        }

        public static int touchCount
        {
            get { return current.Length; }
        }

        public static Touch[] touches
        {
            get { return (Touch[])current.Clone(); }
        }

        public static Touch GetTouch(int index)
        {
            return current[index];
        }
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
        public int tapCount;
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public enum KeyCode
    {
        None,
        Backspace,
        Tab,
        Return,
        Escape,
        Space,
        Delete,
        Insert,
        Home,
        End,
        PageUp,
        PageDown,
        Alpha0,
        Alpha1,
        Alpha2,
        Alpha3,
        Alpha4,
        Alpha5,
        Alpha6,
        Alpha7,
        Alpha8,
        Alpha9,
        A,
        B,
        C,
        D,
        E,
        F,
        G,
        H,
        I,
        J,
        K,
        L,
        M,
        N,
        O,
        P,
        Q,
        R,
        S,
        T,
        U,
        V,
        W,
        X,
        Y,
        Z,
        UpArrow,
        DownArrow,
        RightArrow,
        LeftArrow,
        LeftShift,
        RightShift,
        LeftControl,
        RightControl,
        LeftAlt,
        RightAlt,
        F1,
        F2,
        F3,
        F4,
        F5,
        F6,
        F7,
        F8,
        F9,
        F10,
        F11,
        F12,
        Mouse0,
        Mouse1,
        Mouse2,
        Mouse3,
        Mouse4,
        Mouse5,
        Mouse6
    }
}
