using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// Links the game to the streamer's chat channel over the chat's IRC connection (PASS, NICK, JOIN,
/// PRIVMSG, PING/PONG). Viewers vote on encounter options and chance cards by typing the number
/// shown on them, and on gifts by typing the gift's letter. The login and the vote switches are
/// kept in PlayerPrefs; the chat server is read from the serialized host and port, which the
/// TwitchChatHost and TwitchChatPort settings override.
/// </summary>
public class TwitchManager : MonoBehaviour, IGlobalSingleton
{
    public enum ConnectionState
    {
        Disconnected,
        Connecting,
        Connected
    }

    public delegate void ConnectionStateDelegate();
    public delegate void VoteDelegate(Vote a_vote);
    public delegate void MessageDelegate(Message a_message);

    /// <summary>
    /// One choice of a vote: what viewers type to back it, what it stands for (a page option
    /// button, a chance card or a gift option) and how many viewers back it now.
    /// </summary>
    public class VoteOption
    {
        private readonly string m_id;
        private readonly object m_data;
        private readonly Card m_card;
        private int m_count;

        internal VoteOption(string a_id, object a_data, Card a_card)
        {
            m_id = a_id;
            m_data = a_data;
            m_card = a_card;
        }

        public string Id { get { return m_id; } }
        public object Data { get { return m_data; } }

        /// <summary>
        /// The card the option stands for; null for encounter options.
        /// </summary>
        public Card Card { get { return m_card; } }

        public int Count
        {
            get { return m_count; }
            internal set { m_count = value; }
        }
    }

    /// <summary>
    /// A running vote. Each viewer holds one vote; voting again moves it to the new option.
    /// </summary>
    public class Vote
    {
        private readonly VoteOption[] m_options;
        private readonly Dictionary<string, VoteOption> m_viewerVotes = new Dictionary<string, VoteOption>();

        public event VoteDelegate OnVotesChanged;

        internal Vote(VoteOption[] a_options)
        {
            m_options = a_options;
        }

        public VoteOption[] Options { get { return m_options; } }

        /// <summary>
        /// The number of viewers with a vote in.
        /// </summary>
        public int TotalCount { get { return m_viewerVotes.Count; } }

        /// <summary>
        /// Reads a chat message as a vote: the option's id alone, optionally after '!' or '#', in
        /// any case ("2", "!2", "b"). False when the message names no option.
        /// </summary>
        internal bool TryCast(string a_viewer, string a_text)
        {
            VoteOption option = Find(a_text);
            if (option == null)
            {
                return false;
            }

            VoteOption previous;
            if (m_viewerVotes.TryGetValue(a_viewer, out previous))
            {
                if (previous == option)
                {
                    return true;
                }
                --previous.Count;
            }

            m_viewerVotes[a_viewer] = option;
            ++option.Count;

            if (OnVotesChanged != null)
            {
                OnVotesChanged(this);
            }
            return true;
        }

        /// <summary>
        /// The option with the most votes, the first listed on a tie; null when nobody voted.
        /// </summary>
        internal VoteOption GetWinner()
        {
            VoteOption winner = null;
            for (int i = 0; i < m_options.Length; ++i)
            {
                VoteOption option = m_options[i];
                if (option.Count > 0 && (winner == null || option.Count > winner.Count))
                {
                    winner = option;
                }
            }
            return winner;
        }

        private VoteOption Find(string a_text)
        {
            if (string.IsNullOrEmpty(a_text))
            {
                return null;
            }

            string text = a_text.Trim();
            if (text.Length > 1 && (text[0] == '!' || text[0] == '#'))
            {
                text = text.Substring(1).Trim();
            }

            for (int i = 0; i < m_options.Length; ++i)
            {
                if (string.Equals(m_options[i].Id, text, StringComparison.OrdinalIgnoreCase))
                {
                    return m_options[i];
                }
            }
            return null;
        }
    }

    /// <summary>
    /// A line for the on-screen chat pop-up.
    /// </summary>
    public class Message
    {
        private readonly string m_text;

        internal Message(string a_text)
        {
            m_text = a_text;
        }

        public string Text { get { return m_text; } }
    }

