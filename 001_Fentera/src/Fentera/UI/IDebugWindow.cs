namespace Fentera.UI
{
    /// <summary>
    /// One tab of the debug menu. Classes marked with DebugWindowAttribute are created by the
    /// DebugManager, which initializes them once, updates them every frame and draws and feeds
    /// input to the one that is shown.
    /// </summary>
    public interface IDebugWindow
    {
        void Initialize();
        void Update(bool a_isSelected);
        void Draw(bool a_isSelected);
        void OnSelected();

        /// <summary>
        /// Returns false when the window did not use the input, so the menu can pass it on.
        /// </summary>
        bool HandleInput(DebugGUIInputAction a_inputAction);

        bool IsAvailable();
    }
}
