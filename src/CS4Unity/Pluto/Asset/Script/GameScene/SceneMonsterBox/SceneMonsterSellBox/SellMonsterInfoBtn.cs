/*
 * Handles two buttons on the sell panel: a slide toggle that moves the panel between two inspector
 * positions, and a reset that empties the sell selection. Each click method plays the scale tween
 * returned by SceneMonsterBox.SetBtnClickAnime, sets _btnOn to refuse further clicks, and
 * registers its end handler on the tween's onFinished. Each end handler clears the mask, does its
 * work and clears _btnOn again. Both click methods of one instance share the single _btnOn flag.
 */
using UnityEngine;

namespace Pluto
{
	namespace Menu
	{
		// ==============================================================
		// Name : SceneItemSellBoxの売却情報スライドボタン
		// Desc : 表示座標の押した時の設定を行う
		// ============================================================== 
		public class SellMonsterInfoBtn : MonoBehaviour 
		{
			// ----------
			//	private 変数
			// ----------
			[SerializeField]
			private string _seName;
	
			// 多重押し防止フラグ
			private bool _btnOn = false;
			// 基底箱
			private SceneMonsterBox _monsterData;
	
			// 位置
			[SerializeField]
			private Vector3 _startSlidPos = new Vector3(0,0,0);
			/// <summary>
			/// Both slide positions are shifted by _ipadOfsY on the y axis when the screen height
			/// is exactly 768.
			/// </summary>
			[SerializeField]
			private Vector3 _endSlidPos	  = new Vector3(0,0,0);
	
	
			// 非表示フラグ
			private bool _btnFlag = true;
	
			// Iosのレティナとipadのサイズ差
			private float _ipadOfsY = -52f;
	
	
			// ===================================================================
			// Name : 初期化処理
			// Desc : 
			// ===================================================================
			void Start () 
			{
				// ベースオブジェ
				_monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
			}
			
			// ================================================================
			// Name : SlidInfoBtnClick
			// Desc : 売却情報のスライドボタンが押された時の処理
			// ================================================================
			public void SlidInfoBtnClick()
			{
				// Clicks are ignored until the previous click's animation has finished and its end
				// handler has run.
				if(_btnOn) return;
	
				// ResetToBeginning makes the scale animation replay from its first frame on every
				// click.
				TweenScale btnAnime = _monsterData.SetBtnClickAnime(gameObject, true); 
				btnAnime.ResetToBeginning();
				btnAnime.PlayForward();
				
				// このアニメーション後に全フォーカス状態解除処理を行う
				EventDelegate.Set(btnAnime.onFinished , SlidInfoBtnClickEnd);
				// 多重押し防止フラグ
				_btnOn = true;
			}
			
