/*
 * Presents float stats as integers by rounding up, e.g. 4.2 shows as 5.
 */
using UnityEngine;

public abstract class FloatStatCard : StatCard<float>
{
    public override int GetStatValue(IStat<float> a_stat)
    {
        return Mathf.CeilToInt(a_stat.Get());
    }
}
