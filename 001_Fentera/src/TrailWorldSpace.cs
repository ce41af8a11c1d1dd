/*
 * Builds a ribbon mesh behind a moving transform. At most every 1/60 second of fixed time it
 * transforms the local points pointA and pointB into world space and appends them to two splines,
 * recording the sample time. Each LateUpdate rebuilds the mesh from samples still within fadeTime,
 * with m_subdivision vertex pairs per sample, colors faded by age and UVs set by mode. Disabling
 * clears samples and mesh; FadeAndDestroy removes the object after fadeTime.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class TrailWorldSpace : MonoBehaviour
{
    private Transform parentTransform
    { get; set; }

    public Transform ParentTransform
    {
        get { return parentTransform; }
        set { parentTransform = value; }
    }

    public Vector3 pointA;
    public Vector3 pointB;
    public float fadeTime;

    public Color startColor;
    public Color endColor;

    public AnimationCurve alphaCurve;

    public enum TrailMode     {         Smear,        Clamp,        Distance    }     public TrailMode mode;

    public float repeatsPerMeter = 1.0f;

    /// <summary>
    /// Buffers hold 96 samples, each split into 4 subdivisions with two vertices apiece.
    /// </summary>
    private const float m_sampleInterval = 1.0f / 60.0f;
	private const int m_maxSamples = 96;
	private const int m_subdivision = 4;
	
	private Spline m_splineA = new Spline(m_maxSamples);
    private Spline m_splineB = new Spline(m_maxSamples);
    private float m_lastSampleTime;
    List<float> m_trailTime  = new List<float>();

    private Mesh m_mesh;
    /// <summary>
    /// Sized for the worst case: 96 × 4 × 2 = 768 vertices, with six indices for each of the 383
    /// quads.
    /// </summary>
    private Vector3[] m_meshVertices
	= new Vector3[m_maxSamples * m_subdivision * 2];
	private Color[] m_meshColors
	= new Color[m_maxSamples * m_subdivision * 2];
	private Vector2[] m_meshUVs
	= new Vector2[m_maxSamples * m_subdivision * 2];
    private int[] m_meshIndices
	= new int[(m_maxSamples * m_subdivision - 1) * 6];

    public void FadeAndDestroy()
    {
        Invoke("DoDestroy", fadeTime);
    }

    private void DoDestroy()
    {
        ObjectUtils.Destroy(gameObject);
    }

    private void Awake()
    {
        m_mesh = GetComponent<MeshFilter>().mesh;
        m_mesh.MarkDynamic();
    }

    private void OnDestroy()
    {
        Destroy(m_mesh);
    }

    private void OnDisable()
    {
        m_lastSampleTime = 0.0f;
        m_splineA.Clear();
        m_splineB.Clear();
        m_trailTime.Clear();
        m_mesh.Clear();
    }
	
	private void LateUpdate()
    {
        // No parent means no new samples, but the existing trail is still redrawn and fades.
        if (parentTransform != null 
            && Time.fixedTime - m_lastSampleTime >= m_sampleInterval)
        {
            // At the limit the oldest sample is dropped, so the newest m_maxSamples are meshed.
            if (m_trailTime.Count == m_maxSamples)
            {
                Debug.LogWarning(
                    "TrailWorldSpace has sampled more points than geometry allows",
                    this);
                m_trailTime.RemoveAt(0);
                m_splineA.Build(m_splineA.ControlPoints.GetRange(1, m_maxSamples - 1));
                m_splineB.Build(m_splineB.ControlPoints.GetRange(1, m_maxSamples - 1));
            }

            m_lastSampleTime = Time.fixedTime;

            m_splineA.Add(parentTransform.TransformPoint(pointA));
            m_splineB.Add(parentTransform.TransformPoint(pointB));
            m_trailTime.Add(Time.time);
        }
        
        if (m_trailTime.Count < 2)
        {
            return;
        }

        int tail = Mathf.Min(m_trailTime.Count, m_maxSamples);
        int head = -1; 

        // head becomes the first sample young enough to show; the loop can stop there because
        // times are appended in increasing order.
        for (int i = 0; i < m_trailTime.Count; i++)
        {
            float time = m_trailTime[i];
            if (Time.time - time <= fadeTime)
            {
                head = i;
                break;
            }
        }
        
        // If every sample is too old, head equals tail and nothing is drawn; otherwise one older
        // sample is kept so the ribbon reaches its faded end. E.g. if fresh samples start at index
        // 5, head is 4.
        if (head == -1)
        {
            head = tail;
        }
        else
        {
            head = Mathf.Clamp(head - 1, 0, tail);
        }
        
        // Zeroed indices leave unused quads degenerate, since the whole index array is uploaded
        // each frame.
        Array.Clear(m_meshIndices, 0, m_meshIndices.Length);

        float distanceOnSpline = 0.0f;
        const float subdivisionDivisor  = 0.25f;
        // Maps a sample index to spline time t in [0, 1); e.g. with tail 10, sample 12 gives t =
        // 12 / 40 = 0.3.
        float inverseSubdivision = 1.0f
            / (float)(tail * m_subdivision);
        float inverseFadeTime = 1.0f / fadeTime;

        for (int i = tail - 1; i >= head; i--)
        {
            bool isLast = (i == tail - 1);

            int subdivision = i * m_subdivision;
            float lineTime = m_trailTime[i];
            float previousLineTime = isLast
                ? lineTime
                : m_trailTime[i + 1];

            for (int j = m_subdivision - 1; j >= 0; j--)
            {
                // Vertices are packed from head, so drawn samples start at index 0; each
                // subdivision takes two slots.
                int meshOffset = (((i - head) * m_subdivision) + j) * 2;

                int vertexIndexA = meshOffset;
                int vertexIndexB = meshOffset + 1;

                int sample = subdivision + j;
                float t = sample * inverseSubdivision;

                m_meshVertices[vertexIndexA] = m_splineA.GetPointAtTime(t);
                m_meshVertices[vertexIndexB] = m_splineB.GetPointAtTime(t);

                float lerpedTime = lineTime;

                if (!isLast)
                {
                    // Moves the time toward the next, newer sample across subdivisions, so colors
                    // blend smoothly between samples.
                    lerpedTime = Mathf.Lerp(lerpedTime, previousLineTime,
                        j * subdivisionDivisor);
                }
                
                // blend runs from 0 for a fresh point to 1 at fadeTime or older, picking the color
                // between startColor and endColor.
                float blend = Mathf.Clamp01((Time.time - lerpedTime)
                    * inverseFadeTime);
                
                Color color = Color.Lerp(
                    startColor, 
                    endColor, 
                    blend);

                if (alphaCurve != null)
                {
                    // The alpha curve measures age from the last sample time rather than now, so
                    // the alpha holds still while no new samples arrive.
                    blend = Mathf.Clamp01((m_lastSampleTime - lerpedTime)
                    * inverseFadeTime);
                    
                    color = new Color(color.r, color.g, color.b, color.a
                        * alphaCurve.Evaluate(blend));
                }
                
                m_meshColors[vertexIndexA] = color;
                m_meshColors[vertexIndexB] = color;

                switch (mode)
                {
                    case TrailMode.Smear:
                        // Smear gives every pair the same UV diagonal; Clamp spans the texture
                        // once along the trail using t; Distance repeats it by travelled length.
                        m_meshUVs[vertexIndexA] = new Vector2(0.0f, 0.0f);
                        m_meshUVs[vertexIndexB] = new Vector2(1.0f, 1.0f);
                        break;
                    case TrailMode.Clamp:
                        m_meshUVs[vertexIndexA] = new Vector2(0.0f, t);
                        m_meshUVs[vertexIndexB] = new Vector2(1.0f, t);
                        break;
                    case TrailMode.Distance:
                        float previousIndex = (sample - 1) * inverseSubdivision;
                        Vector3 previousPosition
                            = m_splineA.GetPointAtTime(previousIndex);
                        float distance = Vector3.Distance(
                            m_meshVertices[vertexIndexA], 
                            previousPosition);
                        // Each step's distance to the previous subdivision point on spline A,
                        // divided by repeatsPerMeter, is subtracted, so V falls steadily from the
                        // newest end.
                        distanceOnSpline -= distance / repeatsPerMeter;
                        m_meshUVs[vertexIndexA] = new Vector2(0.0f, 
                            distanceOnSpline);
                        m_meshUVs[vertexIndexB] = new Vector2(1.0f, 
                            distanceOnSpline);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                // The newest sample's last subdivision has no following pair, so it emits no quad.
                if (!isLast || j < m_subdivision - 1)
                {
                    int triangleIndexStart = sample * 6;
                    int triangleIndexA = triangleIndexStart + 0;
                    int triangleIndexB = triangleIndexStart + 1;
                    int triangleIndexC = triangleIndexStart + 2;
                    int triangleIndexD = triangleIndexStart + 3;
                    int triangleIndexE = triangleIndexStart + 4;
                    int triangleIndexF = triangleIndexStart + 5;

                    int vertexIndexC = vertexIndexA + 2;
                    int vertexIndexD = vertexIndexA + 3;

                    // Two triangles, A-B-C and C-B-D, join this pair to the next pair into one
                    // quad.
                    m_meshIndices[triangleIndexA] = vertexIndexA;
                    m_meshIndices[triangleIndexB] = vertexIndexB;
                    m_meshIndices[triangleIndexC] = vertexIndexC;

                    m_meshIndices[triangleIndexD] = vertexIndexC;
                    m_meshIndices[triangleIndexE] = vertexIndexB; 
                    m_meshIndices[triangleIndexF] = vertexIndexD;
                }
            }
        }

        m_mesh.Clear();
        m_mesh.vertices = m_meshVertices;
        m_mesh.colors = m_meshColors;
        m_mesh.uv = m_meshUVs;
        m_mesh.SetTriangles(m_meshIndices, 0);
        // Passing false keeps the CPU copy so the mesh can be rewritten next frame.
        m_mesh.UploadMeshData(false);
    }
}
