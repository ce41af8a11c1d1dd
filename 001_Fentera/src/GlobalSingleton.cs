/*
 * Records itself in Awake; HasInstance uses Unity's object-to-bool test, which turns false once
 * the object is destroyed.
 */
using UnityEngine;

public class GlobalSingleton : MonoBehaviour, IGlobalSingleton
{
  private GlobalSingleton m_instance;

  private void Awake()
  {
    m_instance = this;
  }

  public bool HasInstance
  {
    get { return m_instance; }
  }  
}
