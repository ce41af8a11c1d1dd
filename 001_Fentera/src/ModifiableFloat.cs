/*
 * A float with a serialized base value plus a runtime additive offset and multiplier, combined as
 * (base + offset) * multiplier. Modifiers are applied and undone by adding and subtracting the
 * same amounts, so callers must remove exactly what they added. Implicit conversions let it stand
 * in for a plain float.
 */
using System;
using UnityEngine;

[Serializable]
public class ModifiableFloat
{
   [SerializeField]
   private float m_value;

   private float m_offset;

   /// <summary>
   /// Starts at 1 so that an unmodified value equals its base.
   /// </summary>
   private float m_multiplier = 1;

   public ModifiableFloat(float value)
   {
      m_offset = 0;
      m_multiplier = 1;
      m_value = value;
   }

   public float BaseValue
   {
      get { return m_value; }
      set { m_value = value; }
   }

   public float Offset
   {
      get { return m_offset; }
      set { m_offset = value; }
   }

   public float Multiplier
   {
      get { return m_multiplier; }
      set { m_multiplier = value; }
   }

   public float Value
   {
      // The offset is applied before the multiplier: base 10, offset 2 and multiplier 1.5 give 18.
      get { return (BaseValue + m_offset) * m_multiplier; }
   }

   public void AddOffset(float amount)
   {
      m_offset += amount;
   }

   public void RemoveOffset(float amount)
   {
      m_offset -= amount;
   }

   /// <summary>
   /// Multipliers stack by addition, not product: two calls with 0.5 starting from 1 give 2, not
   /// 2.25.
   /// </summary>
   public void AddMultiplier(float amount)
   {
      m_multiplier += amount;
   }

   public void RemoveMultiplier(float amount)
   {
      m_multiplier -= amount;
   }

   public static implicit operator ModifiableFloat(float value)
   {
      return new ModifiableFloat(value);
   }

   /// <summary>
   /// A null ModifiableFloat throws here, because Value is read from it.
   /// </summary>
   public static implicit operator float(ModifiableFloat m)
   {
      return m.Value;
   }
}
