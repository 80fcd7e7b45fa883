/*
 * Loads the asset bundles listed under "ui_decision" into a ResourceCache, driven by the base
 * class's state stack. SetData pushes the load state, which requests the bundles, waits while the
 * cache runs, then sets the load flag and pops itself. Callers poll GetLoadFlg and take the
 * resources from GetCache.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pluto.Sortie
{
	public class SortieBundleLoad : ScenePlutoBase
	{
		private bool _LoadFlg;

		private ResourceCache _cache = new ResourceCache();

		// Use this for initialization
		protected override void Start()
		{
			_LoadFlg = false;
		}
		// Update is called once per frame
		protected override void Update()
		{
			base.Update();
			_cache.Update();
		}

		/******************************************/
		public void SetData()
		{
			// 自前ステートマシーンの登録
			_stateStack.Push(_StateLoad);
		}

		/******************************************/
		/*!
		 * @brief phase : リソースのロード
		 */
		StateStack.Result _StateLoad()
		{
			// デフォルトの返値として無限ループ
			StateStack.Result ret = StateStack.Result.Yield;
			// Phase 0 starts the request and moves to 1. The callback jumps to 2 whether the load
			// succeeded or failed, so _LoadFlg means the load finished, not that it succeeded.
			if (_stateStack.Phase == 0)
			{
				String[] filterStrings = new String[] {"ui_decision"};
				List<GameData.AssetInfo> assetInfos = Director.GameData.CollectAssetInfoWithStrings(filterStrings);

				// 次ロード開始
				_stateStack.Phase++;
				// request
				_cache.RequestAssetBundle(assetInfos, ResourceCache.LoadTypes.All, ResourceCache.Dependencies.No, (bool result) =>
				                          {
					if (result)
					{
						GameHelper.Log("*** debug *** Sortie Resource load success.");
					}
					else
					{
						GameHelper.Log("*** debug *** Sortie Resource load failure.");
					}

					_stateStack.Phase = 2;
					// The lambda captures ret. It changes this call's return value only if the
					// callback runs before RequestAssetBundle returns; otherwise the call returns
					// Yield.
					ret = StateStack.Result.Continue;

				});
			}
			else if (_stateStack.Phase == 1)
			{
				// リソースを前倒しでロード
				_cache.Update();
			}
			else if (_stateStack.Phase == 2)
			{
				// 完了
				_LoadFlg = true;

				// Pops this state so it stops running once the load flag is set.
				_stateStack.Pull();
			}
			return ret;
		}

		public ResourceCache GetCache()
		{
			return _cache;
		}

		public bool GetLoadFlg()
		{
			return _LoadFlg;
		}
	}
}
