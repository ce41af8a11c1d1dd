/*
 * Draws deferred decals by adding a command buffer to each camera before reflections. Decals
 * register through AddDecal into a fixed array kept index-for-index with a CullingGroup's bounding
 * spheres. The group's visibility callbacks sort visible decals into priority queues keyed by the
 * G-buffer channels they need. On each render, OnRenderObject points culling at the current camera
 * and rebuilds that camera's buffer when flagged, binding targets from
 * RenderTargetRequirementCache per group and drawing a cube mesh per decal. A single manager is
 * kept through a lazily found or created singleton.
 */
using UnityEngine;
using UnityEngine.Rendering;
using Fentera.Decals.Collections;
using System.Collections.Generic;

namespace Fentera.Decals
{
  /// <summary>
  /// Compares and hashes the flag enum by its integer value, so each distinct flag combination is
  /// one dictionary key.
  /// </summary>
  public class BufferRequirementComparer : IEqualityComparer<DeferredDecalBufferRequirements>
  {
    public static readonly BufferRequirementComparer Instance = new BufferRequirementComparer();

    public bool Equals(DeferredDecalBufferRequirements x, DeferredDecalBufferRequirements y)
    {
      return x == y;
    }

    public int GetHashCode(DeferredDecalBufferRequirements obj)
    {
      return (int)obj;
    }
  }

  /// <summary>
  /// Maps a set of required G-buffer channels to the render-target array to bind, with separate HDR
  /// and LDR caches because the emission target differs between them.
  /// </summary>
  public class RenderTargetRequirementCache
  {
    public Dictionary<DeferredDecalBufferRequirements, RenderTargetIdentifier[]> m_cachedRenderTargetsForBufferRequirementsHDR = new Dictionary<DeferredDecalBufferRequirements, RenderTargetIdentifier[]>(3, BufferRequirementComparer.Instance);
    public Dictionary<DeferredDecalBufferRequirements, RenderTargetIdentifier[]> m_cachedRenderTargetsForBufferRequirementsLDR = new Dictionary<DeferredDecalBufferRequirements, RenderTargetIdentifier[]>(3, BufferRequirementComparer.Instance);

    /// <summary>
    /// Returns the cached array, or builds and stores it on first request; all callers share the
    /// returned array.
    /// </summary>
    public RenderTargetIdentifier[] GetCachedRenderTargetsForBufferRequirements(DeferredDecalBufferRequirements a_bufferRequirements, bool a_hdr)
    {
      RenderTargetIdentifier[] ids = null;

      var cache = a_hdr ? m_cachedRenderTargetsForBufferRequirementsHDR : m_cachedRenderTargetsForBufferRequirementsLDR;
      if (cache.TryGetValue(a_bufferRequirements, out ids))
        return ids;

      ids = GetRenderTargetsForBufferRequirements(a_bufferRequirements, a_hdr);
      cache[a_bufferRequirements] = ids;
      return ids;
    }

    private RenderTargetIdentifier[] GetRenderTargetsForBufferRequirements(DeferredDecalBufferRequirements a_bufferRequirements, bool a_hdr)
    {
      // Emission goes to the camera target in HDR and to GBuffer3 in LDR.
      BuiltinRenderTextureType lightingBuffer = a_hdr ? BuiltinRenderTextureType.CameraTarget : BuiltinRenderTextureType.GBuffer3;
      // A first pass counts set flags to size the array exactly, and a second fills it in the
      // fixed order albedo, spec/smoothness, normal, emission. For Albedo|Normal the result is
      // [GBuffer0, GBuffer2]; with no flags set it is empty.
      int requiredBufferCount = 0;
      if ((a_bufferRequirements & DeferredDecalBufferRequirements.Albedo) != 0)
        ++requiredBufferCount;
      if ((a_bufferRequirements & DeferredDecalBufferRequirements.SpecSmoothness) != 0)
        ++requiredBufferCount;
      if ((a_bufferRequirements & DeferredDecalBufferRequirements.Normal) != 0)
        ++requiredBufferCount;
      if ((a_bufferRequirements & DeferredDecalBufferRequirements.Emission) != 0)
        ++requiredBufferCount;

      var ids = new RenderTargetIdentifier[requiredBufferCount];
      int index = 0;

      if ((a_bufferRequirements & DeferredDecalBufferRequirements.Albedo) != 0)
        ids[index++] = BuiltinRenderTextureType.GBuffer0;
      if ((a_bufferRequirements & DeferredDecalBufferRequirements.SpecSmoothness) != 0)
        ids[index++] = BuiltinRenderTextureType.GBuffer1;
      if ((a_bufferRequirements & DeferredDecalBufferRequirements.Normal) != 0)
        ids[index++] = BuiltinRenderTextureType.GBuffer2;
      if ((a_bufferRequirements & DeferredDecalBufferRequirements.Emission) != 0)
        ids[index++] = lightingBuffer;

      return ids;
    }
  }

