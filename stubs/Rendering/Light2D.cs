// Stand-in for the Universal Render Pipeline's 2D light: it only keeps its intensity and outer radius.
namespace UnityEngine.Experimental.Rendering.Universal
{
    public class Light2D : Behaviour
    {
        public float intensity = 1;
        public float pointLightOuterRadius = 1;
    }
}
