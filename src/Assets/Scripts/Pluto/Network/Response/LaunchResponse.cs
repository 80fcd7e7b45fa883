/*
 * Parses the launch reply into asset bundle catalogs, a skip flag and a latest version, then hands
 * itself to OnLaunch with all three set.
 */
using System.Collections.Generic;
using Pluto.Model;
using SylaVo.Extensions;
using UnityEngine;

namespace Pluto.Network
{
	public class LaunchResponse
	{
		public LaunchResponse (LaunchListener.IEventListener listener, Dictionary<string, object> response)
		{
			// asset_bundle must be present and must be a list. Entries are parsed in order, so
			// index i of the array matches entry i of the reply.
			var nodes = response ["asset_bundle"] as List<object>;
			AssetBundle = new AssetBundleCatalog[nodes.Count];
			for (var i = 0; i < nodes.Count; i++) {
				AssetBundle [i] = createAssetBundleCatalog (nodes [i] as Dictionary<string, object>);
			}
			
			// A missing is_skip means false. When present, its text must parse as a bool, such as
			// "True" or "false".
			IsSkip = response.ContainsKey ("is_skip") && bool.Parse (response ["is_skip"].ToString ());
			LatestVersion = response.GetStringOptional ("latest_version", string.Empty);
			listener.OnLaunch (this);
		}

		public AssetBundleCatalog[] AssetBundle { get; set; }

		public bool IsSkip { get; set; }

		public string LatestVersion { get; private set; }

		private AssetBundleCatalog createAssetBundleCatalog (Dictionary<string, object> node)
		{
			AssetBundleCatalog assetBundleCatalog = new AssetBundleCatalog ();
			assetBundleCatalog.parse (node);
			return assetBundleCatalog;
		}
	}
}
