// Stand-in for the engine's UnityEngine.Camera: view settings kept as state, projections computed from the transform; nothing renders.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum CameraType
    {
        Game = 1,
        SceneView = 2,
        Preview = 4,
        VR = 8,
        Reflection = 16
    }

    public enum CameraEvent
    {
        BeforeDepthTexture,
        AfterDepthTexture,
        BeforeDepthNormalsTexture,
        AfterDepthNormalsTexture,
        BeforeGBuffer,
        AfterGBuffer,
        BeforeLighting,
        AfterLighting,
        BeforeFinalPass,
        AfterFinalPass,
        BeforeForwardOpaque,
        AfterForwardOpaque,
        BeforeImageEffectsOpaque,
        AfterImageEffectsOpaque,
        BeforeSkybox,
        AfterSkybox,
        BeforeForwardAlpha,
        AfterForwardAlpha,
        BeforeImageEffects,
        AfterImageEffects,
        AfterEverything,
        BeforeReflections,
        AfterReflections,
        BeforeHaloAndLensFlares,
        AfterHaloAndLensFlares
    }

    public enum RenderingPath
    {
        UsePlayerSettings = -1,
        VertexLit = 0,
        Forward = 1,
        DeferredLighting = 2,
        DeferredShading = 3
    }

    public class Camera : Behaviour
    {
        private static readonly List<Camera> s_cameras = new List<Camera>();

        private readonly Dictionary<CameraEvent, List<CommandBuffer>> m_commandBuffers = new Dictionary<CameraEvent, List<CommandBuffer>>();
        private float m_aspect = -1f;
        private Rect m_rect = new Rect(0f, 0f, 1f, 1f);
        private Shader m_replacementShader;
        private string m_replacementTag;

        public Camera()
        {
            s_cameras.Add(this);
        }

        public static Camera current { get; internal set; }

        public static Camera main
        {
            get
            {
                foreach (Camera camera in allCameras)
                {
                    if (camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public static Camera[] allCameras
        {
            get
            {
                s_cameras.RemoveAll(a_camera => a_camera == null);
                List<Camera> result = new List<Camera>();
                foreach (Camera camera in s_cameras)
                {
                    if (camera.isActiveAndEnabled)
                    {
                        result.Add(camera);
                    }
                }
                result.Sort((a_left, a_right) => a_left.depth.CompareTo(a_right.depth));
                return result.ToArray();
            }
        }

        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public RenderTexture targetTexture { get; set; }
        public bool allowHDR { get; set; } = true;
        public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;
        public CameraType cameraType { get; set; } = CameraType.Game;

        public RenderingPath actualRenderingPath
        {
            // In this stub UsePlayerSettings always resolves to Forward, while Unity resolves it
            // from the project's graphics settings and what the hardware supports.
            get { return renderingPath == RenderingPath.UsePlayerSettings ? RenderingPath.Forward : renderingPath; }
        }

        public Rect rect
        {
            get { return m_rect; }
            set { m_rect = value; }
        }

        public Rect pixelRect
        {
            get
            {
                float width = targetTexture != null ? targetTexture.width : Screen.width;
                float height = targetTexture != null ? targetTexture.height : Screen.height;
                return new Rect(m_rect.x * width, m_rect.y * height, m_rect.width * width, m_rect.height * height);
            }
            set
            {
                float width = targetTexture != null ? targetTexture.width : Screen.width;
                float height = targetTexture != null ? targetTexture.height : Screen.height;
                m_rect = new Rect(value.x / width, value.y / height, value.width / width, value.height / height);
            }
        }

        public float aspect
        {
            get
            {
                if (m_aspect > 0f)
                {
                    return m_aspect;
                }
                Rect pixels = pixelRect;
                return pixels.height > 0f ? pixels.width / pixels.height : 1f;
            }
            set { m_aspect = value; }
        }

        public void ResetAspect()
        {
            m_aspect = -1f;
        }

        /// <summary>
        /// This stub has no setter and always rebuilds the matrix from the view settings, unlike
        /// Unity, where a script may assign a custom projection that holds until
        /// ResetProjectionMatrix is called.
        /// </summary>
        public Matrix4x4 projectionMatrix
        {
            get
            {
                Matrix4x4 matrix = Matrix4x4.identity;
                float depthRange = farClipPlane - nearClipPlane;
                if (orthographic)
                {
                    matrix.SetRow(0, new Vector4(1f / (orthographicSize * aspect), 0f, 0f, 0f));
                    matrix.SetRow(1, new Vector4(0f, 1f / orthographicSize, 0f, 0f));
                    matrix.SetRow(2, new Vector4(0f, 0f, -2f / depthRange, -(farClipPlane + nearClipPlane) / depthRange));
                    matrix.SetRow(3, new Vector4(0f, 0f, 0f, 1f));
                }
                else
                {
                    float cot = 1f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
                    matrix.SetRow(0, new Vector4(cot / aspect, 0f, 0f, 0f));
                    matrix.SetRow(1, new Vector4(0f, cot, 0f, 0f));
                    matrix.SetRow(2, new Vector4(0f, 0f, -(farClipPlane + nearClipPlane) / depthRange, -2f * farClipPlane * nearClipPlane / depthRange));
                    matrix.SetRow(3, new Vector4(0f, 0f, -1f, 0f));
                }
                return matrix;
            }
        }

        /// <summary>
        /// This stub has no setter and always rebuilds the matrix from the transform, unlike Unity,
        /// where a script may assign a custom view matrix that holds until ResetWorldToCameraMatrix
        /// is called.
        /// </summary>
        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                Vector3 position = transform.position;
                Quaternion rotation = transform.rotation;
                Vector3 right = rotation * Vector3.right;
                Vector3 up = rotation * Vector3.up;
                Vector3 forward = rotation * Vector3.forward;
                Matrix4x4 matrix = Matrix4x4.identity;
                matrix.SetRow(0, new Vector4(right.x, right.y, right.z, -Vector3.Dot(right, position)));
                matrix.SetRow(1, new Vector4(up.x, up.y, up.z, -Vector3.Dot(up, position)));
                matrix.SetRow(2, new Vector4(-forward.x, -forward.y, -forward.z, Vector3.Dot(forward, position)));
                matrix.SetRow(3, new Vector4(0f, 0f, 0f, 1f));
                return matrix;
            }
        }

        public Vector3 WorldToViewportPoint(Vector3 a_position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (a_position - transform.position);
            float halfHeight = HalfHeightAt(local.z);
            float halfWidth = halfHeight * aspect;
            return new Vector3(0.5f + 0.5f * local.x / halfWidth, 0.5f + 0.5f * local.y / halfHeight, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 a_position)
        {
            float halfHeight = HalfHeightAt(a_position.z);
            float halfWidth = halfHeight * aspect;
            Vector3 local = new Vector3((a_position.x * 2f - 1f) * halfWidth, (a_position.y * 2f - 1f) * halfHeight, a_position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 a_position)
        {
            Vector3 viewport = WorldToViewportPoint(a_position);
            Rect pixels = pixelRect;
            return new Vector3(pixels.x + viewport.x * pixels.width, pixels.y + viewport.y * pixels.height, viewport.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 a_position)
        {
            Rect pixels = pixelRect;
            Vector3 viewport = new Vector3((a_position.x - pixels.x) / pixels.width, (a_position.y - pixels.y) / pixels.height, a_position.z);
            return ViewportToWorldPoint(viewport);
        }

        public void SetReplacementShader(Shader a_shader, string a_replacementTag)
        {
            m_replacementShader = a_shader;
            m_replacementTag = a_replacementTag;
        }

        public void ResetReplacementShader()
        {
            m_replacementShader = null;
            m_replacementTag = null;
        }

        public void AddCommandBuffer(CameraEvent a_event, CommandBuffer a_buffer)
        {
            List<CommandBuffer> buffers;
            if (!m_commandBuffers.TryGetValue(a_event, out buffers))
            {
                buffers = new List<CommandBuffer>();
                m_commandBuffers[a_event] = buffers;
            }
            buffers.Add(a_buffer);
        }

        public void RemoveCommandBuffer(CameraEvent a_event, CommandBuffer a_buffer)
        {
            List<CommandBuffer> buffers;
            if (m_commandBuffers.TryGetValue(a_event, out buffers))
            {
                buffers.RemoveAll(a_item => a_item == a_buffer);
            }
        }

        private float HalfHeightAt(float a_distance)
        {
            return orthographic ? orthographicSize : a_distance * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        }
    }
}
