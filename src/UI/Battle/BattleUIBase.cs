/*
 * Base class for battle UI pieces that run a state stack each frame and play the UITweeners found
 * under their GameObject. Subclasses push state methods onto State, start tweens by group or tag,
 * and poll TweenEndFlg, which TweenEnd sets back to true. Start must run before any tween call,
 * because it fills the tween cache.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Pluto.Battle
{
	/// <summary>
	/// バトルで表示するUIの基底
	/// </summary>
	public class BattleUIBase : MonoBehaviour
	{
		#region 変数(SerializeField)
		/// <summary>
		/// 参照しているバトルコントローラー
		/// </summary>
		[SerializeField] protected BattleController _controller;
		#endregion
		
		#region 変数
		/// <summary>
		/// このGameObjectに付属しているアニメーション
		/// </summary>
		UITweener[] _tweeners;
		
		/// <summary>
		/// アニメーションの終了フラグ
		/// </summary>
		bool _isTweenEnd = true;
		
		/// <summary>
		/// ステートスタック
		/// </summary>
		protected StateStack _stateStack = new StateStack();
		#endregion
		
		#region プロパティ
		/// <summary>
		/// ステートスタック
		/// </summary>
		protected StateStack State
		{
			get { return _stateStack; }
		}
		
		/// <summary>
		/// アニメーションの終了フラグ
		/// </summary>
		protected bool TweenEndFlg
		{
			get { return _isTweenEnd; }
		}
		#endregion
		
		#region コールバック
		/// <summary>
		/// 初期化処理
		/// </summary>
		protected virtual void Start()
		{
			//このオブジェクト以下のすべてのUITweenerを参照しておく
			_tweeners = gameObject.GetComponentsInChildren<UITweener>();
		}
		
		/// <summary>
		/// 更新処理
		/// </summary>
		protected virtual void Update()
		{
			//ステートマシンを解釈
			State.Update();
		}
		#endregion
		
		#region メソッド
		/// <summary>
		/// アニメーションを再生する
		/// </summary>
		protected void PlayTween(int group, bool reset = true)
		{
			foreach(UITweener tween in _tweeners)
			{
				//指定したアニメーショングループでフィルタ
				if(tween.tweenGroup != group)
				{
					continue;
				}
				
				//先頭にリセットする
				if(reset)
				{
					tween.ResetToBeginning();
				}
				// The end flag is cleared only when at least one tween matches. A call that
				// matches none leaves TweenEndFlg unchanged, so waiting states pass at once.
				_isTweenEnd = false;
				
				//アニメーションを再生する
				tween.enabled = true;
				tween.PlayForward();
			}
		}
		
		/// <summary>
		/// アニメーションを再生する
		/// </summary>
		protected void PlayTweenWithTagId(string tagId, bool reset = false)
		{
			foreach(UITweener tween in _tweeners)
			{
				//TagIdでフィルタ
				if(tween.tweenTagId != tagId)
				{
					continue;
				}
				
				//先頭にリセットする
				if(reset)
				{
					tween.ResetToBeginning();
				}
				// Every tween with a matching tweenTagId restarts under the same matching rule as
				// PlayTween. They share one flag, so a single TweenEnd call ends the wait for all
				// of them.
				_isTweenEnd = false;
				
				//アニメーションを再生する
				tween.enabled = true;
				tween.PlayForward();
			}
		}
		
		/// <summary>
		/// アニメーションを取得する
		/// </summary>
		protected UITweener[] GetTweenWithTagId(string tagId)
		{
			List<UITweener> list = new List<UITweener>();
			
			foreach(UITweener tween in _tweeners)
			{
				//TagIdでフィルタ
				if(tween.tweenTagId == tagId)
				{
					list.Add(tween);
				}
			}
			
			// Returns an empty array when no tween has the tag.
			return list.ToArray();
		}
		#endregion
		
		#region コルーチン
		/// <summary>
		/// (AnyState) 中断
		/// </summary>
		protected StateStack.Result StateAbort()
		{
			StateStack.Result result = StateStack.Result.Yield;
			
			//開始時
			if(State.Begin)
			{
				// Reports the error when the state begins, then keeps yielding, so the stack stays
				// here.
				GameHelper.Error("Aborted");
			}
			
			return result;
		}
		#endregion
		
		#region コールバック(アニメーションイベント)
		/// <summary>
		/// アニメーション終了時に実行するイベント
		/// </summary>
		public void TweenEnd()
		{
			_isTweenEnd = true;
		}
		#endregion
	}
}