  [ExecuteInEditMode]
  public class DecalManager : MonoBehaviour
  {
    /// <summary>
    /// Capacity of the decal and bounding sphere arrays; AddDecal rejects decals beyond it.
    /// </summary>
    private const int k_maxDecals = 512;

    private bool k_staticDecals;
    private static bool s_enableDecals = true;

    private float m_maxDistance = 70.0f;
    private Mesh m_cubeMesh;
    private CullingGroup m_cullingGroup;
    private BoundingSphere[] m_boundingSpheres;
    private Camera m_currentCamera;

    private Decal[] m_decals;
    private int m_decalCount;

    private int m_normalsCopyID;

    private readonly List<Camera> m_cameras = new List<Camera>(3);
    private readonly Dictionary<Camera, CommandBuffer> m_commandBuffers = new Dictionary<Camera, CommandBuffer>();
    /// <summary>
    /// Visible decals grouped by buffer requirements, each group a priority queue filled and
    /// drained by CullingGroupStateChanged and drawn by UpdateCommandBuffer.
    /// </summary>
    private readonly Dictionary<DeferredDecalBufferRequirements, HeapPriorityQueue<Decal>> m_visibleDecals = new Dictionary<DeferredDecalBufferRequirements, HeapPriorityQueue<Decal>>(BufferRequirementComparer.Instance);
    /// <summary>
    /// Reverse lookup from decal to its slot in m_decals and the sphere array, kept correct through
    /// swap-back removal.
    /// </summary>
    private readonly Dictionary<Decal, int> m_decalIndexMapping = new Dictionary<Decal, int>();

    private RenderTargetRequirementCache m_renderTargetRequirementCache = new RenderTargetRequirementCache();

    private bool m_isInitialized = false;
    /// <summary>
    /// Set when decals or visibility change; the flag is shared by all cameras, so the first camera
    /// that rebuilds clears it for the rest.
    /// </summary>
    private bool m_requireCommandBufferUpdate = true;

    public static bool EnableDecals
    {
      get
      {
        return s_enableDecals;
      }
      set
      {
        // Uses DoesInstanceExist rather than Instance, so toggling never creates a manager;
        // buffers are touched only when the value actually changes.
        if (DoesInstanceExist)
        {
          if (s_enableDecals != value)
          {
            if (value)
              Instance.EnableAllCommandBuffers();
            else
              Instance.DisableAllCommandBuffers();
          }
        }

        s_enableDecals = value;
      }
    }

    // Max number of decals
    public int MaxDecals
    {
      get
      {
        return k_maxDecals;
      }
    }

    // Will this manager continuously update or assume the decals are static
    public bool StaticDecals
    {
      get
      {
        return k_staticDecals;
      }
      set
      {
        k_staticDecals = value;
      }
    }

    // Max distance decals are rendered from the camera
    public float MaxDistance
    {
      get
      {
        return m_maxDistance;
      }
      set
      {
        m_maxDistance = value;
        // The culling group gets the distance as its only bounding-distance band; before
        // Initialize the value is only stored and applied when the group is created.
        if (m_cullingGroup != null)
          m_cullingGroup.SetBoundingDistances(new float[] { m_maxDistance });
      }
    }