    private const string k_usernameKey = "TwitchUsername";
    private const string k_oauthKey = "TwitchOAuth";
    private const string k_enabledKey = "TwitchEnabled";
    private const string k_encounterVotingKey = "TwitchEncounterVoting";
    private const string k_chanceVotingKey = "TwitchChanceVoting";
    private const string k_giftVotingKey = "TwitchGiftVoting";
    private const string k_encounterVoteUsedCountKey = "TwitchEncounterVoteUsedCount";
    private const string k_chatHostKey = "TwitchChatHost";
    private const string k_chatPortKey = "TwitchChatPort";
    private const string k_oauthPrefix = "oauth:";

    private const double k_connectTimeout = 10.0;
    private const double k_keepAliveInterval = 240.0;
    private const double k_pongTimeout = 10.0;
    private const int k_readBufferSize = 4096;
    private const int k_maxReadsPerFrame = 16;

    private const string k_defaultConnectedText = "Connected to chat {0}";
    private const string k_defaultDisconnectedText = "Disconnected from chat";
    private const string k_defaultLoginFailedText = "Chat login failed: {0}";
    private const string k_defaultVoteStartedText = "Chat vote! Type one of: {0}";
    private const string k_defaultVoteResultText = "Chat chose {0} with {1} of {2} votes";
    private const string k_defaultGiftText = "Chat sent a gift: {0}";

    private static TwitchManager m_instance;

    [Header("Chat Server")]
    [SerializeField]
    private string m_chatHost = "localhost";
    [SerializeField]
    private int m_chatPort = 6667;

    [Header("Voting")]
    [SerializeField]
    private float m_encounterVoteDuration = 15.0f;
    [SerializeField]
    private float m_chanceVoteDuration = 10.0f;
    [SerializeField]
    private TwitchGiftHandler m_giftHandler = null;

    [Header("Presentation")]
    [SerializeField]
    private UITwitchConfig m_configUIPrefab = null;
    [SerializeField]
    private CardAppearance m_chanceCardAppearance = null;
    [SerializeField]
    private float m_messageDuration = 4.0f;

    [Header("Strings")]
    [SerializeField]
    private StringLibrary m_stringLibrary = null;
    [SerializeField]
    private StringLink m_giftVoteInfo = new StringLink();
    [SerializeField]
    private StringLink m_connectedText = new StringLink();
    [SerializeField]
    private StringLink m_disconnectedText = new StringLink();
    [SerializeField]
    private StringLink m_loginFailedText = new StringLink();
    [SerializeField]
    private StringLink m_voteStartedText = new StringLink();
    [SerializeField]
    private StringLink m_voteResultText = new StringLink();
    [SerializeField]
    private StringLink m_giftText = new StringLink();

    // Settings, loaded from PlayerPrefs in Awake.
    private string m_username = string.Empty;
    private string m_oauth = string.Empty;
    private bool m_isEnabled = false;
    private bool m_canVoteOnEncounter = true;
    private bool m_canVoteOnChance = true;
    private bool m_canVoteOnGift = true;
    private int m_encounterVoteUsedCount = 0;

    // Connection.
    private ConnectionState m_connectionState = ConnectionState.Disconnected;
    private TcpClient m_client;
    private Task m_connectTask;
    private NetworkStream m_stream;
    private string m_nick;
    private string m_channel;
    private string m_serverName;
    private Decoder m_decoder;
    private readonly byte[] m_readBuffer = new byte[k_readBufferSize];
    private readonly char[] m_charBuffer = new char[Encoding.UTF8.GetMaxCharCount(k_readBufferSize)];
    private readonly StringBuilder m_lineBuffer = new StringBuilder();
    private System.Diagnostics.Stopwatch m_connectTimer = new System.Diagnostics.Stopwatch();
    private System.Diagnostics.Stopwatch m_activityTimer = new System.Diagnostics.Stopwatch();
    private bool m_pingSent;

    // Votes.
    private Vote m_encounterVote;
    private float m_encounterVoteTime;
    private Vote m_chanceVote;
    private float m_chanceVoteTime;
    private Vote m_giftVote;

    // Pop-up messages.
    private readonly Queue<Message> m_messages = new Queue<Message>();
    private Message m_shownMessage;
    private float m_shownMessageTime;

