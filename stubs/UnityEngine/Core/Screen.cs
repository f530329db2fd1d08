// Stand-in for the engine's Screen: a window of a set size.
namespace UnityEngine
{
    public enum FullScreenMode { ExclusiveFullScreen = 0, FullScreenWindow = 1, MaximizedWindow = 2, Windowed = 3 }
    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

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
        private static int w = 1920, h = 1080;

        public static int width { get { return w; } }
        public static int height { get { return h; } }
        public static float dpi { get { return 96f; } }
        public static bool fullScreen { get; set; }
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.Windowed;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static int sleepTimeout { get; set; }
        public static Rect safeArea { get { return new Rect(0, 0, w, h); } }

        public static Resolution currentResolution { get { return new Resolution { width = w, height = h, refreshRate = 60 }; } }

        public static Resolution[] resolutions
        {
            get
            {
                return new[]
                {
                    new Resolution { width = 1280, height = 720, refreshRate = 60 },
                    new Resolution { width = 1600, height = 900, refreshRate = 60 },
                    new Resolution { width = 1920, height = 1080, refreshRate = 60 },
                };
            }
        }

        internal static void Reset()
        {
            SetResolution(1920, 1080, FullScreenMode.Windowed);
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // The width and height change at once in this stub, whereas Unity applies a resolution
            // switch only when the current frame has finished.
            w = width;
            h = height;
            fullScreen = fullscreen;
        }

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            // The preferred refresh rate is ignored here, unlike Unity, which uses it when
            // switching, and currentResolution still reports 60 Hz.
            SetResolution(width, height, fullscreen);
        }

        public static void SetResolution(int width, int height, FullScreenMode mode)
        {
            SetResolution(width, height, mode != FullScreenMode.Windowed);
            fullScreenMode = mode;
        }
    }
}
