using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Scene singleton for what all cards share: prefab lookup by id, the card templates, flight paths,
/// effect timings, the stepping of batch deals and batch repositions, and the card processor for
/// activations outside encounters.
/// </summary>
public class CardManager : MonoBehaviour, IGlobalSingleton, ICardProcessorOwner
{
    /// <summary>
    /// How a map slot lifts and drops when its card is revealed.
    /// </summary>
    [Serializable]
    public class RevealData
    {
        public Vector3 LiftHeight = new Vector3(0.0f, 0.5f, 0.0f);
        public float UpTime = 0.2f;
        public GoEaseType UpEase = GoEaseType.QuadOut;
        public float DownTime = 0.3f;
        public float DownDelay = 0.2f;
        public GoEaseType DownEase = GoEaseType.QuadIn;
    }

    /// <summary>
    /// Picks the suffix of a container's arrive or leave effect from the time since its last one,
    /// so a quick run of cards plays a lighter variant. Entries are checked in order and the first
    /// whose MinTime has passed wins; none gives an empty suffix, which plays nothing.
    /// </summary>
    [Serializable]
    public class EffectConfig
    {
        [Serializable]
        public class Entry
        {
            public float MinTime;
            public string EffectType;
        }

        public List<Entry> Entries = new List<Entry>();

