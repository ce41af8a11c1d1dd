/*
 * Drives the Twitch gift vote panel: while enabled it listens to TwitchManager for vote start and
 * stop and to the gift handler for counter changes. A vote start rebuilds one option widget per
 * vote option in the table, subscribes to that vote's OnVotesChanged and auto-shows the panel.
 * Vote updates then push each option's count and the total into the widget at the same index. A
 * vote stop or disabling the panel unsubscribes from the vote and auto-hides it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UITwitchGift : MonoBehaviour
{
	[SerializeField]
	private Transition m_transition;

	[SerializeField]
	private UILabel m_info;

	[SerializeField]
	private UITable m_table;

	[SerializeField]
	private UILabel m_counter;

	[SerializeField]
	private UITwitchGiftOption m_optionPrefab;

	/// <summary>
	/// Holds widgets in the same order as the current vote's Options, because OnGiftVotesChanged
	/// pairs them by index.
	/// </summary>
	private List<UITwitchGiftOption> m_options = new List<UITwitchGiftOption>();

	private void OnEnable()
	{
		m_transition.SetMenuShow();

		TwitchManager manager = TwitchManager.Instance;
		if (manager != null)
		{
			UIUtils.SetLabelText(m_info, manager.GiftVoteInfo, manager.StringLibrary);

			manager.OnGiftVoteStarted += OnGiftVoteStarted;
			manager.OnGiftVoteStopped += OnGiftVoteStopped;

			TwitchGiftHandler handler = manager.GiftHandler;
			handler.OnGiftCounterChanged += OnGiftCounterChanged;
		}
	}

	private void OnDisable()
	{
		m_transition.SetMenuHide();

		TwitchManager manager = TwitchManager.Instance;
		if (manager != null)
		{
			manager.OnGiftVoteStarted -= OnGiftVoteStarted;
			manager.OnGiftVoteStopped -= OnGiftVoteStopped;

			TwitchGiftHandler handler = manager.GiftHandler;
			if (handler != null)
			{
				handler.OnGiftCounterChanged -= OnGiftCounterChanged;
			}

			// Detaches from the vote the manager holds now, so a vote still running while the
			// panel is disabled no longer updates its widgets.
			Hide(manager.GiftVote);
		}
		else
		{
			Hide(null);
		}
	}

	private void OnGiftVoteStarted(TwitchManager.Vote a_vote)
	{
		Show(a_vote);
	}

	private void OnGiftVoteStopped(TwitchManager.Vote a_vote)
	{
		Hide(a_vote);
	}

	private void OnGiftCounterChanged()
	{
		TwitchGiftHandler handler = TwitchManager.Instance.GiftHandler;
		// Shows progress toward the next gift, for example a counter of 3 and an interval of 10
		// gives "3 / 10".
		m_counter.text = handler.GiftCounter + " / " + handler.GiftInterval;
	}

	private void OnGiftVotesChanged(TwitchManager.Vote a_vote)
	{
		int totalVotes = a_vote.TotalCount;
		TwitchManager.VoteOption[] options = a_vote.Options;
		for (int i = 0; i < options.Length; ++i)
		{
			TwitchManager.VoteOption option = options[i];
			// Needs at least as many widgets as options, which holds while the vote's Options
			// array keeps the length it had in Show.
			UITwitchGiftOption uiOption = m_options[i];
			uiOption.Set(option.Count, totalVotes);
		}
	}

	private void Show(TwitchManager.Vote a_vote)
	{
		ClearOptions();

		a_vote.OnVotesChanged += OnGiftVotesChanged;

		// set cards
		foreach (TwitchManager.VoteOption option in a_vote.Options)
		{
			UITwitchGiftOption uiOption = Instantiate(m_optionPrefab, m_table.transform);
			uiOption.VoteOption = option;

			m_options.Add(uiOption);
		}

		m_table.Reposition();
		m_table.repositionNow = true;

		m_transition.SetAutoShow();

		// Fills the counter label straight away instead of waiting for the handler's next change
		// event.
		OnGiftCounterChanged();
	}

	private void Hide(TwitchManager.Vote a_vote)
	{
		if (a_vote != null)
		{
			a_vote.OnVotesChanged -= OnGiftVotesChanged;
		}

		m_transition.SetAutoHide(false);
	}

	private void ClearOptions()
	{
		for (int i = 0; i < m_options.Count; ++i)
		{
			UITwitchGiftOption card = m_options[i];
			if (card)
			{
				Destroy(card.gameObject);
			}
		}

		m_options.Clear();
	}
}
