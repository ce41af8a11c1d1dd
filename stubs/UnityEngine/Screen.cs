// Stand-in for the engine's UnityEngine.Screen, Resolution, ScreenOrientation and ScreenCapture: display mode kept as state (default 1920x1080 at 60 Hz, full screen); the display lists three modes at 60 Hz.
using System.IO;

namespace UnityEngine
{
    public enum ScreenOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5,
        Landscape = 3
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public override string ToString()
        {
            return width + " x " + height + " @ " + refreshRate + "Hz";
        }
    }

    public static class Screen
    {
        private static Resolution s_current = new Resolution { width = 1920, height = 1080, refreshRate = 60 };
        private static Resolution[] s_resolutions = new Resolution[]
        {
            new Resolution { width = 1280, height = 1024, refreshRate = 60 }, s_current, new Resolution { width = 2048, height = 1536, refreshRate = 60 },
        };

        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        public static float dpi { get; private set; }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;

        public static Resolution currentResolution
        {
            get { return s_current; }
        }

        public static Resolution[] resolutions
        {
            get { return (Resolution[])s_resolutions.Clone(); }
        }

        public static void SetResolution(int a_width, int a_height, bool a_fullscreen)
        {
            SetResolution(a_width, a_height, a_fullscreen, 0);
        }

        public static void SetResolution(int a_width, int a_height, bool a_fullscreen, int a_preferredRefreshRate)
        {
            // Width, height and mode change at once; Unity applies a resolution switch when the
            // current frame ends.
            width = a_width;
            height = a_height;
            fullScreen = a_fullscreen;
            int refreshRate = a_preferredRefreshRate > 0 ? a_preferredRefreshRate : s_current.refreshRate;
            s_current = new Resolution { width = a_width, height = a_height, refreshRate = refreshRate };
        }
    }

    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string a_filename)
        {
            CaptureScreenshot(a_filename, 1);
        }

        public static void CaptureScreenshot(string a_filename, int a_superSize)
        {
            int scale = System.Math.Max(1, a_superSize);
            string directory = Path.GetDirectoryName(Path.GetFullPath(a_filename));
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }
            // The file is written at once, sized to the screen times superSize (clamped to at
            // least 1), and no rendered image is passed; Unity captures the rendered frame at the
            // end of the frame.
            File.WriteAllBytes(a_filename, PngEncoder.Encode(Screen.width * scale, Screen.height * scale, null));
        }
    }
}
