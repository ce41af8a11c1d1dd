using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Fentera.Data;
using UnityEngine;

/// <summary>
/// Owns the tokens of a run: the one card token staked at a time, the gold and silver tokens bet on
/// the challenge card, and the pending tokens won but not yet activated, which wait in the bowl.
/// </summary>
public class TokenManager : MonoBehaviour, IGlobalSingleton
{
    private static TokenManager m_instance;

    [Header("Containers")]
    [SerializeField]
    private CardContainer m_challengeBetContainer;
    [SerializeField]
    private CardContainer m_challengeReturnContainer;

    [Header("Timing")]
    [SerializeField]
    private float m_waitAfterTokenVanish = 1.0f;
    [SerializeField]
    private float m_waitBetweenActivations = 0.5f;

    [Header("Effects")]
    [SerializeField]
    private string m_tokenSpawnEffect = "token_spawn";
    [SerializeField]
    private string m_tokenDespawnEffect = "token_despawn";

    private List<Token> m_pending = new List<Token>();
    private List<Token> m_challengeTokens = new List<Token>();
    private List<TokenPositions> m_tablePositions = new List<TokenPositions>();
    private HashSet<Token> m_applied = new HashSet<Token>();
    private Card m_currentBet;

    public static TokenManager Instance { get { return m_instance; } }

    public bool HasInstance { get { return m_instance != null; } }

    /// <summary>
    /// Tokens won this run that have not been activated yet.
    /// </summary>
    public List<Token> Pending { get { return m_pending; } }

    /// <summary>
    /// The gold and silver tokens bet on the current challenge that have not been lost.
    /// </summary>
    public IEnumerable<Token> PendingChallengeTokens { get { return m_challengeTokens; } }

    public bool AnyPendingActivations { get { return m_pending.Count > 0; } }

    public bool HasBet { get { return m_currentBet != null; } }

    public Card CurrentBet { get { return m_currentBet; } }

    public bool HasUnclaimedChallengeTokens { get { return m_challengeTokens.Count > 0; } }

    private TokenPositions TablePositions { get { return m_tablePositions.LastOrDefault(); } }

    private void Awake()
    {
        m_instance = this;
    }

    private void OnDestroy()
    {
        if (m_instance == this)
        {
            m_instance = null;
        }
    }

    public void RegisterCardTablePositions(TokenPositions a_positions)
    {
        if (!m_tablePositions.Contains(a_positions))
        {
            m_tablePositions.Add(a_positions);
        }
    }

    public void DeRegisterCardTablePositions(TokenPositions a_positions)
    {
        m_tablePositions.Remove(a_positions);
    }

    /// <summary>
    /// The challenge card sits in the bet container while its tokens are on it, and goes to the
    /// return container otherwise.
    /// </summary>
    public CardContainer GetContainerForCard(Card a_card, bool a_withTokens = true)
    {
        if (!a_withTokens && m_challengeReturnContainer != null)
        {
            return m_challengeReturnContainer;
        }
        return m_challengeBetContainer;
    }

    /// <summary>
    /// Returns a_preferred when that bowl slot is free, otherwise the first free slot; when every
    /// slot is taken the count of bowl tokens is returned and the bowl clamps it.
    /// </summary>
    public int GetNodeIndex(int a_preferred = -1)
    {
        HashSet<int> used = new HashSet<int>();
        for (int i = 0; i < m_pending.Count; i++)
        {
            Token token = m_pending[i];
            if (token != null && token.BoneIndex >= 0)
            {
                used.Add(token.BoneIndex);
            }
        }

        if (a_preferred >= 0 && !used.Contains(a_preferred))
        {
            return a_preferred;
        }

        int count = TablePositions != null && TablePositions.BowlPositions != null ? TablePositions.BowlPositions.Length : used.Count + 1;
        for (int i = 0; i < count; i++)
        {
            if (!used.Contains(i))
            {
                return i;
            }
        }
        return used.Count;
    }

