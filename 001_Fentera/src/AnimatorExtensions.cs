using System.Globalization;
using UnityEngine;

/// <summary>
/// Animator helpers.
/// </summary>
public static class AnimatorExtensions
{
    /// <summary>
    /// A printable form of a state hash. The animator keeps hashes only, not the names they were
    /// made from, so the hash is given as its number.
    /// </summary>
    public static string Resolve(this Animator a_animator, int a_hash)
    {
        return a_hash.ToString(CultureInfo.InvariantCulture);
    }
}
