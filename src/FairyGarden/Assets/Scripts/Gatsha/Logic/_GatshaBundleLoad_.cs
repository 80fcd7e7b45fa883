/*
 * Loads a list of asset bundles into a ResourceCache through a state pushed on the scene's state
 * stack, then exposes the cache and a done flag. SetData adds paths and pushes the load state, and
 * Update advances the cache each frame. The state requests the bundles, waits for the callback,
 * then sets the flag and pops itself.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Pluto;


namespace Pluto.Gatsha
{
	public class GatshaBundleLoad : ScenePlutoBase
	{
		private ResourceCache				_cache		= new ResourceCache();
		/// <summary>
		/// Paths build up across SetData calls and are not cleared after a load, so each later load
		/// requests every earlier path again.
		/// </summary>
		private List<string>				_request	= new List<string>();
		private bool						_LoadFlg	= false;

		//----------------------------------------------------------------------------
		protected override void Start()
		{
			_request.Clear();
			_LoadFlg = false;
		}

		//----------------------------------------------------------------------------
		protected override void Update()
		{
			base.Update();
			_cache.Update();
		}

		//----------------------------------------------------------------------------
		/// <summary>
		///  ロード対象を指定（渡すバンドルパスはAssets以下からの相対パスの文字列配列）
		/// 読み込みの途中でこの関数が呼ばれると、最後に渡したバンドルまで読み込みを行う。
		/// 途中でキャンセルしてやり直しにはならない。以前にもこの
		/// 関数が呼ばれていたら、積み重ねて読み込む。
		/// </summary>
		/// <param name="bundles"></param>
		public void SetData( List<string> bundles )
		{
			_request.AddRange(bundles);

			_stateStack.Push(_StateLoad);
		}

		//----------------------------------------------------------------------------
		StateStack.Result _StateLoad()
		{
			StateStack.Result	result	= StateStack.Result.Yield;
			switch (_stateStack.Phase)
			{
				case 0:
					{
						var a_assets = Director.GameData.CollectAssetInfoWithStrings(_request.ToArray());

						_stateStack.Phase++;
						_cache.RequestAssetBundle(
							a_assets, ResourceCache.LoadTypes.All, ResourceCache.Dependencies.No,
							(r) =>
							{
								if (r)
								{
									_cache.Dump();
									GameHelper.Log("*** debug *** Gatsha Resource load success.");
				
								}
								else
								{
									GameHelper.Log("*** debug *** Gatsha Resource load failure.");
								}

								// Success and failure both lead to phase 2, so _LoadFlg becomes
								// true even when the load failed.
								_stateStack.Phase	= 2;
								// This changes the returned value only if the callback runs before
								// RequestAssetBundle returns; otherwise the state yields, and
								// phase 2 runs on a later step.
								result	= StateStack.Result.Continue;
							}, false
						);
					}
					break;
				case 1:
					_cache.Update();
					break;
				case 2:
					_LoadFlg	= true;
					_cache.Dump();
	 				_stateStack.Pull();
	 				break;
			}
			return result;
		}

		//----------------------------------------
		public ResourceCache GetCache()
		{
			return _cache;
		}
		//----------------------------------------
		public bool GetLoadFlg()
		{
			return _LoadFlg;
		}
	}
}