    /// <summary>
    /// Puts a pending token into the bowl at its bone index.
    /// </summary>
    public void InsertBet(Token a_token)
    {
        if (a_token == null)
        {
            return;
        }
        if (a_token.BoneIndex < 0)
        {
            a_token.BoneIndex = GetNodeIndex();
        }

        TokenPositions positions = TablePositions;
        if (positions != null && positions.BowlPositions != null && positions.BowlPositions.Length > 0)
        {
            Transform bowl = positions.GetBowlPosition(a_token.BoneIndex);
            a_token.transform.SetParent(bowl, false);
            a_token.transform.localPosition = Vector3.zero;
            a_token.transform.localRotation = Quaternion.identity;
        }
        else
        {
            a_token.transform.SetParent(transform, false);
        }
        a_token.AnimatedProp.TriggerEffect("bowl_land");
    }

    /// <summary>
    /// Stakes the token of a_card; it is won with BetTokenToPending or lost with LoseBet.
    /// </summary>
    public void PlaceBet(Card a_card)
    {
        if (a_card == null || a_card.TokenOwner == null || a_card.TokenOwner.TokenInstance == null)
        {
            return;
        }

        m_currentBet = a_card;
        Token token = a_card.TokenOwner.TokenInstance;
        PlaceTokenOnCard(token, a_card);
        token.AnimatedProp.TriggerEffect(m_tokenSpawnEffect);
    }

    /// <summary>
    /// The staked token is won: it joins the pending tokens in the bowl and the bet is cleared.
    /// </summary>
    public void BetTokenToPending(Card a_card)
    {
        if (a_card == null || a_card != m_currentBet)
        {
            return;
        }

        Token token = a_card.TokenOwner != null ? a_card.TokenOwner.TokenInstance : null;
        if (token != null && !m_pending.Contains(token))
        {
            m_pending.Add(token);
            token.BoneIndex = GetNodeIndex(token.BoneIndex);
            InsertBet(token);
        }
        m_currentBet = null;
    }

    /// <summary>
    /// The staked token vanishes; the callback runs whether or not there was a bet.
    /// </summary>
    public IEnumerator LoseBet(System.Action a_callback = null)
    {
        if (m_currentBet != null)
        {
            Card card = m_currentBet;
            m_currentBet = null;

            Token token = card.TokenOwner != null ? card.TokenOwner.TokenInstance : null;
            if (token != null)
            {
                yield return StartCoroutine(VanishToken(token));
            }
        }

        if (a_callback != null)
        {
            a_callback();
        }
    }

    /// <summary>
    /// Bets the challenge's gold token (the card's own, while it can still be given) and its silver
    /// token (until the challenge is first completed) on the challenge card.
    /// </summary>
    public IEnumerator BetChallengeTokens(Challenge a_challenge)
    {
        ClearChallengeTokens();

        ChallengeCard card = a_challenge.ChallengeCard;
        if (card == null)
        {
            yield break;
        }

        if (card.CanGiveTokens)
        {
            Token gold = BuildChallengeToken(card.TokenOwner);
            if (gold != null)
            {
                PlaceChallengeToken(gold, true);
                yield return new WaitForSeconds(0.5f);
            }
        }

        if (card.ChallengeRewardToken != null && a_challenge.Data.TimesCompleted == 0)
        {
            Token silver = BuildChallengeToken(card.ChallengeRewardToken);
            if (silver != null)
            {
                PlaceChallengeToken(silver, false);
                yield return new WaitForSeconds(0.5f);
            }
        }
    }

    /// <summary>
    /// Rebuilds the challenge tokens of a run loaded from a save; the gold token only if it was not
    /// lost before saving.
    /// </summary>
    public void InitialiseRunInProgress(ChallengeCard a_challengeCard, bool a_goldTokenLost)
    {
        ClearChallengeTokens();
        m_currentBet = null;

        if (a_challengeCard == null)
        {
            return;
        }

        if (!a_goldTokenLost && a_challengeCard.CanGiveTokens)
        {
            Token gold = BuildChallengeToken(a_challengeCard.TokenOwner);
            if (gold != null)
            {
                PlaceChallengeToken(gold, true);
            }
        }

        if (a_challengeCard.ChallengeRewardToken != null && a_challengeCard.GetTimesCompleted() == 0)
        {
            Token silver = BuildChallengeToken(a_challengeCard.ChallengeRewardToken);
            if (silver != null)
            {
                PlaceChallengeToken(silver, false);
            }
        }
    }

