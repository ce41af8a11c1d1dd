/*
 * Shuffles the encounter cards on the map. It first reduces each eligible slot to one card. It
 * then deals those slots into a shuffle container, shuffles it, and deals the top card back to
 * each slot in turn. Finally it moves the camera out and ends. The entry slot, the last selected
 * slot and any slot holding a completed transition card take no part. If the exit card is
 * shuffled, the exit slot moves to wherever that card lands. The task carries the map-shuffle
 * keyword.
 */
using System.Collections;
using System.Collections.Generic;
using ParadoxNotion.Design;
using UnityEngine;

[Name("Shuffle Map")]
[Category("Map")]
public class ShuffleMapTask : ObservableTask, IKeywordOwner
{
    public override ICameraProperties Camera
    {
        get
        {
            return CardCamera.Instance.MapCamera;
        }
    }

    protected override IEnumerator Setup()
    {
        yield return StartCoroutine(base.Setup());

        // Started rather than awaited, so Setup returns while the shuffle runs; Shuffle ends the
        // action itself.
        StartCoroutine(Shuffle());
    }

    private IEnumerator Shuffle()
    {
        Map map = Map.Instance;

        EncounterCard exitCard = null;
        List<MapLayoutSlot> slots = new List<MapLayoutSlot>();
        for (int i = 0; i < map.MapLayout.Slots.Count; ++i)
        {
            MapLayoutSlot slot = map.MapLayout.Slots[i];

            if (slot == map.MapLayout.Entry)
                continue;
            if (slot == map.LastSelectedSlot)
                continue;

            if (slot.Cards.Count > 0)
            {
                // Keeps one card per slot and discards the rest: the lowest transition card if
                // there is one, otherwise the bottom card. With A, T1, B, T2 from bottom to top,
                // T2 is taken first and then replaced by T1, so A, B and T2 are discarded. Every
                // card must be an EncounterCard.
                EncounterCard encounter = slot.Cards[0] as EncounterCard;

                for (int j = slot.Cards.Count - 1; j >= 0; --j)
                {
                    EncounterCard card = slot.Cards[j] as EncounterCard;
                    if (card.IsTransitionCard)
                    {
                        if (encounter != slot.Cards[0])
                            Card.Discard(encounter);
                        encounter = card;
                    }

                    if (card != encounter)
                    {
                        Card.Discard(card);
                    }
                }

                // A completed transition card stays where it is, and its slot is left out of the
                // shuffle.
                if (encounter.IsTransitionCard && encounter.Complete)
                    continue;

                if (map.MapLayout.ExitSlot != null)
                {
                    // Remembered so the exit slot can follow this card after the shuffle.
                    if (slot == map.MapLayout.ExitSlot)
                        exitCard = encounter;
                }
            }

            // Empty slots are added too, so they can receive a card. When there are fewer cards
            // than slots, the slots dealt last stay empty.
            slots.Add(slot);
        }

        CardTable.Instance.Prop.TriggerEffect("shuffle_map_start");

        CardContainer shuffleContainer = DeckManager.Instance.MapShuffleContainer;

        for (int i = 0; i < slots.Count; ++i)
        {
            Card.Deal(slots[i], shuffleContainer, null);
            // Deals are staggered by 0.1 seconds, so five slots take half a second to empty.
            yield return new WaitForSeconds(.1f);
        }

        // Waits until every card has arrived before shuffling and laying them out.
        yield return StartCoroutine(shuffleContainer.WaitForCardTransitions());
        shuffleContainer.Shuffle();
        shuffleContainer.RepositionCards();
        for (int i = 0; i < slots.Count; ++i)
        {
            MapLayoutSlot slot = slots[i];
            // Each pass takes the container's current top card, so the slots receive the shuffled
            // cards one after another.
            EncounterCard card = (shuffleContainer.TopCard as EncounterCard);
            
            if (card != null)
            {
                //hack to fix panning state getting messed up by animation
                card.ResetState();

                if (exitCard != null)
                {
                    // The exit slot is moved to whichever slot receives the former exit card.
                    if (card == exitCard)
                        map.MapLayout.ExitSlot = slot;
                }

                Card.Deal(card, slot, null);
                yield return new WaitForSeconds(.1f);
            }
        }

        // All slots must finish their deal animations before the stop effect and the camera move.
        foreach (var slot in slots)
        {
            yield return slot.WaitForCardTransitions();
        }

        CardTable.Instance.Prop.TriggerEffect("shuffle_map_stop");

        //After dealing the cards, the camera must transition out
        yield return StartCoroutine(TransitionCameraOut());

        EndAction(true);
    }

    public IEnumerable<Keyword> Keywords
    {
        get
        {
            yield return Keyword.MapShuffle;
        }
    }
}
