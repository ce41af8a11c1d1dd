/*
 * Runs one encounter as the owner of a behaviour-tree graph. When begun with a card, it pushes
 * itself on a static stack, raises its play counts, places token and shard bets and starts its
 * graph. When the graph finishes, CompleteEncounter pops the stack, runs the caller's callback and
 * destroys the object. Nested encounters send their page events to the outermost encounter through
 * the ParentEncounter chain and can take over queued announcements. Prefab loading runs
 * StartPrefabLoad, then the WaitForPrefabLoad coroutine, then ResolveEncounterPrefab, and the rest
 * exposes the graph's keywords, string libraries, tasks and cards to other systems.
 */
using NodeCanvas.Framework;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;

[Serializable]
public class Encounter : GraphOwner<EncounterTree>, ISerializationCallbackReceiver, IStringLibraryOwner, ICardProcessorOwner, IKeywordOwner, IStringLibraryProxy, ICardHolderProxy, ITaskHolderProxy, ICardTaskSystem
{
    /// <summary>
    /// Carries one prefab load from its asynchronous start to the resolved Encounter component.
    /// </summary>
    public class PrefabLoad
    {
        public Encounter Prefab;
        public AssetBundleLoadAssetOperation Async;
    }

    public delegate void EncounterDelegate(Encounter a_encounter);
    public delegate void PageDelegate(EncounterTree a_encounterTree, Page a_page);

    /// <summary>
    /// The running encounter is on top; Begin pushes and CompleteEncounter pops, so nested runs
    /// must finish in reverse order of starting.
    /// </summary>
    public static Stack<Encounter> EncounterStack = new Stack<Encounter>();
    private static Queue<EncounterCard> m_queuedEncounterCards = new Queue<EncounterCard>();
    /// <summary>
    /// Dungeon and level counts live only in these static dictionaries, unlike EncounterHistory,
    /// which is stored on the player profile.
    /// </summary>
    private static Dictionary<string, int> m_dungeonEncounterHistory = new Dictionary<string, int>();
    private static Dictionary<string, int> m_levelEncounterHistory = new Dictionary<string, int>();

    public override string DefaultPrefabDirectory
    {
        get { return "/Prefabs/Encounters"; }
    }
    
    public static Encounter Instance
    {
        // Null when no encounter is running.
        get { return EncounterStack.Count <= 0 ? null : EncounterStack.Peek(); }
    }

    public static Queue<EncounterCard> QueuedEncounterCards
    {
        get { return m_queuedEncounterCards; }
    }

    public static Dictionary<string, int> EncounterHistory
    {
        get { return ProfileManager.Instance.Profile.EncounterHistory; }
    }

    public static Dictionary<string, int> DungeonEncounterHistory
    {
        get { return m_dungeonEncounterHistory; }
    }

    public static Dictionary<string, int> LevelEncounterHistory
    {
        get { return m_levelEncounterHistory; }
    }
    
    public static EncounterDelegate OnEncounterStart
    {
        get;
        set;
    }

    public static EncounterDelegate OnEncounterEnd
    {
        get;
        set;
    }

    [SerializeField]
    private string m_id;
    public string Id
    {
        get { return m_id; }
        set { m_id = value; }
    }

    private Card m_card;
    public Card Card
    {
        get { return m_card; }
    }

    public EncounterCard EncounterCard
    {
        get { return Card as EncounterCard; }
    }

    private CardProcessor m_cardProcessor = new CardProcessor();
    
    private IEncounterSource m_source;
    public IEncounterSource Source
    {
        get { return m_source; }
    }

    private IPreloadScene m_preloadScene;

    /// <summary>
    /// True when any action node in the graph holds a CombatTask, whether or not that node was
    /// reached.
    /// </summary>
    public bool HadCombat
    {
        get
        {
            List<ActionNode> nodes = graph.GetAllNodesOfType<ActionNode>();
            return nodes.Any(a => a.Action is CombatTask);
        }
    }

