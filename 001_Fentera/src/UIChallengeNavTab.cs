/*
 * Represents one challenge card on the navigation row. Set stores the card and Refresh derives
 * lock state, completion, sprite, token borders and visibility from profile data. Hovering makes
 * the card the map target. The remaining public methods are single unlock-sequence steps that
 * temporarily alter borders, sprites and tweens until the next Refresh.
 */
using UnityEngine;
using Fentera;
using Fentera.Data;

public class UIChallengeNavTab : UINavTab
{
	[SerializeField] private Vector3 m_hoverScale = new Vector3(1.4f, 1.4f, 1.4f);
	[SerializeField] private float m_hoverTweenDuration = 0.2f;

	[SerializeField] private UISprite m_goldBorder;
	[SerializeField] private UISprite m_silverBorder;
	[SerializeField] private UITweener[] m_completeTweens;
	[SerializeField] private UITweener[] m_unlockTweens;
	[SerializeField] private UITweener[] m_targetedTweens;
	[SerializeField] private float m_borderTweenDuration = 0.3f;

	[SerializeField] private Transform m_pivot;
	[SerializeField] private Transform m_centre;

	[SerializeField] private string m_defaultSelectEffect = "challenge_map_location_select";
	[SerializeField] private string m_lockedSelectEffect = "challenge_map_location_locked_select";

	private bool m_completed;
	private bool m_hidden;

	private ChallengeTier m_tier;
	private ChallengeCard m_challengeCardPrefab;
	/// <summary>
	/// Non-null means locked. It is set by Refresh and Unlock from the profile, and forced by
	/// PrepareUnlock.
	/// </summary>
	private IChallengeRequirement m_failedRequirement;

	public ChallengeCard ChallengeCardPrefab {get {return m_challengeCardPrefab;}}
    
    public bool Completed {get{return m_completed;}}

    public override bool Locked {get{return FailedRequirement != null;}}
   
    public IChallengeRequirement FailedRequirement {get{return m_failedRequirement;}}

	/// <summary>
	/// Hovering makes this card the map's target and leaving the tab sets the target to null.
	/// </summary>
	protected override void OnHovered(UISelectable a_selectable, bool a_hover)
	{
		if(a_hover)
		{
			ChallengeMap.Instance.Target = ChallengeCardPrefab;
		}
		else
		{
			ChallengeMap.Instance.Target = null;
		}

		base.OnHovered(a_selectable, a_hover);
	}

    public void Set(ChallengeCard a_cardPrefab)
	{
		m_challengeCardPrefab = a_cardPrefab;
		// Passing hidden as true keeps a new tab inactive until the nav's state update refreshes
		// it with the real hidden flag.
		Refresh(true);
	}

	public void Refresh(bool a_hidden)
	{
		IMenuTween transition = GetComponent<IMenuTween>();
		// Shows using the delay given by SetTransitionDelay, even when no card is set.
		transition.Show(transition.ShowDelay);

		if(m_challengeCardPrefab == null) return;

		m_failedRequirement = Challenge.CheckRequirements(m_challengeCardPrefab.ChallengePrefab, ProfileManager.Instance.Profile.ChallengeData);

		m_completed = m_challengeCardPrefab.GetTimesCompleted() > 0;

		//Set the sprite
		SetSprite(m_challengeCardPrefab.ChallengePrefab.SpriteName);
		
		//Token states
		bool hasGoldToken = ChallengeCardPrefab.PlayerHasGoldToken;
		bool hasSilverToken = ChallengeCardPrefab.PlayerHasSilverToken;
		m_goldBorder.enabled = hasGoldToken;
		// Silver appears only without gold, so at most one border shows; the background shows only
		// when neither does.
		m_silverBorder.enabled = hasSilverToken && !hasGoldToken;
		
		m_background.gameObject.SetActive(!m_goldBorder.enabled && !m_silverBorder.enabled);

		gameObject.SetActive(!a_hidden);

		// A hidden tab keeps its previous selection effect.
		if(!a_hidden)
		{
			//We do not want selection effects on the hidden next locked tab
			GetComponent<SelectionEffectTrigger>().SelectEffect = Locked ? m_lockedSelectEffect : m_defaultSelectEffect;
		}

		Set();
	}

