// Stand-in for the engine's Standard Assets: the types that src/ names, with no behaviour of their
// own. The host walks and turns the player while the controller is enabled.
namespace UnityStandardAssets.Characters.FirstPerson
{
    public class FirstPersonController : UnityEngine.MonoBehaviour { }
}

namespace UnityStandardAssets.ImageEffects
{
    public class ColorCorrectionCurves : UnityEngine.MonoBehaviour { }
    public class VignetteAndChromaticAberration : UnityEngine.MonoBehaviour { }
    public class NoiseAndGrain : UnityEngine.MonoBehaviour { }
}

namespace UnityStandardAssets.Cameras
{
    // Only so that the scripts' using of this namespace compiles.
    public class CamerasNamespace { }
}
