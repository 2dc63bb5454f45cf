// Stand-in for the Unity engine's immediate-mode GUI: nothing is drawn; styles hold their values.
using System;

namespace UnityEngine
{
    public static class GUI
    {
        public static Color color = Color.white;
        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
    }

    public class GUIContent
    {
        public string text;
        public GUIContent(string text) { this.text = text; }
    }

    [Serializable]
    public class GUIStyleState { public Color textColor = Color.black; }

    [Serializable]
    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public int fontSize;
        // Half the font size (10 px by default) per character, one line high.
        public Vector2 CalcSize(GUIContent content)
        {
            float h = fontSize > 0 ? fontSize : 20;
            return new Vector2((content.text ?? "").Length * h / 2, h);
        }
    }
}
