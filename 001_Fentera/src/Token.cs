/*
 * A selectable reward token shown in the 3D UI. Build resolves the owner to its asset prefab
 * through GetTokenOwnerPrefab, creates a GameObject with Token, MotionController and AnimatedProp
 * components, and Init builds the model. Init also routes clicks on the model's collider to the
 * token's own UISelectable. Hovering toggles a glow. DoActivate blocks selection, plays the
 * activation effect and voice line, hides the model, displays the owner's token data, then unlocks
 * selection, runs the callback and destroys the token.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Token : MonoBehaviour
{
	/// <summary>
	/// GetTokenOwnerPrefab overwrites Library on every entry of a resolved owner.
	/// </summary>
	[Serializable]
	public class Data
	{
		public bool IsDLC;
		public StringLink Text;
		public LocalStringLibrary Library;
		public CardRewards Rewards = new CardRewards();

		public Data()
		{
		}

		public Data(Data a_data)
		{
			Rewards = a_data.Rewards;
			IsDLC = a_data.IsDLC;
			Text = a_data.Text;
			Library = a_data.Library;
		}
	}

	public delegate void DataDelegate(List<Data> a_data);

	private TokenOwner m_owner;

	private List<Data> m_data;

	private AnimatedProp m_animatedProp;

	private MotionController m_tokenMotionController;

	private TokenNode m_tokenNode;

	/// <summary>
	/// Stays -1 until the setter assigns it.
	/// </summary>
	private int m_boneIndex = -1;

	/// <summary>
	/// Setting this to None makes Activate skip the voice line.
	/// </summary>
	private Voice.Trigger m_activateVoiceTrigger = Voice.Trigger.TokenActivate;

	public AnimatedProp AnimatedProp
	{
		get
		{
			return m_animatedProp;
		}
	}

	public int BoneIndex
	{
		get
		{
			return m_boneIndex;
		}
		set
		{
			m_boneIndex = value;
		}
	}

	public UISelectable Selectable
	{
		// Looked up on every access. It exists only after Init has added it.
		get
		{
			return GetComponent<UISelectable>();
		}
	}

	public MotionController MotionController
	{
		get
		{
			return m_tokenMotionController;
		}
		set
		{
			m_tokenMotionController = value;
		}
	}

	public TokenNode Node
	{
		get
		{
			return m_tokenNode;
		}
		set
		{
			m_tokenNode = value;
		}
	}

	public Voice.Trigger ActivateVoiceTrigger
	{
		set
		{
			m_activateVoiceTrigger = value;
		}
	}

	public TokenOwner Owner
	{
		get
		{
			return m_owner;
		}
	}

	/// <summary>
	/// Checks the card first, then the addon, then the shard. When the owner is the card's own
	/// token owner, the asset card's owner is used. Otherwise the asset card's challenge reward
	/// token is used. The shard path replaces the owner only when a prefab is found.
	/// </summary>
	public static TokenOwner GetTokenOwnerPrefab(TokenOwner a_owner)
	{
		Card card = a_owner.Card;
		Addon addon = a_owner.Addon;
		ShardType shard = a_owner.Shard;
		if (card != null)
		{
			Card card2 = AssetManager.Instance.Cards.GetByGuid(card.AssetGuid);
			if (card.TokenOwner == a_owner)
			{
				a_owner = card2.TokenOwner;
			}
			else
			{
				ChallengeCard challengeCard = card2 as ChallengeCard;
				a_owner = challengeCard.ChallengeRewardToken;
			}
		}
		else if (addon != null)
		{
			TokenAddon tokenAddon = AssetManager.Instance.Addons.GetByGuid(addon.AssetGuid) as TokenAddon;
			if (tokenAddon != null && tokenAddon.TokenOwner == a_owner)
			{
				a_owner = tokenAddon.TokenOwner;
			}
		}
		else
		{
			ShardType byGuid = AssetManager.Instance.ShardTypes.GetByGuid(shard.AssetGuid);
			if (byGuid != null)
			{
				TokenOwner ownerPrefab = byGuid.GetOwnerPrefab(a_owner);
				if (ownerPrefab != null)
				{
					a_owner = ownerPrefab;
				}
			}
		}
		// Modifies the data on the resolved prefab owner itself, setting each entry's string
		// library to the owner's library.
		foreach (Data datum in a_owner.TokenDataCollection)
		{
			datum.Library = a_owner.StringLibrary as LocalStringLibrary;
		}
		return a_owner;
	}

	public static Token Build(TokenAppearance a_appearance, TokenOwner a_owner)
	{
		if (a_owner != null)
		{
			a_owner = GetTokenOwnerPrefab(a_owner);
		}
		// Tokens without an owner are named "transfer".
		string text = ((!(a_owner != null)) ? "transfer" : a_owner.name);
		GameObject gameObject = new GameObject("Token (" + text + ")");
		gameObject.layer = LayerMask.NameToLayer("3DUI");
		Token token = gameObject.AddComponent<Token>();
		token.MotionController = gameObject.AddComponent<MotionController>();
		token.Init(a_owner, a_appearance, gameObject.AddComponent<AnimatedProp>());
		return token;
	}

	private void Start()
	{
		// Build calls Init before Start runs, so the UISelectable exists by the time this
		// subscribes.
		Selectable.OnHoverEvent += OnHovered;
	}

	public void Init(TokenOwner a_owner, TokenAppearance a_appearance, AnimatedProp a_animatedProp)
	{
		// Created before the model so that the collider's selectable can forward to it through
		// sendToSelectable. Without a collider the model cannot be clicked.
		UISelectable sendTo = base.gameObject.AddComponent<UISelectable>();
		m_owner = a_owner;
		m_animatedProp = a_animatedProp;
		m_animatedProp.Setup(a_appearance.ModelPrefab, a_appearance.EffectSetPrefab);
		Collider componentInChildren = m_animatedProp.Model.GetComponentInChildren<Collider>();
		if (componentInChildren != null)
		{
			componentInChildren.enabled = true;
			ColliderProxy colliderProxy = componentInChildren.gameObject.AddComponent<ColliderProxy>();
			colliderProxy.Subscribe(base.gameObject);
			UISelectable uISelectable = componentInChildren.GetComponent<UISelectable>();
			if (uISelectable == null)
			{
				uISelectable = componentInChildren.gameObject.AddComponent<UISelectable>();
			}
			uISelectable.sendToSelectable = sendTo;
		}
	}

	public void DoActivate(System.Action<Token> a_callback)
	{
		StartCoroutine(Activate(a_callback));
	}

	private IEnumerator Activate(System.Action<Token> a_callback)
	{
		UISelection.BlockSelection(Selectable);
		m_animatedProp.TriggerEffect("activate_start");
		if (m_activateVoiceTrigger != Voice.Trigger.None)
		{
			Voice.Instance.PostTrigger(m_activateVoiceTrigger, new object[1] { m_owner });
		}
		// Lets the activation effect play for 1.5 seconds before the model is hidden.
		yield return new WaitForSeconds(1.5f);
		HideModel();
		CardSetModifierContainer cardSetModifierContainer = DeckManager.Instance.CardSetModifierContainer;
		// Waits until the reward display finishes before unlocking selection and destroying the
		// token.
		yield return cardSetModifierContainer.DisplayRewards(m_owner.TokenDataCollection);
		UISelection.UnlockGroup(Selectable);
		if (a_callback != null)
		{
			a_callback(this);
		}
		CancelInvoke("HideModel");
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void OnHovered(UISelectable a_selectable, bool a_hovered)
	{
		m_animatedProp.TriggerEffect(a_hovered ? "glow_start" : "glow_stop");
	}

	private void HideModel()
	{
		// Affects only the first MeshRenderer and the first Collider found under the model.
		m_animatedProp.Model.GetComponentInChildren<MeshRenderer>().enabled = false;
		m_animatedProp.Model.GetComponentInChildren<Collider>().enabled = false;
	}
}
