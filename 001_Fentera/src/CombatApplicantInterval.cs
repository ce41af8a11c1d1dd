/*
 * Applies its effects again and again. Each round waits until the level-play state is active and
 * then waits m_interval seconds. The loop stops when its Destroyable reports destruction, and it
 * never reverts what it applied.
 */
using System.Collections;
using UnityEngine;

public class CombatApplicantInterval : CombatApplicant
{
	[SerializeField]
	private float m_interval;

	private Targetable m_target;

	public Targetable Target { get { return m_target; } set { m_target = value; } }

	protected override void Start()
	{
		base.Start();

		StartCoroutine(Apply());
	}

	private void OnEnable()
	{
		Destroyable destroyable = GetComponent<Destroyable>();
		if (destroyable)
		{
			destroyable.OnDestroyed += OnDestroyed;
		}
	}
	
	private void OnDisable()
	{
		Destroyable destroyable = GetComponent<Destroyable>();
		if (destroyable)
		{
			destroyable.OnDestroyed -= OnDestroyed;
		}
	}

	public void Reset()
	{
		// Restarts the timer from zero instead of adding a second loop.
		this.StopAllCoroutines();
		StartCoroutine(Apply());
	}

	void OnDestroyed(Destroyable a_destroyable, ICombatEffectContainer a_container)
	{
		this.StopAllCoroutines();
	}

	IEnumerator Apply()
	{
        yield return null;

        while (true)
        {
            // The state is checked only before the wait, so a state change during the interval
            // doesn't stop that round's application.
            while(!(Game.Instance.ActiveGameState is GameState_Level_Play))
            {
                yield return null;
            }

            yield return new WaitForSeconds(m_interval);

		    CombatTarget target = GetTarget(m_target);
		    if (target.Targetable != null)
		    {
			    Apply(target, transform);
		    }
	    }
	}
}
