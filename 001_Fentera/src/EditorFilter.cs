/// <summary>
/// Base of the filters that pick cards (or other objects) by one property. A filter is tried on
/// any object; one of a type it does not know never matches. ToString names the filter.
/// </summary>
[System.Serializable]
public abstract class EditorFilter
{
    /// <summary>
    /// True when the object passes the filter. A null object never does.
    /// </summary>
    public bool Check<T>(T a_obj)
    {
        if (a_obj == null)
        {
            return false;
        }

        return DoCheck(a_obj);
    }

    protected abstract bool DoCheck<T>(T a_obj);
}
