// Stand-in for the engine's Cursor and CursorLockMode (real: visibility and lock state are kept and read back; there is no pointer to show).
namespace UnityEngine
{
    public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; } = CursorLockMode.None;
    }
}
