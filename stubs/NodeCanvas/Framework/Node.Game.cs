// Stand-in for NodeCanvas's Node: the part that joins the game's own types (validation against an encounter).
namespace NodeCanvas.Framework
{
    public abstract partial class Node
    {
        /// <summary>
        /// Problems found on the node for the given encounter prefab; the base node has none to report.
        /// </summary>
        public virtual string DebugValidate(Encounter a_encounterPrefab)
        {
            return string.Empty;
        }
    }
}
