/*
 * Model for one asset bundle catalog row, filled from a server dictionary by parse; the path,
 * version and type keys are required, and a missing key or non-numeric version or type throws.
 */
using System;
using UnityLibs;
using System.Collections.Generic;
using static gv;

namespace Pluto.Model
{
	public class AssetBundleCatalog : ModelBase
	{
		public string Path { get; private set; }
		public int Version { get; private set; }
		public AssetBundleType Type { get; private set; }
		
		public override void parse(Dictionary<string, object> param)
		{
			checkDelete(param);
			
			Path = param["path"].ToString();
			Version = int.Parse(param["version"].ToString());
			Type = (AssetBundleType)(Int64.Parse(param["type"].ToString()));
		}
		
		public override void decode()
		{
		}
		
		public override string TableName {
			get {
				return "asset_bundle_catalog";
			}
		}
		
	}
}