    private bool m_isStairCombatEncounter;
    public bool IsStairCombatEncounter
    {
        get { return m_isStairCombatEncounter; }
        set { m_isStairCombatEncounter = value; }
    }

    public PageDelegate OnCurrentPageSet
    {
        get;
        set;
    }

    public EncounterDelegate OnRefresh
    {
        get;
        set;
    }

    public StringLibrary StringLibrary
    {
        get { return GetComponent<StringLibrary>(); }
    }

    private Page m_currentPage;

    private Shop m_shop;
    public Shop Shop
    {
        get { return m_shop; }
    }

    private Encounter m_parentEncounter;
    public Encounter ParentEncounter
    {
        get { return m_parentEncounter; }
        set { m_parentEncounter = value;  }
    }

    public string path;
    public string treePath;

    /// <summary>
    /// Play counts are keyed by Id, so encounters sharing an Id share counts.
    /// </summary>
    public int HistoryCount
    {
        get { return HistoryUtils.GetHistoryCount(EncounterHistory, Id); }
        set { HistoryUtils.SetHistoryCount(EncounterHistory, Id, value); }
    }

    public int DungeonHistoryCount
    {
        get { return HistoryUtils.GetHistoryCount(DungeonEncounterHistory, Id); }
        set { HistoryUtils.SetHistoryCount(DungeonEncounterHistory, Id, value); }
    }

    public int LevelHistoryCount
    {
        get { return HistoryUtils.GetHistoryCount(LevelEncounterHistory, Id); }
        set { HistoryUtils.SetHistoryCount(LevelEncounterHistory, Id, value); }
    }
    
    /// <summary>
    /// Lazily yields spawner cards, enemy ones first, then friendly ones; other card types are
    /// skipped, and the containers are read when iterated, not when the property is fetched.
    /// </summary>
    public static IEnumerable<SpawnerCard> CombatSpawnerCards
    {
        get
        {
            DeckManager deckManager = DeckManager.Instance;

            for (int iCard = 0; iCard < deckManager.EnemyContainer.Cards.Count; iCard++)
            {
                SpawnerCard card = deckManager.EnemyContainer.Cards[iCard] as SpawnerCard;
                if (card != null)
                {
                    yield return card;
                }
            }

            for (int iCard = 0; iCard < deckManager.FriendlyContainer.Cards.Count; iCard++)
            {
                SpawnerCard card = deckManager.FriendlyContainer.Cards[iCard] as SpawnerCard;
                if (card != null)
                {
                    yield return card;
                }
            }
        }
    }

    public bool IsTokenPossible
    {
        get { return true; }
    }
    
    public List<EncounterCard> SequenceEncounterCards
    {
        get
        {
            List<EncounterCard> sequence = new List<EncounterCard>();
            return sequence;
        }
    }

    public string Summary
    {
        get
        {
            if (graph != null)
            {
                return GetSummary(graph.primeNode);
            }

            return string.Empty;
        }
    }

    #region Prefab Resolution
    public static Encounter ResolveEncounterPrefab(string a_assetBundleLink, PrefabLoad a_prefabLoad, UnityEngine.Object a_context)
    {
        // No link means no prefab, and the load object is not touched.
        if (string.IsNullOrEmpty(a_assetBundleLink))
        {
            return null;
        }
        
        // If WaitForPrefabLoad has not finished, the prefab is loaded synchronously instead;
        // a_context is then used for the warning and must not be null.
        if (a_prefabLoad.Prefab == null)
        {
            // We should have preloaded this
            UnityEngine.Debug.LogWarning(a_context.name + " is trying to resolve the encounter prefab at an unexpected time", a_context);

            UnityEngine.GameObject loadedPrefab = AssetBundleManager.Instance.LoadAsset<UnityEngine.GameObject>(a_assetBundleLink);
            a_prefabLoad.Prefab = loadedPrefab.GetComponent<Encounter>();
        }

        return a_prefabLoad.Prefab;
    }

