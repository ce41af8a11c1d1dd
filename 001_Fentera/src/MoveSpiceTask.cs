/*
 * Moves every instance of one spice type off the map slots in two passes and finishes only when
 * every moved spice reports it has arrived. OnExecute first walks all slots, applies the optional
 * column/row filter, and records a destination for each matching spice. That destination is either
 * a fixed direction offset or, in smart mode, a random orthogonal neighbour that holds cards. The
 * second pass moves each spice to its destination slot, or destroys it when no slot exists there.
 * It subscribes to each moving spice's OnSpiceMoved, and the task ends when m_spicesToMove drains
 * to zero.
 */
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;
using System.Collections.Generic;
using System.Linq;

[Name("Move Spice (LEGACY)")]
[Category("Map")]
public class MoveSpiceTask : ActionTask, ITaskHolderProxy
{
    /// <summary>
    /// When true, destinations are chosen among orthogonal neighbours and m_direction is not read
    /// by OnExecute.
    /// </summary>
    [SerializeField, HideInInspector]
    public bool m_smartMove = false;

    [SerializeField, HideInInspector]
    public BBParameter<Vector2> m_direction;

    [SerializeField, HideInInspector]
    public SpiceLink m_spicePrefab = new SpiceLink();

    /// <summary>
    /// Reference cell for the column/row filter; while it is isNone, no slot is skipped whatever
    /// the check flags say.
    /// </summary>
    [SerializeField, HideInInspector]
    public BBParameter<Vector2> m_position;

    [SerializeField, HideInInspector]
    public bool m_checkPositionX = false;

    [SerializeField, HideInInspector]
    public bool m_checkPositionY = false;

    /// <summary>
    /// Flips the filter from "only slots in the position" to "only slots outside it"; with both
    /// axes checked, only the exact cell is excluded.
    /// </summary>
    [SerializeField, HideInInspector]
    public bool m_inverseCheckPosition = false;

    [SerializeField, HideInInspector]
    public bool m_setRotation = false;

    /// <summary>
    /// Used only when m_setRotation is set and m_useHeadingAsRotation is false; an unset parameter
    /// falls back to Up.
    /// </summary>
    [SerializeField, HideInInspector]
    public BBParameter<Spice.Direction> m_rotation = Spice.Direction.Up;

    [SerializeField, HideInInspector]
    public BBParameter<bool> m_useHeadingAsRotation = false;

    /// <summary>
    /// Cards that make a neighbour slot unusable as a smart-move target when they match that slot's
    /// top card by CardData.Id.
    /// </summary>
    [SerializeField, HideInInspector]
    public BBParameter<List<CardLink>> m_blockingCards = null;

    /// <summary>
    /// Smart-move targets to avoid when possible; they are still used if every valid neighbour is
    /// in this list.
    /// </summary>
    [SerializeField, HideInInspector]
    public BBParameter<List<Vector2>> m_undesirablePositions = new BBParameter<List<Vector2>>();


    /// <summary>
    /// Pairs a spice with its planned grid destination, so all removals finish before any spice
    /// starts moving.
    /// </summary>
    private struct SpiceMoveData
    {
        public Vector2 GridPosition;
        public Spice Spice;
    }


    /// <summary>
    /// Spices still in flight; OnSpiceMoved shrinks it and the task ends when it becomes empty.
    /// </summary>
    private List<Spice> m_spicesToMove = new List<Spice>();


