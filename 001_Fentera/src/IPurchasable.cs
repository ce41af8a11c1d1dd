/// <summary>
/// Purchasable item: the integer stat it involves and its value.
/// </summary>
public interface IPurchasable
{
	Stat<int> Stat { get; }

	int Value { get; }
}
