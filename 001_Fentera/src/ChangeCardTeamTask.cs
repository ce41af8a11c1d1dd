/*
 * Graph action that switches a spawner card to the target team. If the card was sitting in its old
 * team's activation container, it is dealt into the new team's container. Non-spawner cards, and
 * spawners already on the target team, are left unchanged.
 */
using ParadoxNotion.Design;
using UnityEngine;

[Name("Change Card Team")]
[Category("Card")]
public class ChangeCardTeamTask : ActionTaskCard
{
    private readonly static float DEAL_SPEED = 0.5f;

    [SerializeField, HideInInspector]
    public TeamType m_targetTeam = TeamType.Player;


    public ChangeCardTeamTask()
        : base() { }

    // Properties

    protected override string info
    {
        get
        {
            return "Change team to " + m_targetTeam;
        }
    }

    // Methods

    protected override void OnExecute()
    {
        SpawnerCard spawner = Card as SpawnerCard;
        if (spawner != null && spawner.Team != m_targetTeam)
        {
            var oldContainer = SpawnerCard.GetAcitvationContainer(spawner);

            spawner.Team = m_targetTeam;
            // A spawner that is no longer in its old activation container keeps its place.
            if (spawner.Container == oldContainer)
            {
                var newContainer = SpawnerCard.GetAcitvationContainer(spawner);
                global::Card.Deal(spawner, newContainer, DEAL_SPEED);
                // Drops the newest history entry once the deal has been issued.
                spawner.History.RemoveAt(spawner.History.Count - 1);
            }
        }

        EndAction();
    }
}
