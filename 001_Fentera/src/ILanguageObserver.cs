/// <summary>
/// Observer that receives the new language string when the language changes.
/// </summary>
public interface ILanguageObserver
{
	void OnLanguageChanged(string a_language);
}
