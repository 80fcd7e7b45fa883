/*
 * Shows the turn count through a SimpleNumber and plays tween group 0 to enter or group 1 to
 * leave. After that it waits on the state stack until the tween ends, then calls the given
 * callback once.
 */
using System;
using UnityEngine;

namespace Pluto.Battle
{
	/// <summary>
	/// 残りターン表示UI: 登場(アニメーショングループ0)と退場(1)の演出が終わったらコールバック
	/// </summary>
	public class BattleTurnUI : BattleUIBase
	{
		[SerializeField] private SimpleNumber _number;

		Action _callback;

		/// <summary>
		/// 表示するターン数
		/// </summary>
		public int Value
		{
			get { return _number.Value; }
			set { _number.Value = value; }
		}

		public void SetActive(bool value)
		{
			gameObject.SetActive(value);
		}

		/// <summary>
		/// 登場演出
		/// </summary>
		public void ApplyAction(Action callback)
		{
			Apply_(0, callback);
		}

		/// <summary>
		/// 退場演出
		/// </summary>
		public void ApplyLeaveAction(Action callback)
		{
			Apply_(1, callback);
		}

		void Apply_(int group, Action callback)
		{
			// Clear drops any wait still pending, so an earlier callback that has not fired yet is
			// replaced and never called.
			_callback = callback;
			PlayTween(group);
			State.Clear();
			State.Push(StateWaitTween_);
		}

		StateStack.Result StateWaitTween_()
		{
			if (!TweenEndFlg)
			{
				return StateStack.Result.Yield;
			}
			// The wait state is pulled and _callback cleared before the call, so the callback can
			// start another Apply_ without its new callback being lost.
			State.Pull();
			Action callback = _callback;
			_callback = null;
			if (callback != null)
			{
				callback();
			}
			return StateStack.Result.Yield;
		}
	}
}
