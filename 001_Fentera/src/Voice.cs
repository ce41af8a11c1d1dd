using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The dealer's voice. Game events post triggers; each trigger picks the line to say from the card
/// involved or from the voice's own responses, whose conditions read the active trigger and its
/// parameters. One line plays at a time, and a new one interrupts only one of lower priority.
/// </summary>
public class Voice : MonoBehaviour, IGlobalSingleton
{
    public enum Trigger
    {
        None,
        Initial,
        Intro,
        Start,
        Anecdote,
        ChallengeMap,
        ChallengeSelect,
        ChallengeTierUnlock,
        ChallengeDeal,
        ChallengeComplete,
        RecommendedDeck,
        DeckBuilderPinned,
        RuleChanges,
        NewMap,
        ActivateCard,
        CardAddToDeck,
        EncounterComplete,
        ChanceStart,
        ChanceSelect,
        CombatStart,
        CombatSuccess,
        CombatFailure,
        ArtifactExhausted,
        MaxHealthReduced,
        Starving,
        DieStarvation,
        DieWounds,
        DieForfeit,
        Forfeit,
        Win,
        TokenActivate,
        TheWorldLoadout,
        TheWorldConfirm
    }

    private static Voice m_instance;

    /// <summary>
    /// The voice's own lines; each says when it applies through its conditions.
    /// </summary>
    [SerializeField]
    private List<VoiceClip> m_responses = new List<VoiceClip>();

    /// <summary>
    /// Extra seconds the encounter text waits after the voice line ends.
    /// </summary>
    [SerializeField]
    private float m_textDelayPadding = 0.25f;

    private Trigger m_activeTrigger = Trigger.None;
    private object[] m_activeParams;
    private IVoiceClip m_currentClip;
    private Coroutine m_playRoutine;
    private HashSet<string> m_playedThisDungeon = new HashSet<string>();
    private HashSet<string> m_playedThisLevel = new HashSet<string>();
    private bool m_profileLoaded;

    public static Voice Instance { get { return m_instance; } }

    public bool HasInstance { get { return m_instance != null; } }

    /// <summary>
    /// The trigger being evaluated; None outside PostTrigger.
    /// </summary>
    public Trigger ActiveTrigger { get { return m_activeTrigger; } }

    public object[] ActiveParams { get { return m_activeParams; } }

    /// <summary>
    /// The line playing now, or null.
    /// </summary>
    public IVoiceClip CurrentClip { get { return m_currentClip; } }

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

    /// <summary>
    /// Picks and plays the line for a_trigger: the card's own line when the trigger names one, else
    /// the first response of the highest priority whose conditions pass.
    /// </summary>
    public void PostTrigger(Trigger a_trigger, params object[] a_params)
    {
        if (a_trigger == Trigger.None)
        {
            return;
        }
        EnsureProfileLoaded();

        m_activeTrigger = a_trigger;
        m_activeParams = a_params;
        IVoiceClip chosen = null;
        try
        {
            chosen = GetTriggerClip(a_trigger, a_params);
            if (chosen == null)
            {
                for (int i = 0; i < m_responses.Count; i++)
                {
                    VoiceClip response = m_responses[i];
                    if (response == null || !CanPlay(response))
                    {
                        continue;
                    }
                    if (!response.CheckConditions())
                    {
                        continue;
                    }
                    if (chosen == null || response.ClipPriority > chosen.ClipPriority)
                    {
                        chosen = response;
                    }
                }
            }
        }
        finally
        {
            m_activeTrigger = Trigger.None;
            m_activeParams = null;
        }

        if (chosen != null)
        {
            Play(chosen);
        }
    }

    /// <summary>
    /// Plays a_clip now unless a line of higher priority is playing.
    /// </summary>
    public void Play(IVoiceClip a_clip)
    {
        if (a_clip == null || a_clip.Clips == null || a_clip.Clips.Length == 0)
        {
            return;
        }

        if (m_currentClip != null && m_currentClip.IsPlaying)
        {
            if (m_currentClip.ClipPriority > a_clip.ClipPriority)
            {
                return;
            }
            m_currentClip.Stop();
            if (m_playRoutine != null)
            {
                StopCoroutine(m_playRoutine);
            }
        }

        m_playedThisDungeon.Add(a_clip.Id);
        m_playedThisLevel.Add(a_clip.Id);
        a_clip.Evaluate();
        m_currentClip = a_clip;
        m_playRoutine = StartCoroutine(PlayRoutine(a_clip));
    }

    /// <summary>
    /// Seconds encounter text should wait so it does not cover the line being said; zero when the
    /// voice is quiet.
    /// </summary>
    public float CalculateTextDelay()
    {
        if (m_currentClip == null)
        {
            return 0.0f;
        }
        return m_currentClip.TimeLeft + m_textDelayPadding;
    }

    public void OnNewDungeon()
    {
        m_playedThisDungeon.Clear();
        m_playedThisLevel.Clear();
    }

    public void OnNewLevel()
    {
        m_playedThisLevel.Clear();
    }

    private IEnumerator PlayRoutine(IVoiceClip a_clip)
    {
        yield return StartCoroutine(a_clip.Play());
        if (m_currentClip == a_clip)
        {
            m_currentClip = null;
            m_playRoutine = null;
        }
    }

    private bool CanPlay(VoiceClip a_clip)
    {
        return !(a_clip.OncePerDungeon && m_playedThisDungeon.Contains(a_clip.Id));
    }

    /// <summary>
    /// Triggers about one card play that card's own line for the event.
    /// </summary>
    private IVoiceClip GetTriggerClip(Trigger a_trigger, object[] a_params)
    {
        VoiceClip clip = null;
        switch (a_trigger)
        {
            case Trigger.ActivateCard:
                if (Card.LastActivatedCard != null)
                {
                    clip = Card.LastActivatedCard.ActivationVoiceClip;
                }
                break;
            case Trigger.CardAddToDeck:
                Card card = GetParam<Card>(a_params);
                if (card != null)
                {
                    clip = card.AddToDeckVoiceClip;
                }
                break;
            case Trigger.TokenActivate:
                TokenOwner tokenOwner = GetParam<TokenOwner>(a_params);
                if (tokenOwner != null && tokenOwner.Card != null)
                {
                    clip = tokenOwner.Card.TokenActivateVoiceClip;
                }
                break;
        }

        if (clip == null || clip.Clips == null || clip.Clips.Length == 0 || !CanPlay(clip))
        {
            return null;
        }
        return clip;
    }

    private static T GetParam<T>(object[] a_params) where T : class
    {
        if (a_params == null)
        {
            return null;
        }
        for (int i = 0; i < a_params.Length; i++)
        {
            T value = a_params[i] as T;
            if (value != null)
            {
                return value;
            }
        }
        return null;
    }

    /// <summary>
    /// Reads the play counts of the voice's lines the first time a trigger arrives after a profile
    /// is loaded.
    /// </summary>
    private void EnsureProfileLoaded()
    {
        if (m_profileLoaded || ProfileManager.Instance == null || ProfileManager.Instance.Profile == null)
        {
            return;
        }
        for (int i = 0; i < m_responses.Count; i++)
        {
            if (m_responses[i] != null)
            {
                m_responses[i].LoadFromProfile();
            }
        }
        m_profileLoaded = true;
    }
}
