/*
 * Gathers device and graphics details from Unity's SystemInfo into a Hashtable keyed by snake_case
 * names, and supplies a device identifier that is cached in PlayerPrefs. toHashtable calls
 * GetDeviceUID for its identifier entry and logs that value, so each call may read and write
 * PlayerPrefs. Because this class shares its name with UnityEngine.SystemInfo, every engine value
 * is written with the full namespace.
 */
using UnityEngine;
using System.Collections;

namespace Pluto
{
	public class SystemInfo
	{
		/// <summary>
		/// GetDeviceUID returns an identifier equal to this string but never stores it in
		/// PlayerPrefs.
		/// </summary>
		public const string MD5_ZERO = "cd9e459ea708a948d5c2f5a6ca8838cf";

		public static string GetDeviceUID ()
		{
			// A missing key reads back as the empty string, which sends control to the engine
			// lookup below.
			string uid = PlayerPrefs.GetString ("device_unique_identifier");
			if (uid == string.Empty) {
				uid = UnityEngine.SystemInfo.deviceUniqueIdentifier;
				// When the engine reports MD5_ZERO, the value is still returned but not cached, so
				// the next call queries the engine again instead of reusing it.
				if (SystemInfo.MD5_ZERO != uid) {
					PlayerPrefs.SetString ("device_unique_identifier", uid);
				}
			}
			return uid;
		}

		public static Hashtable toHashtable ()
		{
			Hashtable ht = new Hashtable ();

			ht ["device_model"] = UnityEngine.SystemInfo.deviceModel;
			ht ["device_name"] = UnityEngine.SystemInfo.deviceName;
			// Reads or fills the PlayerPrefs cache, so building the table can write to
			// preferences.
			ht ["device_unique_identifier"] = GetDeviceUID ();
			Logger.info ("device_unique_identifier -> " + ht ["device_unique_identifier"]);

			ht ["graphics_device_id"] = UnityEngine.SystemInfo.graphicsDeviceID;
			ht ["graphics_device_name"] = UnityEngine.SystemInfo.graphicsDeviceName;
			ht ["graphics_device_vendor"] = UnityEngine.SystemInfo.graphicsDeviceVendor;
			ht ["graphics_device_vendor_id"] = UnityEngine.SystemInfo.graphicsDeviceVendorID;
			ht ["graphics_device_version"] = UnityEngine.SystemInfo.graphicsDeviceVersion;
			ht ["graphics_memory_size"] = UnityEngine.SystemInfo.graphicsMemorySize;
			ht ["graphics_pixel_fillrate"] = UnityEngine.SystemInfo.graphicsPixelFillrate;
			ht ["graphics_shader_level"] = UnityEngine.SystemInfo.graphicsShaderLevel;

			ht ["npot_support"] = UnityEngine.SystemInfo.npotSupport;

			ht ["operating_system"] = UnityEngine.SystemInfo.operatingSystem;

			ht ["processor_count"] = UnityEngine.SystemInfo.processorCount;
			ht ["processor_type" ] = UnityEngine.SystemInfo.processorType;

			ht ["supported_render_target_count"] = UnityEngine.SystemInfo.supportedRenderTargetCount;
			ht ["supports_3d_textures"] = UnityEngine.SystemInfo.supports3DTextures;
			ht ["supports_accelerometer"] = UnityEngine.SystemInfo.supportsAccelerometer;
			ht ["supports_compute_shaders"] = UnityEngine.SystemInfo.supportsComputeShaders;
			ht ["supports_gyroscope"] = UnityEngine.SystemInfo.supportsGyroscope;
			ht ["supports_image_effects"] = UnityEngine.SystemInfo.supportsImageEffects;
			ht ["supports_instancing"] = UnityEngine.SystemInfo.supportsInstancing;
			ht ["supports_location_service"] = UnityEngine.SystemInfo.supportsLocationService;
			ht ["supports_render_textures"] = UnityEngine.SystemInfo.supportsRenderTextures;
			ht ["supports_render_to_cubemap"] = UnityEngine.SystemInfo.supportsRenderToCubemap ;
			ht ["supports_shadows"] = UnityEngine.SystemInfo.supportsShadows ;
			ht ["supports_stencil"] = UnityEngine.SystemInfo.supportsStencil;
			ht ["supports_vibration"] = UnityEngine.SystemInfo.supportsVibration;

			ht ["system_memory_size"] = UnityEngine.SystemInfo.systemMemorySize;

			return ht;
		}
	}
}
