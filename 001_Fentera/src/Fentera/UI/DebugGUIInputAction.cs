namespace Fentera.UI
{
    /// <summary>
    /// The navigation a keyboard or controller press means to the debug menu.
    /// </summary>
    public enum DebugGUIInputAction
    {
        None,
        Up,
        Down,
        Left,
        Right,
        Activate,
        NextPage,
        PreviousPage
    }
}