        public string GetEffectType(float a_timeSinceLast)
        {
            for (int i = 0; i < Entries.Count; i++)
            {
                if (a_timeSinceLast >= Entries[i].MinTime)
                {
                    return Entries[i].EffectType;
                }
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// The card template prefab each card type is drawn with, loaded from bundles before use.
    /// </summary>
    [Serializable]
    public class TemplateLibrary
    {
        [Serializable]
        public class Binding
        {
            public CardType CardType;
            [AssetBundleLink(typeof(GameObject), "cardtemplates")]
            public string Template;
        }

        [AssetBundleLink(typeof(GameObject), "cardtemplates")]
        public string DefaultTemplate;
        public List<Binding> Bindings = new List<Binding>();

        private Dictionary<string, CardTemplate> m_loaded = new Dictionary<string, CardTemplate>();

        public CardTemplate GetTemplate(Card a_card)
        {
            string path = DefaultTemplate;
            for (int i = 0; i < Bindings.Count; i++)
            {
                if (Bindings[i].CardType == a_card.CardType)
                {
                    path = Bindings[i].Template;
                    break;
                }
            }

            CardTemplate template;
            if (string.IsNullOrEmpty(path) || !m_loaded.TryGetValue(path, out template))
            {
                Debug.LogError("No card template loaded for " + a_card.CardType + " (" + path + ")");
                return null;
            }
            return template;
        }

        /// <summary>
        /// Loads every named template that is not loaded yet, one after another.
        /// </summary>
        public IEnumerator PreloadCardTemplates()
        {
            List<string> paths = new List<string>();
            if (!string.IsNullOrEmpty(DefaultTemplate))
            {
                paths.Add(DefaultTemplate);
            }
            for (int i = 0; i < Bindings.Count; i++)
            {
                if (!string.IsNullOrEmpty(Bindings[i].Template) && !paths.Contains(Bindings[i].Template))
                {
                    paths.Add(Bindings[i].Template);
                }
            }

            for (int i = 0; i < paths.Count; i++)
            {
                string path = paths[i];
                if (m_loaded.ContainsKey(path))
                {
                    continue;
                }

                AssetBundleLoadAssetOperation request = AssetBundleManager.Instance.LoadAssetAsync<GameObject>(path);
                if (request == null)
                {
                    Debug.LogError("Card template " + path + " could not be loaded");
                    continue;
                }
                while (request.MoveNext())
                {
                    yield return request.Current;
                }
                GameObject prefab = request.GetAsset<GameObject>();
                if (prefab != null)
                {
                    m_loaded[path] = prefab.GetComponent<CardTemplate>();
                }
            }
        }
    }

    [Serializable]
    public class FlightPathEntry
    {
        public string Name;
        public FlightPath FlightPath;
    }

    [Serializable]
    public class ChanceCardEntry
    {
        public ChanceType ChanceType;
        public ChanceCard Prefab;
    }

    private static CardManager m_instance;

    [SerializeField]
    private TemplateLibrary m_templates = new TemplateLibrary();

    [SerializeField]
    private RevealData m_cardRevealData = new RevealData();

    [SerializeField]
    private EffectConfig m_containerEffectConfig = new EffectConfig();

    [SerializeField]
    private CardMark m_dealerCardMark;

    [SerializeField]
    private List<FlightPathEntry> m_flightPaths = new List<FlightPathEntry>();

    [SerializeField]
    private List<ChanceCardEntry> m_chanceCardPrefabs = new List<ChanceCardEntry>();

    [SerializeField, AssetBundleLink(typeof(Texture), "cardart")]
    private List<string> m_campfireArt = new List<string>();

    private List<Texture> m_campfireTextures = new List<Texture>();
    private CardProcessor m_cardProcessor = new CardProcessor();

    public static CardManager Instance { get { return m_instance; } }

    public bool HasInstance { get { return m_instance != null; } }

    public TemplateLibrary Templates { get { return m_templates; } }

    /// <summary>
    /// Runs activations that belong to no encounter, such as the map's encounter cards.
    /// </summary>
    public CardProcessor CardProcessor { get { return m_cardProcessor; } }

    public RevealData CardRevealData { get { return m_cardRevealData; } }

    public EffectConfig ContainerEffectConfig { get { return m_containerEffectConfig; } }

    /// <summary>
    /// The mark put on cards the dealer adds to the table.
    /// </summary>
    public CardMark DealerCardMark { get { return m_dealerCardMark; } }

    /// <summary>
    /// How many regular tokens the game's cards can give: every card whose own token has rewards.
    /// Challenge reward tokens and addon tokens are not counted. Never less than one, as it divides.
    /// </summary>
    public int TotalTokens
    {
        get
        {
            int total = 0;
            foreach (Card card in AssetManager.Instance.Cards.Assets)
            {
                if (card.TokenOwner != null && card.TokenOwner.AnyRewards)
                {
                    total++;
                }
            }
            return Mathf.Max(1, total);
        }
    }

    private void Awake()
    {
        m_instance = this;
    }

    /// <summary>
    /// Loads the card templates as soon as the bundles can be read, before any card is built.
    /// </summary>
    private IEnumerator Start()
    {
        while (AssetBundleManager.Instance == null || !AssetBundleManager.Instance.IsInitialized())
        {
            yield return null;
        }
        yield return StartCoroutine(m_templates.PreloadCardTemplates());
    }

    private void OnDestroy()
    {
        if (m_instance == this)
        {
            m_instance = null;
        }
    }

    /// <summary>
    /// Steps the batch deals and batch repositions; each finished one completes and is dropped.
    /// </summary>
    private void Update()
    {
        m_cardProcessor.Update();

        List<CardBatchDeal> batchDeals = Card.BatchDeals;
        for (int i = batchDeals.Count - 1; i >= 0; i--)
        {
            if (i >= batchDeals.Count)
            {
                continue;
            }
            CardBatchDeal batchDeal = batchDeals[i];
            if (batchDeal.Update())
            {
                batchDeals.Remove(batchDeal);
                batchDeal.Complete();
            }
        }

        List<BatchRepositionCardsProcess> repositions = CardContainer.BatchRepositionProcesses;
        for (int i = repositions.Count - 1; i >= 0; i--)
        {
            if (i >= repositions.Count)
            {
                continue;
            }
            BatchRepositionCardsProcess process = repositions[i];
            if (process.Update())
            {
                repositions.Remove(process);
                process.Complete();
            }
        }
    }

    /// <summary>
    /// The card prefab with this id from the card library; null when there is none.
    /// </summary>
    public Card GetCardById(string a_id)
    {
        if (string.IsNullOrEmpty(a_id))
        {
            return null;
        }
        return AssetManager.Instance.Cards.GetById(a_id);
    }

    /// <summary>
    /// The named flight path; an unknown or empty name gives null, which means a straight flight.
    /// </summary>
    public FlightPath GetCardFlightPath(string a_name)
    {
        if (string.IsNullOrEmpty(a_name))
        {
            return null;
        }
        FlightPathEntry entry = m_flightPaths.FirstOrDefault(f => f.Name == a_name);
        return entry != null ? entry.FlightPath : null;
    }

    public ChanceCard GetChanceCardPrefab(ChanceType a_chanceType)
    {
        ChanceCardEntry entry = m_chanceCardPrefabs.FirstOrDefault(c => c.ChanceType == a_chanceType);
        return entry != null ? entry.Prefab : null;
    }

    /// <summary>
    /// Loads the campfire art so the campfire card shows at once when it is dealt.
    /// </summary>
    public IEnumerator PreloadCampfireArt()
    {
        m_campfireTextures.Clear();
        for (int i = 0; i < m_campfireArt.Count; i++)
        {
            if (string.IsNullOrEmpty(m_campfireArt[i]))
            {
                continue;
            }
            AssetBundleLoadAssetOperation request = AssetBundleManager.Instance.LoadAssetAsync<Texture>(m_campfireArt[i]);
            while (request.MoveNext())
            {
                yield return request.Current;
            }
            Texture texture = request.GetAsset<Texture>();
            if (texture != null)
            {
                m_campfireTextures.Add(texture);
            }
        }
    }
}
