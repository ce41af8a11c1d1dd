// Stand-in for Cinematic Effects' TemporalAntiAliasing: an enable-able component that draws nothing.
using UnityEngine;

namespace UnityStandardAssets.CinematicEffects
{
    public class TemporalAntiAliasing : MonoBehaviour
    {
    }
}
