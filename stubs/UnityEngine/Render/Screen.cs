// Stand-in for Unity's Screen, Resolution, FullScreenMode, QualitySettings and ScreenCapture: a 1920x1080 display, no window.
using System.IO;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;
        /// <summary>
        /// Always 1920x1080 here, even after SetResolution; Unity reports the display's current
        /// mode.
        /// </summary>
        public static Resolution currentResolution => new Resolution { width = 1920, height = 1080 };

        public static Resolution[] resolutions => new[]
        {
            new Resolution { width = 1280, height = 720 },
            new Resolution { width = 1600, height = 900 },
            new Resolution { width = 1920, height = 1080 }
        };

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // Applied at once here; Unity changes the resolution only when the current frame ends.
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        [ModuleInitializer]
        internal static void Hook() => EngineHooks.Reset += () =>
        {
            SetResolution(1920, 1080, true);
            fullScreenMode = FullScreenMode.FullScreenWindow;
        };
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public enum FullScreenMode
    {
        ExclusiveFullScreen,
        FullScreenWindow,
        MaximizedWindow,
        Windowed
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static class ScreenCapture
    {
        // No renderer: writes a black image of the screen's size.
        public static void CaptureScreenshot(string filename)
        {
            Color32[] pixels = new Color32[Screen.width * Screen.height];
            System.Array.Fill(pixels, new Color32(0, 0, 0, 255));
            File.WriteAllBytes(filename, PngEncoder.Encode(Screen.width, Screen.height, pixels));
        }
    }
}
