using UnityEngine;

/// <summary>
/// Gives an object that has no controller of its own the effect set to trigger its effects from.
/// </summary>
public class EffectSetProxy : MonoBehaviour
{
    [SerializeField]
    private EffectSet m_effectSet;

    public EffectSet EffectSet
    {
        get { return m_effectSet; }
    }
}
