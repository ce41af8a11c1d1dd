/*
 * Describes a shard type asset: its id, how many shards make one token, and its rewards, which are
 * the TokenOwner components on the same object. CurrentProgress reports shards toward the next
 * token from ShardManager's counts. On first Blackboard access, that value and ShardsPerToken are
 * bound as blackboard variables. ShardTypeLink resolves links to these assets through
 * AssetManager.
 */
using UnityEngine;

using System;
using NodeCanvas.Framework;

[RequireComponent(typeof(LocalStringLibrary))]
[RequireComponent(typeof(Blackboard))]
public class ShardType : MonoBehaviour, IAsset, ISerializationCallbackReceiver, IStringLibraryOwner
{
  [SerializeField]
  private string m_id;
  [SerializeField]
  private StringLink m_title;
  [SerializeField]
  [HideInInspector]
  private string m_assetGuid;
  [SerializeField]
  private int m_shardsPerToken;
  [SerializeField]
  private TokenAppearance m_shardAppearance;
  [SerializeField]
  private Card.CardTrait m_trait;
  
  [SerializeField]
  private Blackboard m_blackboard;
  [SerializeField]
  private bool m_assetVisible;

  private LocalStringLibrary m_stringLibrary;


  //BBProperty
  public int ShardsPerToken { get { return m_shardsPerToken; } }

  
  public int CurrentProgress
  {
    get
    {
      if(ProfileManager.Instance.Profile != null)
      {
        // The total counts saved and pending shards; for example, 7 shards at 3 per token gives 1
        // toward the next token.
        int amount = ShardManager.CurrentProgress(this.Id, ProfileManager.Instance.Profile);

        //Look for the remainder
        return amount % ShardsPerToken;
      }
      // Without a loaded profile, progress is 0.
      return 0;
    }
  }


  public string Id { get { return m_id; } set { m_id = value; } }
  public Card.CardTrait Trait { get { return m_trait; } }

  public Blackboard Blackboard
  {
    get
    {
      // Binds are added only when the field is empty on first access. The field is assigned before
      // SetupPropertyBinds reads Blackboard, so the getter does not recurse.
      if (m_blackboard == null)
      {
        m_blackboard = GetComponent<Blackboard>();
        SetupPropertyBinds();
      }
      return m_blackboard;
    }
  }

  public TokenOwner[] Rewards
  {
    get
    {
      // Fetched anew on each call; component order on the object decides which reward each index
      // in CurrentReward maps to.
      return GetComponents<TokenOwner>();
    }
  }
  
  public TokenAppearance ShardAppearance
  {
    get
    {
      return m_shardAppearance;
    }
  }

  /// <summary>
  /// Returns ShardManager's instantiated copy with this id, which is this object itself when called
  /// on a copy.
  /// </summary>
  public ShardType ShardInstance { get { return ShardManager.Instance.GetShardType(this.Id); } }
  
  public string AssetId { get { return m_id; } set { m_id = value; } }

  public string AssetGuid { get { return m_assetGuid; } }

  public int FindRewardIndex(TokenOwner a_owner)
  {
    for (int i = 0; i < Rewards.Length; ++i)
      if (Rewards[i] == a_owner)
        return i;

    return -1;
  }

  public TokenOwner GetOwnerPrefab(TokenOwner a_owner)
  {
    // Returns the argument when it is one of this object's rewards, otherwise null.
    foreach (TokenOwner towner in Rewards)
      if (towner == a_owner)
        return towner;

    return null;
  }

  public void UpdateBBFields()
  {
    BBParameter.SetBBFields(this, Blackboard);

    Card.CardTrait.UpdateBBFields(m_trait, Blackboard, this.gameObject);
  }

  private void SetupPropertyBinds()
  {
    var curr = Blackboard.AddVariable("CurrentProgress", typeof(int));
    curr.BindProperty(typeof(ShardType).GetProperty("CurrentProgress"));

    var per = Blackboard.AddVariable("ShardsPerToken", typeof(int));
    per.BindProperty(typeof(ShardType).GetProperty("ShardsPerToken"));
  }

  public void OnAfterDeserialize()
  { }

  public void OnBeforeSerialize()
  { }

  public StringLibrary StringLibrary { get { return m_stringLibrary != null ? m_stringLibrary : m_stringLibrary = GetComponent<LocalStringLibrary>(); } }
}

[Serializable]
public class ShardTypeLink : AssetLink<ShardType>
{

  public override Type Type
  {
    get { return typeof(ShardType); }
  }
  public override IAssetQuery<ShardType> AssetLibrary
  {
    get
    {
      return AssetManager.Instance.ShardTypes;
    }
  }
}
