/*
 * Resolves the configured impulse bodies, by name, to children of this object for Breakable's
 * impulse stage.
 */
using UnityEngine;

public class BreakableDefinition : MonoBehaviour
{
    [SerializeField] private Transform[] m_impulseBodies;

    /// <summary>
    /// Entries are matched by name under this transform, not by reference; unmatched names are
    /// dropped, so the result can be shorter or empty.
    /// </summary>
    public Transform[] GetBreakableImpulseBodies()
    {
        System.Collections.Generic.List<Transform> l_list = new System.Collections.Generic.List<Transform>();

        for (int i = 0; i < m_impulseBodies.Length; i++)
        {
            Transform l_impulseBody = ObjectUtils.FindChild(this.transform, m_impulseBodies[i].name);
            if (l_impulseBody != null)
            {
                l_list.Add(l_impulseBody);
            }
        }

        return l_list.ToArray();
    }
}
