// Stand-in for the engine's UnityEngine.RuntimeAnimatorController: an animator controller asset, carrying its name only.
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }
}
