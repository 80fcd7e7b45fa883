/*
 * Plays a SpriteStudio animation from a prefab and leaves it on its last frame when playback ends.
 * OnExit only calls ExitCallback and ignores its return value, so the owner has to destroy the
 * object.
 */
using UnityEngine;
using Pluto.Engine;

// 居残るSSA: 再生し終えても最後の絵のまま残る (消すのは持ち主).
public class SojournSSA : SSABase
{
	public static SojournSSA Factory(GameObject prefab, GameObject parent = null, bool useParentLayer = false)
	{
		return Create<SojournSSA>(prefab, parent, useParentLayer);
	}

	public static SojournSSA Factory(AssetsController assets, string name, GameObject parent = null, bool useParentLayer = false)
	{
		if (assets == null) {
			return null;
		}
		return Factory(assets.GetSSAPrefab(name), parent, useParentLayer);
	}

	protected override void OnExit()
	{
		if (ExitCallback != null) {
			ExitCallback();
		}
	}
}
