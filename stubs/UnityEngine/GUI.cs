// Stand-in for the engine's immediate-mode GUI: one pass a frame, a button fires on the frame whose
// mouse release lies inside it, and every call is recorded for the host's `show`. No drawing, no engine code.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUIStyle
    {
        public string name = "";
    }

    // One drawn control; Rect is in screen pixels with the origin bottom left, like the mouse.
    public struct Control
    {
        public string Kind, Text, Style;
        public Rect Rect;
    }

    public static class GUI
    {
        public static Matrix4x4 matrix = Matrix4x4.identity;
        public static GUISkin skin;
        static Device device;
        static bool pointerUp;
        static Vector2 pointer;
        static readonly Stack<Vector2> origins = new Stack<Vector2>();

        internal static void Pass(Device d, List<MonoBehaviour> live)
        {
            device = d;
            pointer = new Vector2(d.Mouse.x, d.Height - d.Mouse.y);
            pointerUp = d.Released[0];
            foreach (MonoBehaviour b in live)
            {
                matrix = Matrix4x4.identity;
                skin = null;
                origins.Clear();
                Device.Send(b, "OnGUI");
            }
        }

        // GUI rectangle (top-left origin, inside the open groups) to screen, through the matrix.
        static Rect Place(Rect r)
        {
            Vector2 o = origins.Count > 0 ? origins.Peek() : Vector2.zero;
            Vector3 a = matrix.MultiplyPoint(new Vector3(r.x + o.x, r.y + o.y, 0f));
            Vector3 b = matrix.MultiplyPoint(new Vector3(r.xMax + o.x, r.yMax + o.y, 0f));
            return new Rect(a.x, a.y, b.x - a.x, b.y - a.y);
        }

        static bool Hit(Rect screen)
        {
            if (!pointerUp || !screen.Contains(pointer)) return false;
            pointerUp = false;
            return true;
        }

        static Rect Record(string kind, string text, GUIStyle style, Rect r)
        {
            Rect screen = Place(r);
            device.Drawn.Add(new Control
            {
                Kind = kind, Text = text ?? "", Style = style == null ? "" : style.name,
                Rect = new Rect(screen.x, device.Height - screen.yMax, screen.width, screen.height)
            });
            return screen;
        }

        public static bool Button(Rect position, string text) { return Button(position, text, null); }
        public static bool Button(Rect position, string text, GUIStyle style) { return Hit(Record("Button", text, style, position)); }
        public static void Label(Rect position, string text) { Record("Label", text, null, position); }
        public static void Label(Rect position, string text, GUIStyle style) { Record("Label", text, style, position); }
        public static void Label(Rect position, Texture image) { Label(position, image, null); }
        public static void Label(Rect position, Texture image, GUIStyle style) { Record("Label", image == null ? "" : image.name, style, position); }
        public static void Box(Rect position, string text) { Record("Box", text, null, position); }
        public static void Box(Rect position, string text, GUIStyle style) { Record("Box", text, style, position); }

        // A clicked field takes focus; the focused field takes the text the host types.
        public static string TextField(Rect position, string text, int maxLength, GUIStyle style)
        {
            Rect screen = Place(position);
            if (Hit(screen)) device.focus = screen;
            if (device.Typed != null && device.focus.HasValue && device.focus.Value.Equals(screen))
            {
                text = device.Typed.Length > maxLength ? device.Typed.Substring(0, maxLength) : device.Typed;
                device.Typed = null;
            }
            Record("TextField", text, style, position);
            return text;
        }

        /// <summary>
        /// Groups here only shift the origin of what lies inside them; Unity also clips that
        /// content to the group's rectangle, which this stub does not.
        /// </summary>
        public static void BeginGroup(Rect position) { Open(new Vector2(position.x, position.y)); }
        public static void EndGroup() { origins.Pop(); }

        /// <summary>
        /// The scroll position comes back unchanged and the view is neither clipped nor scrolled by
        /// input, unlike Unity, which returns the new position as the user drags or wheels it.
        /// </summary>
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
        {
            Open(new Vector2(position.x, position.y) - scrollPosition);
            return scrollPosition;
        }

        public static void EndScrollView() { origins.Pop(); }

        static void Open(Vector2 offset)
        {
            origins.Push((origins.Count > 0 ? origins.Peek() : Vector2.zero) + offset);
        }
    }
}
