using UnityEngine;
using System;

// SpriteStudioアニメ(SSA)の再生役の共通部分: プレハブを自分の下に実体化して、指定回数再生する.
public abstract class SSABase : MonoBehaviour
{
	protected Script_SpriteStudio_PartsRoot _ssRoot = null;
	protected Script_SpriteStudio_DrawManagerView _ssView = null;
	protected int _playTimes = 1;

	// 再生し終えたときに呼ぶ.
	public Func<bool> ExitCallback { get; set; }

	public Script_SpriteStudio_PartsRoot SSRoot
	{
		get { return _ssRoot; }
	}

	public Script_SpriteStudio_DrawManagerView SSView
	{
		get { return _ssView; }
	}

	// 再生回数 (0なら繰り返し): 設定すると最初から再生し直す.
	public int PlayTimes
	{
		get { return _playTimes; }
		set
		{
			_playTimes = value;
			if (_ssRoot != null) {
				_ssRoot.AnimationPlay(-1, _playTimes);
			}
		}
	}

	// プレハブを実体化して自分の下に置き、再生を始める.
	protected void Setup(GameObject prefab, GameObject parent, bool useParentLayer)
	{
		name = prefab.name;
		GameObject body = UnityEngine.Object.Instantiate(prefab) as GameObject;
		body.name = prefab.name;
		body.transform.parent = transform;
		body.transform.localPosition = Vector3.zero;
		body.transform.localScale = Vector3.one;

		Script_SpriteStudio_PartsRoot[] roots = body.GetComponentsInChildren<Script_SpriteStudio_PartsRoot>(true);
		_ssRoot = roots.Length > 0 ? roots[0] : null;
		_ssView = body.GetComponent<Script_SpriteStudio_DrawManagerView>();
		if (_ssView == null) {
			_ssView = body.AddComponent<Script_SpriteStudio_DrawManagerView>();
		}

		if (parent != null) {
			transform.parent = parent.transform;
			if (useParentLayer) {
				GameHelper.SetLayerToAllGameObjects(gameObject, parent.layer);
			}
		}

		if (_ssRoot != null) {
			_ssRoot.FunctionPlayEnd = OnPlayEnd_;
			_ssRoot.AnimationPlay(-1, _playTimes);
		}
	}

	private bool OnPlayEnd_(GameObject obj)
	{
		OnExit();
		return true;
	}

	// 再生し終えたときの振る舞い.
	protected abstract void OnExit();

	// プレハブからSSAを作る共通処理.
	protected static T Create<T>(GameObject prefab, GameObject parent, bool useParentLayer) where T : SSABase
	{
		if (prefab == null) {
			return null;
		}
		GameObject go = new GameObject(prefab.name);
		T ssa = go.AddComponent<T>();
		ssa.Setup(prefab, parent, useParentLayer);
		return ssa;
	}
}
