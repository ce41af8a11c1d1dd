/*
 * Base for a group of nav bar controls, listed through AllControls.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class NavBarControlSet : MonoBehaviour
{
    public abstract IEnumerable<NavBarControl> AllControls { get; }
}