    public Camera CurrentCamera
    {
      get { return m_currentCamera; }
    }

    public Decal[] Decals
    {
      get { return m_decals; }
    }

    public List<Camera> Cameras
    {
      get { return m_cameras; }
    }

    public Dictionary<Camera, CommandBuffer> CommandBuffers
    {
      get { return m_commandBuffers; }
    }

    public Dictionary<DeferredDecalBufferRequirements, HeapPriorityQueue<Decal>> VisibleDecals
    {
      get { return m_visibleDecals; }
    }

    public int DecalCount
    {
      get { return m_decalCount; }
    }

    private static DecalManager s_instance;

    public static DecalManager Instance
    {
      get
      {
        // Lookup order is the cached reference, then a scene search, then a new GameObject. When
        // more than one manager is found, the first one found is returned without being marked
        // DontDestroyOnLoad.
        if (s_instance == null)
        {
          s_instance = (DecalManager)FindObjectOfType(typeof(DecalManager));
          if (FindObjectsOfType(typeof(DecalManager)).Length > 1)
          {
            Debug.LogError("More than one decal manager exists. This should never be the case. Reopening the scene might solve this.");
            return s_instance;
          }

          if (s_instance == null)
          {
            var decalManagerObject = new GameObject();
            s_instance = decalManagerObject.AddComponent<DecalManager>();
            decalManagerObject.name = typeof(DecalManager).ToString();

            if (Application.isPlaying)
              DontDestroyOnLoad(s_instance.gameObject);

            Debug.Log("Decal Manager instance created");
          }
          else
          {
            if (Application.isPlaying)
              DontDestroyOnLoad(s_instance.gameObject);
          }
        }
        return s_instance;
      }
    }

    public static bool DoesInstanceExist
    {
      get
      {
        return s_instance != null;
      }
    }

    private static bool m_applicationIsQuitting = false;

    public static bool IsApplicationQuitting
    {
      get { return m_applicationIsQuitting; }
    }

    public void AddDecal(Decal a_decal)
    {
      // Both checks run before Initialize, so a rejected decal leaves the manager untouched.
      if (m_decalCount >= k_maxDecals)
      {
        Debug.LogError("Could not add decal [" + a_decal.name + "] as max decal limit has been reached. Consider increasing k_maxDecals");
        return;
      }

      if (m_decalIndexMapping.ContainsKey(a_decal))
      {
        Debug.LogError("Decal manager already contains decal: " + a_decal.name);
        return;
      }

      // Creates the arrays and culling group on first use; later calls do nothing.
      Initialize();

      m_boundingSpheres[m_decalCount].position = a_decal.transform.position;
      Vector3 scale = a_decal.transform.lossyScale;
      // Radius is maxScale times √2 from the largest lossy scale axis. For scale (1, 2, 0.5),
      // maxScale is 2 and the radius about 2.83, above the 1.73 half-diagonal of the unit cube
      // scaled by 2.
      float maxScale = Mathf.Max(scale.x, a_decal.transform.lossyScale.y);
      maxScale = Mathf.Max(maxScale, a_decal.transform.lossyScale.z);
      float radius = Mathf.Sqrt(maxScale * maxScale + maxScale * maxScale);
      m_boundingSpheres[m_decalCount].radius = radius;
      // The decal, its sphere and its mapping entry share one index; CullingGroupStateChanged
      // relies on it to turn sphere indices back into decals.
      m_decals[m_decalCount] = a_decal;
      m_decalIndexMapping[a_decal] = m_decalCount;

      ++m_decalCount;
      // Only the first m_decalCount spheres are culled, so the count grows after the sphere is
      // written.
      m_cullingGroup.SetBoundingSphereCount(m_decalCount);

      m_requireCommandBufferUpdate = true;
    }

