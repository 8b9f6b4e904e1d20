// Stand-in for UnityEngine immediate-mode GUI (GUI, GUIStyle): nothing is drawn; the labels of the
// latest frame are kept in GUI.Drawn with their screen rects (group offsets applied) for the host to read.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUIStyle
    {
    }

    public static class GUI
    {
        private static readonly Stack<Vector2> _groups = new Stack<Vector2>();
        private static readonly List<(Rect rect, string text)> _drawn = new List<(Rect rect, string text)>();
        private static int _frame = -1;

        // What the current frame's OnGUI calls drew; emptied when a new frame starts.
        public static List<(Rect rect, string text)> Drawn
        {
            get
            {
                Sync();
                return _drawn;
            }
        }

        public static void BeginGroup(Rect position)
        {
            Sync();
            Vector2 offset = Offset();
            _groups.Push(new Vector2(offset.x + position.x, offset.y + position.y));
        }

        public static void EndGroup()
        {
            _groups.Pop();
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Sync();
            Vector2 offset = Offset();
            _drawn.Add((new Rect(offset.x + position.x, offset.y + position.y, position.width, position.height), text));
        }

        private static void Sync()
        {
            if (_frame != Time.frameCount)
            {
                _frame = Time.frameCount;
                _drawn.Clear();
                _groups.Clear();
            }
        }

        private static Vector2 Offset()
        {
            return _groups.Count > 0 ? _groups.Peek() : Vector2.zero;
        }
    }
}
