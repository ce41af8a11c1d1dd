/*
 * Unity component that stores a serialized id, count and speed and exposes them read-only, apart
 * from Id, and acts as an asset through IAsset.
 */
using UnityEngine;

public class ChanceShuffleDifficulty : MonoBehaviour, IAsset, ISerializationCallbackReceiver
{
  [SerializeField]
  private string m_id;
  [SerializeField, HideInInspector]
  private string m_assetGuid;
  [SerializeField]
  private int m_count;
  [SerializeField]
  private float m_speed;

  public string Id
  {
    get { return m_id; }
    set { m_id = value; }
  }

  public int Count
  {
    get { return m_count; }
  }

  public float Speed
  {
    get { return m_speed; }
  }

  public string AssetId
  {
    // AssetId returns the same m_id as Id, so setting Id also changes the asset identity.
    get { return m_id; }
  }

  public string AssetGuid
  {
    get { return m_assetGuid; }
  }

  public void OnAfterDeserialize()
  {
  }

  public void OnBeforeSerialize()
  {
  }
}
