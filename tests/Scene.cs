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
            Host.Reset();
            Scenes.Register(windows);
            AndroidActivity.Instance.Start(new List<BodyFrame>(System.Array.ConvertAll(frames, BodyFrame.Parse)));
            Host.LoadScene(name);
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

        public static GUICall Label(string text)
        {
            return GUI.Recorded.Find(c => c.kind == "Label" && c.text == text);
        }
    }
}
