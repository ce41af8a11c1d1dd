/*
 * Makes a spawner card act as the player's companion. Activating it unequips any current
 * companion, calls Stats.Init, equips it through PlayerCompanion and plays its sting. Releasing an
 * equipped card to any container other than the companion hand unequips it first. Two independent
 * counts decide whether the companion is disabled: a counter raised and lowered in pairs, and a
 * step count that Step lowers by one. Either count above zero disables the card, which blocks
 * activation from the companion hand and all event triggers. Stats and both counts round-trip
 * through Save and Load, and GetNextSource finds a listed source that still offers this card as an
 * add-card reward.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Fentera;
using Fentera.Data;
using Component = UnityEngine.Component;

public class CompanionCard : SpawnerCard
{
    [SerializeField]
    private CompanionCardData m_cardData;
    [SerializeField]
    private string m_cardTitle;
    [SerializeField]
    private CompanionStats m_stats;
    [SerializeField]
    private CardMarkLink m_encounterChainMark;
    [SerializeField]
    private VoiceClip m_spawnVoiceClip;
    [SerializeField]
    private VoiceClip m_inspireVoiceClip;
    [SerializeField]
    private VoiceClip m_reviveVoiceClip;

    [SerializeField]
    private List<CardLink> m_sources = new List<CardLink>();

    public delegate void CompanionCardDelegate(CompanionCard a_card);

    /// <summary>
    /// Raised after every change to either disabled count, even one that leaves Disabled unchanged,
    /// and before the enable or disable effect plays.
    /// </summary>
    public CompanionCardDelegate OnDisabledUpdated;

    /// <summary>
    /// Countdown of steps left disabled; Step lowers it by one and the setter clamps it at zero.
    /// </summary>
    private int m_disabledSteps;
    /// <summary>
    /// Count of outstanding disable requests from AddDisabledCounter, each undone by one
    /// SubtractDisabledCounter; it never drops below zero.
    /// </summary>
    private int m_disabledCounter;

    // CARD METHODS
    public override CardData CardData
    {
        get { return m_cardData; }
        protected set
        {
            // Cast with as, so any CardData that is not a CompanionCardData leaves the field null.
            m_cardData = value as CompanionCardData;
        }
    }

    public override CardType CardType
    {
        get { return CardType.Companion; }
    }

    public override IStringLibraryReader CardTypeString
    {
        get { return GlobalStrings.Instance.Companion; }
    }

    public Boolean IsEquipped
    {
        // Compared by reference, so only the exact card instance the player holds as companion
        // counts as equipped.
        get { return Player.Instance.CompanionCard == this; }
    }

    public CompanionStats Stats
    {
        get { return m_stats; }
    }

    public int DisabledCounter
    {
        get { return m_disabledCounter; }
    }

    public CardMarkLink EncounterChainMark
    {
        get { return m_encounterChainMark; }
    }

    public List<CardLink> Sources
    {
        get { return m_sources; }
    }

    public VoiceClip SpawnVoiceClip
    {
        get { return m_spawnVoiceClip; }
    }

    public VoiceClip InspireVoiceClip
    {
        get { return m_inspireVoiceClip; }
    }

    public VoiceClip ReviveVoiceClip
    {
        get { return m_reviveVoiceClip; }
    }

    // How many companions will be summoned?
    public Int32 Count
    {
        get
        {
            var ai = AISpawnerPrefab;
            // Falls back to one companion when the card has no AI spawner or the spawner has no
            // templates.
            if (ai != null && ai.Templates != null)
            {
                return ai.Count;
            }

            return 1;
        }
    }

    protected override string Sting
    {
        get
        {
            var sting = base.Sting;
            // A sting set on the base card wins; otherwise every companion uses the shared
            // companion sting.
            if (!string.IsNullOrEmpty(sting))
            {
                return sting;
            }

            return "sting_companion";
        }
    }

    public override bool CanActivate
    {
        get
        {
            if (!base.CanActivate)
            {
                return false;
            }

            CompanionCard companion = Player.Instance.CompanionCard;

            // Refuses only the combination of equipped, already in the companion hand and
            // disabled, so a disabled companion held elsewhere can still be activated, which deals
            // it back to the hand.
            if (companion == this
                && Container == DeckManager.Instance.PlayerCompanionHand.Container
                && Disabled)
            {
                return false;
            }
            return true;
        }
    }

    // DISABLING
    public int DisabledSteps
    {
        get { return m_disabledSteps; }
        // The old state is read first so the disable or enable effect fires only on a real
        // transition; negative values clamp to zero. Example: with the counter at 1, raising steps
        // from 0 to 3 notifies listeners but plays no effect, since the card was already disabled.
        set
        {
            Boolean wasDisabled = Disabled;
            m_disabledSteps = value;

            if (m_disabledSteps < 0)
            {
                m_disabledSteps = 0;
            }

            if (OnDisabledUpdated != null)
            {
                OnDisabledUpdated(this);
            }

            Boolean disabled = Disabled;
            if (disabled != wasDisabled)
            {
                UpdateDisabledState(disabled);
            }
        }
    }

    public Boolean Disabled
    {
        get
        {
            // Disabled while either count is above zero; both must reach zero before the card is
            // enabled again.
            if (m_disabledCounter > 0)
            {
                return true;
            }

            if (m_disabledSteps > 0)
            {
                return true;
            }

            return false;
        }
    }

    // COMPANION METHODS

    public CompanionType CompanionTypeMask
    {
        get
        {
            // ORs the companion type of every spawner template into one flag set; with no spawner
            // the mask stays zero.
            CompanionType mask = 0;
            AISpawner ai = AISpawnerPrefab;
            if (ai != null)
            {
                for (int i = 0; i < ai.Templates.Length; i++)
                {
                    CompanionRef companionRef = ai.Templates[i].Ref.GetComponent<CompanionRef>();
                    mask |= companionRef.CompanionType;
                }
            }

            return mask;
        }
    }

    public bool ContainsCompanionType(CompanionType a_companionType)
    {
        CompanionType mask = CompanionTypeMask;
        // Matches when the flag sets share a bit; a zero query matches only a zero mask, because
        // zero ANDed with anything is zero. Example: a card with no spawner asked about type 0
        // returns true.
        return ((mask & a_companionType) != 0 || (mask == 0 && a_companionType == 0));
    }

    public override void ReleaseFromPlayer(CardContainer a_targetContainer, Action<Card> a_callback)
    {
        // An equipped companion leaving for any container other than the companion hand is
        // unequipped first, and the caller's callback then receives the card handed back by
        // Unequip; the base release does not run on that path.
        if (IsEquipped && a_targetContainer != DeckManager.Instance.PlayerCompanionHand.Container)
        {
            PlayerCompanion.Unequip(this, null, (c, cc) =>
            {
                a_callback(c);
            });
        }
        else
        {
            base.ReleaseFromPlayer(a_targetContainer, a_callback);
        }
    }

    // This is called when we click on this card, it makes it our companion! And removes the current companion.
    protected override void OnActivate(Action<Card> a_callback)
    {
        // Three cases. If this card is already the companion, it runs the base activation when it
        // is in the companion hand, or it is dealt there first. If another companion is equipped,
        // that one is unequipped before this one is equipped. Otherwise this one is equipped
        // directly.
        CompanionCard currentCompanion = Player.Instance.CompanionCard;
        if (currentCompanion == this)
        {
            if (Container == DeckManager.Instance.PlayerCompanionHand.Container)
            {
                base.OnActivate(a_callback);
            }
            else
            {
                Deal(this, DeckManager.Instance.PlayerCompanionHand.Container, (c, cc) =>
                {
                    EndActivate(a_callback);
                });
            }
        }
        else if (currentCompanion != null)
        {
            PlayerCompanion.Unequip(currentCompanion, null, (c, cc) =>
            {
                OnActivate_Equip(a_callback);
            });
        }
        else
        {
            OnActivate_Equip(a_callback);
        }
    }

    void OnActivate_Equip(Action<Card> a_callback)
    {
        // Stats.Init runs on every equip, before PlayerCompanion.Equip is called.
        if (Stats != null)
        {
            Stats.Init();
        }

        PlayerCompanion.Equip(this, (c, cc) =>
        {
            OnActivate_Equipped(a_callback);
        }, 0.5f);
    }

    void OnActivate_Equipped(Action<Card> a_callback)
    {
        // The sting plays only after Equip reports completion; activation then ends.
        TriggerSting(Sting);
        EndActivate(a_callback);
    }

    protected override Boolean CanTriggerEvents(EventListener a_listener)
    {
        // A disabled companion raises no events at all, whatever the listener.
        if (Disabled)
        {
            return false;
        }

        return base.CanTriggerEvents(a_listener);
    }

    public override CardData Save()
    {
        CompanionCardData data = new CompanionCardData(base.Save());

        var stats = Stats;
        // A card without stats saves null stats data, which Load then skips.
        if (stats != null)
        {
            data.StatsData = stats.Save();
        }
        else
        {
            data.StatsData = null;
        }

        data.DisabledSteps = m_disabledSteps;
        data.DisabledCounter = m_disabledCounter;

        return data;
    }

    public override void Load(CardData a_data)
    {
        base.Load(a_data);

        CompanionCardData data = a_data as CompanionCardData;
        if (data != null)
        {
            if (data.StatsData != null && Stats != null)
            {
                Stats.Load(data.StatsData);
            }

            // Replays the saved counter through AddDisabledCounter on top of whatever the card
            // already holds. Listeners are notified once per increment, and the disable effect
            // plays on the first one if the card was enabled. Example: a saved counter of 2 on a
            // fresh card plays the effect once and notifies twice.
            for (int i = 0; i < data.DisabledCounter; i++)
            {
                AddDisabledCounter();
            }

            // Assigned through the property so clamping, notification and any state change apply.
            DisabledSteps = data.DisabledSteps;
        }
    }

    public override CardData CloneCardData(CardData a_data)
    {
        return new CompanionCardData(a_data);
    }

    public override void OnChildSpawned(AI a_ai)
    {
        base.OnChildSpawned(a_ai);

        // Looks up CompanionStats on this object and, when present, applies it to each AI after
        // the base spawn handling.
        var stats = GetComponent<CompanionStats>();
        if (stats != null)
        {
            stats.Apply(a_ai);
        }
    }

    public void AddDisabledCounter()
    {
        // Same transition pattern as the DisabledSteps setter: only the increment that leaves an
        // enabled state plays the disable effect.
        Boolean wasDisabled = Disabled;

        ++m_disabledCounter;

        if (OnDisabledUpdated != null)
        {
            OnDisabledUpdated(this);
        }

        Boolean disabled = Disabled;
        if (disabled != wasDisabled)
        {
            UpdateDisabledState(disabled);
        }
    }

    public void SubtractDisabledCounter()
    {
        Boolean wasDisabled = Disabled;

        --m_disabledCounter;

        // Extra calls at zero clamp instead of going negative; the enable effect plays only when
        // this brings the counter to zero while the step count is also zero.
        if (m_disabledCounter < 0)
        {
            m_disabledCounter = 0;
        }

        if (OnDisabledUpdated != null)
        {
            OnDisabledUpdated(this);
        }

        Boolean disabled = Disabled;
        if (disabled != wasDisabled)
        {
            UpdateDisabledState(disabled);
        }
    }

    private void UpdateDisabledState(Boolean a_disabled)
    {
        if (a_disabled)
        {
            TriggerEffect("companion_disable");
        }
        else
        {
            TriggerEffect("companion_enable");
        }

        // After the effect, the card's container repositions its cards; a card outside any
        // container skips this.
        if (Container != null)
        {
            Container.RepositionCards(null);
        }
    }

    public void Step()
    {
        // Counts down one step per call and stops at zero; the counter is untouched, so a card
        // disabled by both stays disabled. Example: steps at 2 need two calls to reach zero.
        if (DisabledSteps > 0)
        {
            DisabledSteps -= 1;
        }
    }

    public Card GetNextSource()
    {
        // Scans sources in list order and returns the first one that passes CheckTokenOwnerSource,
        // testing its token owner and, for a challenge card, its challenge reward token; returns
        // null when none passes.
        for (int i = 0; i < Sources.Count; i++)
        {
            CardLink sourceLink = Sources[i];
            Card sourceCard = sourceLink.Resolve();

            if (CheckTokenOwnerSource(sourceCard.TokenOwner))
            {
                return sourceCard;
            }

            ChallengeCard challengeCard = sourceCard as ChallengeCard;
            if (challengeCard != null)
            {
                if (CheckTokenOwnerSource(challengeCard.ChallengeRewardToken))
                {
                    return sourceCard;
                }
            }
        }

        return null;
    }

    Boolean CheckTokenOwnerSource(TokenOwner a_tokenOwner)
    {
        if (a_tokenOwner != null)
        {
            var addCardRewards = a_tokenOwner.GetRewardAddCards();
            // The first add-card reward whose card Id equals this card's Id decides the result:
            // the source counts only while that token owner is not in play for the current
            // profile.
            foreach (var addCardReward in addCardRewards)
            {
                if (addCardReward.Card.CardData.Id == this.CardData.Id)
                {
                    return !TokenOwner.IsInPlay(a_tokenOwner, ProfileManager.Instance.Profile);
                }
            }
        }

        return false;
    }

    public override IEnumerable<IVoiceClip> VoiceClips
    {
        get
        {
            // Base clips come first, then the spawn, inspire and revive clips in that order.
            foreach (IVoiceClip clip in base.VoiceClips)
            {
                yield return clip;
            }

            yield return SpawnVoiceClip;
            yield return InspireVoiceClip;
            yield return ReviveVoiceClip;
        }
    }
}
