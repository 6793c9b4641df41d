/*
 * Stand-in of the post-processing stack's runtime, written for this project from what its scripts
 * call (not the stack's code). It renders nothing: the behaviour and the bloom settings only hold
 * their values.
 */
namespace UnityEngine.PostProcessing
{
    public class PostProcessingBehaviour : MonoBehaviour
    {
        public PostProcessingProfile profile;
    }

    public class PostProcessingProfile
    {
        public BloomModel bloom = new BloomModel();
    }

    public class BloomModel
    {
        public Settings settings;

        public struct BloomSettings
        {
            public float intensity;
            public float threshold;
        }

        public struct Settings
        {
            public BloomSettings bloom;
        }
    }

    public static class GraphicsUtils
    {
        public static void Destroy(Object obj)
        {
            Object.Destroy(obj);
        }
    }
}
