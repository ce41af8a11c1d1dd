// Stand-in for the NodeCanvas root namespace, which the game's files import; the framework's types live in its sub-namespaces.
namespace NodeCanvas
{
    internal static class NamespaceRoot
    {
    }
}
