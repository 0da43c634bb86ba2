// Stand-in for Unity's Standard Assets image effects (UnityStandardAssets.ImageEffects): plain camera effect behaviours written from what the game's scripts call; only `enabled`, no drawing.
namespace UnityStandardAssets.ImageEffects
{
    public class Antialiasing : UnityEngine.MonoBehaviour
    {
    }

    public class Tonemapping : UnityEngine.MonoBehaviour
    {
    }

    public class ScreenOverlay : UnityEngine.MonoBehaviour
    {
    }

    public class BloomOptimized : UnityEngine.MonoBehaviour
    {
    }

    public class ScreenSpaceAmbientOcclusion : UnityEngine.MonoBehaviour
    {
    }
}
