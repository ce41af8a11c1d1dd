/*
 * Holds the token data of a card, addon or shard, and works out whether that token may still be
 * handed out by checking the player's profile and the live TokenManager. Id comes from whichever
 * owning component is present and is cached once it is non-empty. ApplyData applies the rewards,
 * raises the static activation event and records the id in the profile. BuildTokenInstance points
 * every data entry at this object's string library before it builds the Token, so that the token
 * can read its strings.
 */
using Fentera;
using Fentera.Data;
using Fentera.Platform;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A TokenOwner is a component (sometimes present on Card or Addon) that owns a Token.
/// </summary>
public class TokenOwner : MonoBehaviour, ICardHolderProxy, IStringLibraryOwner
{
	public static Token.DataDelegate OnAnyTokenActivated { get; set; }

	/// <summary>
	/// Card, Addon and Shard call GetComponent on each access, so CalculateId picks whichever is
	/// found first in that order.
	/// </summary>
	public Card Card { get { return GetComponent<Card>(); } }
	public Addon Addon { get { return GetComponent<Addon>(); } }
	public ShardType Shard { get { return GetComponent<ShardType>(); } }

	public string Id
	{
		get
		{
			// If no owning component is found, m_id stays empty and the lookup runs again on the
			// next access.
			if (!string.IsNullOrEmpty(m_id))
			{
				return m_id;
			}
			CalculateId();
			return m_id;
		}
	}

	public List<Token.Data> TokenDataCollection
	{
		get { return m_tokenDataCollection; }
	}

	public Token TokenInstance
	{
		get { return m_tokenInstance; }
	}

	public int TokenPriority
	{
		get { return m_tokenPriority; }
	}

	public bool ForceTokenAppearance
	{
		get { return m_forceTokenAppearance; }
		set { m_forceTokenAppearance = value; }
	}

	public TokenAppearance AppearancePrefab
	{
		get { return m_appearanceLink.Resolve(); }
		set { m_appearanceLink.Set(value); }
	}

	public bool WonThisChallenge
	{
		get
		{
			TokenManager tokenManager = TokenManager.Instance;

			// True while a pending token has an owner with this id.
			if (tokenManager.Pending.Any(t => t.Owner.Id == this.Id))
			{
				return true;
			}
			return false;
		}
	}

	public int TotalRewards
	{
		get
		{
			List<Token.Data> tokenDataCollection = m_tokenDataCollection;

			if (tokenDataCollection == null)
				return 0;

			// Counts every add, remove and unpin entry; two data entries with 1+0+0 and 2+1+0 give
			// 4.
			return tokenDataCollection.Sum(c => c.Rewards.Add.Count + c.Rewards.Remove.Count + c.Rewards.Unpin.Count);
		}
	}

	public bool AnyRewards
	{
		get
		{
			List<Token.Data> tokenDataCollection = m_tokenDataCollection;
			if (tokenDataCollection != null)
			{
				for (int i = 0; i < tokenDataCollection.Count; i++)
				{
					Token.Data tokenData = tokenDataCollection[i];
					var rewards = tokenData.Rewards;

					// Returns at the first entry that has any reward, without counting the rest.
					if (rewards.Add.Count > 0 || rewards.Remove.Count > 0 || rewards.Unpin.Count > 0)
					{
						return true;
					}
				}
			}
			return false;
		}
	}

	[SerializeField]
	private List<Token.Data> m_tokenDataCollection = new List<Token.Data>();

	[SerializeField]
	private int m_tokenPriority;

	[SerializeField]
	private TokenAppearanceLink m_appearanceLink = new TokenAppearanceLink();

	private LocalStringLibrary m_stringLibrary;
	private Token m_tokenInstance;
	private bool m_forceTokenAppearance;
	private string m_id;

	public static bool CanGiveTokens(TokenOwner a_tokenOwner, ProfileData a_profileData)
	{
		// A token can be given only when it is not in play and has at least one reward.
		return (!IsInPlay(a_tokenOwner, a_profileData) && a_tokenOwner.AnyRewards);
	}

