// Stand-in for the Unity engine, not the engine: the engine's global state (time, input, screen,
// frame rate, resources and shader globals) and the UI text, with only the members that the
// wallpaper scripts and their host call. The host sets the state that Unity would.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// The host sets it each frame to the frame's time times timeScale.
        /// </summary>
        public static float deltaTime;
        public static float timeScale = 1;
    }

    public struct Touch
    {
        public Vector2 position;
    }

    /// <summary>
    /// The touch screen as the host sets it: held buttons, the pointer and the touches.
    /// </summary>
    public static class Input
    {
        public static bool[] mouseButtons = new bool[3];
        public static Vector3 mousePosition;
        public static Touch[] touches = new Touch[0];

        public static bool GetMouseButton(int button)
        {
            return mouseButtons[button];
        }

        public static int touchCount
        {
            get { return touches.Length; }
        }
    }

    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
    }

    public class Texture : Object
    {
    }

    public static class Resources
    {
        /// <summary>
        /// A Texture named after path when a file Resources/path.* lies beside the program, else null.
        /// </summary>
        public static Object Load(string path)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            if (!Directory.Exists(dir) || Directory.GetFiles(dir, Path.GetFileName(path) + ".*").Length == 0)
                return null;
            return new Texture { name = path };
        }

        public static void UnloadUnusedAssets()
        {
        }
    }

    public static class Shader
    {
        static readonly Dictionary<string, float> globals = new Dictionary<string, float>();

        public static void SetGlobalFloat(string name, float value)
        {
            globals[name] = value;
        }

        public static float GetGlobalFloat(string name)
        {
            return globals.TryGetValue(name, out float v) ? v : 0;
        }
    }
}

namespace UnityEngine.Rendering
{
    public static class OnDemandRendering
    {
        public static int renderFrameInterval = 1;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }
}
