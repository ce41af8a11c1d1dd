// Stand-in for the engine's editor namespace: two game files import it, none of it runs outside the editor.
namespace UnityEditor
{
    public static class EditorApplication
    {
    }
}
