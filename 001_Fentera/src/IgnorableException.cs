using System;

/// <summary>
/// An expected failure, such as a profile file that does not exist yet. Handlers report it to
/// their callers but do not log it as an error.
/// </summary>
public class IgnorableException : Exception
{
    public IgnorableException(string a_message) : base(a_message)
    {
    }
}
