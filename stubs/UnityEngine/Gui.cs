// Stand-in for the Unity engine's immediate-mode GUI (UnityEngine.GUI, GUILayout, GUISkin, GUIStyle, Event).
// Every control is recorded in the frame's draw list; a button is pressed when the player's click names it
// (its text without the spaces around it, else its texture's name, else its style's name). While a modal window was shown in the last
// frame, only controls inside a window take the click. As in Unity, a control outside OnGUI throws.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUIStyle
    {
        public string name;
        public GUIStyle(string name) { this.name = name; }
        public static implicit operator GUIStyle(string str) { return GUI.skin.GetStyle(str); }
    }

    public class GUISkin : Object
    {
        readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>();

        public GUIStyle GetStyle(string styleName)
        {
            // A name the skin lacks gets a new, empty style here. Unity's GetStyle logs a warning
            // and returns the skin's error style instead.
            if (!styles.TryGetValue(styleName, out var style)) styles[styleName] = style = new GUIStyle(styleName);
            return style;
        }
    }

    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

    public enum EventType { KeyDown, KeyUp, Repaint }

    public class Event
    {
        public EventType type = EventType.Repaint;
        public KeyCode keyCode;
        public static Event current = new Event();
    }

    public class GUILayoutOption { }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static GUISkin skin = new GUISkin();
        public static Matrix4x4 matrix;

        internal static readonly List<string> drawn = new List<string>();
        internal static string click;
        internal static bool modalShown, modalLastFrame, inOnGUI;
        static int depth;

        internal static void BeginFrame()
        {
            drawn.Clear();
            modalLastFrame = modalShown;
            modalShown = false;
            depth = 0;
        }

        internal static void CheckOnGUI()
        {
            if (!inOnGUI) throw new ArgumentException("You can only call GUI functions from inside OnGUI.");
        }

        internal static void Draw(string kind, string text, Texture image, GUIStyle style)
        {
            CheckOnGUI();
            string what = !string.IsNullOrEmpty(text) ? "\"" + text.Replace("\n", "\\n") + "\"" : image ? image.name : "";
            drawn.Add(new string(' ', 2 * depth) + kind + (what != "" ? " " + what : "") + (style != null ? " (" + style.name + ")" : ""));
        }

        internal static bool Press(string text, Texture image, GUIStyle style)
        {
            Draw("Button", text, image, style);
            string name = !string.IsNullOrEmpty(text) ? text : image ? image.name : style?.name;
            if (click == null || click != name?.Trim() || (modalLastFrame && depth == 0)) return false;
            click = null;
            return true;
        }

        /// <summary>
        /// The rectangle is ignored: a button is hit by its name, never by the pointer's position,
        /// so Input.mousePosition plays no part.
        /// </summary>
        public static bool Button(Rect position, string text, GUIStyle style) { return Press(text, null, style); }
        public static bool Button(Rect position, string text) { return Press(text, null, null); }
        public static bool Button(Rect position, Texture image) { return Press(null, image, null); }
        public static bool Button(Rect position, Texture image, GUIStyle style) { return Press(null, image, style); }

        public static void Label(Rect position, string text, GUIStyle style) { Draw("Label", text, null, style); }
        public static void Label(Rect position, Texture image) { Draw("Label", null, image, null); }
        public static void Box(Rect position, string text) { Draw("Box", text, null, null); }
        public static void Box(Rect position, string text, GUIStyle style) { Draw("Box", text, null, style); }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { Draw("Texture", null, image, null); }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            Draw("Window", text, null, null);
            depth++;
            // The window function runs once, inline, where Unity calls it in separate passes. The
            // rectangle comes back unchanged, as nothing can be dragged.
            func(id);
            depth--;
            return clientRect;
        }

        public static Rect ModalWindow(int id, Rect clientRect, WindowFunction func, string text)
        {
            modalShown = true;
            return Window(id, clientRect, func, text);
        }
    }

    public static class GUILayout
    {
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Draw("Label", text, null, style); }

        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            return GUI.Press(text, null, style);
        }

        public static void Space(float pixels) { }
        public static GUILayoutOption MinHeight(float minHeight) { return new GUILayoutOption(); }
        public static Vector2 BeginScrollView(Vector2 scrollPosition) { GUI.CheckOnGUI(); return scrollPosition; }
        public static void EndScrollView() { GUI.CheckOnGUI(); }
    }
}
