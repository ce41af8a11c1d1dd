/*
 * Adds the shared TraitStringLibrary instance after the base nested libraries, so it is searched
 * last; a serialized flag turns it off.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class LocalStringLibrary : StringLibrary
{
    [SerializeField]
    private bool m_globalNested = true;

    public override IEnumerable<StringLibrary> NestedLibraries
    {
        get
        {
            foreach(var lib in base.NestedLibraries)
            {
                yield return lib;
            }
            if (m_globalNested) yield return TraitStringLibrary.Instance;
        }
    }
}
