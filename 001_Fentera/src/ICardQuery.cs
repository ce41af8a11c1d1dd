/// <summary>
/// Card lookup by its string id.
/// </summary>
public interface ICardQuery
{
	Card GetCardById(string a_cardId);
}
