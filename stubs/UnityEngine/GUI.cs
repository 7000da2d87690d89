// Part of the engine stand-in (stubs/UnityEngine): textures with real pixels, and the immediate
// GUI, which draws nothing but records each call of a frame for the host to read.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        private Color32[] pixels;
        private int w;
        private int h;

        public Texture2D(int width, int height)
        {
            w = width;
            h = height;
            pixels = new Color32[width * height];
        }

        public override int width
        {
            get { return w; }
            set { }
        }

        public override int height
        {
            get { return h; }
            set { }
        }

        /// <summary>
        /// A blank texture of a PNG file's size, as the stand-in's placeholder art.
        /// </summary>
        internal static Texture2D Placeholder(string pngFile)
        {
            byte[] header = new byte[24];
            using (FileStream f = File.OpenRead(pngFile))
                f.Read(header, 0, header.Length);
            int width = header[16] << 24 | header[17] << 16 | header[18] << 8 | header[19];
            int height = header[20] << 24 | header[21] << 16 | header[22] << 8 | header[23];
            return new Texture2D(width, height);
        }

        /// <summary>
        /// Row 0 is the bottom row, as in the engine.
        /// </summary>
        internal override Object Clone()
        {
            Texture2D copy = (Texture2D)base.Clone();
            copy.pixels = (Color32[])pixels.Clone();
            return copy;
        }

        public Color GetPixel(int x, int y)
        {
            return pixels[Mathf.Clamp(y, 0, h - 1) * w + Mathf.Clamp(x, 0, w - 1)];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < w && y < h)
                pixels[y * w + x] = color;
        }

        public void SetPixels32(Color32[] colors)
        {
            pixels = (Color32[])colors.Clone();
        }

        public void Apply()
        {
        }

    }

    public class Font : Object
    {
    }

    public class GUIStyleState
    {
        public Texture2D background;
        public Color textColor;
    }

    public class RectOffset
    {
        public int left;
        public int right;
        public int top;
        public int bottom;
    }

    public class GUIStyle
    {
        public RectOffset padding = new RectOffset();
        public Font font;
        public GUIStyleState normal = new GUIStyleState();
        public GUIStyleState hover = new GUIStyleState();
        public GUIStyleState active = new GUIStyleState();
    }

    public class GUIContent
    {
        public string text = "";
        public Texture image;
        public GUIContent(string text)
        {
            this.text = text;
        }

    }

    public enum ScaleMode
    {
        StretchToFill = 0,
        ScaleAndCrop = 1,
        ScaleToFit = 2
    }

    /// <summary>
    /// One GUI call of a frame: its kind (Label, Button, DrawTexture), its rectangle in
    /// screen pixels after GUI.matrix, its text or texture, the depth and colour it was made at.
    /// </summary>
    public class GUICall
    {
        public string kind;
        public Rect rect;
        public string text;
        public Texture texture;
        public int depth;
        public Color color;

        public override string ToString()
        {
            return kind + " " + rect + (text != null ? " \"" + text + "\"" : "") + (texture != null ? " [" + texture.name + "]" : "") + " depth " + depth;
        }
    }

    public static class GUIUtility
    {
        /// <summary>
        /// Turns what the GUI draws next by the angle in degrees about the pivot.
        /// </summary>
        public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
        {
            Vector3 pivot = new Vector3(pivotPoint.x, pivotPoint.y, 0f);
            GUI.matrix = Matrix4x4.TRS(pivot, Quaternion.identity, Vector3.one)
                * Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(angle, Vector3.forward), Vector3.one)
                * Matrix4x4.TRS(-pivot, Quaternion.identity, Vector3.one) * GUI.matrix;
        }
    }

    public static class GUI
    {
        private static List<GUICall> calls = new List<GUICall>();
        private static List<GUICall> lastFrame = new List<GUICall>();

        public static Color color = Color.white;
        public static int depth;
        public static Matrix4x4 matrix = Matrix4x4.identity;

        /// <summary>
        /// The GUI calls of the last frame, in the order they were made.
        /// </summary>
        public static List<GUICall> Recorded
        {
            get { return new List<GUICall>(lastFrame); }
        }

        internal static void BeginFrame()
        {
            calls = new List<GUICall>();
        }

        /// <summary>
        /// Each script's OnGUI starts with the engine's defaults.
        /// </summary>
        internal static void BeginScript()
        {
            color = Color.white;
            depth = 0;
            matrix = Matrix4x4.identity;
        }

        internal static void EndFrame()
        {
            lastFrame = calls;
        }

        internal static void Reset()
        {
            calls = new List<GUICall>();
            lastFrame = new List<GUICall>();
            BeginScript();
        }

        private static Rect ToScreen(Rect r)
        {
            Vector3 a = matrix.MultiplyPoint(new Vector3(r.x, r.y, 0f));
            Vector3 b = matrix.MultiplyPoint(new Vector3(r.x + r.width, r.y + r.height, 0f));
            return new Rect(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Abs(b.x - a.x), Math.Abs(b.y - a.y));
        }

        private static GUICall Record(string kind, Rect position, string text, Texture texture)
        {
            GUICall call = new GUICall();
            call.kind = kind;
            call.rect = ToScreen(position);
            call.text = text;
            call.texture = texture;
            call.depth = depth;
            call.color = color;
            calls.Add(call);
            return call;
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Record("Label", position, text, null);
        }

        public static void DrawTexture(Rect position, Texture image)
        {
            Record("DrawTexture", position, null, image);
        }

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend)
        {
            Record("DrawTexture", position, null, image);
        }

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            return Clicked(Record("Button", position, text, null));
        }

        public static bool Button(Rect position, GUIContent content, GUIStyle style)
        {
            return Clicked(Record("Button", position, content.text, content.image));
        }

        /// <summary>
        /// True when the left button was released this frame inside the button's rectangle.
        /// </summary>
        private static bool Clicked(GUICall call)
        {
            Vector2 mouse = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
            return Input.GetMouseButtonUp(0) && call.rect.Contains(mouse);
        }
    }
}