    /// <summary>
    /// Builds the editor summary with rich-text bold tags, showing placeholders for a missing
    /// direction, prefab or position, and ".X"/".Y" suffixes when the position comes from the
    /// blackboard.
    /// </summary>
    protected override string info
    {
        get
        {
            Spice spicePrefab = m_spicePrefab.Resolve();
            string text = string.Empty;

            if (m_smartMove)
                text += "Smart move all spice";
            else
                text += "Move all spice " + (m_direction == null ? "*SELECT DIRECTION*" : m_direction.value.ToString());

            text += "\n" + (spicePrefab == null ? "*SELECT SPICE*" : spicePrefab.ToString());

            if (m_checkPositionX && m_checkPositionY)
            {
                text += "\n<b>" + (m_inverseCheckPosition ? "NOT " : string.Empty) + "in position </b>" + (m_position.isNone ? "<b>*SELECT VECTOR2*</b>" : m_position.ToString());
            }
            else if (m_checkPositionX)
            {
                text += "\n<b>" + (m_inverseCheckPosition ? "NOT " : string.Empty) + "in column </b>";
                if (m_position.isNone)
                    text += "<b>*SELECT VECTOR2*</b>";
                else if (m_position.useBlackboard)
                    text += m_position.ToString() + "<b>.X</b>";
                else
                    text += "<b>" + m_position.value.x + "</b>";
            }
            else if (m_checkPositionY)
            {
                text += "\n<b>" + (m_inverseCheckPosition ? "NOT " : string.Empty) + "in row </b>";
                if (m_position.isNone)
                    text += "<b>*SELECT VECTOR2*</b>";
                else if (m_position.useBlackboard)
                    text += m_position.ToString() + "<b>.Y</b>";
                else
                    text += "<b>" + m_position.value.y + "</b>";
            }

            return text;
        }
    }

