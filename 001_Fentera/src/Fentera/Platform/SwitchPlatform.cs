/*
 * Declares SwitchPlatform as a DefaultPlatform subclass that adds no members of its own.
 */
namespace Fentera.Platform
{
    public class SwitchPlatform : DefaultPlatform
    {
    }
}
