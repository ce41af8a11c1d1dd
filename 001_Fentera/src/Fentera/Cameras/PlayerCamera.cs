/*
 * Drives a Unity camera that frames a set of tracked targets each frame and layers stacked,
 * override and blended camera definitions on top. During combat, LateUpdate runs a fixed pipeline:
 * pivot and volume settings set the view direction and limits, player input adds an orbit offset,
 * target positions plus a weighted secondary centre form a box, a brute-force search finds a
 * distance that fits that box in the viewport, and the resulting pose is constrained by planes and
 * a raycast before being smoothed onto the transform. While a customisation manager exists
 * instead, only the smoothing, depth-of-field, override, modifier and listener steps run. Targets,
 * restriction planes and pivots are gathered in Awake and can be added or removed later through
 * the Add/Remove overloads. Camera definitions are pushed onto a stack or set as an override, and
 * each change starts a coroutine blend that temporarily makes a CameraBlend the active camera.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;
using UnityStandardAssets.CinematicEffects;
using Fentera.PostProcess;

namespace Fentera.Cameras
{
    /// <summary>
    /// Needs a Camera on the same GameObject because Awake fetches it and later code reads its
    /// projection, aspect and field of view every frame; an optional DepthOfField on the same
    /// object is picked up too.
    /// </summary>
    [RequireComponent(typeof(Camera))]
    public class PlayerCamera : MonoBehaviour, IModifiableCamera
    {
        #region Inspector
        /// <summary>
        /// When set, the orbit offset is damped toward zero on frames where both movement axes are
        /// non-zero, so movement along a single axis alone does not trigger it.
        /// </summary>
        [SerializeField] private bool m_decayRotationOffsetWhenMoving = true;
        /// <summary>
        /// When set, the orbit offset is damped toward zero on frames with no orbit input.
        /// </summary>
        [SerializeField] private bool m_decayRotationOffsetOverTime;
        /// <summary>
        /// Enables the raycast in ConstrainCameraTargetByCollision; the layer mask below selects
        /// which colliders can stop the camera.
        /// </summary>
        [SerializeField] private bool m_enableCollisionRestriction;
        [SerializeField] private LayerMask m_collisionRestrictionLayer;

        /// <summary>
        /// Viewport margin for the brute-force framing search: a box corner counts as out of frame
        /// if its viewport x or y is below this value or above one minus it. With 0.05 the usable
        /// area runs from 0.05 to 0.95.
        /// </summary>
        [SerializeField, Range(0f, 0.5f)] private float m_screenSpaceBoundsSafespace = 0.05f;
        /// <summary>
        /// Framing distance limits in world units; UpdateCameraPivot and UpdateCameraVolumeOverride
        /// can overwrite both at runtime, so the inspector values only hold until a pivot or volume
        /// applies.
        /// </summary>
        [SerializeField, Range(0, 50)] private float m_minDistance = 5f;
        [SerializeField, Range(0, 50)] private float m_maxDistance = 15f;

        /// <summary>
        /// Lower bound on each target's weight in the secondary centre average, so distant targets
        /// never drop below this influence.
        /// </summary>
        [SerializeField, Range(0, 1)] private float m_cogMinimumStrength;
        /// <summary>
        /// Together with the exponent below, shapes each target's falloff weight as 1 - (distance /
        /// this value) ^ exponent, clamped to 0..1; at this distance the weight reaches zero.
        /// </summary>
        [SerializeField, Range(0, 50)] private float m_cogDistance = 5f;
        [SerializeField, Range(0, 50)] private float m_cogExponent = 2f;
        /// <summary>
        /// Smoothing time in seconds passed to SmoothDamp when moving the camera toward its target
        /// position.
        /// </summary>
        [SerializeField, Range(0, 1)] private float m_cameraMoveTime = 0.05f;
        /// <summary>
        /// Scales orbit input into offset change per second: full input held for one second adds
        /// this much to the offset before clamping.
        /// </summary>
        [SerializeField, Range(0, 100)] private float m_cameraOrbitInputSpeed = 30f;
        /// <summary>
        /// Smoothing time for the aim box following the raw box and for the secondary centre
        /// following its weighted position.
        /// </summary>
        [SerializeField, Range(0, 1)] private float m_boundsGrowthTime = 0.05f;
        /// <summary>
        /// World-unit height added to the box centre after the box is rebuilt, raising or lowering
        /// the point the camera aims at.
        /// </summary>
        [SerializeField, Range(-3, 3)] private float m_boundsVerticalBias = 0.5f;

        /// <summary>
        /// Clamp ranges for the orbit offset: yaw (y) uses the horizontal pair and pitch (x) the
        /// vertical pair. The values go through Quaternion.Euler, so they are read as degrees, and
        /// pivots and camera volumes overwrite them at runtime.
        /// </summary>
        [SerializeField, Range(-1, 0)] private float m_minHorizontalRotaionOffset = -0.4f;
        [SerializeField, Range(0, 1)] private float m_maxHorizontalRotaionOffset = 0.4f;
        [SerializeField, Range(-1, 0)] private float m_minVerticalRotaionOffset = -0.15f;
        [SerializeField, Range(0, 1)] private float m_maxVerticalRotaionOffset = 0.15f;
        /// <summary>
        /// Where the audio listener sits on the line from the player (or aim centre) to the camera:
        /// 0 puts it at the player, 1 at the camera.
        /// </summary>
        [SerializeField, Range(0, 1)] private float m_listenerDistancePercentageToCamera = 0.35f;

        /// <summary>
        /// These ease types feed the three-argument Blend overload; the ease duration times the
        /// override transition in ApplyOverrides.
        /// </summary>
        [SerializeField] private GoEaseType m_positionEaseType = GoEaseType.SineInOut;
        [SerializeField] private GoEaseType m_rotationEaseType = GoEaseType.SineInOut;
        [SerializeField] private GoEaseType m_fovEaseType = GoEaseType.SineInOut;
        [SerializeField] private float m_easeDuration = 0.5f;

        /// <summary>
        /// Instantiated in Awake to form the bottom entry of the camera stack.
        /// </summary>
        [SerializeField] private CameraDefinition m_defaultCameraPrefab;
        [SerializeField] private Model m_modelPrefab;
        /// <summary>
        /// Initialised in Awake and exposed through the EffectSet property.
        /// </summary>
        [SerializeField] private EffectSet m_effectSet;
        [SerializeField] private AudioListener m_listener;
        [SerializeField] private CameraFade m_cameraFade;
        #endregion Inspector

        #region Vars
        /// <summary>
        /// Smoothed camera position written to the transform by UpdateCamera.
        /// </summary>
        private Vector3 m_currentCameraPosition;
        public Vector3 CurrentCameraPosition
        {
            get { return m_currentCameraPosition; }
        }

        private Quaternion m_currentCameraRotation;
        public Quaternion CurrentCameraRotation
        {
            get { return m_currentCameraRotation; }
        }

        /// <summary>
        /// Direction from the focal point toward the camera before the orbit offset is applied.
        /// Awake seeds it with the reverse of the camera's forward, pivots and volumes replace it,
        /// and UpdateCamera normalises it.
        /// </summary>
        private Vector3 m_pivotForward;
        public Vector3 PivotForward
        {
            get { return m_pivotForward; }
            set { m_pivotForward = value; }
        }

        /// <summary>
        /// Orbit offset as Euler angles: x is pitch and y is yaw, both clamped each frame to the
        /// current min/max ranges before being applied on top of PivotForward.
        /// </summary>
        [SerializeField]
        private Vector3 m_orbitOffsetAnglesEuler;
        public Vector3 OrbitOffsetAnglesEuler
        {
            get { return m_orbitOffsetAnglesEuler; }
            set { m_orbitOffsetAnglesEuler = value; }
        }

        /// <summary>
        /// When assigned, depth of field focuses on this transform instead of the generated focal
        /// point.
        /// </summary>
        private Transform m_focalPointTransformOverride;
        public Transform FocalPointTransformOverride
        {
            get { return m_focalPointTransformOverride; }
            set { m_focalPointTransformOverride = value; }
        }

        /// <summary>
        /// Child object created in Awake and moved to the aim centre each frame; it is the default
        /// depth-of-field focus.
        /// </summary>
        private Transform m_focalPointTransform;
        public Transform FocalPointTransform
        {
            get { return m_focalPointTransform; }
        }

        [SerializeField] private Transform m_focalPointFarTransform;
        public Transform FocalPointFarTransform
        {
            get { return m_focalPointFarTransform; }
        }

        /// <summary>
        /// Pose the camera smooths toward; built in UpdateCameraTargetPositionRotation, then passed
        /// through the restriction planes, which receive this camera, and the collision raycast.
        /// </summary>
        private Vector3 m_targetCameraPosition;
        public Vector3 TargetCameraPosition
        {
            get { return m_targetCameraPosition; }
            set { m_targetCameraPosition = value; }
        }

        /// <summary>
        /// All registered targets. Add skips duplicates, and only the first target flagged as
        /// player is kept in m_playerTarget.
        /// </summary>
        private List<CameraTarget> m_targets = new List<CameraTarget>(10);
        public List<CameraTarget> Targets
        {
            get { return m_targets; }
        }

        public float EaseDuration
        {
            get { return m_easeDuration; }
            set { m_easeDuration = value; }
        }

        /// <summary>
        /// Definition that supplies the field of view; while a blend runs it is a CameraBlend.
        /// </summary>
        private ICameraProperties m_activeCamera;
        public ICameraProperties ActiveCamera
        {
            get { return m_activeCamera; }
        }

        private Model m_model;
        public EffectSet EffectSet
        {
            get { return m_effectSet; }
        }
        public Model Model
        {
            get { return m_model; }
        }

        private CameraTarget m_playerTarget;
        public AudioListener Listener
        {
            get { return m_listener; }
        }

        /// <summary>
        /// When true, stack and override changes switch without easing: Blend gets a zero duration
        /// and ApplyOverrides uses t = 1.
        /// </summary>
        public bool InstantBlend { get; set; }

        public bool IsActiveCameraBlending
        {
            // True only while a Blend coroutine has its CameraBlend installed.
            get { return m_activeCamera is CameraBlend; }
        }

        private Camera m_camera;
        private DepthOfField m_depthOfField;
        /// <summary>
        /// Definitions pushed with Add(camera, false). The first entry is the default camera made
        /// in Awake, and the last is the one blended to when an override is removed.
        /// </summary>
        private List<ICameraModifier> m_cameraModifiers = new List<ICameraModifier>();
        private List<ICameraProperties> m_cameraStack = new List<ICameraProperties>();

        /// <summary>
        /// Active camera volumes; the last entry wins and is read every combat frame.
        /// </summary>
        private List<CameraVolume> m_cameraVolumes = new List<CameraVolume>();
        public List<CameraVolume> CameraVolumes
        {
            get { return m_cameraVolumes; }
        }

        /// <summary>
        /// Seconds for a camera volume's settings to blend fully in, and to blend back out once the
        /// list empties.
        /// </summary>
        [SerializeField] private float m_cameraVolumeBlendTime = 2f;

        public CameraFade CameraFadeComponent
        {
            get { return m_cameraFade; }
        }

        private List<CameraRestrictionPlane> m_restrictionPlanes = new List<CameraRestrictionPlane>(4);
        private List<CameraBoundingBoxRestrictionPlane> m_boundingBoxRestrictionPlanes = new List<CameraBoundingBoxRestrictionPlane>(4);
        private List<CameraPivot> m_cameraPivots = new List<CameraPivot>(5);

        /// <summary>
        /// The desired distance comes from the framing search; the current distance moves toward it
        /// by at most 0.5 units per frame.
        /// </summary>
        private float m_desiredDistanceFromFocalPoint;
        private float m_currentDistanceFromFocalPoint;
        /// <summary>
        /// Weighted centre of all targets, smoothed over time and folded into the box so the frame
        /// leans toward nearby targets.
        /// </summary>
        private Vector3 m_secondaryCoG = Vector3.zero;
        /// <summary>
        /// m_bounds is this frame's raw box around primary targets and the secondary centre;
        /// m_targetBounds is the smoothed copy the camera actually aims at.
        /// </summary>
        private Bounds m_bounds = new Bounds(Vector3.zero, Vector3.zero);
        private Bounds m_targetBounds = new Bounds(Vector3.zero, Vector3.zero);

        /// <summary>
        /// Pivot 2D positions and the triangle index triples from the Delaunay triangulation;
        /// rebuilt when a pivot is added or removed and there are at least three pivots.
        /// </summary>
        private Vector2[] m_pivotVertices2D;
        private int[] m_pivotIndices;

        private Quaternion m_targetCameraRotation;
        /// <summary>
        /// Frustum planes refreshed at the end of each LateUpdate and read by IsWithinFrustum, so
        /// callers see the camera as of the last LateUpdate.
        /// </summary>
        private Plane[] m_frustumPlanes = new Plane[6];

        /// <summary>
        /// The override in force; m_lastOverrideCamera keeps a removed override so ApplyOverrides
        /// can ease out of it, m_blendFrom replaces the live transform as the start pose when set,
        /// and m_overrideTime is the real time of the last override change, the zero point of the
        /// ease.
        /// </summary>
        private ICameraProperties m_overrideCamera;
        private ICameraProperties m_lastOverrideCamera;
        private ICameraProperties m_blendFrom;
        private float m_overrideTime;

        /// <summary>
        /// Seconds counted toward m_cameraVolumeBlendTime: up while a volume is present, down to
        /// zero when none is.
        /// </summary>
        private float m_cameraVolumeBlendElapsed;

        /// <summary>
        /// Last settings read from a camera volume. They are kept after the volume leaves, so
        /// during the fade-out the pull toward them weakens until the weight reaches zero.
        /// </summary>
        private Vector3 m_cameraVolumeOverrideForward = Vector3.forward;
        private float m_cameraVolumeOverrideMinDistance;
        private float m_cameraVolumeOverrideMaxDistance;
        private float m_cameraVolumeOverrideMinHorizontalDegrees;
        private float m_cameraVolumeOverrideMaxHorizontalDegrees;
        private float m_cameraVolumeOverrideMinVerticalDegrees;
        private float m_cameraVolumeOverrideMaxVerticalDegrees;

        /// <summary>
        /// Set in Awake and cleared in OnDestroy; a later Awake replaces it.
        /// </summary>
        public static PlayerCamera Instance { get; private set; }
        #endregion Vars

        #region Setter
        /// <summary>
        /// Sets a fixed start pose for the override ease in ApplyOverrides; removing an override
        /// clears it again.
        /// </summary>
        public void SetBlendFrom(ICameraProperties a_from)
        {
            m_blendFrom = a_from;
        }
        #endregion Setter

        #region Target Add/Remove
        /// <summary>
        /// Registers a target once. The first target flagged IsPlayer becomes the player target
        /// that drives pivot lookup, the weighting reference and the listener; a second player is
        /// still added as a target but only logs an error.
        /// </summary>
        public void Add(CameraTarget a_target)
        {
            if (m_targets.Contains(a_target))
            { return; }

            m_targets.Add(a_target);

            if (a_target.IsPlayer == true)
            {
                if (m_playerTarget == null)
                {
                    m_playerTarget = a_target;
                }
                else
                {
                    Debug.LogError("Target marked as player, but player is already set.");
                }
            }
        }

        /// <summary>
        /// Unknown targets are ignored; removing the player target clears it, so later frames fall
        /// back to the box centre.
        /// </summary>
        public void Remove(CameraTarget a_target)
        {
            if (!m_targets.Contains(a_target))
            { return; }

            m_targets.Remove(a_target);

            if (a_target.IsPlayer
                && m_playerTarget == a_target)
            {
                m_playerTarget = null;
            }
        }
        #endregion Target Add/Remove

        #region Restriction Plane Add/Remove
        /// <summary>
        /// The plane list allows duplicates, and Awake already registers the planes found in the
        /// scene at that moment.
        /// </summary>
        public void Add(CameraRestrictionPlane a_plane)
        {
            m_restrictionPlanes.Add(a_plane);
        }

        public void Remove(CameraRestrictionPlane a_plane)
        {
            m_restrictionPlanes.Remove(a_plane);
        }

        /// <summary>
        /// Bounding-box planes are kept in their own list and edit the raw box rather than the
        /// camera pose.
        /// </summary>
        public void Add(CameraBoundingBoxRestrictionPlane a_plane)
        {
            m_boundingBoxRestrictionPlanes.Add(a_plane);
        }

        public void Remove(CameraBoundingBoxRestrictionPlane a_plane)
        {
            m_boundingBoxRestrictionPlanes.Remove(a_plane);
        }
        #endregion Restriction Plane Add/Remove

        #region Pivot Add/Remove
        /// <summary>
        /// Refreshes the pivot's cached 2D position before rebuilding the triangulation that
        /// UpdateCameraPivot searches.
        /// </summary>
        public void Add(CameraPivot a_pivot)
        {
            m_cameraPivots.Add(a_pivot);
            a_pivot.UpdatePosition2D();

            UpdatePivotMesh();
        }

        /// <summary>
        /// Rebuilds the triangulation from the remaining pivots when at least three remain.
        /// </summary>
        public void Remove(CameraPivot a_pivot)
        {
            m_cameraPivots.Remove(a_pivot);

            UpdatePivotMesh();
        }
        #endregion Pivot Add/Remove

        /// <summary>
        /// Switches to a new camera definition. With a_override it becomes the override, any
        /// previous override becomes the active camera so the blend starts from it, and a pending
        /// ease-out of an older override is cancelled; otherwise it is pushed on the stack. The
        /// blend uses a_camera's duration and ease types.
        /// </summary>
        public void Add(ICameraProperties a_camera, bool a_override)
        {
            if (a_override == true)
            {
                if (m_overrideCamera != null)
                {
                    m_activeCamera = m_overrideCamera;
                    m_overrideCamera = null;
                }

                m_lastOverrideCamera = null;
                m_overrideCamera = a_camera;
                // The clock ApplyOverrides measures its ease from.
                m_overrideTime = Game.RealTime;
            }
            else
            {
                m_cameraStack.Add(a_camera);
            }

            // Stopping every coroutine on this behaviour ends a blend in progress; the new blend
            // starts from m_activeCamera, which may be that unfinished CameraBlend.
            StopAllCoroutines();
            StartCoroutine(Blend(m_activeCamera,
                                 a_camera,
                                 InstantBlend == true ? 0f : a_camera.EaseDuration,
                                 a_camera.PositionEaseType,
                                 a_camera.RotationEaseType,
                                 a_camera.FOVEaseType));
        }

        /// <summary>
        /// Removing the override blends back to the top of the stack, keeps the override in
        /// m_lastOverrideCamera so ApplyOverrides eases out of it, and restarts the override clock.
        /// Removing the top stack entry blends to the one below before dropping it; removing a
        /// lower entry drops it without a blend.
        /// </summary>
        public void Remove(ICameraProperties a_camera, bool a_override)
        {
            if (a_override == true)
            {
                StopAllCoroutines();
                StartCoroutine(Blend(m_activeCamera,
                                     m_cameraStack[m_cameraStack.Count - 1],
                                     InstantBlend == true ? 0f : m_cameraStack[m_cameraStack.Count - 1].EaseDuration,
                                     m_cameraStack[m_cameraStack.Count - 1].PositionEaseType,
                                     m_cameraStack[m_cameraStack.Count - 1].RotationEaseType,
                                     m_cameraStack[m_cameraStack.Count - 1].FOVEaseType));

                m_lastOverrideCamera = m_overrideCamera;
                m_overrideCamera = null;
                m_blendFrom = null;
                m_overrideTime = Game.RealTime;
            }
            else
            {
                if (m_cameraStack[m_cameraStack.Count - 1] == a_camera)
                {
                    StopAllCoroutines();
                    StartCoroutine(Blend(m_activeCamera,
                                         m_cameraStack[m_cameraStack.Count - 2],
                                         InstantBlend == true ? 0f : m_cameraStack[m_cameraStack.Count - 2].EaseDuration,
                                         m_cameraStack[m_cameraStack.Count - 2].PositionEaseType,
                                         m_cameraStack[m_cameraStack.Count - 2].RotationEaseType,
                                         m_cameraStack[m_cameraStack.Count - 2].FOVEaseType));
                }
                m_cameraStack.Remove(a_camera);
            }
        }

        /// <summary>
        /// Reference comparison with the current override; with no override active it is true only
        /// for null.
        /// </summary>
        public bool IsOverrideCamera(ICameraProperties a_camera)
        {
            return m_overrideCamera == a_camera;
        }

        /// <summary>
        /// Jumps straight to the current target pose without smoothing, copying the raw box into
        /// the aim box so the aim point stops lagging.
        /// </summary>
        public void SnapToCameraTarget()
        {
            m_targetBounds = m_bounds;
            m_targetBounds = m_bounds;
            m_currentCameraPosition = m_targetCameraPosition;
            m_currentCameraRotation = m_targetCameraRotation;

            transform.rotation = m_currentCameraRotation;
            transform.position = m_currentCameraPosition;
        }

        /// <summary>
        /// Returns where the camera would sit at whichever horizontal limit is farther from the
        /// current yaw offset, keeping the current pitch and using the desired rather than current
        /// distance. Example: limits -0.4 and 0.4 with yaw 0.1 give gaps 0.5 and 0.3, so -0.4 is
        /// used.
        /// </summary>
        public Vector3 GetFurthestHorizontalOffsetPosition()
        {
            float minOffsetDistance = Mathf.Abs(m_minHorizontalRotaionOffset - m_orbitOffsetAnglesEuler.y);
            float maxOffsetDistance = Mathf.Abs(m_maxHorizontalRotaionOffset - m_orbitOffsetAnglesEuler.y);

            Quaternion horizontalOffsetRotation = Quaternion.identity;
            if (minOffsetDistance > maxOffsetDistance)
            {
                horizontalOffsetRotation = Quaternion.Euler(new Vector3(m_orbitOffsetAnglesEuler.x, m_minHorizontalRotaionOffset, 0));
            }
            else
            {
                horizontalOffsetRotation = Quaternion.Euler(new Vector3(m_orbitOffsetAnglesEuler.x, m_maxHorizontalRotaionOffset, 0));
            }

            Quaternion baseQuaternion = Quaternion.LookRotation(m_pivotForward);
            baseQuaternion = baseQuaternion * horizontalOffsetRotation;
            Vector3 baseForward = baseQuaternion * Vector3.forward;

            Vector3 targetCameraPosition = baseForward * m_desiredDistanceFromFocalPoint + m_targetBounds.center;
            return targetCameraPosition;
        }

        /// <summary>
        /// Tests an axis-aligned box against the planes cached at the end of the last LateUpdate.
        /// </summary>
        public bool IsWithinFrustum(Bounds a_bounds)
        {
            return GeometryUtility.TestPlanesAABB(m_frustumPlanes, a_bounds);
        }

        /// <summary>
        /// Registers the singleton, creates the model, gathers scene objects, builds the focal
        /// point and installs the default camera; UI3D.Instance must already exist when this runs.
        /// </summary>
        private void Awake()
        {
            Instance = this;
            m_camera = GetComponent<Camera>();
            m_depthOfField = GetComponent<DepthOfField>();

            // Development runs also render the 3DUI layer.
            if (Game.IsDevRun == true)
            {
                m_camera.cullingMask |= LayerMask.GetMask("3DUI");
            }

            m_model = Model.Create(m_modelPrefab, transform);
            m_effectSet.Init();

            //
            // Find camera restriction planes.
            //
            {
                // Only objects present when Awake runs are found here; ones created later must
                // register through Add.
                CameraRestrictionPlane[] foundPlanes = FindObjectsOfType(typeof(CameraRestrictionPlane)) as CameraRestrictionPlane[];
                for (int i = 0; i < foundPlanes.Length; ++i)
                {
                    m_restrictionPlanes.Add(foundPlanes[i]);
                }
            }

            //
            // Find camera restriction bounding boxes.
            //
            {
                CameraBoundingBoxRestrictionPlane[] foundPlanes = FindObjectsOfType(typeof(CameraBoundingBoxRestrictionPlane)) as CameraBoundingBoxRestrictionPlane[];
                for (int i = 0; i < foundPlanes.Length; ++i)
                {
                    m_boundingBoxRestrictionPlanes.Add(foundPlanes[i]);
                }
            }

            //
            // Find camera targets
            //
            {
                CameraTarget[] foundTargets = FindObjectsOfType(typeof(CameraTarget)) as CameraTarget[];
                for (int i = 0; i < foundTargets.Length; ++i)
                {
                    // Goes through Add so duplicates are skipped and the player target is picked
                    // up.
                    Add(foundTargets[i]);
                }
            }

            //
            // Find camera pivots
            //
            {
                CameraPivot[] foundPivots = FindObjectsOfType(typeof(CameraPivot)) as CameraPivot[];
                for (int i = 0; i < foundPivots.Length; ++i)
                {
                    // Each Add rebuilds the triangulation, so the mesh is recomputed once per
                    // pivot found.
                    Add(foundPivots[i]);
                }

                // Seeds the direction so the camera starts looking the way it was placed: it
                // points from the focal point back toward the camera.
                m_pivotForward = -m_camera.transform.forward;
            }

            //
            // Setup FocalPoint
            //
            {
                GameObject focalPointGO = new GameObject("Player Camera Focal Point");
                m_focalPointTransform = focalPointGO.transform;
                // Parented under the camera so it goes away with it; its position is set each
                // frame in UpdateCamera.
                m_focalPointTransform.parent = transform;
            }

            //
            // Make a copy of the default camera.
            //
            CameraDefinition newDefaultCamera = Instantiate(m_defaultCameraPrefab);
            // Instantiating gives this camera its own copy of the definition as the stack's base
            // instead of the prefab asset.
            m_cameraStack.Add(newDefaultCamera);
            m_activeCamera = newDefaultCamera;

            UI3D.Instance.Wormhole.PlayerCameraCreated(this);
        }

        private void OnDestroy()
        {
            Instance = null;
        }

        /// <summary>
        /// Runs after Update so targets have already moved this frame. Combat takes priority over
        /// customisation; with neither present the transform is left alone, but the frustum planes
        /// are still recomputed.
        /// </summary>
        private void LateUpdate()
        {
            if (CombatEncounter.Instance != null)
            {
                UpdateCombatCamera();
            }
            else if (CustomisationManager.Instance != null)
            {
                UpdateCustomisationCamera();
            }

            // Projection times world-to-camera is the world-to-clip matrix the plane extraction
            // expects.
            CalculateFrustumPlanesNoAlloc(m_frustumPlanes, m_camera.projectionMatrix * m_camera.worldToCameraMatrix);
        }

        /// <summary>
        /// Skips target framing and constraints, so UpdateCamera only smooths toward the last
        /// computed target pose.
        /// </summary>
        private void UpdateCustomisationCamera()
        {
            UpdateCamera();

            UpdateDOF();
            ApplyOverrides();
            ApplyCameraModifiers();
            UpdateListener();
        }

        /// <summary>
        /// Order matters: pivot and volume settings set the direction and limits used by orbit
        /// clamping; the secondary centre updates before the box that includes it; the box is
        /// constrained before smoothing and framing; the pose is built from the smoothed box and
        /// constrained before UpdateCamera applies it; overrides and modifiers run last on the
        /// final transform.
        /// </summary>
        private void UpdateCombatCamera()
        {
            UpdateCameraPivot();
            UpdateCameraVolumeOverride();

            UpdateOrbitRotationOffset();

            UpdateSecondaryTargetCoG();
            UpdateBounds();
            ConstrainBoundingBoxByPlanes();

            UpdateTargetBounds();
            UpdateScreenSpaceBoundsBruteForce();

            UpdateCameraTargetPositionRotation();
            ConstrainCameraTargetByPlanes();
            ConstrainCameraTargetByCollision();

            UpdateCamera();
            UpdateDOF();

            ApplyOverrides();
            ApplyCameraModifiers();
            UpdateListener();
        }

        /// <summary>
        /// Adds orbit input to the offset and clamps it, using unscaled time so the speed is
        /// independent of time scale; skipped when combat input is off.
        /// </summary>
        private void UpdateOrbitRotationOffset()
        {
            if (CombatEncounter.Instance.AllowInput == false)
                return;

            // A zero time scale means paused, so input cannot move the offset then.
            if(Time.timeScale <= 0f)
            {
                return;
            }

            InputManager input = InputManager.Instance;
            // Without an InputManager both axes read zero, leaving only the over-time decay able
            // to change the offset.
            Vector2 inputVec = input != null ? input.GetAxis(InputAxis.Orbit) : Vector2.zero;
            Vector2 moveInput = input != null ? input.GetRelativeAxis(InputAxis.Move) : Vector2.zero;
            float deltaTime = Time.unscaledDeltaTime;

            // Input y drives pitch and input x drives yaw. Example: x input 1 for 0.1 s at speed
            // 30 adds 3, and the clamp to 0.4 leaves 0.4.
            m_orbitOffsetAnglesEuler.x += inputVec.y * deltaTime * m_cameraOrbitInputSpeed;
            m_orbitOffsetAnglesEuler.y += inputVec.x * deltaTime * m_cameraOrbitInputSpeed;

            m_orbitOffsetAnglesEuler.y = Mathf.Clamp(m_orbitOffsetAnglesEuler.y, m_minHorizontalRotaionOffset, m_maxHorizontalRotaionOffset);
            m_orbitOffsetAnglesEuler.x = Mathf.Clamp(m_orbitOffsetAnglesEuler.x, m_minVerticalRotaionOffset, m_maxVerticalRotaionOffset);

            // A zero velocity is passed each call, so each frame's decay starts from rest instead
            // of carrying speed across frames.
            if (m_decayRotationOffsetOverTime == true &&
                Mathf.Approximately(inputVec.x, 0f) == true &&
                Mathf.Approximately(inputVec.y, 0f) == true)
            {
                Vector3 velocity = Vector3.zero;
                m_orbitOffsetAnglesEuler = Vector3.SmoothDamp(m_orbitOffsetAnglesEuler, Vector3.zero, ref velocity, 0.45f, 1000f, deltaTime);
            }

            if (m_decayRotationOffsetWhenMoving == true &&
                Mathf.Approximately(moveInput.x, 0f) == false &&
                Mathf.Approximately(moveInput.y, 0f) == false)
            {
                Vector3 velocity = Vector3.zero;
                m_orbitOffsetAnglesEuler = Vector3.SmoothDamp(m_orbitOffsetAnglesEuler, Vector3.zero, ref velocity, 0.45f, 1000f, deltaTime);
            }
        }

        /// <summary>
        /// Builds the target pose: rotates the look rotation of PivotForward by the orbit offset,
        /// places the camera that far along the result from the aim centre, and aims back at the
        /// centre. Example: PivotForward (0,0,-1), no offset, distance 10, centre (0,1,0) gives
        /// (0,1,-10) looking along +z.
        /// </summary>
        private void UpdateCameraTargetPositionRotation()
        {
            Quaternion horizontalOffsetRotation = Quaternion.Euler(m_orbitOffsetAnglesEuler);
            Quaternion baseQuaternion = Quaternion.LookRotation(m_pivotForward);
            baseQuaternion = baseQuaternion * horizontalOffsetRotation;
            Vector3 baseForward = baseQuaternion * Vector3.forward;

            // Moves at most 0.5 units per frame regardless of delta time.
            m_currentDistanceFromFocalPoint = Mathf.MoveTowards(m_currentDistanceFromFocalPoint, m_desiredDistanceFromFocalPoint, .5f);
            m_targetCameraPosition = baseForward * m_currentDistanceFromFocalPoint + m_targetBounds.center;
            m_targetCameraRotation = Quaternion.LookRotation(m_targetBounds.center - m_targetCameraPosition);
        }

        /// <summary>
        /// Rotates a point about a pivot by Euler angles. Example: point (1,0,0), pivot at the
        /// origin, angles (0,90,0) gives (0,0,-1).
        /// </summary>
        private Vector3 RotatePointAroundPivot(Vector3 a_point, Vector3 a_pivot, Vector3 a_angles)
        {
            Vector3 direction = a_point - a_pivot;
            direction = Quaternion.Euler(a_angles) * direction;
            a_point = direction + a_pivot;
            return a_point;
        }

        /// <summary>
        /// Applies the target pose: rotation is copied directly, position is smoothed with unscaled
        /// time, and the field of view comes from the active definition rather than the inspector.
        /// </summary>
        private void UpdateCamera()
        {
            m_pivotForward.Normalize();

            // When the camera sits exactly on the aim centre nothing is updated this frame,
            // including the focal point.
            if (m_targetBounds.center - transform.position == Vector3.zero)
            { return; }

            m_focalPointTransform.position = m_targetBounds.center;

            m_currentCameraRotation = m_targetCameraRotation;

            // A fresh zero velocity each call makes this a per-frame ease toward the target
            // without carried speed.
            Vector3 smoothVelocity = Vector3.zero;
            m_currentCameraPosition = Vector3.SmoothDamp(m_currentCameraPosition,
                                                         m_targetCameraPosition,
                                                         ref smoothVelocity,
                                                         m_cameraMoveTime,
                                                         1000f,
                                                         Time.unscaledDeltaTime);

            transform.position = m_currentCameraPosition;
            transform.rotation = m_currentCameraRotation;
            m_camera.fieldOfView = m_activeCamera.FOV;
        }

        /// <summary>
        /// Closed-form framing: treats the box as a sphere of half its diagonal and places the
        /// camera where that sphere fits the narrower of the vertical FOV and the aspect-derived
        /// horizontal FOV. Example: radius 5 and 60 degrees vertical on 16:9 (about 91 horizontal)
        /// gives 5 / sin 30 = 10 before clamping.
        /// </summary>
        private void UpdateScreenSpaceBounds()
        {
            Vector3 boundsSize = m_bounds.size;
            float boundsRadius = boundsSize.magnitude / 2f;
            float aspectFov = (2.0f * Mathf.Atan(Mathf.Tan(m_activeCamera.FOV * Mathf.Deg2Rad / 2.0f) * m_camera.aspect)) * Mathf.Rad2Deg;
            float adjustedFov = Mathf.Min(m_activeCamera.FOV, aspectFov);

            float distanceToCenter = boundsRadius / Mathf.Sin(adjustedFov * Mathf.Deg2Rad / 2f);
            distanceToCenter = Mathf.Clamp(distanceToCenter, m_minDistance, m_maxDistance);

            if (m_camera.orthographic == true)
            {
                // Orthographic cameras frame by setting half-height to the radius; the distance is
                // still stored.
                m_camera.orthographicSize = boundsRadius;
            }

            m_desiredDistanceFromFocalPoint = distanceToCenter;
        }

        /// <summary>
        /// Finds the framing distance by moving the real camera along its view ray, testing the
        /// eight box corners in the viewport, then restoring the transform. A coarse pass steps out
        /// by 0.25 until all corners fit, a fine pass steps in by 0.025 until one leaves, and a
        /// tiny pass steps out by 0.005 until all fit again; each pass stops after 500 steps.
        /// </summary>
        private void UpdateScreenSpaceBoundsBruteForce()
        {
            //
            // Set up original camera state
            //
            Transform cameraTransform = m_camera.transform;
            // Restored at the end, so the search leaves no change on the transform.
            Vector3 originalCameraPosition = cameraTransform.position;
            Quaternion originalCameraRotation = cameraTransform.rotation;

            //
            // Set up for bruteforce iteration
            //
            int loops = 0;
            const int maxLoopCounter = 500;

            // Starting at the minimum distance means the coarse pass only ever moves outward from
            // there.
            float distanceToCenter = m_minDistance;

            float viewportMax = 1f - m_screenSpaceBoundsSafespace;

            Vector3 bounds_min = m_bounds.min;
            Vector3 bounds_max = m_bounds.max;

            float minX = bounds_min.x;
            float minY = bounds_min.y;
            float minZ = bounds_min.z;

            float maxX = bounds_max.x;
            float maxY = bounds_max.y;
            float maxZ = bounds_max.z;

            // Corners go into a preallocated field array so nothing is allocated per frame.
            boundingBoxVertsWorldSpace[0] = bounds_min;                     // Left-Bottom-Far
            boundingBoxVertsWorldSpace[1] = bounds_max;                     // Right-Top-Near
            boundingBoxVertsWorldSpace[2] = new Vector3(minX, minY, maxZ);  // Left-Bottom-Near
            boundingBoxVertsWorldSpace[3] = new Vector3(minX, maxY, minZ);  // Left-Top-Far
            boundingBoxVertsWorldSpace[4] = new Vector3(maxX, minY, minZ);  // Right-Bottom-Far
            boundingBoxVertsWorldSpace[5] = new Vector3(minX, maxY, maxZ);  // Left-Top-Near
            boundingBoxVertsWorldSpace[6] = new Vector3(maxX, minY, maxZ);  // Right-Bottom-Near
            boundingBoxVertsWorldSpace[7] = new Vector3(maxX, maxY, minZ);  // Right-Top-Far

            // The search ray aims from the camera's current position at the box centre, not from
            // the target pose.
            cameraTransform.LookAt(m_bounds.center);
            Vector3 originalCameraNormalizedForward = cameraTransform.forward;

            Vector3 testPosition = m_bounds.center - (originalCameraNormalizedForward * distanceToCenter);
            cameraTransform.position = testPosition;

            Vector3 bigStepNormalizedForward = originalCameraNormalizedForward * 0.25f;
            Vector3 smallStepNormalizedForward = originalCameraNormalizedForward * 0.025f;
            Vector3 tinyStepNormalizedForward = originalCameraNormalizedForward * 0.005f;

            int ii = 0;
            while (ii < maxLoopCounter)
            {
                // Counts corners outside the safe viewport rectangle; zero means the whole box
                // fits.
                int insideCount = 0;
                for (int jj = 0; jj < boundingBoxVertsWorldSpace.Length; ++jj)
                {
                    Vector3 viewportSpaceVertex = m_camera.WorldToViewportPoint(boundingBoxVertsWorldSpace[jj]);
                    if (viewportSpaceVertex.x < m_screenSpaceBoundsSafespace ||
                        viewportSpaceVertex.x > viewportMax ||
                        viewportSpaceVertex.y < m_screenSpaceBoundsSafespace ||
                        viewportSpaceVertex.y > viewportMax)
                    {
                        insideCount++;
                    }
                }

                if (insideCount == 0)
                {
                    break;
                }
                else
                {
                    // distanceToCenter tracks the test position's offset and is what the final
                    // clamp uses.
                    distanceToCenter += 0.25f;
                    testPosition -= bigStepNormalizedForward;
                    cameraTransform.position = testPosition;
                }

                ii++;
                loops++;
            }

            // Fine pass: walks back in while the box still fits, stopping at the first position
            // where a corner leaves.
            int jj2 = 0;
            while (jj2 < maxLoopCounter)
            {
                int insideCount = 0;
                for (int kk = 0; kk < boundingBoxVertsWorldSpace.Length; ++kk)
                {
                    Vector3 viewportSpaceVertex = m_camera.WorldToViewportPoint(boundingBoxVertsWorldSpace[kk]);
                    if (viewportSpaceVertex.x < m_screenSpaceBoundsSafespace ||
                        viewportSpaceVertex.x > viewportMax ||
                        viewportSpaceVertex.y < m_screenSpaceBoundsSafespace ||
                        viewportSpaceVertex.y > viewportMax)
                    {
                        insideCount++;
                    }
                }

                if (insideCount > 0)
                {
                    break;
                }
                else
                {
                    distanceToCenter -= 0.025f;
                    testPosition += smallStepNormalizedForward;
                    cameraTransform.position = testPosition;
                }

                jj2++;
                loops++;
            }

            // Tiny pass: steps out again to the nearest fitting position, to within 0.005 units.
            int ii2 = 0;
            while (ii2 < maxLoopCounter)
            {
                int insideCount = 0;
                for (int jj = 0; jj < boundingBoxVertsWorldSpace.Length; ++jj)
                {
                    Vector3 viewportSpaceVertex = m_camera.WorldToViewportPoint(boundingBoxVertsWorldSpace[jj]);
                    if (viewportSpaceVertex.x < m_screenSpaceBoundsSafespace ||
                        viewportSpaceVertex.x > viewportMax ||
                        viewportSpaceVertex.y < m_screenSpaceBoundsSafespace ||
                        viewportSpaceVertex.y > viewportMax)
                    {
                        insideCount++;
                    }
                }

                if (insideCount == 0)
                {
                    break;
                }
                else
                {
                    distanceToCenter += 0.005f;
                    testPosition -= tinyStepNormalizedForward;
                    cameraTransform.position = testPosition;
                }

                ii2++;
                loops++;
            }

            // Example: with limits 5 and 15, a box needing 22 units is framed at 15 and can
            // overflow the margin.
            m_desiredDistanceFromFocalPoint = Mathf.Clamp(distanceToCenter, m_minDistance, m_maxDistance);

            cameraTransform.position = originalCameraPosition;
            cameraTransform.rotation = originalCameraRotation;
        }

        /// <summary>
        /// Builds the raw box from primary targets, widened in x and z by each radius, plus the
        /// secondary centre. With no primary targets the box collapses to the secondary centre.
        /// Example: targets at x 0 and 4 with radius 1 span -1 to 5, size 6, centre 2.
        /// </summary>
        private void UpdateBounds()
        {
            float minX = float.MaxValue;
            float maxX = float.MinValue;
            float minY = float.MaxValue;
            float maxY = float.MinValue;
            float minZ = float.MaxValue;
            float maxZ = float.MinValue;

            for (int i = 0; i < m_targets.Count; ++i)
            {
                if (m_targets[i].IsPrimaryTarget)
                {
                    Vector3 position = m_targets[i].transform.position;
                    minX = Mathf.Min(minX, position.x - m_targets[i].Radius);
                    maxX = Mathf.Max(maxX, position.x + m_targets[i].Radius);
                    minY = Mathf.Min(minY, position.y);
                    maxY = Mathf.Max(maxY, position.y);
                    minZ = Mathf.Min(minZ, position.z - m_targets[i].Radius);
                    maxZ = Mathf.Max(maxZ, position.z + m_targets[i].Radius);
                }
            }

            minX = Mathf.Min(minX, m_secondaryCoG.x);
            maxX = Mathf.Max(maxX, m_secondaryCoG.x);

            minY = Mathf.Min(minY, m_secondaryCoG.y);
            maxY = Mathf.Max(maxY, m_secondaryCoG.y);

            minZ = Mathf.Min(minZ, m_secondaryCoG.z);
            maxZ = Mathf.Max(maxZ, m_secondaryCoG.z);

            Vector3 boundsCenter = new Vector3((minX + maxX) / 2f, (minY + maxY) / 2f, (minZ + maxZ) / 2f);
            // This vector is passed as the Bounds size, so it holds full widths, not half widths.
            Vector3 boundsExtents = new Vector3(Mathf.Abs(maxX - minX), Mathf.Abs(maxY - minY), Mathf.Abs(maxZ - minZ));

            // Height fixed at one unit, so vertical spread of targets never changes the framing.
            boundsExtents.y = 1f;
            boundsCenter.y += m_boundsVerticalBias;

            m_bounds = new Bounds(boundsCenter, boundsExtents);
        }

        /// <summary>
        /// Both size and centre follow the raw box over m_boundsGrowthTime with unscaled time, so
        /// framing keeps updating while paused.
        /// </summary>
        private void UpdateTargetBounds()
        {
            Vector3 velocity = Vector3.zero;
            m_targetBounds.size = Vector3.SmoothDamp(m_targetBounds.size, m_bounds.size, ref velocity, m_boundsGrowthTime, float.MaxValue, Time.unscaledDeltaTime);
            m_targetBounds.center = Vector3.SmoothDamp(m_targetBounds.center, m_bounds.center, ref velocity, m_boundsGrowthTime, float.MaxValue, Time.unscaledDeltaTime);
        }

        /// <summary>
        /// Weighted average of all target positions, weighted by closeness to the player (or to the
        /// box centre without one) times priority; primary targets are scaled by 0.35 and every
        /// weight is raised to the minimum. Example: distance 2.5 with cogDistance 5 and exponent 2
        /// gives 1 - 0.25 = 0.75 times priority.
        /// </summary>
        private void UpdateSecondaryTargetCoG()
        {
            Vector3 weightedTargetPosition = Vector3.zero;
            Vector3 targetPosition = Vector3.zero;

            if (m_playerTarget != null)
            {
                targetPosition = m_playerTarget.transform.position;
            }
            else
            {
                targetPosition = m_bounds.center;
            }

            float totalStrength = 0f;
            float inverselyProportionalCoGDistance = 1f / m_cogDistance;
            int numTargets = m_targets.Count;
            for (int i = 0; i < numTargets; ++i)
            {
                CameraTarget target = m_targets[i];
                Vector3 position = target.transform.position;

                float distanceFromPlayer = Vector3.Distance(position, targetPosition);
                float strength = Mathf.Clamp01(1f - Mathf.Pow(distanceFromPlayer * inverselyProportionalCoGDistance, m_cogExponent)) * target.Priority;
                if (target.IsPrimaryTarget)
                {
                    strength *= 0.35f;
                }

                strength = Mathf.Max(strength, m_cogMinimumStrength);
                totalStrength += strength;

                weightedTargetPosition += (position * strength);
            }

            // With no targets or a zero total weight the box centre is used instead of dividing by
            // zero.
            if (totalStrength.Equals(0f) == false)
            {
                weightedTargetPosition /= totalStrength;
            }
            else
            {
                weightedTargetPosition = m_bounds.center;
            }

            Vector3 ignore = Vector3.zero;
            // This overload uses scaled delta time, unlike the other smoothing here, so this
            // centre stops moving while time scale is zero.
            m_secondaryCoG = Vector3.SmoothDamp(m_secondaryCoG, weightedTargetPosition, ref ignore, m_boundsGrowthTime);
        }

        /// <summary>
        /// Takes view direction and limits from the pivot network at the player's ground position.
        /// With none it warns and returns; with one or two it copies the first pivot's forward and
        /// distances. Otherwise it blends all seven values across the triangle containing the
        /// player; outside every triangle the previous values stay.
        /// </summary>
        private void UpdateCameraPivot()
        {
            if (m_playerTarget == null)
                return;

            if (m_cameraPivots.Count == 0)
            {
                Debug.LogWarning("Camera has no pivots. Requires at least 3");

                return;
            }

            if (m_cameraPivots.Count == 1 || m_cameraPivots.Count == 2)
            {
                Debug.LogWarning("Camera has one or two. Requires at least 3");

                CameraPivot cameraPivot = m_cameraPivots[0];
                m_pivotForward = cameraPivot.transform.forward;

                m_minDistance = cameraPivot.MinDistance;
                m_maxDistance = cameraPivot.MaxDistance;
            }
            else
            {
                Vector2 playerPosition;

                // Pivots live on the XZ plane, so world z becomes the 2D y.
                playerPosition = new Vector2(m_playerTarget.transform.position.x, m_playerTarget.transform.position.z);

                // Indices come in triples, one per triangle; the first triangle containing the
                // player wins.
                for (int i = 0; i < m_pivotIndices.Length; i += 3)
                {
                    if (SimplexInterpolation.PointIsInTriangle(playerPosition,
                                                          m_pivotVertices2D[m_pivotIndices[i]],
                                                          m_pivotVertices2D[m_pivotIndices[i + 1]],
                                                          m_pivotVertices2D[m_pivotIndices[i + 2]]))
                    {
                        Vector2 vertex0Position = m_pivotVertices2D[m_pivotIndices[i]];
                        Vector2 vertex1Position = m_pivotVertices2D[m_pivotIndices[i + 1]];
                        Vector2 vertex2Position = m_pivotVertices2D[m_pivotIndices[i + 2]];

                        // Indices into the 2D points also index the pivot list because
                        // UpdatePivotMesh copies them in list order.
                        CameraPivot vertex0 = m_cameraPivots[m_pivotIndices[i]];
                        CameraPivot vertex1 = m_cameraPivots[m_pivotIndices[i + 1]];
                        CameraPivot vertex2 = m_cameraPivots[m_pivotIndices[i + 2]];

                        Vector3 pivotDirection = SimplexInterpolation.Lerp(playerPosition, vertex0Position, vertex0.transform.forward, vertex1Position, vertex1.transform.forward, vertex2Position, vertex2.transform.forward);
                        float minDistance = SimplexInterpolation.Lerp(playerPosition, vertex0Position, vertex0.MinDistance, vertex1Position, vertex1.MinDistance, vertex2Position, vertex2.MinDistance);
                        float maxDistance = SimplexInterpolation.Lerp(playerPosition, vertex0Position, vertex0.MaxDistance, vertex1Position, vertex1.MaxDistance, vertex2Position, vertex2.MaxDistance);
                        float minHorizontal = SimplexInterpolation.Lerp(playerPosition, vertex0Position, vertex0.MinHorizontalDegrees, vertex1Position, vertex1.MinHorizontalDegrees, vertex2Position, vertex2.MinHorizontalDegrees);
                        float maxHorizontal = SimplexInterpolation.Lerp(playerPosition, vertex0Position, vertex0.MaxHorizontalDegrees, vertex1Position, vertex1.MaxHorizontalDegrees, vertex2Position, vertex2.MaxHorizontalDegrees);
                        float minVertical = SimplexInterpolation.Lerp(playerPosition, vertex0Position, vertex0.MinVerticalDegrees, vertex1Position, vertex1.MinVerticalDegrees, vertex2Position, vertex2.MinVerticalDegrees);
                        float maxVertical = SimplexInterpolation.Lerp(playerPosition, vertex0Position, vertex0.MaxVerticalDegrees, vertex1Position, vertex1.MaxVerticalDegrees, vertex2Position, vertex2.MaxVerticalDegrees);

                        m_pivotForward = pivotDirection;
                        m_minDistance = minDistance;
                        m_maxDistance = maxDistance;
                        m_minHorizontalRotaionOffset = minHorizontal;
                        m_maxHorizontalRotaionOffset = maxHorizontal;
                        m_minVerticalRotaionOffset = minVertical;
                        m_maxVerticalRotaionOffset = maxVertical;

                        return;
                    }
                }

                Debug.LogWarning("Camera is not inside generated pivot mesh. Ensure camera is surrounded by pivot points at all time");
            }
        }

        /// <summary>
        /// Blends the settings toward the most recently added camera volume. The weight ramps from
        /// 0 to 1 over m_cameraVolumeBlendTime while any volume is present and back after; at
        /// weight 1 the volume values replace the pivot ones, at 0 nothing changes. Example: blend
        /// time 2 s, 0.5 s in gives weight 0.25.
        /// </summary>
        private void UpdateCameraVolumeOverride()
        {
            CameraVolume volumeOverride;

            if (CameraVolumes != null && CameraVolumes.Count > 0)
            {
                volumeOverride = CameraVolumes[CameraVolumes.Count - 1];

                m_cameraVolumeBlendElapsed += Time.unscaledDeltaTime;
                m_cameraVolumeBlendElapsed = Mathf.Min(m_cameraVolumeBlendElapsed, m_cameraVolumeBlendTime);

                m_cameraVolumeOverrideForward = volumeOverride.Forward;
                m_cameraVolumeOverrideMinDistance = volumeOverride.MinDistance;
                m_cameraVolumeOverrideMaxDistance = volumeOverride.MaxDistance;
                m_cameraVolumeOverrideMinHorizontalDegrees = volumeOverride.MinHorizontalDegrees;
                m_cameraVolumeOverrideMaxHorizontalDegrees = volumeOverride.MaxHorizontalDegrees;
                m_cameraVolumeOverrideMinVerticalDegrees = volumeOverride.MinVerticalDegrees;
                m_cameraVolumeOverrideMaxVerticalDegrees = volumeOverride.MaxVerticalDegrees;
            }
            else
            {
                m_cameraVolumeBlendElapsed -= Time.unscaledDeltaTime;
                m_cameraVolumeBlendElapsed = Mathf.Max(m_cameraVolumeBlendElapsed, 0f);
            }

            float blend = m_cameraVolumeBlendElapsed / m_cameraVolumeBlendTime;

            m_pivotForward = Vector3.Lerp(m_pivotForward, m_cameraVolumeOverrideForward, blend);
            m_minDistance = Mathf.Lerp(m_minDistance, m_cameraVolumeOverrideMinDistance, blend);
            m_maxDistance = Mathf.Lerp(m_maxDistance, m_cameraVolumeOverrideMaxDistance, blend);
            m_minHorizontalRotaionOffset = Mathf.Lerp(m_minHorizontalRotaionOffset, m_cameraVolumeOverrideMinHorizontalDegrees, blend);
            m_maxHorizontalRotaionOffset = Mathf.Lerp(m_maxHorizontalRotaionOffset, m_cameraVolumeOverrideMaxHorizontalDegrees, blend);
            m_minVerticalRotaionOffset = Mathf.Lerp(m_minVerticalRotaionOffset, m_cameraVolumeOverrideMinVerticalDegrees, blend);
            m_maxVerticalRotaionOffset = Mathf.Lerp(m_maxVerticalRotaionOffset, m_cameraVolumeOverrideMaxVerticalDegrees, blend);
        }

        /// <summary>
        /// Rebuilds the 2D points and triangulates them; with fewer than three pivots the previous
        /// arrays are left in place.
        /// </summary>
        private void UpdatePivotMesh()
        {
            if (m_cameraPivots.Count < 3)
                return;

            // Uses each pivot's cached Position2D, so moving a pivot only takes effect after
            // UpdatePosition2D and a rebuild.
            m_pivotVertices2D = new Vector2[m_cameraPivots.Count];

            for (int i = 0; i < m_pivotVertices2D.Length; ++i)
            {
                m_pivotVertices2D[i] = m_cameraPivots[i].Position2D;
            }

            m_pivotIndices = DelaunayTriangulator2D.TriangulatePolygon(m_pivotVertices2D);
        }

        /// <summary>
        /// Points depth of field at the override transform if one is set, else at the generated
        /// focal point.
        /// </summary>
        private void UpdateDOF()
        {
            if (m_depthOfField != null)
            {
                // The Unity object truth test also treats a destroyed override as absent.
                if (m_focalPointTransformOverride)
                {
                    m_depthOfField.focus.transform = m_focalPointTransformOverride;
                }
                else
                {
                    m_depthOfField.focus.transform = m_focalPointTransform;
                }
            }
        }

        /// <summary>
        /// Each plane receives this camera and they run in list order, after the pose is built and
        /// before the collision check.
        /// </summary>
        private void ConstrainCameraTargetByPlanes()
        {
            for (int i = 0; i < m_restrictionPlanes.Count; ++i)
            {
                m_restrictionPlanes[i].Constrain(this);
            }
        }

        /// <summary>
        /// Planes edit the raw box in place by reference, before it is smoothed and framed.
        /// </summary>
        private void ConstrainBoundingBoxByPlanes()
        {
            for (int i = 0; i < m_boundingBoxRestrictionPlanes.Count; ++i)
            {
                m_boundingBoxRestrictionPlanes[i].Constrain(ref m_bounds);
            }
        }

        /// <summary>
        /// Casts from the aim centre toward the target position, out to m_maxDistance, against the
        /// configured layers; on a hit the camera moves to the hit point pushed 0.75 units off the
        /// surface along its normal.
        /// </summary>
        private void ConstrainCameraTargetByCollision()
        {
            if (m_enableCollisionRestriction == false)
                return;

            Vector3 from = m_targetBounds.center;
            Vector3 to = m_targetCameraPosition - m_targetBounds.center;

            RaycastHit hit;
            if (Physics.Raycast(from, to, out hit, m_maxDistance, m_collisionRestrictionLayer))
            {
                m_targetCameraPosition = hit.point + (hit.normal * 0.75f);
            }
        }

        /// <summary>
        /// If anything on any layer lies along the ray from the aim centre toward the target
        /// position, the yaw offset snaps to the limit on the side it already leans, with zero
        /// counting as the positive side.
        /// </summary>
        private void ResolveCameraOcclusion()
        {
            Vector3 from = m_targetBounds.center;
            Vector3 to = m_targetCameraPosition - m_targetBounds.center;

            RaycastHit hit;
            if (Physics.Raycast(from, to, out hit, m_maxDistance))
            {
                if (m_orbitOffsetAnglesEuler.y >= 0f)
                {
                    m_orbitOffsetAnglesEuler.y = m_maxHorizontalRotaionOffset;
                }
                else
                {
                    m_orbitOffsetAnglesEuler.y = m_minHorizontalRotaionOffset;
                }
            }
        }

        /// <summary>
        /// Example: player at the origin, camera at (0,0,-10) and 0.35 put the listener at
        /// (0,0,-3.5).
        /// </summary>
        private void UpdateListener()
        {
            if (m_listener)
            {
                if (m_playerTarget)
                {
                    m_listener.transform.position = Vector3.Lerp(m_playerTarget.transform.position, transform.position, m_listenerDistancePercentageToCamera);
                }
                else
                {
                    m_listener.transform.position = Vector3.Lerp(m_targetBounds.center, transform.position, m_listenerDistancePercentageToCamera);
                }
            }
        }

        /// <summary>
        /// Runs after overrides, so modifiers act on the final pose, in registration order.
        /// </summary>
        private void ApplyCameraModifiers()
        {
            for (int i = 0; i < m_cameraModifiers.Count; ++i)
            {
                m_cameraModifiers[i].Apply(transform);
            }
        }

        /// <summary>
        /// Eases the transform toward the override pose, or back from the last override, by real
        /// time since the override changed. t is not clamped here, but Slerp and Lerp clamp it to
        /// 1. Example: ease 0.5 s and 0.25 s elapsed gives t = 0.5.
        /// </summary>
        private void ApplyOverrides()
        {
            float t = 1f;
            if (InstantBlend == false && m_easeDuration > 0)
            {
                t = (Game.RealTime - m_overrideTime) / m_easeDuration;
            }

            // With a fixed start pose the ease runs from that pose; this branch does nothing when
            // no override is active.
            if (m_blendFrom != null)
            {
                if (m_overrideCamera != null)
                {
                    transform.rotation = Quaternion.Slerp(m_blendFrom.Rotation, m_overrideCamera.Rotation, t);
                    transform.position = Vector3.Lerp(m_blendFrom.Position, m_overrideCamera.Position, t);
                }
            }
            else
            {
                if (m_overrideCamera != null)
                {
                    // The start is the follow pose computed earlier this frame, so the ease moves
                    // from where the camera would otherwise be.
                    transform.rotation = Quaternion.Slerp(transform.rotation, m_overrideCamera.Rotation, t);
                    transform.position = Vector3.Lerp(transform.position, m_overrideCamera.Position, t);
                }
                else if (m_lastOverrideCamera != null)
                {
                    // Reversed order: t = 0 shows the old override pose and t = 1 the normal
                    // follow pose; the field clears once the ease-out finishes.
                    transform.rotation = Quaternion.Slerp(m_lastOverrideCamera.Rotation, transform.rotation, t);
                    transform.position = Vector3.Lerp(m_lastOverrideCamera.Position, transform.position, t);

                    if (t >= 1f)
                    {
                        m_lastOverrideCamera = null;
                    }
                }
            }
        }

        /// <summary>
        /// Installs a CameraBlend as the active camera while its enumerator runs, forwarding each
        /// yielded value to Unity, then installs a_to; a zero or negative duration goes straight to
        /// a_to. This overload uses the inspector ease types.
        /// </summary>
        private IEnumerator Blend(ICameraProperties a_from, ICameraProperties a_to, float a_duration)
        {
            if (a_duration > 0)
            {
                CameraBlend blend = new CameraBlend();
                m_activeCamera = blend;

                IEnumerator blendEnumerator = blend.Do(a_from, a_to, a_duration, m_positionEaseType, m_rotationEaseType, m_fovEaseType);

                while (blendEnumerator.MoveNext())
                {
                    yield return blendEnumerator.Current;
                }
            }

            m_activeCamera = a_to;
        }

        /// <summary>
        /// Same as the overload above, but with ease types taken from the definition being blended
        /// to.
        /// </summary>
        private IEnumerator Blend(ICameraProperties a_from, ICameraProperties a_to, float a_duration, GoEaseType a_positionEaseType, GoEaseType a_rotationEaseType, GoEaseType a_fovEaseType)
        {
            if (a_duration > 0)
            {
                CameraBlend blend = new CameraBlend();
                m_activeCamera = blend;

                IEnumerator blendEnumerator = blend.Do(a_from, a_to, a_duration, a_positionEaseType, a_rotationEaseType, a_fovEaseType);

                while (blendEnumerator.MoveNext())
                {
                    yield return blendEnumerator.Current;
                }
            }

            m_activeCamera = a_to;
        }

        /// <summary>
        /// Fills a caller-supplied array of at least six entries with frustum planes without
        /// allocating. On first use it looks up a non-public static GeometryUtility method by
        /// reflection, binds it to a delegate and caches that; if lookup or binding fails it
        /// throws.
        /// </summary>
        public static void CalculateFrustumPlanesNoAlloc(Plane[] planes, Matrix4x4 worldToProjectMatrix)
        {
            if (planes == null)
            {
                throw new System.ArgumentNullException("planes");
            }

            if (planes.Length < 6)
            {
                throw new System.ArgumentException("Output array must be at least 6 in length.", "planes");
            }

            if (s_calculateFrustumPlanes_Imp == null)
            {
                var method = typeof(GeometryUtility).GetMethod("Internal_ExtractPlanes", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static, null, new System.Type[] { typeof(Plane[]), typeof(Matrix4x4) }, null);

                if (method == null)
                {
                    throw new System.Exception("Failed to reflect internal method. Your Unity version may not contain the presumed named method in GeometryUtility.");
                }

                s_calculateFrustumPlanes_Imp = System.Delegate.CreateDelegate(typeof(System.Action<Plane[], Matrix4x4>), method) as System.Action<Plane[], Matrix4x4>;

                if (s_calculateFrustumPlanes_Imp == null)
                {
                    throw new System.Exception("Failed to reflect internal method. Your Unity version may not contain the presumed named method in GeometryUtility.");
                }
            }

            s_calculateFrustumPlanes_Imp(planes, worldToProjectMatrix);
        }

        /// <summary>
        /// Cached delegate shared by all instances; null until the first call.
        /// </summary>
        private static System.Action<Plane[], Matrix4x4> s_calculateFrustumPlanes_Imp;

        /// <summary>
        /// Modifiers are applied each frame in ApplyCameraModifiers; Remove drops the first
        /// matching entry.
        /// </summary>
        public void Add(ICameraModifier a_modifier)
        {
            m_cameraModifiers.Add(a_modifier);
        }

        public void Remove(ICameraModifier a_modifier)
        {
            m_cameraModifiers.Remove(a_modifier);
        }

        /// <summary>
        /// Reused by the brute-force framing search for the eight box corners.
        /// </summary>
        private Vector3[] boundingBoxVertsWorldSpace = new Vector3[8];

        /// <summary>
        /// Editor debug drawing: yellow marks the secondary centre, red the aim box and its centre,
        /// blue spheres each target's radius, and blue lines the pivot triangles.
        /// </summary>
        private void OnDrawGizmos()
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere(m_secondaryCoG, 0.5f);

            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(m_targetBounds.center, 0.5f);

            Gizmos.color = Color.red;
            Gizmos.DrawWireCube(m_targetBounds.center, m_targetBounds.size);

            for (int i = 0; i < m_targets.Count; ++i)
            {
                Gizmos.color = Color.blue;
                Gizmos.DrawWireSphere(m_targets[i].transform.position, m_targets[i].Radius);
            }

            if (m_pivotIndices == null || m_pivotIndices.Length == 0)
            {
                return;
            }

            // Triangles are drawn at the pivots' current 3D positions, which can differ from the
            // cached 2D points used for lookup.
            for (int i = 0; i < m_pivotIndices.Length; i += 3)
            {
                DrawTriangle(m_cameraPivots[m_pivotIndices[i]].transform.position, m_cameraPivots[m_pivotIndices[i + 1]].transform.position, m_cameraPivots[m_pivotIndices[i + 2]].transform.position);
            }
        }

        /// <summary>
        /// Draws one triangle outline in blue.
        /// </summary>
        private void DrawTriangle(Vector3 a_vertexA, Vector3 a_vertexB, Vector3 a_vertexC)
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawLine(a_vertexA, a_vertexB);
            Gizmos.DrawLine(a_vertexB, a_vertexC);
            Gizmos.DrawLine(a_vertexC, a_vertexA);
        }
    }
}
