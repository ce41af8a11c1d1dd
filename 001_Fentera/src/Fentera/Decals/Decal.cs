/*
 * A decal component whose material declares, through shader tags, which buffers it needs. On
 * enable it checks for a material, caches those needs as DeferredDecalBufferRequirements flags and
 * registers with DecalManager; disabling unregisters it. The material is either the shared asset
 * or a lazily created per-decal copy. The cached flags are the key into
 * DecalManager.VisibleDecals, a map of HeapPriorityQueue instances, whose node fields are the
 * Priority, InsertionIndex and QueueIndex properties. Editor gizmos outline the unit volume and,
 * when selected, draw a downward arrow.
 */
using Fentera.Decals.Collections;
using UnityEngine;
using UnityEngine.Rendering;

namespace Fentera.Decals
{
    /// <summary>
    /// With ExecuteInEditMode, OnEnable and OnDisable also run in the editor, so decals register
    /// with DecalManager outside play mode too.
    /// </summary>
    [ExecuteInEditMode]
    [AddComponentMenu("Rendering/Deferred Decal")]
    public class Decal : MonoBehaviour, PriorityQueueNode
    {
        [SerializeField]
        private byte m_layer;
        [SerializeField]
        private Material m_material;
        /// <summary>
        /// This copy of m_material is what Material returns when m_sharedMaterial is false.
        /// </summary>
        [SerializeField]
        private Material m_materialInstance;
        [SerializeField]
        private bool m_sharedMaterial = true;

        /// <summary>
        /// CacheBufferRequirements computes these flags, and IsVisible uses them as the key into
        /// DecalManager.VisibleDecals.
        /// </summary>
        public DeferredDecalBufferRequirements CachedBufferRequirements;

        private static readonly Color s_regularOutlineColor = new Color(0, 0.9f, 0.6f, 1f);
        private static readonly Color s_noClipOutlineColor = new Color(0.9f, 0.1f, 0.1f, 1f);

        private bool m_initialized;

        public byte Layer
        {
            get { return m_layer; }
            set { m_layer = value; }
        }

        public Material Material
        {
            // In shared mode the asset itself is returned. Otherwise a copy is made on first
            // access and reused after that; for example, a material named "Blood" yields "Blood
            // (Instanced)". With no source material it returns null.
            get
            {
                if (m_sharedMaterial)
                    return m_material;

                if (m_materialInstance == null)
                {
                    if (m_material == null)
                        return null;

                    m_materialInstance = new Material(m_material);
                    m_materialInstance.name += " (Instanced)";
                }

                return m_materialInstance;
            }
            set
            {
                // Assigning the current asset or this decal's own copy is ignored, so writing back
                // the getter's result neither spawns another copy nor recaches.
                if (value == m_material || value == m_materialInstance)
                    return;

                // In per-decal mode a fresh copy replaces the previous one whenever the source
                // changes; the buffer flags are then recomputed from the new material.
                m_material = value;

                if (!m_sharedMaterial)
                {
                    m_materialInstance = m_material == null ? null : new Material(m_material);
                    if (m_materialInstance != null)
                        m_materialInstance.name += " (Instanced)";
                }

                CacheBufferRequirements();
            }
        }

        public bool SharedMaterial
        {
            get { return m_sharedMaterial; }
            // Switching to per-decal mode makes a new copy at once. Switching back keeps the old
            // copy in m_materialInstance, but Material stops returning it.
            set
            {
                if (value == m_sharedMaterial)
                    return;

                m_sharedMaterial = value;
                if (!m_sharedMaterial)
                {
                    m_materialInstance = m_material == null ? null : new Material(m_material);
                    if (m_materialInstance != null)
                        m_materialInstance.name += " (Instanced)";
                }
            }
        }

        public bool MaterialIsDecal
        {
            get
            {
                if (Material == null)
                    return false;
                // GetTag returns "False" when the tag is missing, so any tag value other than
                // exactly "False" counts as set; the five tag checks below follow the same rule.
                return Material.GetTag("DeferredDecal", false, "False") != "False";
            }
        }

