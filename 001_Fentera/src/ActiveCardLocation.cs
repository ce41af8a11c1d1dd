/// <summary>
/// Where a card counts as active in a loadout slot's browser: on the browser's page rather than
/// on one of its stacks.
/// </summary>
public static class ActiveCardLocation
{
    public const AltCardBrowserLayout.CardLocation Browser = AltCardBrowserLayout.CardLocation.Active;
}
