// Stand-in for the engine's UnityEngine.Rendering.CommandBuffer and RenderTargetIdentifier: commands accepted and dropped; nothing is rendered.
using System;

namespace UnityEngine.Rendering
{
    public struct RenderTargetIdentifier
    {
        private readonly BuiltinRenderTextureType m_type;
        private readonly int m_nameId;
        private readonly Texture m_texture;

        public RenderTargetIdentifier(BuiltinRenderTextureType a_type)
        {
            m_type = a_type;
            m_nameId = -1;
            m_texture = null;
        }

        public RenderTargetIdentifier(int a_nameId)
        {
            m_type = BuiltinRenderTextureType.PropertyName;
            m_nameId = a_nameId;
            m_texture = null;
        }

        public RenderTargetIdentifier(Texture a_texture)
        {
            m_type = BuiltinRenderTextureType.None;
            m_nameId = -1;
            m_texture = a_texture;
        }

        public static implicit operator RenderTargetIdentifier(BuiltinRenderTextureType a_type)
        {
            return new RenderTargetIdentifier(a_type);
        }

        public static implicit operator RenderTargetIdentifier(int a_nameId)
        {
            return new RenderTargetIdentifier(a_nameId);
        }

        public static implicit operator RenderTargetIdentifier(Texture a_texture)
        {
            return new RenderTargetIdentifier(a_texture);
        }

        public override string ToString()
        {
            return m_texture != null ? m_texture.name : m_type == BuiltinRenderTextureType.PropertyName ? "NameID " + m_nameId : m_type.ToString();
        }
    }

    /// <summary>
    /// Every method here has an empty body, so no command is ever recorded or run; in Unity each
    /// call appends a command that runs when the buffer is executed, and Dispose frees the buffer.
    /// </summary>
    public class CommandBuffer : IDisposable
    {
        public string name { get; set; } = string.Empty;

        public void Clear()
        {
        }

        public void ClearRenderTarget(bool a_clearDepth, bool a_clearColor, Color a_backgroundColor)
        {
        }

        public void GetTemporaryRT(int a_nameId, int a_width, int a_height)
        {
        }

        public void GetTemporaryRT(int a_nameId, int a_width, int a_height, int a_depthBuffer, FilterMode a_filter, RenderTextureFormat a_format)
        {
        }

        public void ReleaseTemporaryRT(int a_nameId)
        {
        }

        public void Blit(RenderTargetIdentifier a_source, RenderTargetIdentifier a_dest)
        {
        }

        public void Blit(RenderTargetIdentifier a_source, RenderTargetIdentifier a_dest, Material a_material)
        {
        }

        public void SetRenderTarget(RenderTargetIdentifier[] a_colors, RenderTargetIdentifier a_depth)
        {
        }

        public void DrawMesh(Mesh a_mesh, Matrix4x4 a_matrix, Material a_material)
        {
        }

        public void Dispose()
        {
        }
    }
}
