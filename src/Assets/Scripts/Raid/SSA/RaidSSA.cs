/*
 * Plays the "SEF_rs_battleawake" animation through SojournSSA under this object, and plays the
 * inspector-set _seName4 through RaidMenuData once the current frame reaches 30. When the
 * animation's exit callback runs, SetRaidSSAEnd drops the instance reference, calls AnimationPlay
 * with _raidEndFrame (211) and clears the sound flags so the sound can fire again. While an
 * instance is held, repeat calls to SetRaidSSAStart only reposition it and change its draw-queue
 * offset.
 */
using UnityEngine;
using System;

public class RaidSSA : MonoBehaviour
{
	private SojournSSA _raidSSA = null;
	private Script_SpriteStudio_PartsRoot _raidSSPR = null;
	private Script_SpriteStudio_DrawManagerView _raidDMV = null;
	
	// レイドメニュー
	private RaidMenuData _raidmenuData;					// 共有データクラス
	
	// レイド終了フレーム数
	private int _raidEndFrame = 211;

	// レイド終了SE
	[SerializeField]
	private string _seName1;
	[SerializeField]
	private string _seName2;
	[SerializeField]
	private string _seName3;
	[SerializeField]
	private string _seName4;

	// 各SE再生フラグ
	private bool isPlaySE1 = false;
	private bool isPlaySE3 = false;
	private bool isPlaySE2 = false;
	private bool isPlaySE4 = false;
		
	private void Awake()
	{
		_raidmenuData = GameObject.Find("RaidMenuData").GetComponent<RaidMenuData>();
	}
	
	// Use this for initialization
	private void Start ()
	{
	}
	
	// Update is called once per frame
	private void Update ()
	{
		// 残りの攻撃の初め
		if( 30 <= _raidSSPR.FrameNoNow && isPlaySE4 == false )
		{
			_raidmenuData.SePlay( _seName4 );
			isPlaySE4 = true;
		}
	}

	public void SetRaidSSAStart(ResourceCache cache, Vector3 pos, int drawOfs)
	{
		if(_raidSSA == null)
		{
			var prefab = cache.GetResource("SEF_rs_battleawake", typeof( GameObject )) as GameObject;
			if( prefab != null )
			{
				// 他のアニメーションのプレートにより　回り込んで再生される
				_raidSSA = SojournSSA.Factory( prefab );
				
				if( _raidSSA != null )
				{
					_raidSSA.transform.parent = this.transform;
					_raidSSA.gameObject.layer = LayerMask.NameToLayer( "UI" );
					_raidSSA.transform.localPosition = pos;
					_raidSSA.transform.localScale = this.gameObject.transform.localScale;
					_raidSSPR = _raidSSA.SSRoot;
					_raidDMV = _raidSSA.SSView;
					_raidDMV.OffsetDrawQueue = drawOfs;
					_raidSSA.ExitCallback = () =>
					{
						SetRaidSSAEnd();
						return false;
					};
				}
			}
		}
		else
		{
			_raidSSA.transform.localPosition = pos;
			_raidDMV.OffsetDrawQueue = drawOfs;
		}
	}

	/// <summary>
	/// _raidSSPR is kept, so Update keeps polling the same parts root after the instance reference
	/// is cleared.
	/// </summary>
	public void SetRaidSSAEnd()
	{
		// 生成SSA削除
		_raidSSA = null;
		
		// アニメーション終了に再設定
		_raidSSPR.AnimationPlay( 0, 0, _raidEndFrame, 0.0f, Script_SpriteStudio_PartsRoot.PlayStyle.NO_CHANGE );
		
		// 各SE再生フラグ初期化
		isPlaySE1 = false;
		isPlaySE3 = false;
		isPlaySE2 = false;
		isPlaySE4 = false;
	}
	
	
	public void DestroyRaidSSA()
	{
		if(_raidSSA != null)
		{
			// Only an instance that is still held is destroyed. After SetRaidSSAEnd has run, this
			// does nothing.
			UnityEngine.Object.DestroyImmediate(_raidSSA.gameObject, true);
			_raidSSA = null;
		}
	}
}