    public void RemoveDecal(Decal a_decal)
    {
      // After quit, or before any Initialize, removal is skipped and all state is left as is.
      if (m_applicationIsQuitting || !m_isInitialized)
        return;

      HeapPriorityQueue<Decal> visibleDecals = null;
      // The decal leaves its visible group first so it is not drawn after removal; the group is
      // found by its current CachedBufferRequirements.
      if (m_visibleDecals.TryGetValue(a_decal.CachedBufferRequirements, out visibleDecals))
        visibleDecals.Remove(a_decal);

      int decalIndex;
      if (m_decalIndexMapping.TryGetValue(a_decal, out decalIndex))
      {
        m_decalIndexMapping.Remove(a_decal);
        RemoveDecalSwapBack(decalIndex);

        m_cullingGroup.SetBoundingSphereCount(m_decalCount);

        m_requireCommandBufferUpdate = true;
        return;
      }

      // Reached when the decal was never added or was already removed.
      Debug.LogError("Failed to remove decal: " + a_decal.name);
    }

    public bool ContainsDecal(Decal a_decal)
    {
      return m_decalIndexMapping.ContainsKey(a_decal);
    }

    private void Initialize()
    {
      if (!m_isInitialized)
      {
        // The culling group keeps the m_boundingSpheres array, so later position writes in
        // AddDecal and UpdateBoundingSpheres take effect without setting it again.
        m_cullingGroup = new CullingGroup();
        m_boundingSpheres = new BoundingSphere[k_maxDecals];

        m_decals = new Decal[k_maxDecals];

        m_decalCount = 0;
        m_cullingGroup.onStateChanged += CullingGroupStateChanged;
        m_cullingGroup.SetBoundingSpheres(m_boundingSpheres);
        m_cullingGroup.SetBoundingDistances(new[] { m_maxDistance });
        m_cullingGroup.SetBoundingSphereCount(m_decalCount);

        m_normalsCopyID = Shader.PropertyToID("_NormalsCopy");

        // A temporary primitive exists only to borrow the built-in cube mesh, which stays usable
        // after the object is destroyed; DestroyImmediate is used outside play mode, where Destroy
        // is not allowed.
        GameObject cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
        m_cubeMesh = cube.GetComponent<MeshFilter>().sharedMesh;
        if (Application.isPlaying)
          Destroy(cube);
        else
          DestroyImmediate(cube);

        m_isInitialized = true;
        // Clears the quit flag, so a manager initialized again after OnApplicationQuit accepts
        // removals.
        m_applicationIsQuitting = false;
      }
    }

    private void Terminate()
    {
      if (m_isInitialized)
      {
        if (m_cullingGroup != null)
        {
          m_cullingGroup.Dispose();
          m_cullingGroup = null;
        }

        // Detaches every camera's buffer and forgets all cameras, so the next render creates
        // buffers anew.
        RemoveAllCommandBuffers();

        m_decals = null;
        m_visibleDecals.Clear();
        m_decalIndexMapping.Clear();
        m_decalCount = 0;

        m_isInitialized = false;
      }
    }

    private void RemoveDecalSwapBack(int a_index)
    {
      // Spheres and decals are erased the same way so their indices stay aligned. With 5 decals,
      // removing index 1 moves the decal at 4 into slot 1, remaps it to 1, drops the count to 4
      // and nulls slot 4.
      if (m_cullingGroup != null)
        m_cullingGroup.EraseSwapBack(a_index);

      // The moved decal's mapping is updated before the array erase, while it is still last;
      // nothing moves when the removed decal is already last.
      if (m_decalCount > 1 && a_index != (m_decalCount - 1))
        m_decalIndexMapping[m_decals[m_decalCount - 1]] = a_index;

      CullingGroup.EraseSwapBack(a_index, m_decals, ref m_decalCount);
      // Clears the vacated slot so no reference stays past the count.
      m_decals[m_decalCount] = null;
    }

