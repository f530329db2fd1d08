// Stand-in for the engine's immediate-mode GUI: plain, draws nothing; each control returns the value passed in.
using System;

namespace UnityEngine
{
    public class GUIContent
    {
        public static GUIContent none { get { return new GUIContent(""); } }

        public string text { get; set; }
        public string tooltip { get; set; }

        public GUIContent()
        {
            text = "";
        }

        public GUIContent(string text)
        {
            this.text = text;
        }

        public GUIContent(string text, string tooltip)
        {
            this.text = text;
            this.tooltip = tooltip;
        }
    }

    public class GUIStyle
    {
    }

    public sealed class GUILayoutOption
    {
    }

    public static class GUIUtility
    {
        /// <summary>
        /// Only a string kept in memory in this stub; Unity reads and writes the system clipboard.
        /// </summary>
        public static string systemCopyBuffer { get; set; } = "";
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static bool enabled { get; set; } = true;

        /// <summary>The text of the last label drawn, for a reader of what the GUI would show.</summary>
        public static string lastLabel { get; internal set; }

        public static void Label(Rect position, string text) { lastLabel = text; }
        public static void Label(Rect position, GUIContent content) { lastLabel = content == null ? null : content.text; }
        public static void DrawTexture(Rect position, Texture image) { }
    }

    public static class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options) { GUI.lastLabel = text; }
        public static void Label(GUIContent content, params GUILayoutOption[] options) { GUI.lastLabel = content == null ? null : content.text; }
        /// <summary>
        /// Never reports a click in this stub, so code guarded by a Button call never runs; in
        /// Unity it returns true in the frame the button is clicked.
        /// </summary>
        public static bool Button(string text, params GUILayoutOption[] options) { return false; }
        public static bool Button(GUIContent content, params GUILayoutOption[] options) { return false; }
        /// <summary>
        /// Toggle, SelectionGrid, HorizontalSlider and BeginScrollView here give back their input
        /// unchanged, while Unity returns the value the user has just chosen.
        /// </summary>
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return value; }
        public static bool Toggle(bool value, GUIContent content, params GUILayoutOption[] options) { return value; }
        public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options) { return selected; }
        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return value; }
        public static string TextArea(string text, params GUILayoutOption[] options) { GUI.lastLabel = text; return text; }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
        public static void FlexibleSpace() { }
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options) { func(id); return screenRect; }
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, GUIContent content, params GUILayoutOption[] options) { func(id); return screenRect; }
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption(); }
        public static GUILayoutOption MinHeight(float minHeight) { return new GUILayoutOption(); }
        public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(); }
        public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption(); }
    }
}
