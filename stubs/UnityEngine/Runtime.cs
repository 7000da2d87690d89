// Part of the engine stand-in (stubs/UnityEngine): time, input, screen, application, log and
// resources.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Fixed-step time: each frame is Host.FRAME_STEP seconds of real time, scaled by timeScale
    /// for the game's time.
    /// </summary>
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        /// <summary>
        /// Returns the raw step unchanged, whereas Unity smooths this value over recent frames.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        internal static void Advance(float step)
        {
            deltaTime = step * timeScale;
            time += deltaTime;
            realtimeSinceStartup += step;
        }

        internal static void Reset()
        {
            timeScale = 1f;
            deltaTime = 0f;
            time = 0f;
            realtimeSinceStartup = 0f;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Return = 13,
        Escape = 27,
        Space = 32,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Mouse0 = 323,
        Mouse1 = 324
    }

    /// <summary>
    /// The mouse and keys as the host sets them; a press or release shows for the one frame after
    /// it happens.
    /// </summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> wasHeld = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }

        /// <summary>
        /// Moves the mouse to screen pixels counted from the bottom left, as the engine does.
        /// </summary>
        public static void SetMousePosition(float x, float y)
        {
            mousePosition = new Vector3(x, y, 0f);
        }

        /// <summary>
        /// Holds a key or mouse button down (Mouse0 is the left button) or lets it go.
        /// </summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
                held.Add(key);
            else
                held.Remove(key);
        }

        internal static void BeginFrame()
        {
            pressed.Clear();
            released.Clear();
            foreach (KeyCode k in held)
            {
                if (!wasHeld.Contains(k))
                    pressed.Add(k);
            }
            foreach (KeyCode k in wasHeld)
            {
                if (!held.Contains(k))
                    released.Add(k);
            }
            wasHeld.Clear();
            wasHeld.UnionWith(held);
        }

        internal static void Reset()
        {
            held.Clear();
            wasHeld.Clear();
            pressed.Clear();
            released.Clear();
            mousePosition = Vector3.zero;
        }

        public static bool GetKey(KeyCode key) { return wasHeld.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return released.Contains(key); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
    }

    public struct Resolution
    {
        public int width;
        public int height;
    }

    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }
        /// <summary>
        /// The display's modes, smallest first.
        /// </summary>
        public static Resolution[] resolutions
        {
            get
            {
                // A fixed list of three modes whatever the display, whereas Unity reports the
                // modes the display actually supports.
                return new[] { Mode(1024, 768), Mode(1280, 720), Mode(1920, 1080) };
            }
        }

        private static Resolution Mode(int w, int h)
        {
            Resolution r = new Resolution();
            r.width = w;
            r.height = h;
            return r;
        }

        static Screen()
        {
            Reset();
        }

        /// <summary>
        /// Only stores the size and ignores fullscreen, whereas Unity also switches the window to
        /// or from fullscreen.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }

        internal static void Reset()
        {
            width = 1280;
            height = 720;
        }
    }

    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10,
        Unknown = 42
    }

    public static class Application
    {
        private static string dataPathValue;

        /// <summary>
        /// The game's data folder, AlvoRia/Assets, found upwards from the program's folder
        /// unless the host sets it.
        /// </summary>
        public static string dataPath
        {
            get
            {
                if (dataPathValue == null)
                {
                    for (DirectoryInfo d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
                    {
                        string candidate = Path.Combine(Path.Combine(d.FullName, "AlvoRia"), "Assets");
                        if (Directory.Exists(candidate))
                        {
                            dataPathValue = candidate;
                            break;
                        }
                    }
                }
                return dataPathValue;
            }
            set { dataPathValue = value; }
        }

        /// <summary>
        /// Always false in this stub, whereas Unity returns true when the game runs inside the
        /// editor.
        /// </summary>
        public static bool isEditor { get { return false; } }

        /// <summary>
        /// Chinese where LANG starts with zh, English otherwise.
        /// </summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                string lang = Environment.GetEnvironmentVariable("LANG") ?? "";
                return lang.StartsWith("zh") ? SystemLanguage.Chinese : SystemLanguage.English;
            }
        }

        public static int loadedLevel { get { return Host.LoadedScene == null ? -1 : Host.SceneIndex(Host.LoadedScene); } }
        public static void LoadLevel(string name)
        {
            Host.LoadScene(name);
        }

        public static void LoadLevel(int index)
        {
            Host.LoadScene(Host.SceneName(index));
        }

        /// <summary>
        /// Loads the scene at the end of the frame.
        /// </summary>
        public static AsyncOperation LoadLevelAsync(string name)
        {
            Host.LoadSceneAtEndOfFrame(name);
            return new AsyncOperation();
        }

        public static void Quit()
        {
            Host.Quit();
        }

        public static void OpenURL(string url)
        {
            // Only writes a log line, whereas Unity opens the address in the system's browser.
            Host.AddLog("open url: " + url);
        }
    }

    /// <summary>
    /// Empty in this stub, whereas Unity's AsyncOperation also reports isDone and progress.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Host.AddLog(message == null ? "Null" : message.ToString());
        }

        public static void LogError(object message)
        {
            Host.AddLog("error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Host.AddLog("exception: " + exception);
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }

        public override string ToString()
        {
            return text;
        }
    }

    /// <summary>
    /// Assets under Assets/Resources: text files as TextAsset, PNG images as blank textures of the
    /// image's size.
    /// </summary>
    public static class Resources
    {
        public static Object Load(string path)
        {
            string folder = Path.Combine(Application.dataPath, "Resources");
            string directory = Path.GetDirectoryName(Path.Combine(folder, path));
            if (!Directory.Exists(directory))
                return null;
            foreach (string file in Directory.GetFiles(directory, Path.GetFileName(path) + ".*"))
            {
                string ext = Path.GetExtension(file).ToLowerInvariant();
                if (ext == ".png")
                {
                    Texture2D texture = Texture2D.Placeholder(file);
                    texture.name = Path.GetFileName(path);
                    return texture;
                }
                if (ext == ".meta")
                    continue;
                TextAsset asset = new TextAsset();
                asset.name = Path.GetFileName(path);
                asset.text = File.ReadAllText(file);
                return asset;
            }
            return null;
        }

    }
}