			// ================================================================
			// Name : SlidInfoBtnClickEnd
			// Desc : スライドボタンのアニメーション後に呼ばれる処理
			// ==============================================================
			private void SlidInfoBtnClickEnd()
			{
				// Runs only if a click is pending, so an extra onFinished call does nothing.
				if(!_btnOn) return;
				
				// マスク解除
				_monsterData.SetMaskDisp(false);
				
				// 現在のベースの座標取得
				GameObject baseObj = transform.parent.gameObject;
				
				// The value read here is overwritten in both branches; only the parent object is
				// moved.
				Vector3 pos = baseObj.transform.localPosition;
				Vector3 localEulerAngles =  transform.localEulerAngles;
	
				// 表示状態の場合は非表示状態に移動
				if(_btnFlag)
				{
					// 開始位置に移動
					pos = _startSlidPos;
					// The parent snaps to the start point before tweening, so each slide begins at
					// a known place even if an earlier tween stopped part-way.
					pos.y += Director.ScreenHeight == 768 ? _ipadOfsY : 0;
					baseObj.transform.localPosition = pos;
					
					// 回転
					localEulerAngles.z = 270;
					// A z rotation of 270 marks the moved-away state, and 90 marks the state at
					// the start position.
					transform.localEulerAngles = localEulerAngles;
					
					pos = _endSlidPos;
					// For example, with _endSlidPos (0, 100, 0) on a 768-high screen, the tween
					// target is (0, 48, 0).
					pos.y += Director.ScreenHeight == 768 ? _ipadOfsY : 0;
					
					// 終了
					TweenPosition slidInfoMovie = TweenPosition.Begin(baseObj,0.2f,pos);
					// The tween starts from the position just snapped to and runs for 0.2 seconds
					// with ease-in.
					slidInfoMovie.from = baseObj.transform.localPosition;
					slidInfoMovie.method = UITweener.Method.EaseIn;
					
					_btnFlag = false;
				} 
				// 非表示状態の場合は表示状態に移動
				else 
				{
					// 開始位置に移動
					pos = _endSlidPos;
					pos.y += Director.ScreenHeight == 768 ? _ipadOfsY : 0;
					baseObj.transform.localPosition = pos;
					
					// 回転
					localEulerAngles.z = 90;
					transform.localEulerAngles = localEulerAngles;
					
					// 終了
					pos = _startSlidPos;
					pos.y += Director.ScreenHeight == 768 ? _ipadOfsY : 0;
					
					TweenPosition slidInfoMovie = TweenPosition.Begin(baseObj,0.2f,pos);
					slidInfoMovie.from = baseObj.transform.localPosition;
					slidInfoMovie.method = UITweener.Method.EaseIn;
					
					_btnFlag = true;
				}
				
				// Clicks are accepted again as soon as the slide tween has started, without
				// waiting for it to finish.
				_btnOn = false;
			}
			
			// ================================================================
			// Name : ResetInfoBtnClick
			// Desc : 売却情報リセットボタンがクリックされた時の処理
			// ================================================================
			public void ResetInfoBtnClick()
			{
				if(_btnOn) return;
	
				TweenScale btnAnime = _monsterData.SetBtnClickAnime(gameObject, true);
				btnAnime.ResetToBeginning();
				btnAnime.PlayForward();
				
				// このアニメーション後に全フォーカス状態解除処理を行う 
				EventDelegate.Set(btnAnime.onFinished , ResetInfoBtnClickEnd);
				// リセットボタンクリック音
				_monsterData.SePlay(_seName);
				// 多重押し防止フラグ
				_btnOn = true;
			}
			
			
			// ================================================================
			// Name : ResetInfoBtnClickEnd
			// Desc : 売却情報リセットボタンのアニメーション後に呼ばれる処理
			// ================================================================
			private void ResetInfoBtnClickEnd()
			{
				// Same pending-click guard as the slide handler.
				if(!_btnOn) return;
				
				// マスク解除
				_monsterData.SetMaskDisp(false);
				
				// モンスターボックス登録モンスター初期化
				MonsterBoxCommon monsterBoxCommon = GameObject.Find("MonsterBox").GetComponent<MonsterBoxCommon>();
				
				// モンスター選択番号表示済み全てのリセットして可視化しておく
				foreach(GameObject obj in _monsterData.SelectNumObj)
				{				
					// Icons are restored while SelectNumObj is still filled, because the loop
					// iterates that list before it is cleared below.
					monsterBoxCommon.MonsterIconSetDefault(obj);
					
					// -1 marks the icon as unselected, so its next OnClickIcon takes the add
					// branch.
					obj.GetComponent<SellMonsterSetIcon>().TargetListId = -1;
				}
				
				// Both lists are cleared together, since SellMonsterSetIcon adds and removes
				// entries in them in pairs.
				_monsterData.SelectMonsters.Clear();
				_monsterData.SelectNumObj.Clear();
				
				// 売却リスト情報初期化
				_monsterData.SellCoinNum = 0;
				// The totals are zeroed directly instead of subtracting each monster's value.
				_monsterData.SellGeaNum = 0;
				
				//売却情報更新フラグ
				_monsterData.SellInfoUpdateFlag = true;
				
				// 多重押し防止フラグ
				_btnOn = false;
			}
		}
		
	}
}
