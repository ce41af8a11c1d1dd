using System.Collections;
using UnityEngine;
using Fentera;

/// <summary>
/// Component that is used to activate an exit trigger.
/// </summary>
public class ExitTrigger : MonoBehaviour {

	/// <summary>
	/// Signature shared by the static start hook and the per-instance completion callback; both
	/// receive the trigger that raised them.
	/// </summary>
	public delegate void TriggerExitDelegate(ExitTrigger a_exitTrigger);

	/// <summary>Values: (Get / Set)
	/// Gets or sets the method to invoke when an exit trigger starts.</summary>
	public static TriggerExitDelegate OnTriggerExitEnabled { get; set; }

	// General settings.

	/// <summary>Values: (Serialized / Property)
	///
	/// Optional. An array of objects to activate on complete.</summary>
	[SerializeField]
	private GameObject[] m_enableOnComplete;

	/// <summary>Values: (Serialized Field / Property)
	///
	/// Optional. An <see cref="AnimatorProxy"/> with which to play an animation on complete.</summary>
	[SerializeField]
	private AnimatorProxy m_animator;

	/// <summary>Values: (Serialized Field / Property)
	///
	/// Optional. The name of the animation to play.</summary>
	[SerializeField]
	private string m_animation;

	/// <summary>Values: (Backer / Property)
	///
	/// Optional. A method to invoke on complete.</summary>
	private TriggerExitDelegate m_onComplete;

	/// <summary>Values: (True / False)
	///
	/// True if the sequence of actions started on trigger has completed.</summary>
	private bool m_isComplete;

	/// <summary>Values: (Backer / Property)
	///
	/// The colliders on this object.</summary>
	private Collider[] m_colliders;

	/// <summary>Values: (Get / Set)
	/// Gets or sets the method to invoke on complete.</summary>
	public TriggerExitDelegate OnComplete
	{
		get { return m_onComplete; }
		set { m_onComplete = value; }
	}

	/// <summary>Values: (Read)
	/// Returns <value>true</value> when the sequence of actions has completed.</summary>
	public bool IsComplete
	{
		get { return m_isComplete; }
	}


	/// <summary>Description:
	/// Called at startup.
	/// </summary>
	private void Start() {
		// Every exit trigger is announced here at startup, so a listener on the static hook can
		// set OnComplete before any player enters.
		if (OnTriggerExitEnabled != null) {
			OnTriggerExitEnabled(this);
		}
		m_colliders = GetComponents<Collider>();
	}

	/// <summary>Description:
	/// Called when the object enters a trigger.
	/// </summary>
	/// <param name="a_other">The the collider that trigger us.</param>
	private void OnTriggerEnter(Collider a_other) {
		// Only a Targetable that also carries a PlayerController starts the exit sequence.
		Targetable targetable = TargetUtils.GetTargetable(a_other);
		if (targetable != null && targetable.GetComponent<PlayerController>() != null) {
			StartCoroutine(Complete());
		}
	}

	private void OnAnimationExit(AnimatorStateInfo? a_stateInfo) {
		m_isComplete = true;
	}

	private IEnumerator Complete() {
		// The colliders are disabled in the same frame the coroutine starts, so later entries
		// cannot start a second sequence.
		foreach (Collider collider in m_colliders) {
			collider.enabled = false;
		}

		for (int i = 0; i < m_enableOnComplete.Length; ++i) {
			m_enableOnComplete[i].SetActive(true);
		}

		// If an animation is named, m_animator must be set and completion waits for that state to
		// exit. With no animation, completion is immediate.
		if (!string.IsNullOrEmpty(m_animation)) {
			m_animator.Trigger(m_animation);
			m_animator.SetStateExitedDelegate(m_animation, OnAnimationExit);
			while (!m_isComplete) {
				yield return null;
			}
		} else {
			m_isComplete = true;
		}

		if (m_onComplete != null) {
			m_onComplete(this);
		}
	}
}
