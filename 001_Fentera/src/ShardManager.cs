/*
 * Runs the shard bet flow for cards. LoadShards copies every shard type asset under this object
 * and builds a hidden group for each type. PlaceBet records a card as the bet, animates it into
 * place and spawns a shard on it. WinBet or LoseBet then wait for that placement before either
 * claiming the shard and filling the group or destroying the shard. Claimed shards are kept per
 * shard type id as lists of card ids in PendingShards, and progress adds those to the ids already
 * saved in the profile.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShardManager : MonoBehaviour
{
  /// <summary>
  /// Static and true by default, so CanGiveShard returns false and PlaceBet is skipped until
  /// something sets it to false.
  /// </summary>
  public static bool DISABLE_SHARDS = true;

  private static ShardManager m_instance;

  [SerializeField]
  private Transform m_shardGroupTransform;

  [Header("Transition Times")]
  [SerializeField]
  private float m_cardMoveTime;
  [SerializeField]
  private float m_delayAfterCardArrived;
  [SerializeField]
  private float m_waitAfterShardVanish;

  [Header("Transition Containers")]
  [SerializeField]
  private CardContainer m_equipmentCardContainer;
  [SerializeField]
  private CardContainer m_encounterCardContainer;
  
  [Header("Effects")]
  [SerializeField]
  private string m_tokenSpawnEffect;
  [SerializeField]
  private string m_cardSpawnEffect;

  private List<ShardType> m_shardTypes;
  private List<ShardGroup> m_shardGroups;
  private Card m_cardBet;
  private Shard m_currentShardBet;
  /// <summary>
  /// Non-null while the place-bet animation is running; WinBet and LoseBet wait on it.
  /// </summary>
  private IEnumerator m_placeBetProcess;
  private bool m_initialised;

  private List<ShardCardTemplateComponent> m_cardTemplateComponents = new List<ShardCardTemplateComponent>();
  /// <summary>
  /// Maps each shard type id to the card ids whose shards were claimed while absent from the
  /// profile's ShardTypeData.
  /// </summary>
  private Dictionary<string, List<string>> m_pendingShardTypes = new Dictionary<string, List<string>>();

  public static ShardManager Instance { get { return m_instance; } }
  public Card CardBet { get { return m_cardBet; } }
  public bool HasBet { get { return m_cardBet != null; } }
  public Dictionary<string, List<string>> PendingShards { get { return m_pendingShardTypes; } }

  private static List<string> GetShardList(string a_key, Dictionary<string, List<string>> a_list, bool a_addToCollection = false)
  {
    List<string> list;
    // A missing key yields a new empty list, which is stored only when a_addToCollection is set,
    // so read-only lookups never grow the dictionary.
    if (!a_list.TryGetValue(a_key, out list))
    {
      list = new List<string>();
      if(a_addToCollection)
      {
        a_list.Add(a_key, list);
      }
    }
    return list;
  }
 
  public static bool CanGiveShard(Card a_card, Fentera.Data.ProfileData a_profileData)
  {
    if (!DISABLE_SHARDS && a_card.ShardType != null)
    {
      var key = a_card.ShardType.Id;
      var value = a_card.CardData.Id;
      // Each card id gives at most one shard per type: the id must be neither pending nor already
      // saved in the profile.
      if (!GetShardList(key, ShardManager.Instance.PendingShards).Contains(value)
      &&  !GetShardList(key, a_profileData.ShardTypeData).Contains(value)
      )
      {
        return true;
      }
    }
    return false;
  }

  public static bool IsShardPending(Card a_card, Fentera.Data.ProfileData a_profileData)
  {
    if (a_card.ShardType != null)
    {
      var key = a_card.ShardType.Id;
      var value = a_card.CardData.Id;
      return GetShardList(key, ShardManager.Instance.PendingShards).Contains(value);
    }
    return false;
  }

  public static void ClaimShard(Card a_card, Fentera.Data.ProfileData a_profileData)
  {
    if (CanGiveShard(a_card, a_profileData))
    {
      var key = a_card.ShardType.Id;
      var value = a_card.CardData.Id;
      // Passing true stores a newly created list, so the added id persists.
      GetShardList(key, ShardManager.Instance.PendingShards, true).Add(value);
    }
  }

  public static int CurrentProgress(string a_shardType, Fentera.Data.ProfileData a_profileData)
  {
    var currentShards = GetShardList(a_shardType, a_profileData.ShardTypeData);
    var pendingShards = GetShardList(a_shardType, ShardManager.Instance.PendingShards);

    // For example, 4 saved ids plus 2 pending ids gives 6.
    return currentShards.Count + pendingShards.Count;
  }

  /// <summary>
  /// Reward index is progress minus one, divided by ShardsPerToken, e.g. 7 shards at 3 per token
  /// gives index 2. Progress beyond the last reward logs an error and returns null.
  /// </summary>
  public static TokenOwner CurrentReward(string a_shardType, Fentera.Data.ProfileData a_profileData)
  {
    var progress = CurrentProgress(a_shardType, a_profileData);
    var shardType = Instance.GetShardType(a_shardType);
    // Integer division truncates toward zero, so progress 0 also gives index 0 rather than -1.
    var reward = (progress - 1) / shardType.ShardsPerToken;
    if (reward < shardType.Rewards.Length)
    {
      return shardType.Rewards[reward];
    }
    Debug.LogError("Error, trying to get reward " + reward + " But there are only " + shardType.Rewards.Length + " rewards on " + a_shardType);
    return null;
  }

  void Awake()
  {
    m_instance = this;
  }

  void OnDestroy()
  {
    m_instance = null;
  }

  public void LoadShards()
  {
    // Runs once; later calls keep the existing copies and groups.
    if (!m_initialised)
    {
      m_shardTypes = new List<ShardType>();
      m_shardGroups = new List<ShardGroup>();

      AssetBundleManager abm = AssetBundleManager.Instance;

      foreach (ShardType shardType in AssetManager.Instance.ShardTypes.Assets)
      {
        // These copies, not the assets, are what GetShardType and ShardType.ShardInstance return.
        ShardType shardInstance = (ShardType)ObjectUtils.Instantiate(shardType, this.transform, true);
        shardInstance.UpdateBBFields();
        m_shardTypes.Add(shardInstance);

        SummonShard(shardInstance);
      }
      m_initialised = true;
    }

  }

  public ShardType GetShardType(string a_id)
  {
    foreach (ShardType shardType in m_shardTypes)
      if (shardType.Id == a_id)
        return shardType;

    return null;
  }

  public ShardGroup GetShardGroup(string a_id)
  {
    foreach (ShardGroup shardGroup in m_shardGroups)
      if (shardGroup.Id == a_id)
        return shardGroup;

    return null;
  }

  private void ShowGroup(ShardGroup a_group)
  {
    a_group.Show();
  }

  private void HideGroup(ShardGroup a_group)
  {
    a_group.Hide();
  }

  public void PlaceBet(Card a_card)
  {
    if (!DISABLE_SHARDS)
    {
      m_cardBet = a_card;
      // The shard is built from the progress as it stands before this bet is claimed.
      m_currentShardBet = Shard.Build(a_card.ShardType, a_card.ShardType.ShardInstance.CurrentProgress);

      // Running through StartPlaceBetProcess keeps m_placeBetProcess set until the animation ends.
      StartCoroutine(StartPlaceBetProcess());
    }
  }

  private IEnumerator StartPlaceBetProcess()
  {
    m_placeBetProcess = PlayPlaceBetAnimation(m_cardBet, m_currentShardBet);
    if (m_placeBetProcess != null)
    {
      while (m_placeBetProcess.MoveNext())
      {
        yield return m_placeBetProcess.Current;
      }
      m_placeBetProcess = null;
    }
  }

  private IEnumerator PlayPlaceBetAnimation(Card a_card, Shard a_shardInstance)
  {
    Debug.Log("ShardManager: PlayPlaceBetAnimation for " + a_card);
    // Encounter cards stay where they are. Other cards are dealt to the container
    // GetContainerForCard picks: equipment cards go to the equipment container and the rest to the
    // encounter container.
    if (Check_MoveCardToContainer(a_card))
    {
      var targetContainer = GetContainerForCard(a_card);
      if (a_card.Container != targetContainer)
      {
        Card.DealData dealData = new Card.DealData();
        dealData.Card = a_card;
        dealData.ToContainer = targetContainer;
        dealData.Duration = m_cardMoveTime;

        Card.Deal(dealData);
      }

      yield return StartCoroutine(targetContainer.WaitForCardTransitions());

    }

    // Waits for any transition on the card's current container before reading the "token" attach
    // node.
    yield return StartCoroutine(a_card.Container.WaitForCardTransitions());

    var cardPosition = a_card.CardTemplate.GetComponent<Model>().FindAttachNode("token");

    // Equipment cards claim their shard here, so the later ClaimShard in WinBet finds the id
    // pending and adds nothing.
    if (Check_BetImmediately(a_card))
    {
      ClaimShard(a_card, ProfileManager.Instance.Profile);
    }

    yield return SpawnShard(a_card, a_shardInstance, cardPosition);

    for (int i = 0; i < m_cardTemplateComponents.Count; ++i)
    {
      m_cardTemplateComponents[i].OnCardBet(a_card);
    }

    ShowGroup(GetShardGroup(a_card.ShardType.Id));
  }

  private IEnumerator SpawnShard(Card a_card, Shard a_shardInstance, Transform a_transform)
  {
    a_shardInstance.transform.SetParent(this.transform, false);
    a_shardInstance.transform.position = a_transform.position;

    a_shardInstance.AnimatedProp.TriggerEffect("token_spawn");
    a_shardInstance.AnimatedProp.Animator.SetTrigger("appear");
    a_shardInstance.AnimatedProp.TriggerEffect(m_tokenSpawnEffect + "_start");

    a_card.CardTemplate.AnimatedProp.TriggerEffect(m_cardSpawnEffect);

    yield return null;

    // Written again after one frame, so the shard sits on the node's position as of the next
    // frame.
    a_shardInstance.transform.position = a_transform.position;
  }

  private IEnumerator PlayLoseBetAnimation(Card a_card, Shard a_currentShard, System.Action a_callback)
  {
    Debug.Log("ShardManager: PlayLoseBetAnimation for " + a_card);

    a_currentShard.AnimatedProp.TriggerEffect("token_despawn");
    a_currentShard.AnimatedProp.Animator.SetTrigger("vanish");
    a_currentShard.AnimatedProp.TriggerEffect(m_tokenSpawnEffect + "_start");

    // The bet is cleared before the vanish wait, so HasBet is false while the shard is still
    // fading.
    ClearBet(a_card);
    
    for (int i = 0; i < m_cardTemplateComponents.Count; ++i)
    {
      m_cardTemplateComponents[i].OnCardReturn(a_card);
    }

    yield return new WaitForSeconds(m_waitAfterShardVanish);

    a_currentShard.AnimatedProp.TriggerEffect(m_tokenSpawnEffect + "_stop");
    // Destroys the shard only if it is still the current bet shard.
    DestroyBet(a_currentShard);

    Debug.Log("TokenManager: PlayLoseBetAnimation Complete");
    HideGroup(GetShardGroup(a_card.ShardType.Id));
    // The callback runs only after the wait, once the group is hidden.
    if (a_callback != null)
      a_callback();

  }
  private void SummonShard(ShardType a_type)
  {
    ShardGroup group = GetShardGroup(a_type.Id);
    if (group == null)
    {
      group = ShardGroup.BuildShardGroup(a_type);
      group.transform.SetParent(m_shardGroupTransform, false);

      m_shardGroups.Add(group);

      group.gameObject.SetActive(false);
    }
  }

  public IEnumerator WinBet()
  {
    // Waits until the place-bet animation has finished, so the shard exists and any immediate
    // claim has happened.
    while (m_placeBetProcess != null)
    {
      yield return null;
    }

    if (m_cardBet != null)
    {
      for (int i = 0; i < m_cardTemplateComponents.Count; ++i)
      {
        m_cardTemplateComponents[i].OnCardWin(m_cardBet);
      }

      // Claimed before the animation, so PlayWinBetAnimation sees the new progress.
      ClaimShard(m_cardBet, ProfileManager.Instance.Profile);
      yield return StartCoroutine(PlayWinBetAnimation(m_cardBet, m_currentShardBet));

      m_cardBet = null;
      m_currentShardBet = null;
    }
  }

  private IEnumerator PlayWinBetAnimation(Card a_card, Shard a_shard)
  {
    a_shard.AnimatedProp.Animator.SetTrigger("idle");

    a_shard.AnimatedProp.TriggerEffect("token_win");
    a_shard.AnimatedProp.TriggerEffect("token_fly_to_bowl_stop");
    a_shard.AnimatedProp.TriggerEffect(m_tokenSpawnEffect + "_stop");
    ShardGroup group = GetShardGroup(a_card.ShardType.Id);
    yield return StartCoroutine(group.AddSlice(a_shard));

    // Progress modulo ShardsPerToken is 0 once a full set is claimed, for example 6 shards at 3
    // per token. CurrentReward then gives index (6-1)/3 = 1.
    if (a_card.ShardType.ShardInstance.CurrentProgress == 0)
    {
      var tokenOwner = CurrentReward(a_card.ShardType.Id, ProfileManager.Instance.Profile);
      if (tokenOwner != null)
      {
        //Generate a new token spawn it into the container
        tokenOwner.BuildTokenInstance();

        var token = tokenOwner.TokenInstance;
        TokenManager.Instance.Pending.Add(token);
        token.BoneIndex = TokenManager.Instance.GetNodeIndex();
        TokenManager.Instance.InsertBet(token);
      }
      // The group is emptied whenever a set completes, whether or not a reward was found.
      group.Clear();
    }

    HideGroup(group);
  }

  public IEnumerator WinEquipmentShard(EquipmentCard a_card)
  {
    // Runs placement and win directly without setting m_cardBet, so WinBet and LoseBet ignore this
    // shard. The equipment claim happens inside PlayPlaceBetAnimation.
    Shard shard = Shard.Build(a_card.ShardType, a_card.ShardType.ShardInstance.CurrentProgress);

    yield return StartCoroutine(PlayPlaceBetAnimation(a_card, shard));
    yield return StartCoroutine(PlayWinBetAnimation(a_card, shard));
  }
  private IEnumerator ConvertToToken()
  {
    yield return null;

  }

  public IEnumerator LoseBet( System.Action a_callback = null)
  {
    while (m_placeBetProcess != null)
    {
      yield return null;
    }

    // With no bet there is no animation, and the callback is not called.
    if (m_cardBet != null)
    {
      yield return StartCoroutine(PlayLoseBetAnimation(m_cardBet, m_currentShardBet, a_callback));
    }
  }

  public IEnumerator TransferShard()
  {
    yield return null;
  }

  private void ClearBet(Card a_card)
  {
    // Clears only when the given card is still the bet.
    if (m_cardBet == a_card)
    {
      Debug.Log("ShardManager: ClearBet " + m_cardBet);
      m_cardBet = null;
    }
  }

  private void DestroyBet(Shard a_shardInstance)
  {
    if (m_currentShardBet == a_shardInstance)
    {
      Object.Destroy(m_currentShardBet.gameObject);
    }
  }

  private bool Check_MoveCardToContainer(Card a_card)
  {
    return !(a_card is EncounterCard);
  }

  private bool Check_BetImmediately(Card a_card)
  {
    return a_card is EquipmentCard;
  }

  public CardContainer GetContainerForCard(Card a_card)
  {
    if (a_card is EquipmentCard)
    {
      return m_equipmentCardContainer;
    }
    return m_encounterCardContainer;
  }

  /// <summary>
  /// Registered components are notified on bet, win and return.
  /// </summary>
  public void Add(ShardCardTemplateComponent a_component)
  {
    m_cardTemplateComponents.Add(a_component);
  }

  public void Remove(ShardCardTemplateComponent a_component)
  {
    m_cardTemplateComponents.RemoveRef(a_component);
  }
}
