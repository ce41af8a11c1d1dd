// Stand-in for the engine's UnityEngine.UI namespace: the game's files only import it, so it holds just the base of UI graphics, with no behaviour.
namespace UnityEngine.UI
{
    public abstract class Graphic : Behaviour
    {
    }
}
