/*
 * Plays a SpriteStudio animation from a prefab and destroys its own GameObject when playback ends,
 * unless ExitCallback returns true. Both Factory overloads go through SSABase.Create, and the
 * name-based overload returns null when no asset controller is given.
 */
using UnityEngine;
using Pluto.Engine;

// 一度きりのSSA: 再生し終えたら消える (ExitCallbackがtrueを返せば残る).
public class OneShotSSA : SSABase
{
	// 描画キューの決め方: シェーダーのまま、最前面、ユーザー指定.
	public enum RenderModes
	{
		ShaderSetting,
		Overlay,
		UserSetting,
	}

	public static OneShotSSA Factory(GameObject prefab, GameObject parent = null, bool useParentLayer = false)
	{
		return Create<OneShotSSA>(prefab, parent, useParentLayer);
	}

	public static OneShotSSA Factory(AssetsController assets, string name, GameObject parent = null, bool useParentLayer = false)
	{
		if (assets == null) {
			return null;
		}
		return Factory(assets.GetSSAPrefab(name), parent, useParentLayer);
	}

	protected override void OnExit()
	{
		bool keep = false;
		if (ExitCallback != null) {
			keep = ExitCallback();
		}
		if (!keep) {
			Destroy(gameObject);
		}
	}
}