    public static void StartPrefabLoad(string a_assetBundleLink, PrefabLoad a_prefabLoad)
    {
        // Only starts the load; Prefab is set once WaitForPrefabLoad has run the operation to its
        // end.
        a_prefabLoad.Async = AssetBundleManager.Instance.LoadAssetAsync<UnityEngine.GameObject>(a_assetBundleLink);
    }

    public static IEnumerator WaitForPrefabLoad(PrefabLoad a_prefabLoad)
    {
        // When no load was started, this finishes at once and leaves Prefab as it was.
        if (a_prefabLoad.Async != null)
        {
            // Steps the load operation by hand and yields each of its values, so a caller running
            // this as a coroutine waits as long as the operation does.
            while (a_prefabLoad.Async.MoveNext())
            {
                yield return a_prefabLoad.Async.Current;
            }

            UnityEngine.GameObject encounterPrefabObject = a_prefabLoad.Async.GetAsset<UnityEngine.GameObject>();
            a_prefabLoad.Prefab = encounterPrefabObject.GetComponent<Encounter>();
        }
    }
    #endregion

    private void Update()
    {
        // Advances the encounter's card processor once per frame.
        m_cardProcessor.Update();
    }

    public void Begin(Card a_card, Action a_callback)
    {
        UnityEngine.Debug.Log("Begin Encounter: " + gameObject.name);

        // Pushed first so that Instance already returns this encounter to the refresh and start
        // callbacks below.
        EncounterStack.Push(this);

        m_card = a_card;
        
        gameObject.AddComponent<DontDestroyOnLoad>();

        HistoryCount++;
        DungeonHistoryCount++;
        LevelHistoryCount++;

        // Refresh reads m_card, so it must come after the assignment above.
        Refresh();

        Analytics.CacheEncounter(this);
        
        if (OnEncounterStart != null)
        {
            OnEncounterStart(this);
        }

        // a_card becomes the source only if it implements IEncounterSource, otherwise the source
        // is null; the completion lambda ends this encounter and then runs a_callback.
        StartBehaviour(this, a_card as IEncounterSource, () => { CompleteEncounter(this, a_callback); });
    }

    /// <summary>
    /// a_encounter decides which encounter chain receives page events; when it is not this one,
    /// this encounter runs inside it and takes over its card and its pending announcements.
    /// </summary>
    public void StartBehaviour(Encounter a_encounter, IEncounterSource a_source, Action a_callback)
    {
        m_source = a_source;
        SubscribeToChoices(a_encounter, graph);

        bool isInception = a_encounter != this;
        if (isInception)
        {
            m_card = a_encounter.Card;
        }

        base.StartBehaviour(a_callback);

        if (isInception)
        {
            // Pending announcements move from the other encounter's behaviour to this one before
            // the prime node is entered, and the other queue is cleared afterwards.
            foreach (Announcement announcement in a_encounter.behaviour.AnnouncementQueue)
            {
                behaviour.QueueAnnouncement(announcement);
            }

            a_encounter.behaviour.ClearAnnouncements();
        }

        behaviour.EnterPrimeNode();
    }

    /// <summary>
    /// Fires OnEncounterEnd, pops the stack, runs a_callback, then destroys this object.
    /// </summary>
    public void CompleteEncounter(Encounter a_encounter, Action a_callback)
    {
        UnityEngine.Debug.Log("Completed Encounter " + a_encounter.gameObject.name);
        Voice.Instance.PostTrigger(Voice.Trigger.EncounterComplete);

        if (OnEncounterEnd != null)
        {
            OnEncounterEnd(a_encounter);
        }

        // Pop removes whatever is on top, which is this encounter only if every nested Begin has
        // completed first.
        EncounterStack.Pop();

        if (a_callback != null)
        {
            a_callback();
        }
        
        // Unity defers Destroy to the end of the frame, so the callback above still runs with the
        // object alive.
        Destroy(gameObject);
    }

