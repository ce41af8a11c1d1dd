// Stand-in for DOTween's DG.Tweening namespace: the game only imports it, so the namespace holds just the DOTween class.
namespace DG.Tweening
{
    public static class DOTween
    {
    }
}
