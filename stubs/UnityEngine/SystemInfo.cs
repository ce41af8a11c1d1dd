// Stand-in for the engine's UnityEngine.SystemInfo: machine facts from the runtime; no graphics device (the "Null Device").
using System;
using System.Runtime.InteropServices;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum DeviceType
    {
        Unknown = 0,
        Handheld = 1,
        Console = 2,
        Desktop = 3
    }

    public enum NPOTSupport
    {
        None = 0,
        Restricted = 1,
        Full = 2
    }

    public static class SystemInfo
    {
        public static string deviceModel
        {
            // This gives the OS architecture name, where Unity gives the device's model name.
            get { return RuntimeInformation.OSArchitecture.ToString(); }
        }

        public static string deviceName
        {
            get { return Environment.MachineName; }
        }

        public static DeviceType deviceType
        {
            get { return DeviceType.Desktop; }
        }

        public static string operatingSystem
        {
            get { return RuntimeInformation.OSDescription; }
        }

        public static int processorCount
        {
            get { return Environment.ProcessorCount; }
        }

        public static string processorType
        {
            // This gives the process architecture name, where Unity gives the processor's model
            // name.
            get { return RuntimeInformation.ProcessArchitecture.ToString(); }
        }

        public static int systemMemorySize
        {
            // This is the memory the garbage collector may use, in megabytes; Unity reports the
            // system's physical memory.
            get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
        }

        public static GraphicsDeviceType graphicsDeviceType
        {
            get { return GraphicsDeviceType.Null; }
        }

        public static string graphicsDeviceName
        {
            get { return "Null Device"; }
        }

        public static string graphicsDeviceVendor
        {
            get { return string.Empty; }
        }

        public static string graphicsDeviceVersion
        {
            get { return "NULL 1.0 [1.0]"; }
        }

        public static int graphicsDeviceID
        {
            get { return 0; }
        }

        public static int graphicsDeviceVendorID
        {
            get { return 0; }
        }

        public static int graphicsMemorySize
        {
            get { return 0; }
        }

        public static bool graphicsMultiThreaded
        {
            get { return false; }
        }

        public static int graphicsShaderLevel
        {
            get { return 0; }
        }

        public static int maxTextureSize
        {
            get { return 16384; }
        }

        public static NPOTSupport npotSupport
        {
            get { return NPOTSupport.Full; }
        }

        public static bool supports3DTextures
        {
            get { return false; }
        }

        public static bool supportsComputeShaders
        {
            get { return false; }
        }

        public static bool supportsImageEffects
        {
            get { return false; }
        }

        public static bool supportsInstancing
        {
            get { return false; }
        }

        public static bool supportsMotionVectors
        {
            get { return false; }
        }

        public static bool supportsRenderToCubemap
        {
            get { return false; }
        }

        public static bool supportsShadows
        {
            get { return false; }
        }

        public static bool supportsSparseTextures
        {
            get { return false; }
        }
    }
}
