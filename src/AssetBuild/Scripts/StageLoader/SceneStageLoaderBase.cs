/*
 * Builds the battle stage as a state procedure run through State. It is skipped outside build
 * mode, instantiates an assigned prefab directly when one is set, and otherwise runs a phased
 * load. Phase 0 clears the stage resource cache and requests the base, area and data bundles
 * together, phase 1 waits for the load callback, phase 2 instantiates the stage and fills in its
 * sprites and materials from the cache, and phase 9 reports the failure. All three serialized
 * asset names must resolve through GameData for any load to happen.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneStageLoaderBase : ScenePlutoBase
{
	// Member for battle editor.
	[SerializeField]
	protected bool _isStageBuild			= true;
	[SerializeField]
	protected string _stageBaseAssetName	= string.Empty;
	[SerializeField]
	protected string _stageAreaAssetName	= string.Empty;
	[SerializeField]
	protected string _stageDataAssetName	= string.Empty;

	protected GameObject _stagePrefab		= null;

	/// <summary>
	/// Returns Continue only on the two early exits, so the stack ticks the state below in the same
	/// update; the phased path always returns Yield, even after it pulls itself.
	/// </summary>
	protected StateStack.Result StateStageLoader()
	{
		if (_isStageBuild == false) {// Except build mode.
			State.Pull();
			return StateStack.Result.Continue;
		}

		if (_stagePrefab != null) {// Enabled in editor mode.
			GameObject go = Instantiate(_stagePrefab) as GameObject;
			go.name = "Stage";
			go.transform.position = Vector3.zero;
			GameHelper.SetLayerToAllGameObjects(go, GameHelper.FieldLayer);
			_stageObjects = GameHelper.CollectGameObjects(go);
			State.Pull();
			return StateStack.Result.Continue;
		}
		
		StateStack.Result r = StateStack.Result.Yield;
		
		ResourceCache cache = Director.StageResource;

		if (State.Phase == 0) {
			// Phase moves to 1 before the request is made, so if the callback sets 2 or 9 during
			// the call, that value is not overwritten afterwards.
			State.Phase = 1;

			if (!cache.IsEmpty) {
				cache.ClearResources();
			}

			GameData data = Director.GameData;
			List<GameData.AssetInfo> assetInfoList = new List<GameData.AssetInfo>();

			GameData.AssetInfo assetInfo = data.FindAssetInfoWithName(this._stageBaseAssetName);
			if (assetInfo != null) {
				assetInfoList.Add (assetInfo);
			}

			assetInfo = data.FindAssetInfoWithName(this._stageAreaAssetName);
			if (assetInfo != null) {
				assetInfoList.Add (assetInfo);
			}

			assetInfo = data.FindAssetInfoWithName(this._stageDataAssetName);
			if (assetInfo != null) {
				assetInfoList.Add (assetInfo);
			}

			// All three names must resolve; with one or two missing, the state is pulled without
			// loading or building a stage.
			if (assetInfoList.Count == 3) {
				cache.RequestAssetBundle(
					assetInfoList, 
					ResourceCache.LoadTypes.All,
					ResourceCache.Dependencies.No,
					(bool result) => 
					{
						if (result) {
							State.Phase = 2;
							GameHelper.Log("Stage resource load success.");
						}
						else {
							State.Phase = 9;
							GameHelper.Log("Stage resource load failure.");
						}
					},
					false);
			}
			else {
				State.Pull();
			}
		}
		else if (State.Phase == 1) {
			// Do nothing.
		}
		else if (State.Phase == 2) {
			GameObject resObj = cache.GetResource<GameObject>(this._stageDataAssetName);
			GameObject go = Instantiate(resObj) as GameObject;
			go.name = "Stage";
			go.transform.position = Vector3.zero;
			
			// The optional FloorFront resource is attached as a child named Front before the
			// objects are collected, so it also gets the static flag and the field layer.
			resObj = cache.GetResource<GameObject>("FloorFront");
			if (resObj != null) {
				GameObject goFront = Instantiate(resObj) as GameObject;
				if (goFront != null) {
					goFront.name = "Front";
					goFront.transform.parent = go.transform;
				}
			}

			_stageObjects = GameHelper.CollectGameObjects(go);
			foreach (GameObject bgObj in _stageObjects) {
				bgObj.isStatic = true; // Enabled static batching.

				AssetMemo assetMemo = bgObj.GetComponent<AssetMemo>();
				if (assetMemo == null) {
					continue;
				}
				// The memo text is split on spaces and the second token names the resource, e.g.
				// "bg forest_01" gives forest_01; extra tokens are ignored, and a memo with no
				// space is left in place.
				string[] split = assetMemo.Text.Split(' ');
				if (split.Length < 2) // asset tag name + space + asset name
				{
					continue;
				}
				Object.DestroyImmediate(assetMemo);

				// A SpriteRenderer takes precedence over a MeshRenderer, and a name not found in
				// the cache leaves the current sprite or material as it is.
				SpriteRenderer sr = bgObj.GetComponent<SpriteRenderer>();
				if (sr != null) {
					Sprite sprite = cache.GetResource<Sprite>(split[1]);
					if (sprite != null) {
						sr.sprite = sprite;
					}
				}
				else {
					MeshRenderer mr = bgObj.GetComponent<MeshRenderer>();
					if (mr != null) {
						Material material = cache.GetResource<Material>(split[1]);
						if (material != null) {
							mr.material = material;
						}
					}
				}
			}

			GameHelper.SetLayerToAllGameObjects(go, GameHelper.FieldLayer);
			go.SetActive(false);
			
			State.Pull();
		} 
		else if (State.Phase == 9) {
			// Phase resets to 0 before the connection error state is pushed, so once that state
			// pulls, this one restarts from the cache clear and requests the bundles again.
			State.Phase = 0;
			
			SetServerError(Pluto.Network.ErrorCode.Error_AssetBundle_Load_Failed);
			State.Push(StateConnectionError, 0);
		} 
		
		return r;
	}
}
