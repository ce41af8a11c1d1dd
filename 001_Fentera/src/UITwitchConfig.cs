/*
 * A dialog for the Twitch chat connection and for which chat votes are allowed, reading and
 * writing settings directly on the TwitchManager singleton. Show instantiates the prefab under the
 * dialogue root. Init then pushes it onto the menu stack, locks UI selection to its group, wires
 * input and button handlers, copies the current settings into the fields and subscribes to
 * connection-state changes. Changing the username or OAuth token, or toggling the connection,
 * restarts the connection through UpdateConnectionState. OK unsubscribes, releases the selection
 * group and pops the menu.
 */
using System;

using UnityEngine;

public class UITwitchConfig : Menu
{
    [SerializeField]
    private UISelectableGroup m_selectableGroup = null;

    [SerializeField]
    private LabelInput m_usernameInput = null;
    [SerializeField]
    private LabelInput m_oauthInput = null;
    [SerializeField]
    private UISelectable m_oauthLink = null;
    [SerializeField]
    private UISelectable m_connect = null;
    [SerializeField]
    private UISprite m_connectCheckSprite = null;
    [SerializeField]
    private UISprite m_connectDisconnectedSprite = null;
    [SerializeField]
    private UISprite m_connectConnectingSprite = null;
    [SerializeField]
    private UISprite m_connectConnectedSprite = null;
    [SerializeField]
    private UISelectable m_encounterVoting = null;
    [SerializeField]
    private UISprite m_encounterVotingCheckSprite = null;
    [SerializeField]
    private UISelectable m_chanceVoting = null;
    [SerializeField]
    private UISprite m_chanceVotingCheckSprite = null;
    [SerializeField]
    private UISelectable m_giftVoting = null;
    [SerializeField]
    private UISprite m_giftVotingCheckSprite = null;
    [SerializeField]
    private UISelectable m_ok = null;

    private bool m_ignoreInputComplete = false;

    /// <summary>
    /// Returns the new dialog already initialized and on the menu stack.
    /// </summary>
    public static UITwitchConfig Show()
    {
        var menu = ObjectUtils.Instantiate(TwitchManager.Instance.ConfigUIPrefab, MenuManager.Instance.DialogueRoot, true);
        menu.Init();

        return menu;
    }

    private void Init()
    {
        MenuManager.Instance.Push(this);
        SetSelection(m_selectableGroup);

        m_usernameInput.OnSubmit += OnUsernameSubmit;
        m_usernameInput.OnCancel += OnUsernameCancel;

        m_oauthInput.OnSubmit += OnOAuthSubmit;
        m_oauthInput.OnCancel += OnOAuthCancel;

        // Assigning SelectAction with = replaces any earlier action on these selectables instead
        // of adding to it.
        m_oauthLink.SelectAction = OnSelectOAuthLink;

        m_connect.SelectAction = OnSelectConnect;
        m_encounterVoting.SelectAction = OnSelectEncounterVoting;
        m_chanceVoting.SelectAction = OnSelectChanceVoting;
        m_giftVoting.SelectAction = OnSelectGiftVoting;

        m_ok.SelectAction = OnSelectOK;

        var twitch = TwitchManager.Instance;
        twitch.OnConnectionStateChanged += OnConnectionStateChanged;

        m_usernameInput.value = twitch.Username;
        m_oauthInput.value = twitch.OAuth;

        m_connectCheckSprite.gameObject.SetActive(twitch.IsEnabled);
        m_encounterVotingCheckSprite.gameObject.SetActive(twitch.CanVoteOnEncounter);
        m_chanceVotingCheckSprite.gameObject.SetActive(twitch.CanVoteOnChance);
        m_giftVotingCheckSprite.gameObject.SetActive(twitch.CanVoteOnGift);

        // Called once directly so the status sprites match the current state before any change
        // event arrives.
        OnConnectionStateChanged();
    }

    private void SetSelection(UISelectableGroup a_selectableGroup)
    {
        // Releases existing locks so TrySetGroup can switch to this dialog's group. The group is
        // locked only when that switch succeeds.
        UISelection.UnlockHoveredObject(a_selectableGroup);
        UISelection.UnlockGroup(a_selectableGroup);
        if (UISelection.TrySetGroup(a_selectableGroup, false))
        {
            UISelection.LockGroup(a_selectableGroup, null);
        }
    }

    private void UpdateConnectionState()
    {
        var twitch = TwitchManager.Instance;
        // Always disconnects first, then reconnects only when enabled. This makes new credentials
        // take effect, and disabling leaves the connection closed.
        twitch.Disconnect();

        if (twitch.IsEnabled)
        {
            twitch.Connect();
        }
    }

