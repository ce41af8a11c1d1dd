/*
 * A Catmull-Rom spline through an ordered list of control points, with segment lengths kept up to
 * date as points are added. Points must be changed through Add, Build or Clear so that the
 * lengths, the total length and the per-point time step stay in step; editing the exposed
 * ControlPoints list directly bypasses them. GetPointAtTime maps a normalized time to a point on
 * the curve, and GetPointAt first turns a distance into that time. The closest-point queries find
 * the nearest control point and project onto the straight segments on either side of it. They then
 * return that projection, or evaluate the curve at the projected parameter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Spline
{
   private List<Vector3> m_controlPoints;
   /// <summary>
   /// Runs parallel to m_controlPoints: entry i is the straight distance from point i-1 to point i,
   /// and entry 0 is always 0.
   /// </summary>
   private List<float> m_segmentLengths;

   /// <summary>
   /// Equal to 1 divided by the point count; it is the share of normalized time given to each
   /// control point in GetPointAtTime.
   /// </summary>
   private float m_segmentDelta;

   /// <summary>
   /// The sum of straight distances between consecutive points, which is the polyline length, not
   /// the curve's arc length.
   /// </summary>
   private float m_totalLength;

   public Spline()
   {
      m_controlPoints = new List<Vector3>();
      m_segmentLengths = new List<float>();
   }

   public Spline(int a_initialCapacity)
   {
      m_controlPoints = new List<Vector3>(a_initialCapacity);
      m_segmentLengths = new List<float>(a_initialCapacity);
   }

   public List<Vector3> ControlPoints
   {
      get { return m_controlPoints; }
   }

   public float Length
   {
      get { return m_totalLength; }
   }

   public bool IsValid
   {
      // The queries read point 0 without checking the count, so they throw on a spline for which
      // this is false.
      get { return m_controlPoints.Count > 0; }
   }

   public void Clear()
   {
      m_controlPoints.Clear();
      m_segmentLengths.Clear();
      m_segmentDelta = 0f;
      m_totalLength = 0f;
   }

   /// <summary>
   /// Adding (0,0,0) and then (3,4,0) gives segment lengths [0, 5], a total length of 5 and a
   /// segment delta of 0.5.
   /// </summary>
   public void Add(Vector3 a_controlPoint)
   {
      if (m_controlPoints.Count > 0)
      {
         var lastPoint = m_controlPoints[m_controlPoints.Count - 1];
         var segmentLength = Vector3.Distance(lastPoint, a_controlPoint);

         m_segmentLengths.Add(segmentLength);

         m_totalLength += segmentLength;
      }
      else
      {
         m_segmentLengths.Add(0);
      }

      m_controlPoints.Add(a_controlPoint);
      m_segmentDelta = 1f / m_controlPoints.Count;
   }

   public void Build(IEnumerable<Vector3> a_controlPoints)
   {
      m_controlPoints.Clear();
      m_segmentLengths.Clear();
      m_segmentDelta = 0;
      m_totalLength = 0;
      foreach (var point in a_controlPoints)
      {
         Add(point);
      }
   }


   /// <summary>
   /// Returns a point on the straight polyline, not on the curve. At the first or last control
   /// point, clamping makes one of the two segments zero-length, and that segment's projection is
   /// the end point itself.
   /// </summary>
   public Vector3 GetClosestPoint(Vector3 a_pos)
   {
      var closestControlPoint = GetClosestControlPointToPos(a_pos);

      var lowerIndex = Mathf.Clamp(closestControlPoint - 1, 0, m_controlPoints.Count - 1);
      var middleIndex = Mathf.Clamp(closestControlPoint, 0, m_controlPoints.Count - 1);
      var upperIndex = Mathf.Clamp(closestControlPoint + 1, 0, m_controlPoints.Count - 1);

      var lowerPoint = m_controlPoints[lowerIndex];
      var middlePoint = m_controlPoints[middleIndex];
      var upperPoint = m_controlPoints[upperIndex];

      float lowerTime;
      float upperTime;
      var lowerSegment = ClosestPointOnLineSegment(lowerPoint, middlePoint, a_pos, out lowerTime);
      var upperSegment = ClosestPointOnLineSegment(middlePoint, upperPoint, a_pos, out upperTime);

      var distLower = a_pos - lowerSegment;
      var distUpper = a_pos - upperSegment;

      // On a tie the upper segment wins.
      return distLower.sqrMagnitude < distUpper.sqrMagnitude ? lowerSegment : upperSegment;
   }

   public Vector3 GetClosestPointOnCurve(Vector3 a_pos)
   {
      var closestControlPoint = GetClosestControlPointToPos(a_pos);

      var lowerIndex = Mathf.Clamp(closestControlPoint - 1, 0, m_controlPoints.Count - 1);
      var middleIndex = Mathf.Clamp(closestControlPoint, 0, m_controlPoints.Count - 1);
      var upperIndex = Mathf.Clamp(closestControlPoint + 1, 0, m_controlPoints.Count - 1);

      var lowerPoint = m_controlPoints[lowerIndex];
      var middlePoint = m_controlPoints[middleIndex];
      var upperPoint = m_controlPoints[upperIndex];

      float lowerTime;
      float upperTime;
      var lowerSegment = ClosestPointOnLineSegment(lowerPoint, middlePoint, a_pos, out lowerTime);
      var upperSegment = ClosestPointOnLineSegment(middlePoint, upperPoint, a_pos, out upperTime);

      var distLower = a_pos - lowerSegment;
      var distUpper = a_pos - upperSegment;
      float t;
      // The lower segment starts at lowerIndex and the upper one at middleIndex, so the curve is
      // evaluated from whichever start point goes with the nearer segment, using that segment's
      // projection parameter.
      if (distLower.sqrMagnitude < distUpper.sqrMagnitude)
      {
         t = lowerTime;
         closestControlPoint = lowerIndex;
      }
      else
      {
         t = upperTime;
         closestControlPoint = middleIndex;
      }

      // These are Catmull-Rom weights: t = 0 gives weights 0, 1, 0, 0 and returns the segment's
      // start point, and t = 1 gives 0, 0, 1, 0 and returns its end point.
      var tt = t * t;
      var ttt = tt * t;

      var x0 = (-ttt + 2f * tt - t) * 0.5f; // lower coefficent
      var x1 = (3f * ttt - 5f * tt + 2f) * 0.5f; // middle coefficent
      var x2 = (-3f * ttt + 4f * tt + t) * 0.5f; // upper coefficent
      var x3 = (ttt - tt) * 0.5f; // skip next coefficent

      // The neighbours are rebuilt around the chosen segment start. Clamping repeats the end
      // points, so the curve still passes through the first and last control points.
      lowerIndex = Mathf.Clamp(closestControlPoint - 1, 0, m_controlPoints.Count - 1);
      middleIndex = Mathf.Clamp(closestControlPoint, 0, m_controlPoints.Count - 1);
      upperIndex = Mathf.Clamp(closestControlPoint + 1, 0, m_controlPoints.Count - 1);
      var skipIndex = Mathf.Clamp(closestControlPoint + 2, 0, m_controlPoints.Count - 1);

      // upperIndex equals middleIndex only when the chosen start is the last point, and then that
      // point is returned as is.
      if (upperIndex > middleIndex)
      {
         return m_controlPoints[lowerIndex] * x0 + m_controlPoints[middleIndex] * x1
                + m_controlPoints[upperIndex] * x2 + m_controlPoints[skipIndex] * x3;
      }
      else
      {
         return m_controlPoints[middleIndex];
      }
   }

   /// <summary>
   /// A linear scan by squared distance; on a tie the lower index is kept.
   /// </summary>
   public int GetClosestControlPointToPos(Vector3 a_pos)
   {
      var closestControlPoint = 0;
      var dist = m_controlPoints[closestControlPoint] - a_pos;
      var sqrMag = dist.sqrMagnitude;

      for (var i = 1; i < m_controlPoints.Count; i++)
      {
         dist = m_controlPoints[i] - a_pos;

         var dis = dist.sqrMagnitude;
         if (dis < sqrMag)
         {
            sqrMag = dis;
            closestControlPoint = i;
         }
      }
      return closestControlPoint;
   }

   public Vector3 GetPointAt(float a_position)
   {
      // The distance is turned into a fraction of the straight-line total length, clamped to 0..1,
      // and then evaluated as a time.
      return GetPointAtTime(Mathf.Clamp01(a_position / m_totalLength));
   }

   public Vector3 GetPointAtTime(float a_t)
   {
      var numPoints = m_controlPoints.Count;
      // Time is divided by point count, not segment count. With 5 points and a_t 0.5 this gives
      // point 2, with neighbours 1 and 3 and skip point 4. Any a_t from (n-1)/n up to 1 lands on
      // the last point, which is returned unchanged.
      var approxControlPoint = (int) (a_t * numPoints);

      var middleIndex = Mathf.Clamp(approxControlPoint, 0, numPoints - 1);
      var upperIndex = Mathf.Clamp(approxControlPoint + 1, 0, numPoints - 1);

      // Interpolate
      if (upperIndex > middleIndex)
      {
         var lowerIndex = Mathf.Clamp(approxControlPoint - 1, 0, numPoints - 1);
         var skipIndex = Mathf.Clamp(approxControlPoint + 2, 0, numPoints - 1);

         // The local parameter is a_t * numPoints minus the point index; with 5 points and a_t 0.5
         // it is (0.5 - 0.2 * 2) * 5 = 0.5.
         var t = (a_t - m_segmentDelta * approxControlPoint) * numPoints;
         var tt = t * t;
         var ttt = tt * t;
         var x0 = (-ttt + 2f * tt - t) * 0.5f; // lower coefficent
         var x1 = (3f * ttt - 5f * tt + 2f) * 0.5f; // middle coefficent
         var x2 = (-3f * ttt + 4f * tt + t) * 0.5f; // upper coefficent
         var x3 = (ttt - tt) * 0.5f; // skip next coefficent

         var lowerPoint = m_controlPoints[lowerIndex];
         var middlePoint = m_controlPoints[middleIndex];
         var upperPoint = m_controlPoints[upperIndex];
         var skippedPoint = m_controlPoints[skipIndex];

         // This is the same weighted sum of the four points as the Vector3 form in
         // GetClosestPointOnCurve, written per component.
         var x = lowerPoint.x * x0 + middlePoint.x * x1 + upperPoint.x * x2 + skippedPoint.x * x3;
         var y = lowerPoint.y * x0 + middlePoint.y * x1 + upperPoint.y * x2 + skippedPoint.y * x3;
         var z = lowerPoint.z * x0 + middlePoint.z * x1 + upperPoint.z * x2 + skippedPoint.z * x3;
         return new Vector3(x, y, z);
      }
      else
      {
         return m_controlPoints[middleIndex];
      }
   }

   /// <summary>
   /// Projects a_pos onto the segment. a_t is dot(pos - p0, p1 - p0) divided by the squared segment
   /// length, clamped to 0..1. For p0 (0,0,0), p1 (2,0,0) and pos (1,1,0), t is 0.5 and the result
   /// is (1,0,0). A zero-length segment gives p0 with t 0.
   /// </summary>
   private Vector3 ClosestPointOnLineSegment(Vector3 a_p0, Vector3 a_p1, Vector3 a_pos, out float a_t)
   {
      var diff = a_pos - a_p0;
      var line = a_p1 - a_p0;

      var linePointDot = Vector3.Dot(diff, line);
      var lineLengthDot = Vector3.Dot(line, line);

      if (lineLengthDot > 0f)
      {
         a_t = linePointDot / lineLengthDot;
         if (a_t > 1)
            a_t = 1;
         else if (a_t < 0)
            a_t = 0;
      }
      else
      {
         a_t = 0;
      }

      return a_p0 + line * a_t;
   }
}
