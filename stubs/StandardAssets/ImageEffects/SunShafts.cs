// Stand-in for Standard Assets' SunShafts image effect: an enable-able component that draws nothing.
namespace UnityStandardAssets.ImageEffects
{
    public class SunShafts : PostEffectsBase
    {
    }
}