        public StencilReference StencilReference
        {
            get
            {
                // Non-decal materials fall back to Everything. Decal materials read the float
                // property and cast it through int, so a stored 3.7 becomes 3.
                if (Material == null || !MaterialIsDecal)
                    return global::Fentera.Decals.StencilReference.Everything; // default

                return (StencilReference)(int)Material.GetFloat("_StencilRef");
            }
        }

        public CompareFunction StencilComparison
        {
            get
            {
                if (Material == null || !MaterialIsDecal)
                    return CompareFunction.Disabled;   // default

                // The comparison uses the same float-to-int conversion, with Disabled as the
                // fallback.
                return (CompareFunction)(int)Material.GetFloat("_Comparison");
            }
        }

        public bool MaterialIsNoClip
        {
            get
            {
                if (Material == null)
                    return false;
                return Material.GetTag("NoClip", false, "False") != "False";
            }
        }

        public bool MaterialRequiresAlbedoBuffer
        {
            get
            {
                if (Material == null)
                    return false;
                return Material.GetTag("RequiresAlbedo", false, "False") != "False";
            }
        }

        public bool MaterialRequiresSpecSmoothnessBuffer
        {
            get
            {
                if (Material == null)
                    return false;
                return Material.GetTag("RequiresSpecSmoothness", false, "False") != "False";
            }
        }

        public bool MaterialRequiresNormalBuffer
        {
            get
            {
                if (Material == null)
                    return false;
                return Material.GetTag("RequiresNormal", false, "False") != "False";
            }
        }

        public bool MaterialRequiresEmissionBuffer
        {
            get
            {
                if (Material == null)
                    return false;
                return Material.GetTag("RequiresEmission", false, "False") != "False";
            }
        }

        /// <summary>
        /// The order matters: the material check prevents caching from null. A material with none
        /// of the four Requires tags leaves the flags at None, so the decal is disabled before it
        /// is ever registered.
        /// </summary>
        public void OnEnable()
        {
            if (Material == null)
            {
                Debug.LogWarning("Decal has no material: " + name, this);
                enabled = false;
                return;
            }

            CacheBufferRequirements();
            if (CachedBufferRequirements == DeferredDecalBufferRequirements.None)
            {
                Debug.LogWarning("Decal requires no buffer. Possibly incorrect material?: " + name);
                enabled = false;
                return;
            }

            Initialize();
        }

        /// <summary>
        /// Nothing is removed when no DecalManager exists, and m_initialized is then left as it
        /// was.
        /// </summary>
        public void OnDisable()
        {
            if (!DecalManager.DoesInstanceExist)
                return;

            if (m_initialized)
            {
                DecalManager.Instance.RemoveDecal(this);
                m_initialized = false;
            }
        }

        /// <summary>
        /// A registered decal is removed and re-added; an unregistered one is left alone.
        /// </summary>
        public void ReInitialize()
        {
            if (!DecalManager.DoesInstanceExist)
                return;

            if (m_initialized)
            {
                DecalManager.Instance.RemoveDecal(this);
                DecalManager.Instance.AddDecal(this);
            }
        }

        /// <summary>
        /// Rebuilds the flags from scratch; for example, a material tagged RequiresAlbedo and
        /// RequiresNormal gives Albedo | Normal. With no material, the previous flags stay
        /// untouched.
        /// </summary>
        public void CacheBufferRequirements()
        {
            if (Material == null)
                return;

            CachedBufferRequirements = DeferredDecalBufferRequirements.None;
            if (MaterialRequiresAlbedoBuffer)
                CachedBufferRequirements |= DeferredDecalBufferRequirements.Albedo;
            if (MaterialRequiresSpecSmoothnessBuffer)
                CachedBufferRequirements |= DeferredDecalBufferRequirements.SpecSmoothness;
            if (MaterialRequiresNormalBuffer)
                CachedBufferRequirements |= DeferredDecalBufferRequirements.Normal;
            if (MaterialRequiresEmissionBuffer)
                CachedBufferRequirements |= DeferredDecalBufferRequirements.Emission;
        }

