using System;
using System.IO;

/// <summary>
/// Reads and writes saved data (Fentera.Data types) through the precompiled protobuf model.
/// </summary>
public static class DataUtils
{
    private static readonly DorvaLor s_model = new DorvaLor();

    /// <summary>
    /// Writes a_data to the stream at its current position.
    /// </summary>
    public static void Serialize(Stream a_stream, object a_data)
    {
        s_model.Serialize(a_stream, a_data);
    }

    /// <summary>
    /// Reads a T from the stream, from its current position to its end.
    /// </summary>
    public static T Deserialize<T>(Stream a_stream)
    {
        return (T)s_model.Deserialize(a_stream, null, typeof(T));
    }
}
