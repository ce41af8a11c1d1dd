/*
 * Represents one challenge location on the map: a challenge card prefab bound to a selectable, an
 * animated prop and a light. Hovering writes this card to ChallengeMap.Target, and selecting
 * raises OnSelectedEvent. The token state (none, silver or gold) picks the prop's materials
 * through the model switcher, and the light colour when targeted. Unlock and completion calls play
 * prop effects, and the "effect_land" animation event raises OnUnlockedLanded.
 */
using System;
using Fentera.Data;
using UnityEngine;

public class ChallengeMapLocation : MonoBehaviour
{
	public enum StateType
	{
		Default,
		Silver,
		Gold
	}

	[Serializable]
	public class LightBinding
	{
		public StateType State;

		public Color Colour;
	}

	public delegate void HoverDelegate(ChallengeMapLocation a_mapLocation, bool a_hovered);

	public delegate void LocationDelegate(ChallengeMapLocation a_mapLocation);

	[SerializeField]
	private ChallengeCard m_challengeCardPrefab;

	[SerializeField]
	private UISelectable m_selectable;

	[SerializeField]
	private AnimatedProp m_animatedProp;

	[SerializeField]
	private global::UnityEngine.Light m_light;

	[SerializeField]
	private LightBinding[] m_lightColours;

	private ChallengeMapLocationModelSwitcher m_modelSwitcher;

	/// <summary>
	/// Last flag passed to UpdateTarget, used to detect when targeting starts and stops.
	/// </summary>
	private bool m_isTarget;

	public ChallengeCard CardPrefab
	{
		get
		{
			return m_challengeCardPrefab;
		}
	}

	public AnimatedProp AnimatedProp
	{
		get
		{
			return m_animatedProp;
		}
	}

	public UISelectable Selectable
	{
		get
		{
			return m_selectable;
		}
	}

	public LocationDelegate OnSelectedEvent { get; set; }

	public HoverDelegate OnHoveredEvent { get; set; }

	/// <summary>
	/// Recomputed from the current profile on every access; a null result from CheckRequirements
	/// means unlocked.
	/// </summary>
	public bool IsUnlocked
	{
		get
		{
			return Challenge.CheckRequirements(CardPrefab.ChallengePrefab, ProfileManager.Instance.Profile.ChallengeData) == null;
		}
	}

	public LocationDelegate OnUnlockedLanded;

	private void Start()
	{
		m_selectable.SelectAction = OnSelected;
		m_selectable.OnHoverEvent += OnHovered;
		AnimatorEvents component = m_animatedProp.Animator.GetComponent<AnimatorEvents>();
		component.OnAnimationEvent = (AnimatorEvents.AnimationEventDelegate)Delegate.Combine(component.OnAnimationEvent, new AnimatorEvents.AnimationEventDelegate(OnAnimationEvent));
		// The model switcher is assigned only here, so Init, UpdateTarget, PrepareTokenState and
		// OnComplete rely on Start having run.
		m_modelSwitcher = m_animatedProp.Model.GetComponent<ChallengeMapLocationModelSwitcher>();
	}

	/// <summary>
	/// Shows the prop with its token-state model when unlocked and hides it otherwise; the return
	/// value reports whether it is shown.
	/// </summary>
	public bool Init()
	{
		if (IsUnlocked)
		{
			m_modelSwitcher.Set(GetState());
			m_animatedProp.gameObject.SetActive(true);
			return true;
		}
		m_animatedProp.gameObject.SetActive(false);
		return false;
	}

	private StateType GetState()
	{
		// Gold is checked first, so a card with both tokens counts as gold.
		if (m_challengeCardPrefab.PlayerHasGoldToken)
		{
			return StateType.Gold;
		}
		if (m_challengeCardPrefab.PlayerHasSilverToken)
		{
			return StateType.Silver;
		}
		return StateType.Default;
	}

	private void OnSelected(UISelectable a_selectable)
	{
		if (OnSelectedEvent != null)
		{
			OnSelectedEvent(this);
		}
	}

	private void OnHovered(UISelectable a_selectable, bool a_hovered)
	{
		if (a_hovered)
		{
			ChallengeMap.Instance.Target = CardPrefab;
		}
		else
		{
			ChallengeMap.Instance.Target = null;
		}
	}

	public void UpdateTarget(bool a_isTarget)
	{
		// Hidden locations skip the visuals but still record the flag below, so a later change is
		// judged against it.
		if (m_animatedProp.gameObject.activeSelf)
		{
			StateType state = GetState();
			// The first binding with a matching state sets the colour; with no match the light
			// keeps its previous colour.
			for (int i = 0; i < m_lightColours.Length; i++)
			{
				LightBinding lightBinding = m_lightColours[i];
				if (lightBinding.State == state)
				{
					m_light.color = lightBinding.Colour;
					break;
				}
			}
			m_light.enabled = a_isTarget;
			m_modelSwitcher.SetHighlight(a_isTarget);
			// Effects fire only on a change: false to true starts the selected idle and true to
			// false stops it, while repeating the same value does nothing.
			if (!m_isTarget && a_isTarget)
			{
				m_animatedProp.TriggerEffect("idle_selected_start");
			}
			else if (m_isTarget && !a_isTarget)
			{
				m_animatedProp.TriggerEffect("idle_selected_stop");
			}
		}
		m_isTarget = a_isTarget;
	}

	public void PrepareTokenState(string a_goldTokenId)
	{
		// An empty gold token id shows the default model and any other value shows silver, before
		// OnComplete applies the real state.
		if (string.IsNullOrEmpty(a_goldTokenId))
		{
			m_modelSwitcher.Set(StateType.Default);
		}
		else
		{
			m_modelSwitcher.Set(StateType.Silver);
		}
	}

	public void OnComplete()
	{
		string empty = string.Empty;
		StateType state = GetState();
		// Only silver and gold have completion effects; a location with neither token throws
		// ArgumentOutOfRangeException here.
		switch (state)
		{
		case StateType.Silver:
			empty = "complete_silver";
			break;
		case StateType.Gold:
			empty = "complete_gold";
			break;
		default:
			throw new ArgumentOutOfRangeException();
		}
		m_animatedProp.TriggerEffect(empty);
		m_modelSwitcher.Set(state);
	}

	public void PrepareUnlock()
	{
		m_animatedProp.PlayAnimation("QueueUnlock");
	}

	public void Unlock()
	{
		m_animatedProp.TriggerEffect("unlock");
		m_animatedProp.PlayAnimation("Unlock");
	}

	private void OnAnimationEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent)
	{
		if (a_animationEvent.stringParameter == "effect_land" && OnUnlockedLanded != null)
		{
			OnUnlockedLanded(this);
		}
	}
}