        /// <summary>
        /// m_initialized keeps the same decal from being added twice. If no manager exists, the
        /// error is logged and the flag stays false, so a later OnEnable tries again.
        /// </summary>
        private void Initialize()
        {
            if (!m_initialized)
            {
                if (!DecalManager.Instance)
                {
                    Debug.LogError("Failed to initialize decal. No DecalManager exists");
                    return;
                }

                DecalManager.Instance.AddDecal(this);
                m_initialized = true;
            }
        }

        /// <summary>
        /// True while the decal is registered and its culling sphere is in view of the camera.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                if (!m_initialized || !DecalManager.DoesInstanceExist)
                    return false;

                HeapPriorityQueue<Decal> visibleDecals;
                // Returns false when no queue exists for these flags. Contains compares the slot
                // at QueueIndex with this decal, so the check costs O(1).
                return DecalManager.Instance.VisibleDecals.TryGetValue(CachedBufferRequirements, out visibleDecals) && visibleDecals.Contains(this);
            }
        }

        /// <summary>
        /// HeapPriorityQueue writes these: Enqueue sets Priority and InsertionIndex, and QueueIndex
        /// follows the decal's array slot through swaps. Lower Priority values come out first, and
        /// ties go to the earlier InsertionIndex.
        /// </summary>
        public byte Priority { get; set; }
        public long InsertionIndex { get; set; }
        public int QueueIndex { get; set; }

        #region debug

        /// <summary>
        /// The gizmo matrix is the transform, so the unit cube at the origin spans the decal's
        /// scaled volume. Fill and outline become more opaque when selected, and the outline turns
        /// red for NoClip materials. Only a selected decal shows the arrow, which runs from the top
        /// face centre (0.5 up) to the bottom face.
        /// </summary>
        private void DrawGizmo(bool selected)
        {
            Color color = new Color(0, 0.7f, 1, 1);
            color.a = selected ? 0.3f : 0.1f;
            Gizmos.color = color;
            Gizmos.matrix = transform.localToWorldMatrix;
            Gizmos.DrawCube(Vector3.zero, Vector3.one);

            color = s_regularOutlineColor;
            if (MaterialIsNoClip)
                color = s_noClipOutlineColor;
            color.a = selected ? 0.5f : 0.2f;
            Gizmos.color = color;
            Gizmos.DrawWireCube(Vector3.zero, Vector3.one);

            color = new Color(0, 0.6f, 0.9f, 1);
            Gizmos.color = color;
            if (selected)
                DrawArrow(Vector3.up / 2f, Vector3.down);
        }

        public void OnDrawGizmos()
        {
            DrawGizmo(false);
        }

        public void OnDrawGizmosSelected()
        {
            DrawGizmo(true);
        }

        private void DrawArrow(Vector3 pos, Vector3 direction, float arrowHeadLength = 0.25f, float arrowHeadAngle = 20.0f)
        {
            Gizmos.DrawRay(pos, direction);

            // Each head ray starts as forward (0,0,1), is rotated about Y by 180 plus or minus
            // arrowHeadAngle, and is then turned into the direction's frame, so both point back
            // from the tip. With the defaults, each ray is 0.25 long and 20 degrees to either
            // side.
            Vector3 right = Quaternion.LookRotation(direction) * Quaternion.Euler(0, 180 + arrowHeadAngle, 0) * new Vector3(0, 0, 1);
            Vector3 left = Quaternion.LookRotation(direction) * Quaternion.Euler(0, 180 - arrowHeadAngle, 0) * new Vector3(0, 0, 1);
            Gizmos.DrawRay(pos + direction, right * arrowHeadLength);
            Gizmos.DrawRay(pos + direction, left * arrowHeadLength);
        }

        #endregion debug
    }
}
