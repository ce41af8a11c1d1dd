/*
 * A component holding one serialized value of type T, with a non-generic base class shared by
 * every closed type.
 */
using UnityEngine;

public abstract class ValueTypeAgent : MonoBehaviour
{
}

public abstract class ValueTypeAgent<T> : ValueTypeAgent
{
   [SerializeField]
   private T m_value;

   public T Get()
   {
      return m_value;
   }

   public void Set(T a_value)
   {
      m_value = a_value;
   }
}