    private void SetUpOrUpdateCameraCommandBuffer(Camera a_camera)
    {
      if (!a_camera)
      {
        Debug.LogWarning("Attempting to process decal command buffer generation with null camera");
        return;
      }

      CommandBuffer commandBuffer = null;
      if (!m_commandBuffers.TryGetValue(a_camera, out commandBuffer))
      {
        // First sight of this camera: create, register and fill its buffer. It is attached at
        // BeforeReflections only while decals are enabled; EnableAllCommandBuffers attaches it
        // otherwise.
        commandBuffer = new CommandBuffer { name = "Deferred Decals" };

        m_commandBuffers[a_camera] = commandBuffer;
        if (!m_cameras.Contains(a_camera))
          m_cameras.Add(a_camera);

        if (EnableDecals)
          a_camera.AddCommandBuffer(CameraEvent.BeforeReflections, commandBuffer);

        UpdateCommandBuffer(commandBuffer, a_camera);
        m_requireCommandBufferUpdate = false;
      }
      else
      {
        // Known camera: rebuild only when a change was flagged.
        if (m_requireCommandBufferUpdate)
        {
          UpdateCommandBuffer(commandBuffer, a_camera);
          m_requireCommandBufferUpdate = false;
        }
      }
    }

    private void RemoveAllCommandBuffers()
    {
      foreach (Camera cam in m_commandBuffers.Keys)
      {
        if (cam != null)
          cam.RemoveCommandBuffer(CameraEvent.BeforeReflections, m_commandBuffers[cam]);
      }

      m_commandBuffers.Clear();
      m_cameras.Clear();
    }

    private void EnableAllCommandBuffers()
    {
      foreach (Camera cam in m_commandBuffers.Keys)
      {
        if (cam != null)
        {
          // Removing before adding leaves each camera holding the buffer once even if it was
          // already attached.
          cam.RemoveCommandBuffer(CameraEvent.BeforeReflections, m_commandBuffers[cam]);
          cam.AddCommandBuffer(CameraEvent.BeforeReflections, m_commandBuffers[cam]);
        }
      }
    }

    private void DisableAllCommandBuffers()
    {
      foreach (Camera cam in m_commandBuffers.Keys)
      {
        if (cam != null)
          cam.RemoveCommandBuffer(CameraEvent.BeforeReflections, m_commandBuffers[cam]);
      }
    }

    public void UpdateCommandBuffers()
    {
      List<Camera> camerasToRemove = null;
      for (int i = 0; i < m_cameras.Count; i++)
      {
        var cam = m_cameras[i];
        // Destroyed cameras test false under Unity's object check; they are collected and pruned
        // after the loop so the list is not changed while it is walked.
        if (cam)
        {
          UpdateCommandBuffer(m_commandBuffers[cam], cam);
        }
        else
        {
          if (camerasToRemove == null)
            camerasToRemove = new List<Camera>();

          camerasToRemove.Add(cam);
        }
      }

      // remove cameras that no longer exist
      if (camerasToRemove != null)
      {
        for (int i = 0; i < camerasToRemove.Count; i++)
        {
          m_commandBuffers.Remove(camerasToRemove[i]);
          m_cameras.Remove(camerasToRemove[i]);
        }
      }
    }

    public void UpdateBoundingSpheres()
    {
      // Only positions are refreshed; radii stay as computed in AddDecal, so later scale changes
      // are not reflected.
      for (int i = 0; i < m_decalCount; i++)
      {
        m_boundingSpheres[i].position = m_decals[i].transform.position;
      }
    }

    void UpdateCommandBuffer(CommandBuffer a_commandBuffer, Camera a_camera)
    {
      a_commandBuffer.Clear();

      // Width and height of -1 size the texture to the camera. Normals are copied into
      // _NormalsCopy before any decal draws, so the copy holds the normals from before the decals.
      a_commandBuffer.GetTemporaryRT(m_normalsCopyID, -1, -1);
      a_commandBuffer.Blit(BuiltinRenderTextureType.GBuffer2, m_normalsCopyID);

      bool drawnAnyDecals = false;

      foreach (var consolidatedVisibleDecals in m_visibleDecals)
      {
        var requirements = consolidatedVisibleDecals.Key;
        var visibleDecals = consolidatedVisibleDecals.Value;
        // One multiple-render-target binding per requirement group, with the camera target as
        // depth; HDR or LDR targets follow the camera's allowHDR.
        a_commandBuffer.SetRenderTarget(m_renderTargetRequirementCache.GetCachedRenderTargetsForBufferRequirements(requirements, a_camera.allowHDR), BuiltinRenderTextureType.CameraTarget);

        foreach (var decal in visibleDecals)
        {
          // Each decal is the cube mesh placed by its transform and shaded by its own material.
          a_commandBuffer.DrawMesh(m_cubeMesh, decal.transform.localToWorldMatrix, decal.Material);
          drawnAnyDecals = true;
        }
      }

      a_commandBuffer.ReleaseTemporaryRT(m_normalsCopyID);

      // With nothing drawn, the whole buffer is emptied so the normal copy is skipped too.
      if (!drawnAnyDecals)
      {
        a_commandBuffer.Clear();
      }
    }

