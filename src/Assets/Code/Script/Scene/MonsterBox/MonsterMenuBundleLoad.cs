/*
 * Loads the two asset bundles the monster menu needs through its own ResourceCache, driven by the
 * StateStack inherited from ScenePlutoBase. SetData pushes _StateLoad. Phase 0 requests the
 * bundles, phase 1 keeps the cache updating, and the load callback moves to phase 2. Phase 2 sets
 * the load flag and pops the state. Callers can poll GetLoadFlg and read the bundles through
 * GetCache.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Pluto
{
namespace Menu
{
	public class MonsterMenuBundleLoad : ScenePlutoBase
	{
		/// <summary>
		/// Becomes true in phase 2, which the callback reaches on success and on failure alike, so
		/// it marks that loading ended, not that it succeeded.
		/// </summary>
		private bool						_LoadFlg;
		private ResourceCache				_cache = new ResourceCache();

		// Constractor
		public MonsterMenuBundleLoad() : base()
		{
		}

		//-----------------------------------------------------------------------------
		//  Use this for initialization
		//-----------------------------------------------------------------------------
		protected override void Start()
		{
			// ロードフラグの初期化
			_LoadFlg = false;
		}

		//-----------------------------------------------------------------------------
		//  Update is called once per frame
		//-----------------------------------------------------------------------------
		protected override void Update()
		{
			base.Update();
			// The cache is updated on every frame, and again inside phase 1 of the load state.
			_cache.Update();
		}

		//-----------------------------------------------------------------------------
		//  外部からロード開始
		//-----------------------------------------------------------------------------
		public void	SetData()
		{
			// The load starts only after this push; Start leaves the flag false until then.
			_stateStack.Push(_StateLoad);
		}

		/// <summary>
		///  ロード.
		/// </summary>
		private StateStack.Result _StateLoad()
		{
			// result is a captured local, so the callback's Continue affects the return value only
			// when the callback runs before this call returns.
			var result = StateStack.Result.Yield;
			if(_stateStack.Phase == 0)
			{
				string[] keys = {
								"ui_composition",
								"ui_decision"
								};

				List<GameData.AssetInfo> want_load_assets = Director.GameData.CollectAssetInfoWithStrings(keys);
				// Phase goes to 1 before the request, so a callback that runs immediately can
				// still set Phase to 2 without being overwritten.
				_stateStack.Phase++;
				_cache.RequestAssetBundle(
					want_load_assets, 
					ResourceCache.LoadTypes.All, 
					ResourceCache.Dependencies.No,
					delegate(bool r) { // -> Phase 2
					if(r){ GameHelper.Log("*** debug *** Monster menu Resource load success."); }
					else { GameHelper.Log("*** debug *** Monster menu Resource load failure."); }
					// Both outcomes only log and then move on to phase 2.
					_stateStack.Phase = 2; result = StateStack.Result.Continue;
				});
			}
			else if(_stateStack.Phase == 1)
			{
				// Waits here, updating the cache, until the callback switches Phase to 2.
				_cache.Update();
			}
			else if(_stateStack.Phase == 2)
			{
				_LoadFlg = true;
				// Sets the flag, then pulls this state off the stack.
				_stateStack.Pull();
			}
			return result;
		}
		
		/// <summary>
		/// Gets the cache.
		/// </summary>
		/// <returns>The cache.</returns>
		public ResourceCache GetCache()
		{
			return _cache;
		}
		
		/// <summary>
		/// Gets the load flg.
		/// </summary>
		/// <returns>The load flg.</returns>
		public bool GetLoadFlg()
		{
			return _LoadFlg;
		}
	}
}
}
