/*
 * Keeps a transform on a spline laid through a set of path points. The spline is built once in
 * Awake from the path transforms that are set. Each LateUpdate then moves the target to the point
 * the spline returns as closest to the player camera's listener. Gizmos draw the points and the
 * sampled curve, in edit mode as well.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections.Generic;
using System.Collections;
using Fentera.Cameras;

[ExecuteInEditMode]
public class SoundPath : MonoBehaviour
{
    [SerializeField] private Transform m_transform = null;
    [SerializeField] private Transform[] m_pathTransforms;
    private Spline m_spline = new Spline();

    /// <summary>
    /// Yields the position of each path transform that is set, skipping null entries. It yields
    /// nothing when the array itself is null.
    /// </summary>
    private IEnumerable<Vector3> PathPositions
    {
        get
        {
            if (m_pathTransforms != null)
            {
                foreach (Transform t in m_pathTransforms)
                {
                    if (t != null)
                        yield return t.position;
                }
            }
        }
    }

    void Awake()
    {
        // The spline is built only here, so moving the path transforms afterwards doesn't change
        // the curve.
        m_spline.Build(PathPositions);
    }


    void LateUpdate()
    {
        if (m_transform != null && m_spline.IsValid && PlayerCamera.Instance != null)
        {
            Vector3 listenerPosition = PlayerCamera.Instance.Listener.transform.position;

            m_transform.transform.position = m_spline.GetClosestPointOnCurve(listenerPosition);
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.matrix = Matrix4x4.identity;
        Gizmos.color = Color.yellow;
        foreach (Vector3 p in PathPositions)
            Gizmos.DrawWireSphere(p, 0.2f);

        if (m_spline.IsValid)
        {
            Gizmos.color = Color.white;
            float last = 0;
            // Samples the curve in steps of 0.01 and draws a line from each sample to the one
            // before it, starting from time 0.
            for (float t = 0.01f; t <= 1.0f; t += 0.01f)
            {
                Vector3 p0 = m_spline.GetPointAtTime(last);
                Vector3 p1 = m_spline.GetPointAtTime(t);

                Gizmos.DrawLine(p0, p1);

                last = t;
            }
        }
    }
}
