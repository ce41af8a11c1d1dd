/// <summary>
/// Sell mode lets any item be sold at any time. Selling adds the item's Value times SellMultiplier,
/// when one is set, to the item's stat, with the active encounter's shop as the source.
/// </summary>
public class ShopState_Sell : ShopState
{
    public override StateType Type
    {
        get { return StateType.Sell; }
    }

    public override bool CanTransact(IPurchasable a_purchasable, Shop.ShopData a_shopData)
    {
        return true;
    }

    public override int GetValue(IPurchasable a_purchasable, Shop.ShopData a_shopData)
    {
        float value = a_purchasable.Value;
        if (a_shopData.SellMultiplier != null)
        {
            value *= a_shopData.SellMultiplier.value;
        }

        // The cast drops the fraction toward zero, so Value 7 with multiplier 0.5 pays 3.
        return (int)value;
    }
    
    public override IStringLibraryReader GetNavbarText()
    {
        return UIStrings.Instance.SellPrompt;
    }

    public override IStringLibraryReader GetButtonText()
    {
        return UIStrings.Instance.Sell;
    }

    public override void ApplyTransaction(IPurchasable a_purchasable, Shop.ShopData a_shopData, System.Action a_callback)
    {
        // Needs a running encounter; with none, Encounter.Instance is null and reading Shop
        // throws.
        IStatModSource statModSource = Encounter.Instance.Shop;

        int currentValue = a_purchasable.Stat.Get();
        int newValue = currentValue + GetValue(a_purchasable, a_shopData);
        a_purchasable.Stat.Set(newValue, (a) => { a_callback(); }, statModSource);
    }
}
