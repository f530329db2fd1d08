// Stand-in for the engine's StaticBatchingUtility (plain: batching only changes how the objects are drawn).
namespace UnityEngine
{
    public static class StaticBatchingUtility
    {
        public static void Combine(GameObject[] gos, GameObject staticBatchRoot) { }
    }
}
