/*
 * Plays the "SEF_rs_normal" sprite animation as a child of this object, times sound effects to its
 * frames and calls MoveVolume on the music while it runs. SetNormalSSAStart builds the instance
 * and calls MoveVolume(0.2f, 0.5f), and Update polls the current frame number of its parts root.
 * The exit callback calls MoveVolume(1.0f, 0.5f) and, through SetNormalSSAEnd, tells the scene's
 * RaidMenuData to show the first attack. DestroyNormalSSA stops the animation early.
 */
using UnityEngine;
using System;

public class RaidNormalSSA : MonoBehaviour
{
	private OneShotSSA _normalSSA = null;
	private Script_SpriteStudio_PartsRoot _normalSSPR = null;
	private Script_SpriteStudio_DrawManagerView _normalDMV = null;
	
	private bool isPlayCon = false;
	private bool isPlaySE1 = false;
	private bool isPlaySE2 = false;
	private bool isPlaySE3 = false;
	
	private string _raid_continue           = "SE_continue";
	private string _raid_Summon01           = "se_raid_summon01";
	private string _raid_Summon02           = "se_raid_summon02";
	private string _raid_Summon03           = "se_raid_summon03";
	
	// Update is called once per frame
	void Update ()
	{
		// Each threshold fires its sound once, guarded by its own flag. The flags are never reset,
		// so a frame jump past several thresholds plays them all in the same Update, and a new
		// instance built later by this component plays none.
		if( 50 <= _normalSSPR.FrameNoNow && isPlayCon == false )
		{
			Director.SoundManager.Play( _raid_continue, 1.0f, 0.75f );
			isPlayCon = true;
		}
		
		if( 80 <= _normalSSPR.FrameNoNow && isPlaySE1 == false )
		{
			Director.SoundManager.Play( _raid_Summon01, 1.0f, 1.0f );
			isPlaySE1 = true;
		}
		
		if( 96 <= _normalSSPR.FrameNoNow && isPlaySE2 == false )
		{
			Director.SoundManager.Play( _raid_Summon02, 1.0f, 1.0f );
			isPlaySE2 = true;
		}
		
		if( 115 <= _normalSSPR.FrameNoNow && isPlaySE3 == false )
		{
			Director.SoundManager.Play( _raid_Summon03, 1.0f, 1.0f );
			isPlaySE3 = true;
		}
	}
	
	
	public void SetNormalSSAStart( ResourceCache cache, Vector3 pos, int drawOfs )
	{
		if(_normalSSA == null)
		{
			// キャラ関係なく全て同じ
			var prefab = cache.GetResource("SEF_rs_normal", typeof( GameObject )) as GameObject;
			
			if( prefab != null )
			{
				_normalSSA = OneShotSSA.Factory( prefab );
				
				if( _normalSSA != null )
				{
					_normalSSA.transform.parent = this.transform;
					_normalSSA.gameObject.layer = LayerMask.NameToLayer( "UI" );
					_normalSSA.transform.localPosition = pos;
					_normalSSA.transform.localScale = this.gameObject.transform.localScale;
					_normalSSPR = _normalSSA.SSRoot;
					_normalDMV = _normalSSA.SSView;
					_normalDMV.OffsetDrawQueue = drawOfs;
					_normalSSA.ExitCallback = () =>
					{
						SetNormalSSAEnd();
						Director.MusicManager.MoveVolume( 1.0f, 0.5f );
						
						return false;
					};
				}

				// This runs whenever the prefab loads, even if Factory returned null.
				Director.MusicManager.MoveVolume( 0.2f, 0.5f );
			}
		}
		else
		{
			_normalSSA.transform.localPosition = pos;
			_normalDMV.OffsetDrawQueue = drawOfs;
		}
	}
	
	public void SetNormalSSAEnd()
	{
		// Clearing the reference lets the next SetNormalSSAStart build a new instance, and makes
		// DestroyNormalSSA do nothing.
		_normalSSA = null;
		
		GameObject scene_obj = GameObject.Find("RaidMenuData");
		RaidMenuData data = scene_obj.GetComponent<RaidMenuData>();
		data.OnShowFirstAttack_();
	}

	public void DestroyNormalSSA()
	{
		if(_normalSSA != null)
		{
			Director.MusicManager.MoveVolume( 1.0f, 0.5f );
			UnityEngine.Object.DestroyImmediate(_normalSSA.gameObject, true);
			_normalSSA = null;
		}
	}
}
