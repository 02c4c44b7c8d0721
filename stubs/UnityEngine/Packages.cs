// Stand-in for Unity's UI and post-processing packages (not those packages): the HUD widgets keep their
// values, and the post-processing behaviour is only a component that can be turned on and off.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
    }

    public class Slider : MonoBehaviour
    {
        public float value, maxValue;
    }
}

namespace UnityEngine.PostProcessing
{
    public class PostProcessingBehaviour : MonoBehaviour { }

    public static class GraphicsUtils
    {
        public static void Destroy(Object obj) => obj.Kill();
    }
}