    #region Page Selection
    /// <summary>
    /// Each PageNode in the graph reports its entries to the outermost encounter, so a page reached
    /// in a nested graph still raises that encounter's OnCurrentPageSet.
    /// </summary>
    public static void SubscribeToChoices(Encounter a_encounter, Graph a_graph)
    {
        // Always subscribe to the outer-most encounter
        Encounter outerEncounter = a_encounter;
        // Climbs ParentEncounter links until it reaches an encounter with no parent.
        for (; outerEncounter.ParentEncounter != null; outerEncounter = outerEncounter.ParentEncounter)
        {
        }

        // Go through nodes
        foreach (Node node in a_graph.allNodes)
        {
            PageNode pageNode = node as PageNode;
            if (pageNode != null)
            {
                // Delegate addition does not check for duplicates, so subscribing the same graph
                // twice makes each entry report twice.
                pageNode.OnEntered += outerEncounter.OnPageNodeEntered;
            }
        }
    }

    /// <summary>
    /// Must be given the same encounter chain as SubscribeToChoices, because it removes the handler
    /// of the outermost encounter found the same way.
    /// </summary>
    public static void UnsubscribeToChoices(Encounter a_encounter, Graph a_graph)
    {
        // Always unsubscribe from the outer-most encounter
        Encounter outerEncounter = a_encounter;
        for (; outerEncounter.ParentEncounter != null; outerEncounter = outerEncounter.ParentEncounter)
        {
        }

        // If this node is one of them, stop subscripting to it
        foreach (Node node in a_graph.allNodes)
        {
            PageNode pageNode = node as PageNode;
            if (pageNode != null)
            {
                pageNode.OnEntered -= outerEncounter.OnPageNodeEntered;
            }
        }
    }

    /// <summary>
    /// Forwards the entered node's page to OnCurrentPageSet; nothing happens when no listener is
    /// set.
    /// </summary>
    private void OnPageNodeEntered(EncounterTree a_tree, PageNode a_node)
    {
        if (OnCurrentPageSet != null)
        {
            OnCurrentPageSet(a_tree, a_node.Page);
        }
    }
    #endregion

    #region Refresh
    void Refresh()
    {
        // Token
        TokenManager tokenManager = TokenManager.Instance;
        TokenOwner tokenOwner = m_card.TokenOwner;
        // A token bet is placed only when the card has a token owner, that token is not already in
        // play for the profile, and the card does not opt out with DontBetToken; IsTokenPossible
        // is always true here.
        if (tokenOwner != null && !TokenOwner.IsInPlay(tokenOwner, ProfileManager.Instance.Profile) && IsTokenPossible && !m_card.DontBetToken)
        {
            tokenOwner.BuildTokenInstance();
            tokenManager.PlaceBet(Card);
        }

        // Shard
        ShardManager shardManager = ShardManager.Instance;
        ShardType shardType = m_card.ShardType;
        // A shard bet needs a shard type on the card and ShardManager's approval for the profile.
        if (shardType != null && ShardManager.CanGiveShard(m_card, ProfileManager.Instance.Profile))
        {
            ShardManager.Instance.PlaceBet(m_card);
        }

        // Listeners run after both bets, so they see any bets already placed.
        if (OnRefresh != null)
        {
            OnRefresh(this);
        }
    }
    #endregion

    /// <summary>
    /// Searches from a node for summary text. A page gives its first content key, and a condition
    /// node tries its out connections in order, depth first, returning the first non-empty result;
    /// any other node gives an empty string. Take a condition whose first branch leads to a page
    /// with no content and whose second branch leads to a page with content: the second page's key
    /// is returned.
    /// </summary>
    string GetSummary(Node a_node)
    {
        PageNode pageNode = a_node as PageNode;
        if (pageNode != null)
        {
            return pageNode.Page.SummaryKey;
        }

        ConditionNode conditionNode = a_node as ConditionNode;
        if (conditionNode != null)
        {
            foreach (Connection connection in conditionNode.outConnections)
            {
                string summary = GetSummary(connection.targetNode);
                if (!string.IsNullOrEmpty(summary))
                {
                    return summary;
                }
            }
        }

        return string.Empty;
    }

    public void CreateShop(Shop.ShopData a_shopData)
    {
        m_shop = new Shop(a_shopData);
    }

