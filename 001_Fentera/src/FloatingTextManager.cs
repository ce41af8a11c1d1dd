/*
 * Pools FloatingText instances and hands them out by category. Awake publishes this object as the
 * static Instance and fills a free list with inactive copies of the prefab. Create takes a text
 * from the end of the free list, or recycles the oldest text in use when the list is empty, then
 * resets and configures it. FloatingText calls Destroy when its time runs out, which deactivates
 * it and returns it to the pool. GetDirection supplies launch directions whose horizontal side
 * flips on each call, tracked separately for enemy and player categories.
 */
using System.Collections.Generic;
using UnityEngine;

public class FloatingTextManager : MonoBehaviour
{
  [SerializeField]
  private bool m_enabled = true;
  [SerializeField]
  private FloatingText.Configuration[] m_floatingTextConfig;
  [SerializeField]
  private FloatingText m_floatingTextPrefab;
  [SerializeField]
  private int m_poolSize = 20;
  [SerializeField]
  private Camera m_uiCamera;
  private static FloatingTextManager m_instance;
  private List<FloatingText> m_used;
  private List<FloatingText> m_freeList;
  private FloatingTextManager.CategoryState m_enemyCategoryState = new FloatingTextManager.CategoryState();
  private FloatingTextManager.CategoryState m_playerCategoryState = new FloatingTextManager.CategoryState();

  public static FloatingTextManager Instance
  {
    get
    {
      return FloatingTextManager.m_instance;
    }
  }

  public Camera UICamera
  {
    get
    {
      return this.m_uiCamera;
    }
  }

  private void Awake()
  {
    FloatingTextManager.m_instance = this;
    this.m_used = new List<FloatingText>(this.m_poolSize);
    this.m_freeList = new List<FloatingText>(this.m_poolSize);
    for (int index = 0; index < this.m_poolSize; ++index)
    {
      FloatingText floatingText = Object.Instantiate<FloatingText>(this.m_floatingTextPrefab);
      floatingText.gameObject.SetActive(false);
      floatingText.transform.parent = this.transform;
      this.m_freeList.Add(floatingText);
    }
  }

  private void OnDestroy()
  {
    FloatingTextManager.m_instance = (FloatingTextManager) null;
  }

  public FloatingText Create(FloatingText.Category a_category, Vector3 a_worldPosition, bool a_convertToScreenPosition = true)
  {
    FloatingText floatingText = (FloatingText) null;
    if (this.m_enabled)
    {
      if (this.m_freeList.Count > 0)
      {
        floatingText = this.m_freeList[this.m_freeList.Count - 1];
        this.m_freeList.RemoveAt(this.m_freeList.Count - 1);
      }
      if ((Object) floatingText == (Object) null)
      {
        // Texts are appended to m_used as they are created, so index 0 is the oldest one still
        // showing.
        floatingText = this.m_used[0];
        this.m_used.RemoveAt(0);
      }
      floatingText.gameObject.SetActive(true);
      floatingText.Reset();
      floatingText.WorldPosition = a_worldPosition;
      floatingText.ConvertToScreenPosition = a_convertToScreenPosition;
      // Config is set after WorldPosition because it reads and may convert that position.
      floatingText.Config = this.m_floatingTextConfig[(int) a_category];
      this.m_used.Add(floatingText);
    }
    return floatingText;
  }

  public void Destroy(FloatingText a_floatingText)
  {
    a_floatingText.gameObject.SetActive(false);
    this.m_used.Remove(a_floatingText);
    this.m_freeList.Add(a_floatingText);
  }

  public Vector3 GetDirection(FloatingText.Category a_category)
  {
    return this.GetDirection(a_category, 30f, 150f);
  }

  /// <summary>
  /// The angle is measured from straight up: x = sin(angle) * sign and y = cos(angle). An angle of
  /// 30 degrees gives (±0.5, 0.866) and 90 degrees gives (±1, 0); the default range of 30 to 150
  /// spans upward to downward arcs. Categories 3 and above use the player side's sign.
  /// </summary>
  public Vector3 GetDirection(FloatingText.Category a_category, float a_minDegrees, float a_maxDegrees)
  {
    FloatingTextManager.CategoryState categoryState = this.m_enemyCategoryState;
    if ((int) a_category >= 3)
      categoryState = this.m_playerCategoryState;
    float num1 = Random.Range(a_minDegrees, a_maxDegrees) * Mathf.Deg2Rad;
    float num2 = Mathf.Sin(num1) * categoryState.LastSign;
    float num3 = Mathf.Cos(num1);
    float z = 0.0f;
    categoryState.LastSign *= -1f;
    return new Vector3(num2, num3, z);
  }

  /// <summary>
  /// LastSign starts at 1, so the first text on each side goes toward positive x and the next
  /// toward negative x.
  /// </summary>
  private class CategoryState
  {
    public float LastSign;

    public CategoryState()
    {
      this.LastSign = 1f;
    }
  }
}
