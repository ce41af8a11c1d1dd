/// <summary>
/// Base for the shop's buy and sell modes: each mode reports its StateType, prices an item from the
/// shop's multipliers, checks and applies a transaction, and supplies UI strings.
/// </summary>
public abstract class ShopState
{
    public enum StateType
    {
        Buy,
        Sell
    }

    public abstract StateType Type { get; }
    public abstract bool CanTransact(IPurchasable a_purchasable, Shop.ShopData a_shopData);
    public abstract int GetValue(IPurchasable a_purchasable, Shop.ShopData a_shopData);
    public abstract IStringLibraryReader GetNavbarText();
    public abstract IStringLibraryReader GetButtonText();
    public abstract void ApplyTransaction(IPurchasable a_purchasable, Shop.ShopData a_shopData, System.Action a_callback);
}
