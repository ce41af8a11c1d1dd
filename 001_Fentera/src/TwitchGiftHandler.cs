using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The gifts chat can vote for and the counter that decides when one arrives: each chat message
/// during a gift vote adds one, and when the counter reaches the interval the chosen gift is dealt
/// to the player as a fortune card marked with the TwitchGift key.
/// </summary>
public class TwitchGiftHandler : MonoBehaviour
{
    private const string k_giftKey = "TwitchGift";

    /// <summary>
    /// One gift: a gain or pain fortune card and what it does, shown on the gift vote panel.
    /// </summary>
    [Serializable]
    public class Option
    {
        public FortuneCard Card;
        public Keyword Keyword;
        public int Amount;
    }

    public delegate void GiftCounterDelegate();

    [SerializeField]
    private List<Option> m_options = new List<Option>();

    [SerializeField]
    private int m_optionsPerVote = 3;

    [SerializeField]
    private int m_giftInterval = 50;

    private int m_giftCounter = 0;

    public event GiftCounterDelegate OnGiftCounterChanged;

    public int GiftCounter { get { return m_giftCounter; } }
    public int GiftInterval { get { return m_giftInterval; } }

    /// <summary>
    /// Up to the options-per-vote count of different gifts, drawn at random from those with a card.
    /// </summary>
    public List<Option> PickOptions()
    {
        List<Option> pool = new List<Option>();
        for (int i = 0; i < m_options.Count; ++i)
        {
            Option option = m_options[i];
            if (option != null && option.Card != null)
            {
                pool.Add(option);
            }
        }

        List<Option> picked = new List<Option>();
        while (picked.Count < m_optionsPerVote && pool.Count > 0)
        {
            int index = UnityEngine.Random.Range(0, pool.Count);
            picked.Add(pool[index]);
            pool.RemoveAt(index);
        }
        return picked;
    }

    /// <summary>
    /// Counts one chat message; true when the counter has reached the interval.
    /// </summary>
    public bool AddToCounter()
    {
        ++m_giftCounter;
        RaiseGiftCounterChanged();

        return m_giftCounter >= Mathf.Max(1, m_giftInterval);
    }

    public void ResetCounter()
    {
        m_giftCounter = 0;
        RaiseGiftCounterChanged();
    }

    /// <summary>
    /// Deals the gift's card to the table and activates it through the card manager's processor,
    /// so it runs after whatever is already queued there. The fortune card discards itself once
    /// it has run.
    /// </summary>
    public void Deliver(Option a_option)
    {
        if (a_option == null || a_option.Card == null)
        {
            return;
        }

        if (CardManager.Instance.GetCardById(a_option.Card.CardData.Id) == null)
        {
            Debug.LogWarning("[TWITCH] The gift card " + a_option.Card.CardData.Id + " is not a known card.");
            return;
        }

        Card card = Card.Create(a_option.Card, DeckManager.Instance.DisplayContainer);
        // Marks the card as a gift: common gift cards confirm themselves sooner.
        card.CardData.KeyData.SetInt(k_giftKey, 1);
        // The gift's zoom takes the selection and the card leaves it blocked. Once the card has gone, the map, while it
        // is in play (no other menu over it: from the second level on the level's exit has popped the map menu), is
        // focused as after every card it runs; otherwise the group selected before the gift (the hero choice) is given
        // back, and locked again if it was, as the map's reveal does.
        UISelection selection = card.Selectable.Selection;
        UISelectableGroup group = selection.SelectedGroup;
        bool locked = selection.LockedGroup != null;
        Card.Activate(card, CardManager.Instance, (c) =>
        {
            MenuManager menuManager = MenuManager.Instance;
            Menu current = menuManager.CurrentMenu(menuManager.MapMenu.Priority);
            if (current == null || current == menuManager.MapMenu)
            {
                Map.Instance.Focus();
            }
            else
            {
                UISelection.UnlockGroup(group);
                if (UISelection.TrySetGroup(group) && locked)
                {
                    UISelection.LockGroup(group);
                }
            }
        });
    }

    private void RaiseGiftCounterChanged()
    {
        if (OnGiftCounterChanged != null)
        {
            OnGiftCounterChanged();
        }
    }
}