    private void OnConnectionStateChanged()
    {
        var twitch = TwitchManager.Instance;
        // Exactly one of the three status sprites is active. Any other state throws
        // NotSupportedException.
        switch (twitch.CurrentConnectionState)
        {
            case TwitchManager.ConnectionState.Disconnected:
                m_connectDisconnectedSprite.gameObject.SetActive(true);
                m_connectConnectingSprite.gameObject.SetActive(false);
                m_connectConnectedSprite.gameObject.SetActive(false);
                break;

            case TwitchManager.ConnectionState.Connecting:
                m_connectDisconnectedSprite.gameObject.SetActive(false);
                m_connectConnectingSprite.gameObject.SetActive(true);
                m_connectConnectedSprite.gameObject.SetActive(false);
                break;

            case TwitchManager.ConnectionState.Connected:
                m_connectDisconnectedSprite.gameObject.SetActive(false);
                m_connectConnectingSprite.gameObject.SetActive(false);
                m_connectConnectedSprite.gameObject.SetActive(true);
                break;

            default:
                throw new NotSupportedException();
        }
    }

    private void OnUsernameSubmit(LabelInput a_labelInput)
    {
        var twitch = TwitchManager.Instance;
        // The connection restarts only when the text actually changed, so submitting unchanged
        // text keeps the current connection.
        if (twitch.Username != m_usernameInput.value)
        {
            twitch.Username = m_usernameInput.value;
            UpdateConnectionState();
        }
    }

    private void OnUsernameCancel(LabelInput a_labelInput)
    {
        var twitch = TwitchManager.Instance;
        // Cancelling discards the edit and restores the field from the stored setting.
        m_usernameInput.value = twitch.Username;
    }

    private void OnOAuthSubmit(LabelInput a_labelInput)
    {
        var twitch = TwitchManager.Instance;
        if (twitch.OAuth != m_oauthInput.value)
        {
            twitch.OAuth = m_oauthInput.value;
            UpdateConnectionState();
        }
    }

    private void OnOAuthCancel(LabelInput a_labelInput)
    {
        var twitch = TwitchManager.Instance;
        m_oauthInput.value = twitch.OAuth;
    }

    private void OnSelectOAuthLink(UISelectable a_selectable)
    {
        // Opens the page for getting a chat OAuth token in the system browser.
        Application.OpenURL("http://twitchapps.com/tmi/");
    }

    private void OnSelectConnect(UISelectable a_selectable)
    {
        var twitch = TwitchManager.Instance;

        // Flips the enabled flag and its check sprite. The restart that follows connects when
        // enabling and only disconnects when disabling.
        bool isEnabled = !twitch.IsEnabled;
        twitch.IsEnabled = isEnabled;
        m_connectCheckSprite.gameObject.SetActive(isEnabled);

        UpdateConnectionState();
    }

    private void OnSelectEncounterVoting(UISelectable a_selectable)
    {
        var twitch = TwitchManager.Instance;
        
        bool isEnabled = !twitch.CanVoteOnEncounter;
        twitch.CanVoteOnEncounter = isEnabled;
        m_encounterVotingCheckSprite.gameObject.SetActive(isEnabled);

        // Disabling a vote type stops any vote of that type already running. Enabling it does not
        // start a vote. The chance and gift handlers follow the same pattern.
        if (!isEnabled)
        {
            twitch.StopEncounterVote();
        }
    }

    private void OnSelectChanceVoting(UISelectable a_selectable)
    {
        var twitch = TwitchManager.Instance;

        bool isEnabled = !twitch.CanVoteOnChance;
        twitch.CanVoteOnChance = isEnabled;
        m_chanceVotingCheckSprite.gameObject.SetActive(isEnabled);

        if (!isEnabled)
        {
            twitch.StopChanceVote();
        }
    }

    private void OnSelectGiftVoting(UISelectable a_selectable)
    {
        var twitch = TwitchManager.Instance;

        bool isEnabled = !twitch.CanVoteOnGift;
        twitch.CanVoteOnGift = isEnabled;
        m_giftVotingCheckSprite.gameObject.SetActive(isEnabled);

        if (!isEnabled)
        {
            twitch.StopGiftVote();
        }
    }

    private void OnSelectOK(UISelectable a_selectable)
    {
        var twitch = TwitchManager.Instance;
        // Removes the subscription made in Init. Without this, the manager would keep calling the
        // handler after the dialog has closed.
        twitch.OnConnectionStateChanged -= OnConnectionStateChanged;

        UISelection.UnlockHoveredObject(m_selectableGroup);
        UISelection.UnlockGroup(m_selectableGroup);
        // Releases the hover lock, group lock and group selection before popping, so the menu
        // underneath can take selection back.
        UISelection.TryClearGroup(m_selectableGroup);
        MenuManager.Instance.Pop(this.Priority);
    }
}
