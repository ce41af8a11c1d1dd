using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Fentera;
using Random = UnityEngine.Random;

public class Trap : MonoBehaviour
{
    /// <summary>
    /// Set by any trap when it starts.
    /// </summary>
    public static bool LevelHasTraps;

    [SerializeField]
    private TrapPhase[] m_trapPhases;

    /// <summary>
    /// Trap components on this object or below it, added by each one in its Awake.
    /// </summary>
    public List<Fentera.Traps.TrapComponentBase> Components { get; } = new List<Fentera.Traps.TrapComponentBase>();
	
	private IEnumerator Start()
	{
	    LevelHasTraps = true;
	    yield return null;
        //Wait for CombatManager to initialise
        while(CombatManager.Instance == null) yield return null;
        
	    while(true)
	    {
	        foreach (TrapPhase trapPhase in m_trapPhases)
	        {
	            yield return StartCoroutine(trapPhase.ProcessPhase());
            }
            // Yields once per full pass, so an empty phase list, or phases that all finish at
            // once, cannot loop forever within one frame.
            yield return null;
        }
    }
}
