using System.Collections.Generic;
using UnityEngine;

namespace Tests
{
    /// <summary>
    /// Loads a scene of the Player's builds afresh, its Android activity playing the given frames.
    /// </summary>
    public static class Scene
    {
        public static void Load(bool windows, string name, params string[] frames)
        {
            System.Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
            TAGlobal.trackerOverlapInfo = 0;
            TAGlobal.trackerWarningInfo = 0;
            Host.Reset();
            Scenes.Register(windows);
            Play(frames);
            Host.LoadScene(name);
        }

        /// <summary>
        /// From now on the Android activity plays these frames.
        /// </summary>
        public static void Play(params string[] frames)
        {
            AndroidActivity.Instance.Start(new List<BodyFrame>(System.Array.ConvertAll(frames, BodyFrame.Parse)));
        }

        /// <summary>
        /// A body as a frames-file line: hip x, left hand y, right hand x and y (camera pixels),
        /// the rest of a player standing upright, then the frame's extras.
        /// </summary>
        public static string Body(int hipX, int handLY = 140, int handRX = 200, int handRY = 140, string extras = "|0|0;0")
        {
            int d = hipX - 160;
            return (160 + d) + ";150;" + (160 + d) + ";100;" + (130 + d) + ";100;" + (190 + d) + ";100;" + (160 + d) + ";90;" + (160 + d) + ";60;"
                + (120 + d) + ";120;" + (130 + d) + ";" + handLY + ";" + (200 + d) + ";120;" + (handRX + d) + ";" + handRY + extras;
        }

        public static string[] Repeat(string frame, int count)
        {
            string[] frames = new string[count];
            for (int i = 0; i < count; i++)
                frames[i] = frame;
            return frames;
        }

        /// <summary>
        /// Releases the left mouse button over a point given in screen pixels from the top left.
        /// </summary>
        public static void Click(float x, float y)
        {
            Input.SetMousePosition(x, Screen.height - y);
            Input.SetKey(KeyCode.Mouse0, true);
            Host.Frame();
            Input.SetKey(KeyCode.Mouse0, false);
            Host.Frame();
        }

        /// <summary>
        /// The lowest and the highest texture row (row 0 at the bottom) that holds a body pixel.
        /// </summary>
        public static int[] BodyRows(Color32[] silhouette, System.Predicate<Color32> body)
        {
            return new[] { System.Array.FindIndex(silhouette, body) / TAGlobal.g_SilhouetteWidth, System.Array.FindLastIndex(silhouette, body) / TAGlobal.g_SilhouetteWidth };
        }

        public static GUICall Label(string text)
        {
            return GUI.Recorded.Find(c => c.kind == "Label" && c.text == text);
        }
    }
}