    /// <summary>
    /// Lifts the challenge tokens to their hover positions, or lands them back on the card.
    /// </summary>
    public void FloatChallengeTokens(bool a_float)
    {
        TokenPositions positions = TablePositions;
        for (int i = 0; i < m_challengeTokens.Count; i++)
        {
            Token token = m_challengeTokens[i];
            bool isGold = IsGoldToken(token);
            if (positions != null)
            {
                Transform target = isGold
                    ? (a_float ? positions.ChallengeGoldHoverPosition : positions.ChallengeGoldPosition)
                    : (a_float ? positions.ChallengeSilverHoverPosition : positions.ChallengeSilverPosition);
                if (target != null)
                {
                    token.transform.position = target.position;
                    token.transform.rotation = target.rotation;
                }
            }
            token.AnimatedProp.TriggerEffect(a_float ? "float_start" : "float_stop");
        }
    }

    /// <summary>
    /// Moves the challenge tokens that were won into the pending tokens and records them in the
    /// result: the gold token when the challenge awarded it, the silver one on any success. Every
    /// pending token's rewards are then applied to the profile.
    /// </summary>
    public void ApplyPendingData(Challenge a_challenge, ChallengeResultData a_result, System.Action a_callback)
    {
        if (a_challenge != null)
        {
            bool success = a_challenge.Status == Challenge.StatusType.Success || a_challenge.Status == Challenge.StatusType.SuccessToken;
            for (int i = m_challengeTokens.Count - 1; i >= 0; i--)
            {
                Token token = m_challengeTokens[i];
                bool isGold = IsGoldToken(token);
                bool won = isGold ? (success && a_challenge.WinGoldToken) : success;
                if (!won)
                {
                    continue;
                }

                m_challengeTokens.RemoveAt(i);
                if (!m_pending.Contains(token))
                {
                    m_pending.Add(token);
                    token.BoneIndex = GetNodeIndex(token.BoneIndex);
                }

                if (a_result != null)
                {
                    if (isGold)
                    {
                        a_result.GoldTokenId = token.Owner.Id;
                    }
                    else
                    {
                        a_result.SilverToken = true;
                    }
                }
            }
        }

        for (int i = 0; i < m_pending.Count; i++)
        {
            ApplyTokenData(m_pending[i]);
        }

        if (a_callback != null)
        {
            a_callback();
        }
    }

    /// <summary>
    /// Activates every pending token in turn, waiting for each to show its rewards, and empties the
    /// pending list. Rewards not yet applied to the profile are applied as each token activates.
    /// </summary>
    public IEnumerator ActivatePending(PlayerDeathType a_deathType)
    {
        List<Token> tokens = new List<Token>(m_pending);
        for (int i = 0; i < tokens.Count; i++)
        {
            Token token = tokens[i];
            if (token == null)
            {
                continue;
            }

            if (a_deathType != PlayerDeathType.None)
            {
                token.ActivateVoiceTrigger = Voice.Trigger.None;
            }

            ApplyTokenData(token);
            Debug.Log("TokenManager: ActivatePending for " + token.name);
            bool done = false;
            token.DoActivate(t => done = true);
            while (!done)
            {
                yield return null;
            }
            m_pending.Remove(token);
            m_applied.Remove(token);
            yield return new WaitForSeconds(m_waitBetweenActivations);
        }
        m_pending.Clear();
        m_applied.Clear();
    }

    /// <summary>
    /// An addon token given outside the bowl: its rewards are applied to the profile at once.
    /// </summary>
    public void AddAddonToken(TokenOwner a_tokenOwner)
    {
        if (a_tokenOwner != null)
        {
            TokenOwner.ApplyData(a_tokenOwner);
        }
    }