	public void UpdateTarget(bool a_isTarget)
	{
		for(int i = 0; i < m_targetedTweens.Length; ++i)
		{
			UITweener tween = m_targetedTweens[i];

			if(a_isTarget)
			{
				tween.PlayForward();
			}
			else
			{
				tween.PlayReverse();
			}
		}
	}

	/// <summary>
	/// Hides the border about to be awarded before its animation: an empty gold id means silver is
	/// being awarded, so silver is hidden, and otherwise gold is. UnlockToken later re-enables that
	/// same border and fades it in.
	/// </summary>
	public void PrepareTokenState(string a_goldTokenId)
	{
		if(string.IsNullOrEmpty(a_goldTokenId))
		{
			m_silverBorder.enabled = false;
		}
		else
		{
			m_goldBorder.enabled = false;
		}
		m_background.gameObject.SetActive(!m_goldBorder.enabled && !m_silverBorder.enabled);
	}

	/// <summary>
	/// Forces Locked to true with a placeholder requirement and shows the locked icon until Unlock
	/// recomputes the real requirement.
	/// </summary>
	public void PrepareUnlock()
	{
		//Lock
		m_failedRequirement = new TierChallengeRequirement();

		//Sprite is locked until unlock
		SetSprite(string.Empty);
	}

	public void Unlock()
	{
		//Re-enable
		m_failedRequirement = Challenge.CheckRequirements(m_challengeCardPrefab.ChallengePrefab, ProfileManager.Instance.Profile.ChallengeData);

		//Unlock sprite
		SetSprite(m_challengeCardPrefab.ChallengePrefab.SpriteName);
		UIManager.Instance.TriggerEffect("challenge_nav_unlock", new EffectContext{Position = m_centre.transform.position});

		//Reset selection effect to default effect
		GetComponent<SelectionEffectTrigger>().SelectEffect = m_defaultSelectEffect;
	}

	/// <summary>
	/// Rewinds the unlock tweens without playing them so that RevealNextLocked plays them from the
	/// start.
	/// </summary>
	public void PrepareNextLocked()
	{
		for(int i = 0; i < m_unlockTweens.Length; ++i)
		{
			UITweener tween = m_unlockTweens[i];
			tween.ResetToBeginning();
		}
	}

	public void RevealNextLocked()
	{
		for(int i = 0; i < m_unlockTweens.Length; ++i)
		{
			UITweener tween = m_unlockTweens[i];
			tween.ResetToBeginning();
			tween.PlayForward();
			// The effect is inside the loop, so it fires once per unlock tween and not at all when
			// there are none.
			UIManager.Instance.TriggerEffect("challenge_nav_new_locked", new EffectContext{Position = m_centre.transform.position});
		}
	}

	/// <summary>
	/// Shows the background during the completion animation; OnCompleteEnd plays the same tweens
	/// back in reverse.
	/// </summary>
	public void OnCompleteStart()
	{
		m_background.gameObject.SetActive(true);

		for(int i = 0; i < m_completeTweens.Length; ++i)
		{
			UITweener tween = m_completeTweens[i];
			tween.PlayForward();
			tween.ResetToBeginning();
		}
	}

	/// <summary>
	/// A non-empty gold id selects the gold border, and otherwise silver. The border is enabled at
	/// alpha 0 and a Go tween fades alpha to 1 over m_borderTweenDuration.
	/// </summary>
	public void UnlockToken(string a_goldTokenId)
	{
		UISprite border = m_goldBorder;
		string effect = "challenge_nav_gold";

		if(string.IsNullOrEmpty(a_goldTokenId))
		{
			border = m_silverBorder;
			effect = "challenge_nav_silver";
		}
		
		border.enabled = true;
		border.alpha = 0.0f;
		Go.to(border, m_borderTweenDuration, new GoTweenConfig().floatProp("alpha", 1.0f));

		//Play effect
		UIManager.Instance.TriggerEffect(effect, new EffectContext{Position = m_centre.transform.position});
	}

	public void OnCompleteEnd()
	{
		// The background comes back only when no border ended up enabled.
		m_background.gameObject.SetActive(!(m_goldBorder.enabled || m_silverBorder.enabled));

		for(int i = 0; i < m_completeTweens.Length; ++i)
		{
			UITweener tween = m_completeTweens[i];
			tween.PlayReverse();
		}
	}
}
