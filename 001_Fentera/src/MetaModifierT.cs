/// <summary>
/// A meta modifier that belongs to one kind of owner; Owner reads back as that type.
/// </summary>
public abstract class MetaModifier<T> : MetaModifier where T : class
{
    /// <summary>
    /// The owner this modifier is attached through, as T; null while detached or when the owner
    /// is of another type.
    /// </summary>
    public new T Owner
    {
        get { return base.Owner as T; }
    }
}
