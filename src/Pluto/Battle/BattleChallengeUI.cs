/*
 * Drives the challenge-info panel through the stack-based state machine it inherits, keeping a
 * single state on the stack. Start leaves it idling in a wait state. ApplyWaveInit clears the
 * stack and runs init, then the enter tween, then the main state. The main state polls the
 * controller until the challenge is cleared, then plays a clear sound and a two-part effect on the
 * star icon. ApplyWaveTerm clears the stack and plays the leave tween before returning to the wait
 * state. Both entry points do nothing when the controller's challenge type is 0.
 */
namespace Pluto.Battle
{
	using Pluto.Engine;
	using System;
	using UnityEngine;

	/// <summary>
	/// チャレンジ情報.
	/// </summary>
	public class BattleChallengeUI : BattleUIBase
	{
		//====================================================================================================
		//
		// コンポーネント定義
		//

		[SerializeField]
		private AssetsController _assetsPool;

		[SerializeField]
		private UILabel _textLabel;

		[SerializeField]
		private UISprite _star;

		/// <summary>
		/// Current one-shot effect on the star; each effect's exit callback sets it back to null.
		/// </summary>
		private OneShotSSA _oneShotSSA;
		/// <summary>
		/// Set by ApplyWaveTerm and reset by ApplyWaveInit, so further term calls in the same wave
		/// don't restart the leave tween.
		/// </summary>
		private bool isLeave = false;
		/// <summary>
		/// Becomes true only after the first clear effect ends and the icon has switched; reset on
		/// every init.
		/// </summary>
		private bool _isCleared;

		//====================================================================================================
		//
		// Events.
		//
		protected override void Start()
		{
			base.Start();

			// StateWait_ only yields, so the panel stays idle until ApplyWaveInit replaces it.
			State.Push((Func<StateStack.Result>)StateWait_);
		}

		//--------------------------------------------------------

		protected override void Update()
		{
			base.Update();
		}

		//--------------------------------------------------------

		public void ApplyWaveInit()
		{
			if (_controller.GetChallengeType() == 0)
			{
				return;
			}
			
			isLeave = false;

			// Clearing first drops whatever was running (the wait, an unfinished hide, or a
			// previous wave's main), so init runs alone on the stack.
			State.Clear();
			State.Push((Func<StateStack.Result>)StateInit_);
		}

		//--------------------------------------------------------

		public void ApplyWaveTerm()
		{
			if (_controller.GetChallengeType() == 0 ||
				isLeave)
			{
				return;
			}
			
			isLeave = true;
			
			State.Clear();
			State.Push((Func<StateStack.Result>)StateHide_);
		}

		//====================================================================================================
		//
		// States
		//

		private StateStack.Result StateWait_()
		{
			StateStack.Result res = StateStack.Result.Yield;

			return res;
		}

		//--------------------------------------------------------

		private StateStack.Result StateInit_()
		{
			StateStack.Result res = StateStack.Result.Yield;

			// If the challenge text is empty, the state stays in init and keeps yielding, so the
			// panel is not shown for that wave.
			if (State.Begin == true)
			{
				_isCleared = false;
				_textLabel.text = _controller.GetChallengeText();
				// Starts with the "_e" sprite; the first effect's exit callback swaps it for the
				// cleared sprite.
				_star.spriteName = "icon_challange_e";

				if (!string.IsNullOrEmpty(_textLabel.text))
				{
					State.Swap((Func<StateStack.Result>)StateShow_);
				}
			}

			return res;
		}

		//--------------------------------------------------------

		private StateStack.Result StateShow_()
		{
			StateStack.Result res = StateStack.Result.Yield;

			if (State.Begin == true)
			{
				this.PlayTweenWithTagId(
					"ChallengeEnter",
					true
				);
			}

			// Moves on only after the enter tween has finished, so the clear check never runs
			// while the panel is still sliding in.
			if (TweenEndFlg == true)
			{
				State.Swap((Func<StateStack.Result>)StateMain_);
			}

			return res;
		}

		//--------------------------------------------------------

		private StateStack.Result StateMain_()
		{
			StateStack.Result res = StateStack.Result.Yield;

			// Checked every tick; the swap at the end leaves this state, so the clear effect
			// starts once per wave.
			if (_controller.IsChallengeCleared)
			{
				//初回
				Director.SoundManager.Play("SE_challenge_clear", 1.0f, 1.0f);
				
				// If the factory returns null, no effect plays and the icon never switches, but
				// the state still moves on to StateClear_.
				_oneShotSSA = OneShotSSA.Factory(_assetsPool, "sef_challenge", null, true);
				
				if (_oneShotSSA != null)
				{
					Transform ssTransform = _oneShotSSA.transform;
					
					ssTransform.parent = _star.transform;
					// Parented to the star at its origin, slightly offset on z so the effect draws
					// over the icon.
					ssTransform.localPosition = new Vector3(0.0f,0.0f,-0.1f);
					ssTransform.localScale = Vector3.one;
					
					
					// The same label is the end of this playback and the start of the replay
					// below, so the icon swap falls between the two halves.
					_oneShotSSA.SSRoot.NameLabelEnd = "icon_popframe";
					_oneShotSSA.RenderMode = OneShotSSA.RenderModes.Overlay;
					_oneShotSSA.Layer = GameHelper.UILayer;
					_oneShotSSA.ExitCallback = () =>
					{
						_oneShotSSA = null;
						
						//アイコン切り替え
						_star.spriteName = "icon_challange";
						
						//クリア判定通知
						_isCleared = true;
						
						//再生
						_oneShotSSA = OneShotSSA.Factory(_assetsPool, "sef_challenge", null, true);
						
						if (_oneShotSSA != null)
						{
							Transform ssTransform2 = _oneShotSSA.transform;
							
							ssTransform2.parent = _star.transform;
							ssTransform2.localPosition = new Vector3(0.0f,0.0f,-0.1f);
							ssTransform2.localScale = Vector3.one;
							
							_oneShotSSA.SSRoot.NameLabelStart = "icon_popframe";
							_oneShotSSA.RenderMode = OneShotSSA.RenderModes.Overlay;
							_oneShotSSA.Layer = GameHelper.UILayer;
							_oneShotSSA.ExitCallback = () =>
							{
								_oneShotSSA = null;
								
								return false;
							};
						}

						return false;
					};
				}
				
				// Swaps immediately without waiting for the effect; the callbacks finish the
				// sequence on their own.
				State.Swap((Func<StateStack.Result>)StateClear_);
			}

			return res;
		}

		/// <summary>
		/// Holds the panel after a clear until ApplyWaveTerm replaces this state.
		/// </summary>
		private StateStack.Result StateClear_()
		{
			StateStack.Result res = StateStack.Result.Yield;

			if (_isCleared)
			{
				return res;
			}

			return res;
		}

		//--------------------------------------------------------

		private StateStack.Result StateHide_()
		{
			StateStack.Result res = StateStack.Result.Yield;

			if (State.Begin == true)
			{
				this.PlayTweenWithTagId(
					"ChallengeLeave",
					true
				);

			}

			// Waits for the leave tween to finish before ending.
			if (TweenEndFlg == true)
			{
				State.Swap((Func<StateStack.Result>)StateTerm_);
			}

			return res;
		}

		//--------------------------------------------------------

		private StateStack.Result StateTerm_()
		{
			StateStack.Result res = StateStack.Result.Yield;

			// Returns to idle so that a later ApplyWaveInit can show the panel again.
			State.Swap((Func<StateStack.Result>)StateWait_);

			return res;
		}
	}
}
