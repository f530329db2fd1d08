// Stand-in for the post-processing package's volume (plain: the profile it was given; nothing blends).
namespace UnityEngine.Rendering.PostProcessing
{
    public sealed class PostProcessVolume : MonoBehaviour
    {
        public PostProcessProfile sharedProfile;
    }
}
