// Stand-in for PlayMaker's HutongGames.PlayMaker namespace: the game only imports it, so the namespace holds just the Fsm class.
namespace HutongGames.PlayMaker
{
    public class Fsm
    {
    }
}