    protected override void OnExecute()
    {
        Map map = Map.Instance;
        List<MapLayoutSlot> slots = map.MapLayout.Slots;
        List<SpiceMoveData> spiceMoveData = new List<SpiceMoveData>();
        Spice spicePrefab = m_spicePrefab.Resolve();

        // First pass: gather destinations and remove spices from their source slots, without
        // moving anything yet.
        for (int i = 0; i < slots.Count; ++i)
        {
            MapLayoutSlot slot = slots[i];

            if (!m_position.isNone)
            {
                // Normal filter: with X checked, the slot must be in the column; with Y checked,
                // it must be in the row; with both checked, it must be in both.
                if (!m_inverseCheckPosition)
                {
                    if ((m_checkPositionX && !slot.InColumn(m_position.value.x)) || (m_checkPositionY && !slot.InRow(m_position.value.y)))
                        continue;
                }
                else if (m_checkPositionX && m_checkPositionY)
                {
                    // Inverse with both axes excludes only the single cell; with one axis, the
                    // whole column or row is excluded.
                    if (slot.InColumn(m_position.value.x) && slot.InRow(m_position.value.y))
                        continue;
                }
                else if ((m_checkPositionX && slot.InColumn(m_position.value.x)) || (m_checkPositionY && slot.InRow(m_position.value.y)))
                {
                    continue;
                }
            }

            if (slot.Spices.Count > 0)
            {
                bool validPushTarget = false;
                List<Vector2> desiredPositions = null;

                // Candidate neighbours are left, down, right and up; AddValidSlotPosition keeps
                // only existing slots that hold cards and have no blocking top card.
                if (m_smartMove)
                {
                    List<Vector2> validPositions = new List<Vector2>();

                    AddValidSlotPosition(validPositions, map.MapLayout, slot.GridPosition + new Vector2(-1f, 0f));
                    AddValidSlotPosition(validPositions, map.MapLayout, slot.GridPosition + new Vector2(0f, -1f));
                    AddValidSlotPosition(validPositions, map.MapLayout, slot.GridPosition + new Vector2(1f, 0f));
                    AddValidSlotPosition(validPositions, map.MapLayout, slot.GridPosition + new Vector2(0f, 1f));

                    List<Vector2> validDesiredPositions = new List<Vector2>();

                    for (int j = 0; j < validPositions.Count; ++j)
                    {
                        AddDesiredPosition(validDesiredPositions, validPositions[j]);
                    }

                    // Desired positions win; the full valid list is the fallback. If both are
                    // empty, validPushTarget stays false and this slot's spices are left in place.
                    if (validDesiredPositions.Count > 0)
                    {
                        validPushTarget = true;
                        desiredPositions = validDesiredPositions;
                    }
                    else if (validPositions.Count > 0)
                    {
                        validPushTarget = true;
                        desiredPositions = validPositions;
                    }

                    if (validPushTarget)
                    {
                        List<Spice> spiceObjects = slot.Spices.Where(s => s.Id == spicePrefab.Id).ToList();
                        List<Vector2> sortedDesiredPositions = new List<Vector2>();

                        // Draws positions without replacement and refills the pool when it
                        // empties, so spices spread evenly. For example, 3 spices and 2 targets
                        // give one spice to each target, and the third goes to a random one of the
                        // two.
                        for (int j = 0; j < spiceObjects.Count; ++j)
                        {
                            if (sortedDesiredPositions.Count == 0)
                                sortedDesiredPositions.AddRange(desiredPositions);

                            int randomPosition = UnityEngine.Random.Range(0, sortedDesiredPositions.Count);

                            spiceMoveData.Add(new SpiceMoveData
                            {
                                GridPosition = sortedDesiredPositions[randomPosition],
                                Spice = spiceObjects[j]
                            });

                            sortedDesiredPositions.RemoveAt(randomPosition);
                        }
                    }
                }
                else
                {
                    // Direction mode always counts as a push: every matching spice targets slot +
                    // m_direction, even off the grid, and pass two destroys those spices.
                    validPushTarget = true;

                    List<Spice> spiceObjects = slot.Spices.Where(s => s.Id == spicePrefab.Id).ToList();

                    for (int j = 0; j < spiceObjects.Count; ++j)
                    {
                        spiceMoveData.Add(new SpiceMoveData
                        {
                            GridPosition = slot.GridPosition + m_direction.value,
                            Spice = spiceObjects[j]
                        });
                    }
                }

                // Only spices matching the prefab are removed, and only when they have a
                // destination, so unmatched spice types stay put.
                if (validPushTarget)
                    slot.RemoveSpices(spicePrefab, false);
            }
        }

        // Detaches any handlers left from an earlier run before new subscriptions are added.
        ClearSpiceCallbacks();

        for (int i = 0; i < spiceMoveData.Count; ++i)
        {
            Spice spice = spiceMoveData[i].Spice;
            MapLayoutSlot newSlot = map.MapLayout.GetSlot(spiceMoveData[i].GridPosition);

            // A destination with no slot means the spice was pushed off the map, so it is
            // destroyed instead of moved and never enters m_spicesToMove.
            if (newSlot != null)
            {
                m_spicesToMove.Add(spice);
                spice.OnSpiceMoved += OnSpiceMoved;
                Quaternion rotation = spice.transform.rotation;

                if (m_setRotation)
                {
                    if (m_useHeadingAsRotation.value)
                    {
                        // The heading points from the destination back to spice.Slot; LookRotation
                        // faces along it, and the extra half turn about local Y flips the facing
                        // to the opposite direction.
                        Vector3 heading = spice.Slot.transform.position - newSlot.transform.position;
                        rotation = Quaternion.LookRotation(heading) * Quaternion.Euler(0f, -180f, 0f);
                    }
                    else
                        rotation = Spice.GetRotation(m_rotation.isNone ? Spice.Direction.Up : m_rotation.value);
                }

                spice.MoveTo(newSlot, rotation);
            }
            else
                spice.Destroy("spice_destroyed");
        }

        // With nothing in flight, no OnSpiceMoved callback will ever fire, so the action has to
        // end here.
        if (m_spicesToMove.Count == 0)
            EndAction(true);
    }

    /// <summary>
    /// Adds a_position only when a slot exists there and holds at least one card, and no blocking
    /// card excludes it.
    /// </summary>
    private void AddValidSlotPosition(List<Vector2> a_validSlots, MapLayout a_mapLayout, Vector2 a_position)
    {
        MapLayoutSlot slot = a_mapLayout.GetSlot(a_position);
        bool ignoreSlot = false;

        if (slot != null && slot.Cards.Count > 0)
        {
            // The blocking list is read when it is a local value or a bound blackboard variable;
            // an unbound blackboard reference skips the check.
            if (!m_blockingCards.useBlackboard || !m_blockingCards.isNone)
            {
                if (m_blockingCards.value != null)
                {
                    for (int i = 0; i < m_blockingCards.value.Count; ++i)
                    {
                        // A null entry is logged and skipped, and the other blocking cards are
                        // still checked.
                        Card card  = m_blockingCards.value[i] != null ? m_blockingCards.value[i].Resolve() : null;
                        if (card == null)
                        {
                            Debug.LogError((node == null ? string.Empty : "Node " + node.ID) + ": " + "MoveSpiceTask m_blockingCards[" + i + "] is null!");
                        }
                        else 
                        {
                            // Once any blocking card resolves, a slot with no top card is also
                            // treated as blocked.
                            if (slot.TopCard == null)
                            {
                                ignoreSlot = true;
                                break;
                            }
                            else if (card.CardData.Id == slot.TopCard.CardData.Id)
                            {
                                ignoreSlot = true;
                                break;
                            }
                        }
                    }
                }
            }

            if (!ignoreSlot)
                a_validSlots.Add(a_position);
        }
    }