    public event ConnectionStateDelegate OnConnectionStateChanged;
    public event VoteDelegate OnGiftVoteStarted;
    public event VoteDelegate OnGiftVoteStopped;
    public event MessageDelegate OnShowMessage;
    public event MessageDelegate OnHideMessage;

    public static TwitchManager Instance
    {
        get { return m_instance; }
    }

    bool IGlobalSingleton.HasInstance
    {
        get { return m_instance != null; }
    }

    public UITwitchConfig ConfigUIPrefab { get { return m_configUIPrefab; } }
    public StringLibrary StringLibrary { get { return m_stringLibrary; } }
    public StringLink GiftVoteInfo { get { return m_giftVoteInfo; } }
    public CardAppearance ChanceCardAppearance { get { return m_chanceCardAppearance; } }
    public TwitchGiftHandler GiftHandler { get { return m_giftHandler; } }

    /// <summary>
    /// The gift vote running now; null between gifts and while gift voting is off.
    /// </summary>
    public Vote GiftVote { get { return m_giftVote; } }

    public ConnectionState CurrentConnectionState { get { return m_connectionState; } }
    public bool IsConnected { get { return m_connectionState == ConnectionState.Connected; } }

    /// <summary>
    /// The chat login name; the channel joined is the same name.
    /// </summary>
    public string Username
    {
        get { return m_username; }
        set
        {
            m_username = value != null ? value.Trim() : string.Empty;
            PlayerPrefs.SetString(k_usernameKey, m_username);
        }
    }

    /// <summary>
    /// The chat token, with or without its "oauth:" prefix.
    /// </summary>
    public string OAuth
    {
        get { return m_oauth; }
        set
        {
            m_oauth = value != null ? value.Trim() : string.Empty;
            PlayerPrefs.SetString(k_oauthKey, m_oauth);
        }
    }

    /// <summary>
    /// Whether the game connects to chat. Setting it only stores the switch; Connect and
    /// Disconnect change the connection.
    /// </summary>
    public bool IsEnabled
    {
        get { return m_isEnabled; }
        set
        {
            m_isEnabled = value;
            PlayerPrefs.SetInt(k_enabledKey, value ? 1 : 0);
        }
    }

    public bool CanVoteOnEncounter
    {
        get { return m_canVoteOnEncounter; }
        set
        {
            m_canVoteOnEncounter = value;
            PlayerPrefs.SetInt(k_encounterVotingKey, value ? 1 : 0);
        }
    }

    public bool CanVoteOnChance
    {
        get { return m_canVoteOnChance; }
        set
        {
            m_canVoteOnChance = value;
            PlayerPrefs.SetInt(k_chanceVotingKey, value ? 1 : 0);
        }
    }

    public bool CanVoteOnGift
    {
        get { return m_canVoteOnGift; }
        set
        {
            m_canVoteOnGift = value;
            PlayerPrefs.SetInt(k_giftVotingKey, value ? 1 : 0);
        }
    }

    /// <summary>
    /// How many encounter votes the player has started, over all sessions.
    /// </summary>
    public int EncounterVoteUsedCount
    {
        get { return m_encounterVoteUsedCount; }
        set
        {
            m_encounterVoteUsedCount = value;
            PlayerPrefs.SetInt(k_encounterVoteUsedCountKey, value);
        }
    }

    /// <summary>
    /// The TwitchChatHost setting when set, else the serialized host.
    /// </summary>
    private string ChatHost
    {
        get
        {
            string host = PlayerPrefs.GetString(k_chatHostKey, m_chatHost);
            return string.IsNullOrEmpty(host) ? "localhost" : host;
        }
    }

    /// <summary>
    /// The TwitchChatPort setting when set, else the serialized port.
    /// </summary>
    private int ChatPort
    {
        get { return PlayerPrefs.GetInt(k_chatPortKey, m_chatPort); }
    }

