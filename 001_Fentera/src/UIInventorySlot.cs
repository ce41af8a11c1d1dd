/*
 * Controls one inventory slot's card container. PushBack and BringForward play its position tween
 * forward or back, toggle the container collider and raise the matching delegates. Expand swaps in
 * the browser layout, attaches the browser's events and listens for page changes. Retract restores
 * the default layout and detaches everything. While the slot is expanded, RefreshLabels keeps one
 * pooled card summary per card on the visible page, and at each page change adds or destroys only
 * the summaries at the edges that moved.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIInventorySlot : MonoBehaviour
{
    public delegate void SlotDelegate(UIInventorySlot a_slot);

    [SerializeField]
    private CardContainer m_container = null;
    [SerializeField]
    private AltCardBrowser m_browser = null;
    [SerializeField]
    private AltCardBrowserLayout m_expandedLayoutPrefab = null;
    [SerializeField]
    private TweenPosition m_positionTween = null;
    [SerializeField]
    private Transition m_transition = null;

    [SerializeField]
    private bool m_disableCategoryInspect = false;

    /// <summary>
    /// Set by BringForward and called once when the position tween finishes.
    /// </summary>
    private System.Action<UIInventorySlot> m_tweenCallback = null;

    public SlotDelegate OnInit;
    public SlotDelegate OnPushBack;
    public SlotDelegate OnBringForward;
    public SlotDelegate OnExpand;
    public SlotDelegate OnRetract;

    private List<InventoryCardSummary> m_cardSummaries = new List<InventoryCardSummary>();
    /// <summary>
    /// A value of -1 means no page is tracked yet. Retract resets both indices to -1.
    /// </summary>
    private int m_StartIndex = -1;
    private int m_EndIndex = -1;

    public CardContainer Container { get { return m_container; } }
    public AltCardBrowser Browser { get { return m_browser; } }

    public bool DisableCategoryInspect { get { return m_disableCategoryInspect; } }

    private void Awake()
    {
        // The tween's finish event is hooked in Awake so that BringForward's callback can be run.
        m_positionTween.onFinished.Add(new EventDelegate(OnTweenFinish));
    }

    private void Start()
    {
        // The browser's events stay detached until Expand attaches them.
        m_browser.DetachEvents();
    }

    public void Init()
    {
        if (OnInit != null)
        {
            OnInit(this);
        }
    }

    private void RefreshLabels()
    {
        // Update CardSummary Data and delete unneeded Summaries
        int startIndex = Mathf.Clamp(m_browser.Layout.PageStartIndex, 0, Container.Cards.Count - 1);
        // With 10 cards, a page start of 4 and a page size of 4 give indices 4 to 7. Clamping to
        // the last card shortens a final page, so start 8 gives 8 to 9. With no cards, both
        // indices clamp to -1.
        int endIndex = Mathf.Clamp(m_browser.Layout.PageStartIndex + m_browser.Layout.PageSize - 1, 0, Container.Cards.Count - 1);
        int endDiff = endIndex - m_EndIndex;
        int startDiff = startIndex - m_StartIndex;

        // if the page end moved back then delete the summaries past it
        if (m_EndIndex > -1 && endDiff < 0)
        {
            // Removes the last -endDiff summaries. For example, moving from page 4–7 to 0–3 gives
            // endDiff -4 and removes all four. Only one of the two removal branches runs per call.
            int count = m_cardSummaries.Count - 1;
            for (int i = count; i > count + endDiff; i--)
            {
                ObjectUtils.Destroy(m_cardSummaries[i]);
                m_cardSummaries.RemoveAt(i);
            }
        }
        // if the page start moved forward then delete the summaries before it
        else if (m_StartIndex > -1 && startDiff > 0)
        {
            // Removes the first startDiff summaries, highest first so the lower indices stay
            // valid. Moving from page 0–3 to 4–7 gives startDiff 4 and removes all four.
            for (int i = startDiff - 1; i >= 0; i--)
            {
                ObjectUtils.Destroy(m_cardSummaries[i]);
                m_cardSummaries.RemoveAt(i);
            }
        }
        // update existing summaries
        for (int i = 0; i < m_cardSummaries.Count; ++i)
        {
            // Summaries that are kept are refreshed from their cards before any new ones are
            // added.
            InventoryCardSummary summary = m_cardSummaries[i];
            if (summary != null)
            {
                summary.UpdateSummary();
            }
        }

        // Add new Summaries
        if (startDiff < 0)
        {
            // Each insert goes at position i ahead of the old summaries, so the list order comes
            // out in index order.
            for (int i = 0; i < Mathf.Abs(startDiff); ++i)
            {
                InventoryCardSummary summary = AddSummary(startIndex + i);
                m_cardSummaries.Insert(i, summary);
            }
        }
        else if (endDiff > 0)
        {
            // On the first expand the previous end is -1, so endDiff is endIndex + 1 and the start
            // here is 0. An end of 3 therefore adds cards 0 to 3. Moving from 0–3 to 4–7 starts at
            // 4.
            int it = Mathf.Clamp(endIndex - endDiff + 1, 0, Container.Cards.Count - 1);
            for (int i = it; i <= endIndex; ++i)
            {
                InventoryCardSummary summary = AddSummary(i);
                m_cardSummaries.Add(summary);
            }
        }

        // Saved so the next call can measure how far the page moved.
        m_StartIndex = startIndex;
        m_EndIndex = endIndex;
    }

    /// <summary>
    /// Takes a summary from the pool keyed by the inventory's summary prefab, parents it under the
    /// inventory's summary container, and fills it from the card. The index must be inside
    /// Container.Cards.
    /// </summary>
    private InventoryCardSummary AddSummary(int a_cardIndex)
    {
        Card card = Container.Cards[a_cardIndex];
        InventoryCardSummary summary = PoolManager.Instance[UIInventory.Instance.InventoryCardSummary].Get(
            UIInventory.Instance.InventoryCardContainer) as InventoryCardSummary;
        summary.Set(card);

        return summary;
    }

    public void PushBack()
    {
        // Disabling the collider stops a pushed-back slot from being picked.
        Container.GetComponent<Collider>().enabled = false;
        m_positionTween.PlayForward();

        if (OnPushBack != null)
        {
            OnPushBack(this);
        }
    }

    /// <summary>
    /// The callback is optional and replaces any callback still pending.
    /// </summary>
    public void BringForward(System.Action<UIInventorySlot> a_callback = null)
    {
        Container.GetComponent<Collider>().enabled = true;
        m_tweenCallback = a_callback;
        m_positionTween.PlayReverse();

        if (OnBringForward != null)
        {
            OnBringForward(this);
        }
    }

    /// <summary>
    /// Runs the stored callback at most once, because the field is cleared after the call.
    /// </summary>
    private void OnTweenFinish()
    {
        if (m_tweenCallback != null)
        {
            m_tweenCallback(this);
            m_tweenCallback = null;
        }
    }

    public void Expand()
    {
        // Guards against expanding twice, which would subscribe OnPageChange again. The labels are
        // refreshed either way.
        if (!(Container.Layout is AltCardBrowserLayout))
        {
            Container.GetComponent<Collider>().enabled = false;
            m_transition.SetAutoHide(false);
            AltCardBrowserLayout layout = Container.SetLayout(m_expandedLayoutPrefab) as AltCardBrowserLayout;
            // The page count uses the number of cards held at the moment of expanding.
            layout.CardCount = Container.Cards.Count;
            layout.OnPageChange += new AltCardBrowserLayout.PageChangeDelegate(OnPageChange);
            // Mirrors the slot's local x and keeps y and z, so a slot at local (120, 40, 0) gives
            // (-120, 40, 0).
            Vector3 rootOffset = new Vector3(-transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
            layout.RootPosOffset = rootOffset;
            Container.RepositionCards(0.2f);
            m_browser.AttachEvents();

            if (OnExpand != null)
            {
                OnExpand(this);
            }
        }

        RefreshLabels();
    }

    public void Retract()
    {
        Container.GetComponent<Collider>().enabled = true;
        m_transition.SetAutoShow(0f, false);
        // The handler is removed only when the browser layout is still in place. Delegate removal
        // compares the target and method, so a new delegate instance matches the one that was
        // added.
        AltCardBrowserLayout layout = Container.Layout as AltCardBrowserLayout;
        if( layout != null )
            layout.OnPageChange -= new AltCardBrowserLayout.PageChangeDelegate(OnPageChange);
        m_browser.DetachEvents();
        Container.SetLayout(Container.LayoutPrefab);
        Container.RepositionCards(0.2f, 0.2f);

        // Remove remaining summaries
        foreach( InventoryCardSummary sum in m_cardSummaries )
        {
            // Destroying every summary and resetting both indices to -1 makes the next Expand
            // rebuild the page from scratch.
            ObjectUtils.Destroy(sum);
        }
        m_cardSummaries.Clear();
        m_StartIndex = -1;
        m_EndIndex = -1;

        if (OnRetract != null)
        {
            OnRetract(this);
        }
    }

    private void OnPageChange()
    {
        RefreshLabels();
    }

    public void RefreshCardTemplates()
    {
        // Darkening is recomputed only for cards that have a template.
        for (int i = 0; i < Container.Cards.Count; ++i)
        {
            Card card = Container.Cards[i];
            if (card.CardTemplate != null)
            {
                Container.UpdateCardDarken(card);
            }
        }
    }
}
