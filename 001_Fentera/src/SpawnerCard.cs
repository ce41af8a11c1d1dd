/*
 * Base for cards that bring an AI spawner into play on a team. Activation deals the card to the
 * enemy or friendly container according to its team, plays its sting on arrival and then ends
 * activation. The team may change during play and is restored to its starting value on discard.
 * Setting the active spawner notifies any listener.
 */
using Fentera;
using UnityEngine;

public abstract class SpawnerCard : Card
{
    public delegate void AISpawnerDelegate(SpawnerCard a_card, AISpawner a_aiSpawner);

    [SerializeField]
    private AISpawner m_aiSpawner;

    protected Light m_light;
    private float m_lightIntensity;
    /// <summary>
    /// Team captured in Awake and restored by OnDiscard.
    /// </summary>
    private TeamType m_startingTeam;

    [SerializeField]
    private TeamType m_team = TeamType.Enemy;

    /// <summary>
    /// Spawner instance in play, as opposed to the prefab; its setter fires OnActiveSpawnerSet.
    /// </summary>
    private AISpawner m_activeSpawner;

    private Transform m_specialTitle;

    #region Properties

    public AISpawner AISpawnerPrefab
    {
        get { return m_aiSpawner; }
        set { m_aiSpawner = value; }
    }

    public AISpawnerDelegate OnActiveSpawnerSet { get; set; }

    public TeamType Team
    {
        get { return m_team; }
        set { m_team = value; }
    }

    public AISpawner ActiveSpawner
    {
        get { return m_activeSpawner; }
        set
        {
            m_activeSpawner = value;
            if (OnActiveSpawnerSet != null)
            {
                OnActiveSpawnerSet(this, m_activeSpawner);
            }
        }
    }

    public AIRef PrimaryAIRef
    {
        get
        {
            var ai = AISpawnerPrefab;
            // First template's reference, or null when there is no spawner or it has no templates.
            return (ai && ai.Templates != null && ai.Templates.Length > 0) ? ai.Templates[0].Ref : null;
        }
    }

    public override string OnMinigameChooseEffect
    {
        get
        {
            // A team suffix is appended to the base effect, e.g. "_enemy"; teams other than enemy
            // or player give no effect.
            switch (Team)
            {
                case TeamType.Enemy:
                    return base.OnMinigameChooseEffect + "_enemy";

                case TeamType.Player:
                    return base.OnMinigameChooseEffect + "_friend";
            }

            return string.Empty;
        }
    }

    public override string OnMinigameWheelEffect
    {
        get
        {
            switch (Team)
            {
                case TeamType.Enemy:
                    return base.OnMinigameWheelEffect + "_enemy";

                case TeamType.Player:
                    return base.OnMinigameWheelEffect + "_friend";
            }

            return string.Empty;
        }
    }

    #endregion

    #region Card

    protected override void Awake()
    {
        base.Awake();

        m_startingTeam = Team;
    }

    protected override void OnDiscard()
    {
        base.OnDiscard();

        Team = m_startingTeam;
    }

    protected override void OnActivate(System.Action<Card> a_callback)
    {
        // The callback receives the card only after it has arrived and played its sting.
        ReadySpawnerCard(this, c => OnActivate_CardArrived(a_callback));
    }

    #endregion

    /// <summary>
    /// Static so other code can bring a spawner card into its team's container without activating
    /// it; the callback runs after the deal and the sting.
    /// </summary>
    public static void ReadySpawnerCard(SpawnerCard a_card, System.Action<SpawnerCard> a_callback)
    {
        var toContainer = GetAcitvationContainer(a_card);
        Deal(new DealData { Card = a_card, ToContainer = toContainer, Callback = (c, cc) => OnReadySpawnerCard(a_card, a_callback) });
    }

    private static void OnReadySpawnerCard(SpawnerCard a_card, System.Action<SpawnerCard> a_callback)
    {
        a_card.TriggerSting(a_card.Sting);

        if (a_callback != null)
        {
            a_callback(a_card);
        }
    }

    public static CardContainer GetAcitvationContainer(SpawnerCard a_spawnerCard)
    {
        switch (a_spawnerCard.Team)
        {
            case TeamType.Enemy:
                return DeckManager.Instance.EnemyContainer;

            case TeamType.Player:
                return DeckManager.Instance.FriendlyContainer;
        }

        // Any team other than enemy or player has no container and throws.
        throw new System.ArgumentOutOfRangeException();
    }

    private void OnActivate_CardArrived(System.Action<Card> a_callback)
    {
        EndActivate(a_callback);
    }

    #region Public Methods

    /// <summary>
    /// Empty by default; subclasses override it to react to a spawned AI.
    /// </summary>
    public virtual void OnChildSpawned(AI a_ai)
    {
    }

    #endregion
}
