/// <summary>
/// Fortune task text: title per fortune type, description with its parameters, and type
/// description.
/// </summary>
public interface IFortuneTask
{
	IStringLibraryReader GetTitle(FortuneCard.FortuneType a_type, FortuneStringLibrary a_fortuneStringLib);

	IStringLibraryReader GetDescription();

	object[] GetDescriptionParams(StringLibrary a_stringLibrary);

	IStringLibraryReader GetTypeDescription();
}
