/*
 * Loads quest menu asset bundles into one ResourceCache through a state on the base class's state
 * stack. StartBundleLoad stores the names and pushes _StateLoad. Its first phase requests the
 * bundles, and the completion callback records 1 or 2 and jumps to phase 2, where the state pops
 * itself. Update advances both the stack and the cache each frame. Callers poll GetLoadFlg, where
 * 0 means still loading, and read assets through GetCache.
 */
using UnityEngine;

/// <summary>
/// クエストメニュー用のバンドルロード
/// </summary>
public class QuestBundleLoad : ScenePlutoBase 
{
	// 読み込みの結果 (GetLoadFlg の値)
	public enum LoadFlg
	{
		END = 1,	//成功
		ERROR = 2,	//失敗
	}

	private string[] m_bundleString;
	private int		m_LoadFlg = 0;

	ResourceCache m_cache = new ResourceCache();

	protected override void Start()
	{
		m_LoadFlg = 0;
	}

	public void StartBundleLoad(string[] assetBundle)
	{
		// Reset on each start so an earlier load's result is not read as this one's.
		m_LoadFlg = 0;
		m_bundleString = assetBundle;
		_stateStack.Push(_StateLoad);
	}

	public static QuestBundleLoad Factory(GameObject parentObj = null)
	{
		GameObject mono = new GameObject();
		QuestBundleLoad m = mono.AddComponent<QuestBundleLoad>();
		
		if(parentObj != null) {
			mono.transform.parent = parentObj.transform;
		}

		return m;
	}

	protected override void Update() 
	{
		base.Update();

		m_cache.Update();
	}


	/// <summary>
	/// Bundleをロードする
	/// </summary>
	/// <returns>The load.</returns>
	StateStack.Result _StateLoad()
	{
		StateStack.Result ret = StateStack.Result.Yield;

		if( _stateStack.Phase == 0) {	//初期状態

			//アセットバンドルのロード処理をする
			_stateStack.Phase++;
			System.Collections.Generic.List<GameData.AssetInfo> list = Director.GameData.CollectAssetInfoWithStrings(m_bundleString);
			m_cache.RequestAssetBundle(list, ResourceCache.LoadTypes.All, ResourceCache.Dependencies.No, delegate(bool r) {
				if (r) {
					m_LoadFlg = 1;	//成功
					GameHelper.Log("*** debug *** QuestArea Resource load success.");
				} else {
					m_LoadFlg = 2;	//失敗
					GameHelper.Log("*** debug *** QuestArea Resource load failure.");
				}

				_stateStack.Phase = 2;
				ret = StateStack.Result.Continue;
			});
		} else if( _stateStack.Phase == 1 ) {
		} else if( _stateStack.Phase == 2 ) {	//終了ステート

			_stateStack.Pull();
		}
		
		return ret;
	}

	public ResourceCache GetCache()
	{
		return m_cache;
	}
	
	public int GetLoadFlg()
	{
		return m_LoadFlg;
	}


}
