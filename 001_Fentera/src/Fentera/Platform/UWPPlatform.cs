namespace Fentera.Platform
{
    /// <summary>
    /// A representation of a current platform on Universal Windows Platform
    /// </summary>
	public class UWPPlatform : DefaultPlatform 
    {
    }
}