	public static bool IsInPlay(TokenOwner a_tokenOwner, ProfileData a_profileData)
	{
		var card = a_tokenOwner.Card as ChallengeCard;
		if (card != null)
		{
			// The challenge's own reward token is judged by whether that challenge has been
			// completed; the profile's TokenOwners list is not checked for it.
			if (a_tokenOwner == card.ChallengeRewardToken)
			{
				//check if this challenge id has been completed (don't allow it to be used in another challenge until it's back to silver)
				for (int i = 0; i < a_profileData.ChallengeData.Count; i++)
				{
					ChallengeData entry = a_profileData.ChallengeData[i];

					if (entry.Id == a_tokenOwner.Id && entry.TimesCompleted > 0)
					{
						return true;
					}
				}
			}
			else
			{
				if (a_profileData.TokenOwners.Contains(a_tokenOwner.Id))
				{
					return true;
				}
			}
		}
		else
		{
			//check the profile (incase this won't be the first time the player chose this token to play with)
			if (a_profileData.TokenOwners.Contains(a_tokenOwner.Id))
			{
				return true;
			}
		}
		//check either the currently pending or in-use token
		TokenManager tokenManager = TokenManager.Instance;
		// Then a live bet or pending token with the same id also counts as in play; with no
		// manager only the profile checks apply.
		if (tokenManager != null)
		{
			if (tokenManager.HasBet && tokenManager.CurrentBet.TokenOwner.Id == a_tokenOwner.Id)
			{
				return true;
			}
			if (tokenManager.Pending.Any(t => t.Owner.Id == a_tokenOwner.Id))
			{
				return true;
			}
		}
		return false;
	}

	public static TokenOwner GetTokenOwnerById(string a_id)
	{
		AssetManager assetManager = AssetManager.Instance;
		if (assetManager == null)
		{
			return null;
		}
		// Scans cards first and then token addons, and returns the first owner whose id matches;
		// shard owners are not searched.
		foreach (Card current in assetManager.Cards.Assets)
		{
			if (current.TokenOwner != null && current.TokenOwner.Id == a_id)
			{
				return current.TokenOwner;
			}
		}
		foreach (Addon current2 in assetManager.Addons.Assets)
		{
			TokenAddon tokenAddon = current2 as TokenAddon;
			if (tokenAddon != null && tokenAddon.TokenOwner != null && tokenAddon.TokenOwner.Id == a_id)
			{
				return tokenAddon.TokenOwner;
			}
		}
		return null;
	}

	public static void ApplyData(TokenOwner a_tokenOwner)
	{
		// Rewards are applied first, then the static event is raised, then the id is recorded in
		// the profile.
		CardRewards.ApplyRewards(a_tokenOwner.GetRewards());
		if (OnAnyTokenActivated != null)
		{
			OnAnyTokenActivated(a_tokenOwner.TokenDataCollection);
		}
		ProfileData profileData = ProfileManager.Instance.Profile;
		// The Contains checks keep each id in each profile list only once, however often this is
		// called.
		if (!profileData.TokenOwners.Contains(a_tokenOwner.Id))
		{
			profileData.TokenOwners.Add(a_tokenOwner.Id);
		}
		if (a_tokenOwner.Addon != null && !profileData.AddonTokenOwners.Contains(a_tokenOwner.Id))
		{
			profileData.AddonTokenOwners.Add(a_tokenOwner.Id);
		}
	}

	//prepare component of this Token
	public void BuildTokenInstance()
	{
		foreach (Token.Data data in TokenDataCollection)
		{
			// Each data entry must get its library before Token.Build, so that it can look up its
			// strings.
			data.Library = this.StringLibrary as LocalStringLibrary;
		}
		m_tokenInstance = Token.Build(AppearancePrefab, this);
	}

	private void CalculateId()
	{
		if (Card != null)
		{
			m_id = Card.CardData.Id;
			return;
		}
		if (Addon != null)
		{
			m_id = Addon.AssetId;
			return;
		}
		if (Shard != null)
		{
			int num = Shard.FindRewardIndex(this);
			// A shard can hold several owners, so its asset id is joined with this owner's reward
			// index, e.g. asset "S" with index 2 gives "S_2".
			m_id = Shard.AssetId + "_" + num;
		}
	}

	/// <summary>
	/// Lazy: each reward set is yielded as the loop reaches it, so changes to the collection before
	/// enumeration are seen.
	/// </summary>
	public IEnumerable<CardRewards> GetRewards()
	{
		foreach (Token.Data data in TokenDataCollection)
		{
			yield return data.Rewards;
		}
	}

	public IEnumerable<Card> GetRewardCards()
	{
		foreach (Token.Data data in TokenDataCollection)
		{
			foreach (Card card in data.Rewards.GetCards()) {
				yield return card;
			}
		}
	}

	public IEnumerable<CardRewards.Entry> GetRewardAddCards()
	{
		foreach (Token.Data data in TokenDataCollection)
		{
			foreach (var card in data.Rewards.Add) {
				yield return card;
			}
		}
	}

	/// <summary>
	/// Yields the same reward objects as GetRewards, typed as card holders.
	/// </summary>
	public IEnumerable<ICardHolder> GetCardHolders()
	{
		foreach (Token.Data data in TokenDataCollection)
		{
			yield return data.Rewards;
		}
	}

	public StringLibrary StringLibrary
	{
		get
		{
			// Unity's null check means that a missing component is looked up again on every
			// access.
			if (m_stringLibrary == null)
			{
				m_stringLibrary = GetComponent<LocalStringLibrary>();
			}
			return m_stringLibrary;
		}
	}
}
