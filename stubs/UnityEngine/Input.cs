// Stand-in for Unity's engine (UnityEngine): Input, Touch, TouchPhase and KeyCode. The host feeds one pointer
// (mouse and finger at once) and key presses; each frame derives the edges and the touch phase from them.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity lists no touches for a mouse, but here button 0 also yields touch 0, whose phase is
    /// never Canceled. Buttons other than 0 always read false, whereas Unity also reports the right
    /// and middle buttons.
    /// </summary>
    public enum KeyCode { None = 0, Escape = 27 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static Vector2 nextPosition;
        internal static bool nextDown;
        internal static readonly HashSet<KeyCode> nextKeys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static Vector2 position, lastPosition;
        static bool down, wasDown;
        static Touch[] current = new Touch[0];

        public static Vector3 mousePosition { get { return position; } }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down && !wasDown; }
        public static bool GetMouseButton(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !down && wasDown; }
        public static int touchCount { get { return current.Length; } }
        public static Touch[] touches { get { return (Touch[])current.Clone(); } }
        public static Touch GetTouch(int index) { return current[index]; }

        internal static void Advance()
        {
            wasDown = down;
            lastPosition = position;
            down = nextDown;
            position = nextPosition;
            keys.Clear();
            keys.UnionWith(nextKeys);
            nextKeys.Clear();
            if (!down && !wasDown)
            {
                current = new Touch[0];
                return;
            }
            TouchPhase phase = !wasDown ? TouchPhase.Began : !down ? TouchPhase.Ended
                : position != lastPosition ? TouchPhase.Moved : TouchPhase.Stationary;
            current = new[] { new Touch { fingerId = 0, position = position, phase = phase } };
        }

        internal static void Reset()
        {
            nextPosition = position = lastPosition = Vector2.zero;
            nextDown = down = wasDown = false;
            nextKeys.Clear();
            keys.Clear();
            current = new Touch[0];
        }
    }
}