    /// <summary>
    /// Works like HadCombat for any task type; the is check also matches subclasses of T.
    /// </summary>
    public bool HasActionTask<T>() where T : ActionTask
    {
        List<ActionNode> nodes = graph.GetAllNodesOfType<ActionNode>();
        foreach (ActionNode node in nodes)
        {
            if (node.Action is T)
            {
                return true;
            }
        }

        return false;
    }

    #region ISerializationCallbackReceiver
    public void OnBeforeSerialize()
    {
    }

    public void OnAfterDeserialize()
    {
    }
    #endregion

    #region ICardProcessorOwner
    public CardProcessor CardProcessor
    {
        get { return m_cardProcessor; }
    }
    #endregion

    #region IKeywordOwner
    public IEnumerable<Keyword> Keywords
    {
        get
        {
            // Keywords are gathered lazily from each graph task that owns keywords, in task order.
            foreach (Task task in graph.Tasks)
            {
                IKeywordOwner keywordOwner = task as IKeywordOwner;
                if (keywordOwner != null)
                {
                    foreach (Keyword keyword in keywordOwner.Keywords)
                    {
                        yield return keyword;
                    }
                }
            }
        }
    }
    #endregion

    #region IStringLibraryProxy
    public IEnumerable<StringLibrary> ProxyStringLibraries
    {
        get
        {
            List<NestedEncounterNode> nestedNodes = graph.GetAllNodesOfType<NestedEncounterNode>();
            for (int iNode = 0; iNode < nestedNodes.Count; ++iNode)
            {
                NestedEncounterNode node = nestedNodes[iNode];
                // A live nested instance is preferred over its prefab, and nodes that have neither
                // are skipped.
                if (node.Encounter != null)
                {
                    yield return node.Encounter.StringLibrary;
                }
                else if(node.EncounterPrefab != null)
                {
                    yield return node.EncounterPrefab.StringLibrary;
                }
            }
        }
    }
    #endregion

    #region ITaskHolderProxy
    /// <summary>
    /// Every task of the graph as one holder, then the holders that nested encounter nodes expose.
    /// </summary>
    public IEnumerable<ITaskHolder> GetTaskHolders()
    {
        if (graph == null)
        {
            yield break;
        }

        yield return new GraphTaskHolder(graph);

        // Nodes that are themselves proxies add their holders after the graph's own holder.
        foreach (Node node in graph.allNodes)
        {
            ITaskHolderProxy taskHolderProxy = node as ITaskHolderProxy;
            if (taskHolderProxy != null)
            {
                foreach (ITaskHolder taskHolder in taskHolderProxy.GetTaskHolders())
                {
                    yield return taskHolder;
                }
            }
        }
    }

    /// <summary>
    /// Holds the tasks of a graph's nodes, those of action nodes included.
    /// </summary>
    private class GraphTaskHolder : ITaskHolder
    {
        private readonly Graph m_graph;

        public GraphTaskHolder(Graph a_graph)
        {
            m_graph = a_graph;
        }

        public IEnumerable<Task> Tasks
        {
            get { return m_graph.Tasks; }
        }
    }
    #endregion

    /// <summary>
    /// The cards of every card holder the encounter exposes.
    /// </summary>
    public IEnumerable<Card> GetCards()
    {
        foreach (ICardHolder cardHolder in GetCardHolders())
        {
            foreach (Card card in cardHolder.GetCards())
            {
                yield return card;
            }
        }
    }

    #region ICardHolderProxy
    public IEnumerable<ICardHolder> GetCardHolders()
    {
        // The blackboard counts as a card holder only when it is a concrete Blackboard, and it
        // comes before any node.
        Blackboard blackboard = this.blackboard as Blackboard;
        if (blackboard != null)
        {
            yield return blackboard;
        }

        foreach (Node node in graph.allNodes)
        {
            ICardHolder cardHolder = node as ICardHolder;
            if (cardHolder != null)
            {
                yield return cardHolder;
            }
        }
    }
    #endregion
}
