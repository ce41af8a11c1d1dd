/*
 * Presents integer stats as their raw value without conversion.
 */
using UnityEngine;

public abstract class IntStatCard : StatCard<int>
{
    // Methods

    public override int GetStatValue(IStat<int> a_stat)
    {
        return a_stat.Get();
    }
}
