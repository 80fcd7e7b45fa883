// Stand-in for the Unity engine: SystemInfo, read off this machine; there is no graphics device.
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class SystemInfo
    {
        /// <summary>A hex MD5 of this machine's and user's names and the game's data folder: a player with a data
        /// folder of its own (a host, a test) is a device of its own.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string device = Environment.MachineName + "/" + Environment.UserName + "/" + Application.persistentDataPath;
                byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(device));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }

        /// <summary>
        /// In this stub this is the operating system's architecture name, where Unity gives the
        /// device's model.
        /// </summary>
        public static string deviceModel { get { return RuntimeInformation.OSArchitecture.ToString(); } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static int graphicsDeviceID { get { return 0; } }
        public static string graphicsDeviceName { get { return "Null Device"; } }
        public static string graphicsDeviceVendor { get { return string.Empty; } }
        public static int graphicsDeviceVendorID { get { return 0; } }
        public static string graphicsDeviceVersion { get { return string.Empty; } }
        public static int graphicsMemorySize { get { return 0; } }
        public static int graphicsPixelFillrate { get { return 0; } }
        public static int graphicsShaderLevel { get { return 0; } }
        public static NPOTSupport npotSupport { get { return NPOTSupport.None; } }
        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        /// <summary>
        /// In this stub this is the process's architecture name, where Unity gives the processor's
        /// name.
        /// </summary>
        public static string processorType { get { return RuntimeInformation.ProcessArchitecture.ToString(); } }
        public static int supportedRenderTargetCount { get { return 0; } }
        public static bool supports3DTextures { get { return false; } }
        public static bool supportsAccelerometer { get { return false; } }
        public static bool supportsComputeShaders { get { return false; } }
        public static bool supportsGyroscope { get { return false; } }
        public static bool supportsImageEffects { get { return false; } }
        public static bool supportsInstancing { get { return false; } }
        public static bool supportsLocationService { get { return false; } }
        public static bool supportsRenderTextures { get { return false; } }
        public static bool supportsRenderToCubemap { get { return false; } }
        public static bool supportsShadows { get { return false; } }
        public static bool supportsStencil { get { return false; } }
        public static bool supportsVibration { get { return false; } }
        /// <summary>
        /// In this stub this is the memory the .NET garbage collector may use, in megabytes, where
        /// Unity gives the system's memory size.
        /// </summary>
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
    }

    public enum NPOTSupport
    {
        None = 0,
    }
}
