/*
 * Plays the "SEF_rs_awake" animation once under this object and lowers the music while it runs.
 * Update fires six sounds as the animation's current frame passes fixed thresholds. When the
 * animation exits, it tells RaidMenuData to show the first attack and restores the music volume.
 * Update reads _awakeSSPR, so SetAwakeSSAStart has to succeed before the first Update.
 */
using UnityEngine;

public class RaidAwakeSSA : MonoBehaviour
{
	#region Member Variables

	private OneShotSSA _awakeSSA = null;
	private Script_SpriteStudio_PartsRoot _awakeSSPR= null;
	private Script_SpriteStudio_DrawManagerView _awakeDMV = null;

	private bool isPlayCon = false;
	private bool isPlaySE1 = false;
	private bool isPlaySE2 = false;
	private bool isPlaySE3 = false;
	private bool isPlaySE4 = false;
	private bool isPlayAwa = false;

	private string _raid_continue = "SE_continue";
	private string _raid_Summon01 = "se_raid_summon01";
	private string _raid_Summon02 = "se_raid_summon02";
	private string _raid_Summon03 = "se_raid_summon03";
	private string _raid_Summon04 = "se_raid_summon04";
	private string _raid_Awake = "JINGLE_raid_awake";

	#endregion

	#region MonoBehaviour Methods

	void Update()
	{
		// Each sound has its own flag, so it plays once even though the frame number stays past
		// the threshold. A frame jump past several thresholds fires all of them in the same
		// Update. The flags are never reset.
		if (50 <= _awakeSSPR.FrameNoNow && !isPlayCon)
		{
			Director.SoundManager.Play(_raid_continue, 1.0f, 0.75f);
			isPlayCon = true;
		}
		if (80 <= _awakeSSPR.FrameNoNow && !isPlaySE1)
		{
			Director.SoundManager.Play(_raid_Summon01, 1.0f, 1.0f);
			isPlaySE1 = true;
		}
		if (96 <= _awakeSSPR.FrameNoNow && !isPlaySE2)
		{
			Director.SoundManager.Play(_raid_Summon02, 1.0f, 1.0f);
			isPlaySE2 = true;
		}
		if (115 <= _awakeSSPR.FrameNoNow && !isPlaySE3)
		{
			Director.SoundManager.Play(_raid_Summon03, 1.0f, 1.0f);
			isPlaySE3 = true;
		}
		if (180 <= _awakeSSPR.FrameNoNow && !isPlaySE4)
		{
			Director.SoundManager.Play(_raid_Summon04, 1.0f, 1.0f);
			isPlaySE4 = true;
		}
		if (218 <= _awakeSSPR.FrameNoNow && !isPlayAwa)
		{
			Director.SoundManager.Play(_raid_Awake, 1.0f, 1.0f);
			isPlayAwa = true;
		}
	}
	#endregion // MonoBehaviour Methods

	/// <summary>
	/// The first call creates the animation; later calls while it exists only move it and change
	/// its draw-queue offset.
	/// </summary>
	public void SetAwakeSSAStart(ResourceCache cache, Vector3 pos, int drawOfs)
	{
		if (_awakeSSA == null)
		{
			GameObject tmp = cache.GetResource("SEF_rs_awake", typeof(GameObject)) as GameObject;
			if (null != tmp)
			{
				_awakeSSA = OneShotSSA.Factory(tmp, null, true);
				if (_awakeSSA != null)
				{
					_awakeSSA.gameObject.transform.parent = base.transform;
					_awakeSSA.gameObject.layer = LayerMask.NameToLayer("UI");
					_awakeSSA.gameObject.transform.localPosition = pos;
					_awakeSSA.gameObject.transform.localScale = base.gameObject.transform.localScale;

					_awakeSSPR = _awakeSSA.SSRoot;

					_awakeDMV = _awakeSSA.SSView;
					_awakeDMV.OffsetDrawQueue = drawOfs;

					// The exit path clears the reference, notifies the menu and brings music back
					// to 1.0.
					_awakeSSA.ExitCallback = () =>
					{
						SetAwakeSSAEnd();
						Director.MusicManager.MoveVolume(1.0f, 0.5f);
						return false;
					};
				}
				// Lowers music to 0.2, with the same 0.5 argument used when restoring it.
				Director.MusicManager.MoveVolume(0.2f, 0.5f);
			}
		}
		else
		{
			_awakeSSA.gameObject.transform.localPosition = pos;
			_awakeDMV.OffsetDrawQueue = drawOfs;
		}
	}

	/// <summary>
	/// Drops the reference without destroying the object, so the next start call creates a fresh
	/// animation.
	/// </summary>
	public void SetAwakeSSAEnd()
	{
		_awakeSSA = null;

		GameObject obj = GameObject.Find("RaidMenuData");
		RaidMenuData data = obj.GetComponent<RaidMenuData>();
		data.OnShowFirstAttack_();
	}

	/// <summary>
	/// Restores the music volume, as the exit callback does, and removes the animation immediately;
	/// does nothing once the animation has ended.
	/// </summary>
	public void DestroyAwakeSSA()
	{
		if (null != _awakeSSA)
		{
			Director.MusicManager.MoveVolume(1.0f, 0.5f);
			DestroyImmediate(_awakeSSA.gameObject, true);
			_awakeSSA = null;
		}
	}
}
