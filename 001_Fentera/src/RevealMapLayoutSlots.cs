/*
 * Plays the reveal of encounter cards on map layout slots. Show can push the map menu, save the
 * current UI selection, block input and blend to the reveal camera, then hands the slots' top
 * encounter cards to EncounterCard.Reveal with PlayRevealAnimation as the lift-and-drop tween.
 * When the reveal reports back, Cleanup waits for a tap on m_selectable, refreshes every slot,
 * undoes the camera and menu changes, can fire CardEventOnMapReveal, restores the saved selection
 * and finally invokes the caller's callback. With a_moveCamera false, the menu, camera, selection
 * and tap steps are all skipped.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Fentera;
using NodeCanvas.Framework;
using Action = System.Action;

public class RevealMapLayoutSlots : MonoBehaviour
{
    [SerializeField]
    #pragma warning disable 0649
    private UISelectable m_selectable;
    #pragma warning restore 0649

    /// <summary>
    /// Selection state captured in Show and reapplied in RestoreSelection; the fields are shared,
    /// so a second camera-moving Show started before the first finishes overwrites them.
    /// </summary>
    private UISelectable m_cachedSelectedObject;
    private UISelectableGroup m_cachedSelectedGroup;
    private bool m_cachedLockedGroup;
    /// <summary>
    /// Cleared by OnClick; Cleanup polls it once per frame.
    /// </summary>
    private bool m_waitingForInput = false;

    #region Properties

    private UISelectableGroup SelectableGroup
    {
        get { return GetComponent<UISelectableGroup>(); }
    }

    private Menu Menu
    {
        get
        {
            return MenuManager.Instance.MapMenu;
        }
    }

    #endregion

    #region Monobehaviors

    public void Awake()
    {
        m_selectable.SelectAction = (UISelectable s) => { OnClick(); };
    }

    #endregion

    /// <summary>
    /// a_callback does not run when this coroutine ends; it runs only after EncounterCard.Reveal
    /// invokes its Callback and Cleanup has finished.
    /// </summary>
    public IEnumerator Show(List<MapLayoutSlot> a_slots, bool a_moveCamera, bool a_triggerEvent, Action a_callback)
    {
        UISelection selection = m_selectable.Selection;

        bool popRequired = false;
        if (a_moveCamera)
        {
            // Push is retried once per frame until it succeeds; popRequired records that this call
            // opened the menu, so Cleanup pops it again.
            if (MenuManager.Instance.CurrentMenu(Menu.Priority) != Menu)
            {
                 popRequired = true;
                 // wait until you can push the menu
                 while (!MenuManager.Instance.Push(Menu)) { yield return null; }
            }

            m_cachedSelectedObject = selection.HoveredObject;
            m_cachedSelectedGroup = selection.SelectedGroup;
            // Counts as locked only when a locked group exists and a group is selected, so
            // RestoreSelection never tries to lock a null group.
            m_cachedLockedGroup = selection.LockedGroup != null && m_cachedSelectedGroup != null;

            UISelection.BlockSelection(m_selectable);

            DeckManager.Instance.HidePlayerHand();
            CardCamera.Instance.Add(CardCamera.Instance.RevealCamera);
            yield return StartCoroutine(CardCamera.Instance.WaitForBlend());
        }

        List<EncounterCard> cardsToReveal = new List<EncounterCard>();
        foreach (MapLayoutSlot slot in a_slots)
        {
            // Slots whose top card is absent or not an EncounterCard are skipped by the as-cast.
            EncounterCard topEncounterCard = slot.TopCard as EncounterCard;
            if (topEncounterCard != null)
            {
                topEncounterCard.PopHighlight();
                cardsToReveal.Add(topEncounterCard);
            }
        }

        var revealData = new EncounterCard.RevealData()
        {
            Cards = cardsToReveal,
            OnReposition = PlayRevealAnimation,
            GetContainerEffect = (CardContainer cc) => cc.CardPositionFlightPath,
            Callback = () => OnCardsRevealed(a_slots, a_moveCamera, popRequired, a_triggerEvent, a_callback)
        };
        EncounterCard.Reveal(revealData);
    }

    #region Private Methods

    private void PlayRevealAnimation(CardContainer a_container)
    {
        Vector3 originalPosition = a_container.transform.localPosition;
        // Example: a container at local (0,0,0) with LiftHeight (0,1,0) tweens up to (0,1,0) over
        // UpTime, while a second tween started at the same moment waits DownDelay and then returns
        // it to (0,0,0) over DownTime.
        Vector3 highPosition = a_container.transform.localPosition + CardManager.Instance.CardRevealData.LiftHeight;
        Go.to(a_container.transform, CardManager.Instance.CardRevealData.UpTime, new GoTweenConfig().localPosition(highPosition).setEaseType(CardManager.Instance.CardRevealData.UpEase));
        Go.to(a_container.transform, CardManager.Instance.CardRevealData.DownTime, new GoTweenConfig().localPosition(originalPosition).setEaseType(CardManager.Instance.CardRevealData.DownEase).setDelay(CardManager.Instance.CardRevealData.DownDelay));
    }

    private void OnCardsRevealed(List<MapLayoutSlot> a_slots, bool a_moveCamera, bool a_popRequired, bool a_triggerEvent, Action a_callback)
    {
        StartCoroutine(Cleanup(a_slots, a_moveCamera, a_popRequired, a_triggerEvent, a_callback));
    }

    private IEnumerator Cleanup(List<MapLayoutSlot> a_slots, bool a_moveCamera, bool a_popRequired, bool a_triggerEvent, Action a_callback)
    {
        // Touch to continue
        if (a_moveCamera)
        {
            // For the tap-to-continue step this group is made current, locked and its hover
            // locked, so input reaches only m_selectable until OnClick ends the wait; selection is
            // blocked again afterwards.
            m_selectable.IsSelectable = true;

            UISelection.UnlockGroup(SelectableGroup);
            UISelection.TrySetGroup(SelectableGroup, true);
            UISelection.LockGroup(SelectableGroup);

            UISelection.LockHoveredObject(SelectableGroup);
            


                m_waitingForInput = true;
                while (m_waitingForInput)
                {
                    yield return null;
                }

            m_selectable.IsSelectable = false;

            UISelection.BlockSelection(SelectableGroup);
        }

        // Slots are refreshed only after the reveal and, on the camera path, after the tap.
        foreach (MapLayoutSlot slot in a_slots)
        {
            slot.UpdateSlot();
        }

        if (a_moveCamera)
        {
            // Close this menu when we're done, since we opened it above
            if (a_popRequired)
            {
                // Popped only if Show pushed it, retrying each frame until Pop succeeds, before
                // the camera blends back and the hand is shown.
                while (!MenuManager.Instance.Pop(Menu.Priority)) { yield return null; }
            }

            CardCamera.Instance.Remove(CardCamera.Instance.RevealCamera);
            yield return StartCoroutine(CardCamera.Instance.WaitForBlend());

            DeckManager.Instance.ShowPlayerHand();

            OnCleanupComplete(a_triggerEvent, () => RestoreSelection(a_callback));
        }
        else
        {
            OnCleanupComplete(a_triggerEvent, () => OnComplete(a_callback));
        }
    }

    private void OnCleanupComplete(bool a_triggerEvent, Action a_callback)
    {
        // With a_triggerEvent, the continuation is passed as the body of the event handler, so it
        // runs when that handler is invoked rather than here.
        if (a_triggerEvent)
        {
            EventManager.Trigger<CardEventOnMapReveal>((Agent a) => { a_callback(); });
        }
        else
        {
            a_callback();
        }
    }
    
    private void RestoreSelection(Action a_callback)
    {
        // Relocks only if the group was locked when Show cached it and restoring the selection did
        // not fail.
        bool lockGroup = m_cachedLockedGroup; 

        UISelection.UnlockGroup(m_cachedSelectedGroup);
        
        // A cached hovered object is restored together with its group; otherwise the group alone
        // is set, and only when it is not already the selected group of its selection category.
        if (m_cachedSelectedObject != null)
        {
            if (!UISelection.TrySetGroup(m_cachedSelectedGroup, m_cachedSelectedObject, false))
            {
                lockGroup = false;
            }
        }
        else if (m_cachedSelectedGroup != null && (UISelectionManager.GetSelection(m_cachedSelectedGroup.SelectionCategory).SelectedGroup != m_cachedSelectedGroup) && 
            !UISelection.TrySetGroup(m_cachedSelectedGroup, false))
        {
            lockGroup = false;
        }

        if (lockGroup)
        {        
            UISelection.LockGroup(m_cachedSelectedGroup);
        }

        OnComplete(a_callback);
    }
        
    /// <summary>
    /// Null-safe, since callers may pass no callback.
    /// </summary>
    private void OnComplete(Action a_callback)
    {
        if (a_callback != null)
        {
            a_callback();
        }
    }

    private void OnClick()
    {
        m_waitingForInput = false;
    }

    #endregion
}
