/// <summary>
/// Showcase entry: an id, title and description readers each paired with their string library, and
/// a theme.
/// </summary>
public interface IShowcaseable
{
	string ShowcaseId { get; }

	IStringLibraryReader ShowcaseTitle { get; }

	StringLibrary ShowcaseTitleStringLibrary { get; }

	IStringLibraryReader ShowcaseDescription { get; }

	StringLibrary ShowcaseDescriptionStringLibrary { get; }

	ShowcaseTheme ShowcaseTheme { get; }
}
