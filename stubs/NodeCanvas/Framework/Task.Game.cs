// Stand-in for NodeCanvas's Task: the part that joins the game's own types (validation against an encounter).
namespace NodeCanvas.Framework
{
    public abstract partial class Task
    {
        /// <summary>
        /// Checks of the task's text against the string library and blackboards; the base has none.
        /// </summary>
        public virtual string StringBBValidate(Encounter a_encounterPrefab)
        {
            return string.Empty;
        }
    }
}
