/*
 * Visual effect that, m_time seconds after Init, sets its parent object's active state to
 * m_enabled, then counts as done once the base class agrees.
 */
using UnityEngine;

public class SetEnableEffectController : EffectController
{
	[SerializeField]
	private bool m_enabled;

	[SerializeField]
	private float m_time;

	private bool m_isDone;

	public override bool IsDone => m_isDone && base.IsDone;

	public override void Init(EffectInstance a_effectInstance, Effect.Attachment a_attachment, Model a_model, EffectContext? a_context)
	{
		base.Init(a_effectInstance, a_attachment, a_model, a_context);
		m_isDone = false;
		Invoke("SetEnabled", m_time);
	}

	private void OnDestroy()
	{
		CleanUp();
	}

	/// <summary>
	/// Disabling or destroying cancels a pending switch, so it does not fire after the effect is
	/// gone.
	/// </summary>
	protected override void OnDisable()
	{
		CleanUp();
		base.OnDisable();
	}

	private void CleanUp()
	{
		CancelInvoke("SetEnabled");
	}

	private void SetEnabled()
	{
		m_isDone = true;
		base.transform.parent.gameObject.SetActive(m_enabled);
	}

	public override EffectChannel Channel()
	{
		return EffectChannel.Visual;
	}
}
