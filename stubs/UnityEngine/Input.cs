// Stand-in for the Unity engine's Input: plain state that the start holds (keys, mouse buttons, touches, tilt), written from what the game's scripts call.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly Dictionary<KeyCode, int> pressedAt = new Dictionary<KeyCode, int>();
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
            else if (!isHeld)
            {
                held.Remove(key);
            }
        }

        public static void SetMouseButton(int button, bool isHeld)
        {
            SetKey(KeyCode.Mouse0 + button, isHeld);
        }

        internal static void Clear()
        {
            held.Clear();
            pressedAt.Clear();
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

        public static bool GetMouseButton(int button)
        {
            return GetKey(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button);
        }

        // Straight from the keys, without smoothing; the mouse axes stay 0.
        public static float GetAxis(string axisName)
        {
            // Any name other than these two gives 0 here, whereas Unity throws an
            // ArgumentException for an axis not set up in its input manager.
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

        static float Axis(KeyCode negative, KeyCode negativeAlt, KeyCode positive, KeyCode positiveAlt)
        {
            return (GetKey(positive) || GetKey(positiveAlt) ? 1f : 0f) - (GetKey(negative) || GetKey(negativeAlt) ? 1f : 0f);
        }

        public static int touchCount
        {
            // Only Clear writes current, so touchCount stays 0 and GetTouch fails for every index,
            // unlike Unity, which reports the screen's touches.
            get { return current.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return current[index];
        }
    }

    public struct Touch
    {
        public Vector2 deltaPosition;
    }

    public enum KeyCode
    {
        Space,
        A,
        D,
        F,
        G,
        L,
        R,
        S,
        W,
        UpArrow,
        DownArrow,
        RightArrow,
        LeftArrow,
        LeftShift,
        LeftControl,
        Mouse0
    }
}