    private void Awake()
    {
        m_instance = this;

        if (m_giftHandler == null)
        {
            m_giftHandler = GetComponent<TwitchGiftHandler>();
            if (m_giftHandler == null)
            {
                m_giftHandler = gameObject.AddComponent<TwitchGiftHandler>();
            }
        }

        m_username = PlayerPrefs.GetString(k_usernameKey, string.Empty);
        m_oauth = PlayerPrefs.GetString(k_oauthKey, string.Empty);
        m_isEnabled = PlayerPrefs.GetInt(k_enabledKey, 0) != 0;
        m_canVoteOnEncounter = PlayerPrefs.GetInt(k_encounterVotingKey, 1) != 0;
        m_canVoteOnChance = PlayerPrefs.GetInt(k_chanceVotingKey, 1) != 0;
        m_canVoteOnGift = PlayerPrefs.GetInt(k_giftVotingKey, 1) != 0;
        m_encounterVoteUsedCount = PlayerPrefs.GetInt(k_encounterVoteUsedCountKey, 0);
    }

    private void Start()
    {
        if (m_isEnabled)
        {
            Connect();
        }
    }

    private void OnDestroy()
    {
        CloseConnection();

        if (m_instance == this)
        {
            m_instance = null;
        }
    }

    private void Update()
    {
        UpdateConnection();
        UpdateVotes();
        UpdateGiftVote();
        UpdateMessages();
    }

    // Connection ---------------------------------------------------------------------------------

    /// <summary>
    /// Opens the chat connection and logs in; the state moves to Connecting, and to Connected once
    /// the channel is joined. Does nothing unless disconnected, or without a username and token.
    /// </summary>
    public void Connect()
    {
        if (m_connectionState != ConnectionState.Disconnected)
        {
            return;
        }

        if (string.IsNullOrEmpty(m_username) || string.IsNullOrEmpty(m_oauth))
        {
            Debug.LogWarning("[TWITCH] A username and an OAuth token are needed to connect to chat.");
            return;
        }

        m_nick = m_username.ToLowerInvariant();
        m_channel = "#" + m_nick;
        m_serverName = ChatHost;
        m_decoder = Encoding.UTF8.GetDecoder();
        m_lineBuffer.Length = 0;
        m_pingSent = false;

        int port = ChatPort;
        Debug.Log("[TWITCH] Connecting to " + m_serverName + ":" + port + " as " + m_nick);

        m_client = new TcpClient();
        try
        {
            m_connectTask = m_client.ConnectAsync(m_serverName, port);
        }
        catch (Exception e)
        {
            CloseConnection();
            Debug.LogWarning("[TWITCH] Could not connect to chat: " + e.Message);
            ShowMessage(GetText(m_disconnectedText, k_defaultDisconnectedText));
            return;
        }

        // Observes the fault of a connection closed before it completed.
        m_connectTask.ContinueWith(t => t.Exception, TaskContinuationOptions.OnlyOnFaulted);

        m_connectTimer.Reset();
        m_connectTimer.Start();
        SetConnectionState(ConnectionState.Connecting);
    }

    /// <summary>
    /// Closes the chat connection and stops every vote.
    /// </summary>
    public void Disconnect()
    {
        StopEncounterVote();
        StopChanceVote();
        StopGiftVote();

        CloseConnection();
        SetConnectionState(ConnectionState.Disconnected);
    }

    private void SetConnectionState(ConnectionState a_state)
    {
        if (m_connectionState == a_state)
        {
            return;
        }

        m_connectionState = a_state;
        Debug.Log("[TWITCH] Connection state: " + a_state);

        if (OnConnectionStateChanged != null)
        {
            OnConnectionStateChanged();
        }
    }

    private void CloseConnection()
    {
        if (m_client != null)
        {
            // Closing the client also closes its stream and ends a pending connect.
            m_client.Close();
        }

        m_client = null;
        m_stream = null;
        m_connectTask = null;
        m_connectTimer.Reset();
        m_activityTimer.Reset();
    }

    /// <summary>
    /// Drops a connection that failed or was lost, and tells the player.
    /// </summary>
    private void LoseConnection(string a_reason)
    {
        Debug.LogWarning("[TWITCH] Chat connection lost: " + a_reason);
        Disconnect();
        ShowMessage(GetText(m_disconnectedText, k_defaultDisconnectedText));
    }

