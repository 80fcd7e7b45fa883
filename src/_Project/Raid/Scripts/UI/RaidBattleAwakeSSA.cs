/*
 * Plays the shorter "SEF_rs_battleawake" animation once under this object and lowers the music to
 * 0.2 while it runs. Update plays two sounds once each as the current frame passes 30 and 68. On
 * exit, it asks RaidMenuData to show what follows the awakening and raises the music back to 1.0.
 * Update reads _battleAwakeSSPR, which only SetBattleAwakeSSAStart assigns.
 */
using UnityEngine;

public class RaidBattleAwakeSSA : MonoBehaviour
{
	#region Member Variables

	private OneShotSSA _battleAwakeSSA = null;
	private Script_SpriteStudio_PartsRoot _battleAwakeSSPR = null;
	private Script_SpriteStudio_DrawManagerView _battleAwakeDMV = null;

	private bool isPlaySE4 = false;
	private bool isPlayAwa = false;
	private string _raid_Summon04 = "se_raid_summon04";
	private string _raid_Awake = "JINGLE_raid_awake";

	#endregion

	#region MonoBehaviour Methods

	void Update()
	{
		// The flags make each sound play once; they are never cleared.
		if (30 <= _battleAwakeSSPR.FrameNoNow && !isPlaySE4)
		{
			Director.SoundManager.Play(_raid_Summon04, 1.0f, 1.0f);
			isPlaySE4 = true;
		}
		if (68 <= _battleAwakeSSPR.FrameNoNow && !isPlayAwa)
		{
			Director.SoundManager.Play(_raid_Awake, 1.0f, 1.0f);
			isPlayAwa = true;
		}
	}
	#endregion // MonoBehaviour Methods

	/// <summary>
	/// Later calls while the animation exists only reposition it and reset its draw-queue offset.
	/// </summary>
	public void SetBattleAwakeSSAStart(ResourceCache cache, Vector3 pos, int drawOfs)
	{
		if (_battleAwakeSSA == null)
		{
			GameObject tmp = cache.GetResource("SEF_rs_battleawake", typeof(GameObject)) as GameObject;
			if (null != tmp)
			{
				_battleAwakeSSA = OneShotSSA.Factory(tmp, null, true);
				if (_battleAwakeSSA != null)
				{
					_battleAwakeSSA.gameObject.transform.parent = base.transform;
					_battleAwakeSSA.gameObject.layer = LayerMask.NameToLayer("UI");
					_battleAwakeSSA.gameObject.transform.localPosition = pos;
					_battleAwakeSSA.gameObject.transform.localScale = base.gameObject.transform.localScale;

					_battleAwakeSSPR = _battleAwakeSSA.SSRoot;

					_battleAwakeDMV = _battleAwakeSSA.SSView;
					_battleAwakeDMV.OffsetDrawQueue = drawOfs;

					_battleAwakeSSA.ExitCallback = () =>
					{
						SetBattleAwakeSSAEnd();
						Director.MusicManager.MoveVolume(1.0f, 0.5f);
						return false;
					};

					// Music is lowered only when the factory returned an animation.
					Director.MusicManager.MoveVolume(0.2f, 0.5f);
				}
			}
		}
		else
		{
			_battleAwakeSSA.gameObject.transform.localPosition = pos;
			_battleAwakeDMV.OffsetDrawQueue = drawOfs;
		}
	}

	/// <summary>
	/// Clearing the reference lets a new animation be created; the menu object is looked up by name
	/// on each call.
	/// </summary>
	public void SetBattleAwakeSSAEnd()
	{
		_battleAwakeSSA = null;

		GameObject obj = GameObject.Find("RaidMenuData");
		RaidMenuData data = obj.GetComponent<RaidMenuData>();
		data.OnShowAfterAwake_();
	}

	/// <summary>
	/// Restores the volume and destroys the animation; skipped when none is running.
	/// </summary>
	public void DestroyBattleAwakeSSA()
	{
		if (null != _battleAwakeSSA)
		{
			Director.MusicManager.MoveVolume(1.0f, 0.5f);
			DestroyImmediate(_battleAwakeSSA.gameObject, true);
			_battleAwakeSSA = null;
		}
	}
}
