/// <summary>
/// Buy mode prices an item at its Value times BuyMultiplier when one is set, truncated to an int.
/// Buying subtracts that price from the item's stat and records the active encounter's shop as the
/// source of the change.
/// </summary>
public class ShopState_Buy : ShopState
{
    public override StateType Type
    {
        get { return StateType.Buy; }
    }

    public override bool CanTransact(IPurchasable a_purchasable, Shop.ShopData a_shopData)
    {
        int valueToPay = GetValue(a_purchasable, a_shopData);
        int wealth = a_purchasable.Stat.Get();
        // Paying all of the wealth is allowed: for Value 10 and multiplier 1.25 the price is 12,
        // so 12 wealth is enough.
        return wealth >= valueToPay;
    }

    public override int GetValue(IPurchasable a_purchasable, Shop.ShopData a_shopData)
    {
        float value = a_purchasable.Value;
        if (a_shopData.BuyMultiplier != null)
        {
            value *= a_shopData.BuyMultiplier.value;
        }

        return (int)value;
    }

    public override IStringLibraryReader GetNavbarText()
    {
        return UIStrings.Instance.BuyPrompt;
    }

    public override IStringLibraryReader GetButtonText()
    {
        return UIStrings.Instance.Buy;
    }

    public override void ApplyTransaction(IPurchasable a_purchasable, Shop.ShopData a_shopData, System.Action a_callback)
    {
        IStatModSource statModSource = Encounter.Instance.Shop;

        int currentValue = a_purchasable.Stat.Get();
        int newValue = currentValue - GetValue(a_purchasable, a_shopData);
        a_purchasable.Stat.Set(newValue, (a)=>{ a_callback(); }, statModSource);
    }
}
