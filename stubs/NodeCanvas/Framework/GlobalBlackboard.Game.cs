// Stand-in for NodeCanvas's GlobalBlackboard: the part that joins the game's own asset type.
namespace NodeCanvas.Framework
{
    public partial class GlobalBlackboard : IAsset
    {
    }
}
