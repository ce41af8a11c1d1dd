/// <summary>
/// Abstract base that narrows MetaModifier to modifiers whose target type is a Card.
/// </summary>
public abstract class CardMetaModifier<T> : MetaModifier<T> where T : Card
{
    
}