    void Awake()
    {
      if (s_instance == null)
      {
        s_instance = this;
        Initialize();
        if (Application.isPlaying)
          DontDestroyOnLoad(this);
      }
      else
      {
        // Covers Instance having found this component before its Awake ran; any other manager is
        // destroyed at once.
        if (s_instance == this)
        {
          Initialize();
        }
        else
        {
          Debug.LogError("Decal Manager instance destroyed. Singleton instance already exists.");
          DestroyImmediate(this.gameObject);
        }
      }
    }

    void OnEnable()
    {
      Initialize();
    }

    void OnRenderObject()
    {
      if (!EnableDecals)
        return;

      Initialize();

      // Unless StaticDecals is set, every render forces a rebuild.
      if (!StaticDecals)
        m_requireCommandBufferUpdate = true;

      if (Camera.current != null)
      {
        // Game cameras other than Camera.main and preview cameras are skipped; others, such as the
        // scene view camera, drive culling.
        if (Camera.current.cameraType == CameraType.Game && Camera.main != Camera.current)
          return;

        if (Camera.current.cameraType == CameraType.Preview)
          return;

        m_currentCamera = Camera.current;
        // Culling and distance follow whichever camera rendered last, so visibility events reflect
        // that camera.
        m_cullingGroup.targetCamera = m_currentCamera;
        m_cullingGroup.SetDistanceReferencePoint(m_currentCamera.transform);

        SetUpOrUpdateCameraCommandBuffer(m_currentCamera);
      }
    }

    void OnDestroy()
    {
      if (s_instance == this)
        s_instance = null;

      Terminate();
    }

    void OnDisable()
    {
      Terminate();

      foreach (var pair in m_commandBuffers)
      {
        if (pair.Key)
          pair.Key.RemoveCommandBuffer(CameraEvent.BeforeReflections, pair.Value);
      }
    }

    void OnApplicationQuit()
    {
      // RemoveDecal returns early from now on.
      m_applicationIsQuitting = true;
    }

    void CullingGroupStateChanged(CullingGroupEvent a_sphere)
    {
      // The sphere index is also the decal index because both arrays are kept aligned.
      var decal = m_decals[a_sphere.index];
      if (a_sphere.hasBecomeVisible)
      {
        HeapPriorityQueue<Decal> visibleDecals = null;
        if (m_visibleDecals.TryGetValue(decal.CachedBufferRequirements, out visibleDecals))
          visibleDecals.Enqueue(decal, decal.Layer);
        else
        {
          // A new group gets a queue sized to the full decal limit; decals are queued with their
          // Layer as priority.
          visibleDecals = new HeapPriorityQueue<Decal>(k_maxDecals);
          visibleDecals.Enqueue(decal, decal.Layer);
          m_visibleDecals.Add(decal.CachedBufferRequirements, visibleDecals);
        }

        m_requireCommandBufferUpdate = true;
      }
      else if (a_sphere.hasBecomeInvisible)
      {
        HeapPriorityQueue<Decal> visibleDecals = null;
        if (m_visibleDecals.TryGetValue(decal.CachedBufferRequirements, out visibleDecals))
          visibleDecals.Remove(decal);

        m_requireCommandBufferUpdate = true;
      }
    }
  }
}
