/*
 * Serializable min/max ranges that give either a fixed value or a random one. Range<T> picks by
 * Mode: Discrete returns Min unchanged, and Random defers to each subclass's RandomValue.
 * FloatRange and Vector3Range sample with UnityEngine.Random.Range. BBFloatRange samples between
 * the current values of two blackboard parameters. IntRange repeats the same pattern without the
 * generic base and widens the random upper bound so that Max itself can come up.
 */
using System;
using NodeCanvas.Framework;
using UnityEngine;

namespace Fentera
{
   [Serializable]
   public abstract class Range<T>
   {
      public enum ValueMode
      {
         Discrete,
         Random
      }

      public ValueMode Mode;

      public T Min;

      public T Max;

      protected Range()
      {
      }

      protected Range(T a_min, T a_max)
      {
         Min = a_min;
         Max = a_max;
      }

      protected abstract T RandomValue { get; }

      public T Value
      {
         get
         {
            switch (Mode)
            {
            case ValueMode.Discrete:
               return Min;
            case ValueMode.Random:
               return RandomValue;
            default:
               // Reached only when Mode holds a value outside the enum, such as an integer cast to
               // ValueMode.
               throw new ArgumentOutOfRangeException();
            }
         }
      }
   }

   [Serializable]
   public class FloatRange : Range<float>
   {
      public FloatRange()
      {
      }

      public FloatRange(float a_min, float a_max)
         : base(a_min, a_max)
      {
      }

      protected override float RandomValue
      {
         // The float overload of Random.Range can return either end, so both Min and Max are
         // possible results.
         get { return UnityEngine.Random.Range(Min, Max); }
      }
   }

   [Serializable]
   public class BBFloatRange : Range<BBParameter<float>>
   {
      public BBFloatRange()
      {
      }

      /// <summary>
      /// Does not chain to the base constructor; each float is wrapped in a new BBParameter
      /// instead.
      /// </summary>
      public BBFloatRange(float a_min, float a_max)
      {
         Min = new BBParameter<float>(a_min);
         Max = new BBParameter<float>(a_max);
      }

      protected override BBParameter<float> RandomValue
      {
         // Samples between the two parameters' current values, so a change to the blackboard
         // changes the range.
         get { return UnityEngine.Random.Range(Min.value, Max.value); }
      }
   }

   [Serializable]
   public class IntRange
   {
      public enum ValueMode
      {
         Discrete,
         Random
      }

      public ValueMode Mode;

      public int Min;

      public int Max;

      protected IntRange()
      {
      }

      protected IntRange(int a_min, int a_max)
      {
         Min = a_min;
         Max = a_max;
      }

      protected int RandomValue
      {
         // The int overload of Random.Range excludes its upper bound, so adding one makes Max
         // reachable: with Min 2 and Max 4 the result is 2, 3 or 4.
         get { return UnityEngine.Random.Range(Min, Max + 1); }
      }

      public int Value
      {
         get
         {
            switch (Mode)
            {
            case ValueMode.Discrete:
               return Min;
            case ValueMode.Random:
               return RandomValue;
            default:
               throw new ArgumentOutOfRangeException();
            }
         }
      }

      public float Average
      {
         // Max is cast to float before the addition, so the sum is not truncated: Min 1 and Max 4
         // give 2.5 rather than 2.
         get { return ((float) Max + Min) / 2f; }
      }
   }

   [Serializable]
   public class Vector3Range : Range<Vector3>
   {
      public Vector3Range()
      {
      }

      public Vector3Range(Vector3 a_min, Vector3 a_max) : base(a_min, a_max)
      {
      }

      protected override Vector3 RandomValue
      {
         get
         {
            // Each axis is sampled on its own, so the result can be any point in the axis-aligned
            // box between Min and Max, not only a point on the line between them.
            var x = UnityEngine.Random.Range(Min.x, Max.x);
            var y = UnityEngine.Random.Range(Min.y, Max.y);
            var z = UnityEngine.Random.Range(Min.z, Max.z);

            return new Vector3(x, y, z);
         }
      }
   }
}