    /// <summary>
    /// Adds a_position unless it matches an undesirable position; a null list means every position
    /// is desirable.
    /// </summary>
    private void AddDesiredPosition(List<Vector2> a_desiredSlots, Vector2 a_position)
    {
        if (m_undesirablePositions.value != null)
        {
            for (int i = 0; i < m_undesirablePositions.value.Count; ++i)
            {
                Vector2 undesiredPosition = m_undesirablePositions.value[i];

                // Coordinates are compared after rounding to int, so float drift such as 2.0001
                // versus 2 still matches.
                if (Mathf.RoundToInt(undesiredPosition.x) == Mathf.RoundToInt(a_position.x) && 
                    Mathf.RoundToInt(m_undesirablePositions.value[i].y) == Mathf.RoundToInt(a_position.y))
                {
                    return;
                }
            }
        }

        a_desiredSlots.Add(a_position);
    }

    /// <summary>
    /// Unsubscribes first so each spice is counted once, then ends the action when the last spice
    /// arrives.
    /// </summary>
    private void OnSpiceMoved(Spice a_spice, MapLayoutSlot a_slot)
    {
        a_spice.OnSpiceMoved -= OnSpiceMoved;
        m_spicesToMove.Remove(a_spice);
        if (m_spicesToMove.Count <= 0)
            EndAction(true);
    }

    /// <summary>
    /// Must run before m_spicesToMove is reused or the task stops, so that spices still moving do
    /// not call back into a finished task.
    /// </summary>
    private void ClearSpiceCallbacks()
    {
        if (m_spicesToMove != null && m_spicesToMove.Count > 0)
        {
            foreach (Spice spice in m_spicesToMove)
            {
                spice.OnSpiceMoved -= OnSpiceMoved;
            }
        }

        m_spicesToMove.Clear();
    }

    /// <summary>
    /// Drops the pending-move subscriptions when the task is interrupted; otherwise OnSpiceMoved
    /// could still call EndAction later.
    /// </summary>
    protected override void OnStop()
    {
        ClearSpiceCallbacks();
        base.OnStop();
    }

    /// <summary>
    /// Adds editor warnings: the spice prefab must not contain EffectController components
    /// (inactive children included), and smart move needs the blocking-card blackboard variable
    /// bound.
    /// </summary>
    public override string Validate()
    {
        string text = base.Validate();

        Spice spicePrefab = m_spicePrefab.Resolve();

        if (spicePrefab != null)
        {
            EffectController[] spiceEffectControllers = spicePrefab.GetComponentsInChildren<EffectController>(true);
            if (spiceEffectControllers.Length > 0)
                text += (node == null ? string.Empty : "Node " + node.ID) + ": " + "'" + name + "' -> MoveSpiceTask's spice prefab (" + spicePrefab + ") contains EffectControllers! Replace SFX with AmbientController and remove ParticleEffectController." + "'";
        }

        if (m_smartMove && m_blockingCards.useBlackboard && m_blockingCards.isNone)
        {
            text += '\n';
            text += (node == null ? string.Empty : "Node " + node.ID) + ": " + "'" + name + "' -> m_blockingCards cannot be isNone!";
        }

        return text;
    }


    /// <summary>
    /// Exposes the resolved spice prefab as a nested task holder; yields nothing when the link does
    /// not resolve.
    /// </summary>
    public IEnumerable<ITaskHolder> GetTaskHolders()
    {
        Spice spicePrefab = m_spicePrefab.Resolve();

        if (spicePrefab != null)
            yield return spicePrefab;
    }
}