    private void UpdateConnection()
    {
        if (m_client == null)
        {
            return;
        }

        if (m_stream == null)
        {
            if (!m_connectTask.IsCompleted)
            {
                if (m_connectTimer.Elapsed.TotalSeconds >= k_connectTimeout)
                {
                    LoseConnection("timed out connecting to " + m_serverName);
                }
                return;
            }

            if (m_connectTask.IsFaulted || m_connectTask.IsCanceled || !m_client.Connected)
            {
                string reason = m_connectTask.Exception != null ? m_connectTask.Exception.GetBaseException().Message : "not connected";
                LoseConnection(reason);
                return;
            }

            m_client.NoDelay = true;
            m_stream = m_client.GetStream();
            m_activityTimer.Reset();
            m_activityTimer.Start();

            // The token is sent first, as the chat server expects; it is never logged.
            string pass = m_oauth.StartsWith(k_oauthPrefix, StringComparison.OrdinalIgnoreCase) ? m_oauth : k_oauthPrefix + m_oauth;
            SendLine("PASS " + pass);
            SendLine("NICK " + m_nick);
        }

        ReadLines();

        if (m_client == null)
        {
            return;
        }

        if (m_connectionState == ConnectionState.Connecting)
        {
            if (m_connectTimer.Elapsed.TotalSeconds >= k_connectTimeout)
            {
                LoseConnection("timed out logging in to " + m_serverName);
            }
        }
        else if (m_connectionState == ConnectionState.Connected)
        {
            // After a quiet spell the server is pinged; no answer at all drops the connection.
            double idle = m_activityTimer.Elapsed.TotalSeconds;
            if (!m_pingSent && idle >= k_keepAliveInterval)
            {
                m_pingSent = true;
                SendLine("PING :" + m_serverName);
            }
            else if (m_pingSent && idle >= k_keepAliveInterval + k_pongTimeout)
            {
                LoseConnection("no answer to PING");
            }
        }
    }

    /// <summary>
    /// Reads what has arrived without blocking and handles each complete line.
    /// </summary>
    private void ReadLines()
    {
        for (int read = 0; read < k_maxReadsPerFrame && m_client != null; ++read)
        {
            int count;
            try
            {
                Socket socket = m_client.Client;
                if (!socket.Poll(0, SelectMode.SelectRead))
                {
                    return;
                }
                count = socket.Receive(m_readBuffer);
            }
            catch (SocketException e)
            {
                LoseConnection(e.Message);
                return;
            }
            catch (ObjectDisposedException e)
            {
                LoseConnection(e.Message);
                return;
            }

            // Readable with nothing to read means the server closed the connection.
            if (count <= 0)
            {
                LoseConnection("closed by the server");
                return;
            }

            int charCount = m_decoder.GetChars(m_readBuffer, 0, count, m_charBuffer, 0);
            for (int i = 0; i < charCount; ++i)
            {
                char c = m_charBuffer[i];
                if (c != '\n')
                {
                    m_lineBuffer.Append(c);
                    continue;
                }

                string line = m_lineBuffer.ToString().TrimEnd('\r');
                m_lineBuffer.Length = 0;
                if (line.Length > 0)
                {
                    HandleLine(line);
                    if (m_client == null)
                    {
                        return;
                    }
                }
            }
        }
    }

    private void HandleLine(string a_line)
    {
        m_activityTimer.Reset();
        m_activityTimer.Start();
        m_pingSent = false;

        string prefix;
        string command;
        string target;
        string trailing;
        ParseLine(a_line, out prefix, out command, out target, out trailing);

        switch (command)
        {
            case "PING":
                SendLine("PONG :" + (trailing.Length > 0 ? trailing : target));
                break;

            case "001":
                // Welcome: the login was accepted.
                SendLine("JOIN " + m_channel);
                break;

            case "JOIN":
                {
                    string channel = target.Length > 0 ? target : trailing;
                    if (m_connectionState == ConnectionState.Connecting && GetNick(prefix) == m_nick && string.Equals(channel, m_channel, StringComparison.OrdinalIgnoreCase))
                    {
                        m_connectTimer.Reset();
                        SetConnectionState(ConnectionState.Connected);
                        ShowMessage(GetText(m_connectedText, k_defaultConnectedText, m_channel));
                    }
                    break;
                }

            case "NOTICE":
                if (m_connectionState == ConnectionState.Connecting)
                {
                    // Before the channel is joined, a notice is the server refusing the login.
                    Debug.LogWarning("[TWITCH] Chat login refused: " + trailing);
                    Disconnect();
                    ShowMessage(GetText(m_loginFailedText, k_defaultLoginFailedText, trailing));
                }
                else
                {
                    Debug.Log("[TWITCH] " + trailing);
                }
                break;

            case "PRIVMSG":
                if (m_connectionState == ConnectionState.Connected && string.Equals(target, m_channel, StringComparison.OrdinalIgnoreCase))
                {
                    OnChatMessage(GetNick(prefix), trailing);
                }
                break;
        }
    }

