/*
 * Drives two buttons of the power-up material screen through a shared SceneMonsterBox: one slides
 * the info panel open and shut, the other clears the selected materials. Each click starts the
 * box's click-scale animation and plays _seName. The real work runs in an End handler attached to
 * the tween's onFinished, and _btnOn ignores further clicks until that handler has run.
 */
using UnityEngine;
using Pluto.Model;

namespace Pluto.Menu
{
	public class PowerUpMatSelInfoBtn : MonoBehaviour
	{
		private SceneMonsterBox _monsterData = null;			// 怪物情報クラス(キャッシュ用メンバ)

		private bool _btnOn;									// アニメ中フラグ
		private bool _btnFlag = true;							// 実行するボタンの挙動フラグ:true=詳細ページを開く false=詳細ページを閉じる
		
		// iPad縦なら座標補正
		private const float _ipadOfsY = -64f;					// iPad用Y座標オフセット値
		
		[SerializeField] private string _seName;
		
		void Start()
		{			
			_monsterData = GameObject.Find( "MonsterBox" ).GetComponent< SceneMonsterBox >();
		}

		public void SlidInfoBtnClick()
		{
			if( _btnOn )return;
			TweenScale tempTween = _monsterData.SetBtnClickAnime( gameObject, true );
			// EventDelegate.Set replaces any earlier handler on the tween.
			EventDelegate.Set( tempTween.onFinished, SlidInfoBtnClickEnd );

			_monsterData.SePlay( _seName );
			_btnOn = true;
		}

		private void SlidInfoBtnClickEnd()
		{
			if( ! _btnOn )return;

		  _monsterData.SetMaskDisp(false);
			
			GameObject tempObj;
			Vector3 tempVec;
			Vector3 tempVec2;
			
			
			tempObj = gameObject.transform.parent.gameObject;
			tempVec = tempObj.transform.localPosition;
			tempVec2 = gameObject.transform.localEulerAngles;
			// When _btnFlag is true, the parent slides down: RecommendBtn hides, the button turns
			// to 270 degrees, and the parent tweens in 0.2 s from the top y to y -146. With
			// ScreenHeight 768 both ends move by -64, giving -64 to -210. The other branch undoes
			// this in reverse and turns the button to 90.
			if( _btnFlag )
			{
				tempObj.transform.Find( "RecommendBtn" ).gameObject.SetActive( false );
				tempVec.x = 0f;
				tempVec.y = ( Director.ScreenHeight == 768 ) ? _ipadOfsY : 0f;
				tempVec.z = 0f;
				tempObj.transform.localPosition = tempVec;
				
				tempVec2.z = 270f;
				gameObject.transform.localEulerAngles = tempVec2;
				
				tempVec.y = -146f + ( ( Director.ScreenHeight == 768 ) ? _ipadOfsY : 0f );
				var tempPosTween = TweenPosition.Begin( tempObj, 0.2f, tempVec );
				tempPosTween.from = tempObj.transform.localPosition;
				tempPosTween.method = UITweener.Method.EaseIn;
				
				_btnFlag = false;
			}
			else
			{
				tempObj.transform.Find( "RecommendBtn" ).gameObject.SetActive( true );
				tempVec.x = 0f;
				tempVec.y = -146f + ( ( Director.ScreenHeight == 768 ) ? _ipadOfsY : 0f );
				tempVec.z = 0f;
				tempObj.transform.localPosition = tempVec;
				
				tempVec2.z = 90f;
				gameObject.transform.localEulerAngles = tempVec2;
				
				tempVec.x = 0f;
				tempVec.y = ( Director.ScreenHeight == 768 ) ? _ipadOfsY : 0f;
				tempVec.z = 0f;

				var tempPosTween = TweenPosition.Begin( tempObj, 0.2f, tempVec );
				tempPosTween.from = tempObj.transform.localPosition;
				tempPosTween.method = UITweener.Method.EaseIn;
				
				_btnFlag = true;
			}
			_btnOn = false;
		}
		
		public void ResetInfoBtnClick()
		{		
			if( _btnOn )return;
			TweenScale tempTween = _monsterData.SetBtnClickAnime( gameObject, true );
			EventDelegate.Set( tempTween.onFinished, ResetInfoBtnClickEnd );

			_monsterData.SePlay( _seName );
			_btnOn = true;
		}

		private void ResetInfoBtnClickEnd()
		{
			if( ! _btnOn )return;
			_monsterData.SetMaskDisp( false );
			
			// Icons are reset before SelectNumObj is cleared. Setting both update flags makes the
			// material list and the info panel redraw.
			MonsterBoxCommon monsterBoxScript = GameObject.Find( "MonsterBox" ).GetComponent< MonsterBoxCommon >();
			foreach( GameObject gameObj in _monsterData.SelectNumObj )
			{
				monsterBoxScript.MonsterIconSetDefault( gameObj );
				gameObj.GetComponent< PowerUpMatSelSetIcon >().TargetListId = -1;
			}

			_monsterData.MonsterMatUpdateFlag = true;
			_monsterData.SelectMonsters.Clear();
			_monsterData.SelectNumObj.Clear();
			_monsterData.NeedCoinNum = 0;
			// Unlike the reset on the result screen, this also clears the Add totals.
			_monsterData.GetAtkUp = _monsterData.GetHpUp = _monsterData.GetExpNum = _monsterData.GetAtkAdd = _monsterData.GetHpAdd = 0;
			_monsterData.PowerUpMatUpdateFlag = true;
			
			_btnOn = false;
		}
	}
}
