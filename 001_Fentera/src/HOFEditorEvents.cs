using UnityEngine.Events;

public class HOFEditorEvents
{
    /// <summary>
    /// Concrete subclasses of the generic UnityEvent, so each payload type has its own non-generic
    /// event type.
    /// </summary>
    public class CardEvent : UnityEvent<Card> { }
    public class CardSetEvent : UnityEvent<CardSet> { }
    public class AddonEvent : UnityEvent<Addon> { }
    public class TrialOutcomeEvent : UnityEvent<TrialOutcome> { }
    public class EncounterTreeEvent : UnityEvent<EncounterTree> { }

    /// <summary>
    /// Event fired when we want to view a specific Card in HOF
    /// </summary>
    public static CardEvent OnInspectCard = new CardEvent();

    /// <summary>
    /// Event fired when we want to view a specific Card Set in HOF
    /// </summary>
    public static CardSetEvent OnInspectCardSet = new CardSetEvent();

    /// <summary>
    /// Static events are shared by every listener and live for the whole session, so subscribers
    /// must remove their own listeners.
    /// </summary>
    public static AddonEvent OnInspectAddon = new AddonEvent();

    public static TrialOutcomeEvent OnInspectTrialOutcome = new TrialOutcomeEvent();

    /// <summary>
    /// Unlike the other events, this one asks for an encounter tree to be played rather than
    /// inspected.
    /// </summary>
    public static EncounterTreeEvent OnPlayEncounterTree = new EncounterTreeEvent();
}