    /// <summary>
    /// Splits "@tags :prefix COMMAND target :trailing" into its parts; missing parts are empty.
    /// </summary>
    private static void ParseLine(string a_line, out string a_prefix, out string a_command, out string a_target, out string a_trailing)
    {
        a_prefix = string.Empty;
        a_command = string.Empty;
        a_target = string.Empty;
        a_trailing = string.Empty;

        string line = a_line;
        if (line.StartsWith("@"))
        {
            int tagsEnd = line.IndexOf(' ');
            if (tagsEnd < 0)
            {
                return;
            }
            line = line.Substring(tagsEnd + 1);
        }

        if (line.StartsWith(":"))
        {
            int prefixEnd = line.IndexOf(' ');
            if (prefixEnd < 0)
            {
                return;
            }
            a_prefix = line.Substring(1, prefixEnd - 1);
            line = line.Substring(prefixEnd + 1);
        }

        int trailingStart = line.IndexOf(" :", StringComparison.Ordinal);
        if (trailingStart >= 0)
        {
            a_trailing = line.Substring(trailingStart + 2);
            line = line.Substring(0, trailingStart);
        }

        string[] parts = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length > 0)
        {
            a_command = parts[0].ToUpperInvariant();
        }
        if (parts.Length > 1)
        {
            a_target = parts[1];
        }
    }

    /// <summary>
    /// The nick of a "nick!user@host" prefix, in lower case.
    /// </summary>
    private static string GetNick(string a_prefix)
    {
        int end = a_prefix.IndexOf('!');
        return (end >= 0 ? a_prefix.Substring(0, end) : a_prefix).ToLowerInvariant();
    }

    private void SendLine(string a_line)
    {
        if (m_stream == null)
        {
            return;
        }

        byte[] bytes = Encoding.UTF8.GetBytes(a_line + "\r\n");
        try
        {
            m_stream.Write(bytes, 0, bytes.Length);
        }
        catch (IOException e)
        {
            LoseConnection(e.Message);
        }
        catch (ObjectDisposedException e)
        {
            LoseConnection(e.Message);
        }
    }

    /// <summary>
    /// Posts a line to the channel, when connected.
    /// </summary>
    private void SendChat(string a_text)
    {
        if (m_connectionState == ConnectionState.Connected)
        {
            SendLine("PRIVMSG " + m_channel + " :" + a_text);
        }
    }

    /// <summary>
    /// Every channel message may be a vote, and while a gift vote runs each one moves the gift
    /// counter on.
    /// </summary>
    private void OnChatMessage(string a_viewer, string a_text)
    {
        if (m_encounterVote != null)
        {
            m_encounterVote.TryCast(a_viewer, a_text);
        }

        if (m_chanceVote != null)
        {
            m_chanceVote.TryCast(a_viewer, a_text);
        }

        if (m_giftVote != null)
        {
            m_giftVote.TryCast(a_viewer, a_text);
            if (m_giftHandler.AddToCounter())
            {
                DeliverGift();
            }
        }
    }

    // Votes --------------------------------------------------------------------------------------

    /// <summary>
    /// Lets chat pick one of the page's options. Each enabled choice is voted for by its on-screen
    /// number; when the time is up the winner is selected as if the player had chosen it.
    /// </summary>
    public void StartEncounterVote(List<PageOptionButton> a_buttons)
    {
        StopEncounterVote();

        if (!IsConnected || !m_canVoteOnEncounter || a_buttons == null)
        {
            return;
        }

        List<VoteOption> options = new List<VoteOption>();
        for (int i = 0; i < a_buttons.Count; ++i)
        {
            PageOptionButton button = a_buttons[i];
            if (button != null && !button.IsContinueOption && button.State == PageOptionButton.StateType.None)
            {
                options.Add(new VoteOption((i + 1).ToString(), button, null));
            }
        }

        if (options.Count == 0)
        {
            return;
        }

        m_encounterVote = new Vote(options.ToArray());
        m_encounterVoteTime = m_encounterVoteDuration;
        AnnounceVote(m_encounterVote, true);
    }

    /// <summary>
    /// Ends the encounter vote without acting on it.
    /// </summary>
    public void StopEncounterVote()
    {
        m_encounterVote = null;
    }

    /// <summary>
    /// Lets chat pick one of the face-down chance cards by its position, counted from 1.
    /// </summary>
    public void StartChanceVote(List<Card> a_cards)
    {
        StopChanceVote();

        if (!IsConnected || !m_canVoteOnChance || a_cards == null)
        {
            return;
        }

        List<VoteOption> options = new List<VoteOption>();
        for (int i = 0; i < a_cards.Count; ++i)
        {
            Card card = a_cards[i];
            if (card != null)
            {
                options.Add(new VoteOption((i + 1).ToString(), card, card));
            }
        }

        if (options.Count == 0)
        {
            return;
        }

        m_chanceVote = new Vote(options.ToArray());
        m_chanceVoteTime = m_chanceVoteDuration;
        AnnounceVote(m_chanceVote, true);
    }

    /// <summary>
    /// Ends the chance vote without acting on it.
    /// </summary>
    public void StopChanceVote()
    {
        m_chanceVote = null;
    }

    /// <summary>
    /// Ends the gift vote without giving anything; the gift counter keeps its progress.
    /// </summary>
    public void StopGiftVote()
    {
        if (m_giftVote == null)
        {
            return;
        }

        Vote vote = m_giftVote;
        m_giftVote = null;

        if (OnGiftVoteStopped != null)
        {
            OnGiftVoteStopped(vote);
        }
    }

    private void UpdateVotes()
    {
        if (m_encounterVote != null)
        {
            m_encounterVoteTime -= Time.deltaTime;
            if (m_encounterVoteTime <= 0.0f)
            {
                EndEncounterVote();
            }
        }

        if (m_chanceVote != null)
        {
            m_chanceVoteTime -= Time.deltaTime;
            if (m_chanceVoteTime <= 0.0f)
            {
                EndChanceVote();
            }
        }
    }

    private void EndEncounterVote()
    {
        // Cleared first: choosing the option unfocuses the panel, which stops the vote again.
        Vote vote = m_encounterVote;
        m_encounterVote = null;

        VoteOption winner = vote.GetWinner();
        if (winner == null)
        {
            return;
        }

        AnnounceResult(vote, winner);

        PageOptionButton button = winner.Data as PageOptionButton;
        if (button != null && button.State == PageOptionButton.StateType.None)
        {
            Choose(button.Selectable);
        }
    }

    private void EndChanceVote()
    {
        Vote vote = m_chanceVote;
        m_chanceVote = null;

        VoteOption winner = vote.GetWinner();
        if (winner == null)
        {
            return;
        }

        AnnounceResult(vote, winner);

        // Only a card still face down can be picked.
        Card card = winner.Card;
        if (card != null && card.Flipped)
        {
            Choose(card.Selectable);
        }
    }

    /// <summary>
    /// Hovers and selects the chat's choice the way the player's select button would.
    /// </summary>
    private void Choose(UISelectable a_selectable)
    {
        if (a_selectable == null)
        {
            return;
        }

        UISelection.TryHover(a_selectable);
        if (!UISelection.TrySelect(a_selectable))
        {
            Debug.LogWarning("[TWITCH] The chat's choice could not be selected: " + a_selectable.name);
        }
    }

    /// <summary>
    /// A gift vote runs while connected with gift voting on and a challenge in play; a new one
    /// starts after each gift.
    /// </summary>
    private void UpdateGiftVote()
    {
        bool canRun = IsConnected && m_canVoteOnGift && Challenge.Instance != null && CardManager.Instance != null && DeckManager.Instance != null;
        if (m_giftVote == null)
        {
            if (canRun)
            {
                StartGiftVote();
            }
        }
        else if (!canRun)
        {
            StopGiftVote();
        }
    }

    private void StartGiftVote()
    {
        List<TwitchGiftHandler.Option> gifts = m_giftHandler.PickOptions();
        if (gifts.Count == 0)
        {
            return;
        }

        // Gifts are voted for by letter so that they never clash with the numbered votes.
        VoteOption[] options = new VoteOption[gifts.Count];
        for (int i = 0; i < gifts.Count; ++i)
        {
            options[i] = new VoteOption(((char)('A' + i)).ToString(), gifts[i], gifts[i].Card);
        }

        m_giftVote = new Vote(options);
        AnnounceVote(m_giftVote, false);

        if (OnGiftVoteStarted != null)
        {
            OnGiftVoteStarted(m_giftVote);
        }
    }

    /// <summary>
    /// The counter is full: the leading gift, or the first when nobody voted, is given.
    /// </summary>
    private void DeliverGift()
    {
        Vote vote = m_giftVote;
        VoteOption winner = vote.GetWinner();
        if (winner == null)
        {
            winner = vote.Options[0];
        }

        StopGiftVote();
        m_giftHandler.ResetCounter();

        TwitchGiftHandler.Option gift = (TwitchGiftHandler.Option)winner.Data;
        string text = GetText(m_giftText, k_defaultGiftText, winner.Id + " " + (Mathf.Sign(gift.Amount) > 0.0f ? "+" : "-") + Mathf.Abs(gift.Amount) + " " + gift.Keyword);
        SendChat(text);
        ShowMessage(text);

        m_giftHandler.Deliver(gift);
    }

    private void AnnounceVote(Vote a_vote, bool a_showMessage)
    {
        string[] ids = new string[a_vote.Options.Length];
        for (int i = 0; i < ids.Length; ++i)
        {
            ids[i] = a_vote.Options[i].Id;
        }

        string text = GetText(m_voteStartedText, k_defaultVoteStartedText, string.Join(", ", ids));
        SendChat(text);
        if (a_showMessage)
        {
            ShowMessage(text);
        }
    }

    private void AnnounceResult(Vote a_vote, VoteOption a_winner)
    {
        string text = GetText(m_voteResultText, k_defaultVoteResultText, a_winner.Id, a_winner.Count, a_vote.TotalCount);
        SendChat(text);
        ShowMessage(text);
    }

    // Messages -----------------------------------------------------------------------------------

    /// <summary>
    /// Queues a pop-up; each shows for the message duration, one after another.
    /// </summary>
    private void ShowMessage(string a_text)
    {
        m_messages.Enqueue(new Message(a_text));
    }

    private void UpdateMessages()
    {
        if (m_shownMessage != null)
        {
            m_shownMessageTime -= Time.unscaledDeltaTime;
            if (m_shownMessageTime > 0.0f)
            {
                return;
            }

            Message hidden = m_shownMessage;
            m_shownMessage = null;
            if (OnHideMessage != null)
            {
                OnHideMessage(hidden);
            }
        }

        if (m_messages.Count > 0)
        {
            m_shownMessage = m_messages.Dequeue();
            m_shownMessageTime = m_messageDuration;
            Debug.Log("[TWITCH] " + m_shownMessage.Text);

            if (OnShowMessage != null)
            {
                OnShowMessage(m_shownMessage);
            }
        }
    }

    /// <summary>
    /// The linked text from the string library, or the built-in text when no key is set, filled
    /// with the parameters.
    /// </summary>
    private string GetText(StringLink a_link, string a_default, params object[] a_parameters)
    {
        string format = a_default;
        if (a_link != null && a_link.HasKey && m_stringLibrary != null)
        {
            format = a_link.GetValue(m_stringLibrary);
        }

        try
        {
            return string.Format(format, a_parameters);
        }
        catch (FormatException)
        {
            return format;
        }
    }
}