    public IEnumerator PlayLoseBetAnimation(Card a_card)
    {
        return PlayLoseBetAnimation(a_card, null);
    }

    public IEnumerator PlayLoseBetAnimation(Card a_card, System.Action a_callback)
    {
        return PlayLoseBetAnimation(new List<Token>(m_challengeTokens), a_card, a_callback);
    }

    /// <summary>
    /// The given challenge tokens leave the card and vanish; they can no longer be won this run.
    /// </summary>
    public IEnumerator PlayLoseBetAnimation(List<Token> a_tokens, Card a_card, System.Action a_callback)
    {
        Debug.Log("TokenManager: PlayLoseBetAnimation for " + a_card);
        for (int i = 0; i < a_tokens.Count; i++)
        {
            Token token = a_tokens[i];
            if (token == null)
            {
                continue;
            }
            m_challengeTokens.Remove(token);
            yield return StartCoroutine(VanishToken(token));
        }

        if (a_callback != null)
        {
            a_callback();
        }
    }

    /// <summary>
    /// Ends the challenge's token round: whatever is left on the challenge card is removed.
    /// </summary>
    public void OnChallengeComplete()
    {
        ClearChallengeTokens();
        m_currentBet = null;
    }

    /// <summary>
    /// Applies a token's rewards to the profile once, however many times it is asked.
    /// </summary>
    private void ApplyTokenData(Token a_token)
    {
        if (a_token == null || a_token.Owner == null || m_applied.Contains(a_token))
        {
            return;
        }
        m_applied.Add(a_token);
        TokenOwner.ApplyData(a_token.Owner);
    }

    private Token BuildChallengeToken(TokenOwner a_owner)
    {
        if (a_owner == null)
        {
            return null;
        }
        a_owner.BuildTokenInstance();
        Token token = a_owner.TokenInstance;
        if (token != null)
        {
            m_challengeTokens.Add(token);
        }
        return token;
    }

    private void PlaceChallengeToken(Token a_token, bool a_gold)
    {
        TokenPositions positions = TablePositions;
        Transform target = null;
        if (positions != null)
        {
            target = a_gold ? positions.ChallengeGoldPosition : positions.ChallengeSilverPosition;
        }
        if (target != null)
        {
            a_token.transform.SetParent(target, false);
            a_token.transform.localPosition = Vector3.zero;
            a_token.transform.localRotation = Quaternion.identity;
        }
        else
        {
            a_token.transform.SetParent(transform, false);
        }
        a_token.AnimatedProp.TriggerEffect(m_tokenSpawnEffect);
    }

    private void PlaceTokenOnCard(Token a_token, Card a_card)
    {
        Transform attach = null;
        if (a_card.CardTemplate != null)
        {
            Model model = a_card.CardTemplate.GetComponent<Model>();
            if (model != null)
            {
                attach = model.FindAttachNode("token");
            }
        }
        a_token.transform.SetParent(transform, false);
        a_token.transform.position = attach != null ? attach.position : a_card.transform.position;
    }

    private bool IsGoldToken(Token a_token)
    {
        ChallengeCard card = Challenge.Instance != null ? Challenge.Instance.ChallengeCard : null;
        return card != null && a_token.Owner != null && card.TokenOwner != null && a_token.Owner.Id == card.TokenOwner.Id;
    }

    private IEnumerator VanishToken(Token a_token)
    {
        a_token.AnimatedProp.TriggerEffect(m_tokenDespawnEffect);
        yield return new WaitForSeconds(m_waitAfterTokenVanish);
        if (a_token != null)
        {
            Object.Destroy(a_token.gameObject);
        }
    }

    private void ClearChallengeTokens()
    {
        for (int i = 0; i < m_challengeTokens.Count; i++)
        {
            Token token = m_challengeTokens[i];
            if (token != null && !m_pending.Contains(token))
            {
                Object.Destroy(token.gameObject);
            }
        }
        m_challengeTokens.Clear();
    }
}
