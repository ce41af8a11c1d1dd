/*
 * Resolves the agent spice link to a spice and sets its rarity from the blackboard. A missing link
 * or an unresolved spice is skipped, and the action still ends.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Category("Spice")]
[Name("Set Rarity")]
public class SetSpiceRarityTask : ActionTask<SpiceLink>
{
    /// <summary>
    /// Bound through the blackboard, so the rarity can come from graph variables.
    /// </summary>
    [SerializeField, HideInInspector]
    public BBParameter<CardRarity> m_rarity = new BBParameter<CardRarity>();

    protected override string info
    {
        get
        {
            return string.Format("Set {0} rarity to {1}", agentInfo, m_rarity);
        }
    }

    protected override void OnExecute()
    {
        if (agentObject != null)
        {
            Spice spice = agentObject.Resolve();
            if (spice != null)
            {
                spice.SetRarity(m_rarity.value);
            }
        }

        EndAction();
    }
}
