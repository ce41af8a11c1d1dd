// Stand-in for the engine's UnityEngine.ComputeShader and ComputeBuffer: kernels, bindings and buffer contents kept as state; nothing is dispatched to a GPU.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class ComputeShader : Object
    {
        private readonly List<string> m_kernels = new List<string>();
        private readonly Dictionary<string, object> m_bindings = new Dictionary<string, object>();

        public int FindKernel(string a_name)
        {
            int index = m_kernels.IndexOf(a_name);
            if (index < 0)
            {
                m_kernels.Add(a_name);
                index = m_kernels.Count - 1;
            }
            return index;
        }

        public void SetBuffer(int a_kernelIndex, string a_name, ComputeBuffer a_buffer)
        {
            m_bindings[a_kernelIndex + ":" + a_name] = a_buffer;
        }

        public void SetTexture(int a_kernelIndex, string a_name, Texture a_texture)
        {
            m_bindings[a_kernelIndex + ":" + a_name] = a_texture;
        }

        public void SetVector(string a_name, Vector4 a_value)
        {
            m_bindings[a_name] = a_value;
        }

        /// <summary>
        /// Nothing runs here, whereas Unity runs the kernel on the GPU, so a buffer read back with
        /// GetData still holds the zeros it was created with.
        /// </summary>
        public void Dispatch(int a_kernelIndex, int a_threadGroupsX, int a_threadGroupsY, int a_threadGroupsZ)
        {
        }
    }

    public sealed class ComputeBuffer : IDisposable
    {
        private byte[] m_data;

        public ComputeBuffer(int a_count, int a_stride)
        {
            count = a_count;
            stride = a_stride;
            m_data = new byte[a_count * a_stride];
        }

        public int count { get; }
        public int stride { get; }

        public void GetData(Array a_data)
        {
            Buffer.BlockCopy(m_data, 0, a_data, 0, Math.Min(m_data.Length, Buffer.ByteLength(a_data)));
        }

        public void Release()
        {
            m_data = new byte[0];
        }

        public void Dispose()
        {
            Release();
        }
    }
}
