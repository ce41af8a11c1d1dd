using System;

/// <summary>
/// How an encounter card is activated when it is added to an encounter.
/// </summary>
[Serializable]
public class EncounterCardActivationConfig : CardActivationConfig
{
    /// <summary>
    /// When set, the card is discarded once its encounter completes instead of going back to the
    /// map slot it was engaged from.
    /// </summary>
    public bool DiscardOnComplete = false;
}
