/*
 * Drives the battle scene's auto-aim search and its tutorial steps. The search coroutine sweeps
 * the power gauge through pull angles, traces each shot as a sampled parabola with 2D raycasts and
 * keeps the best enemy hit. Tutorial handlers are state-stack states polled repeatedly: each reads
 * State.Phase, advances it and pushes helper states (navi messages, waits, swipe, connection
 * error), returning to its own phase when they are pulled. Progress goes to the server through the
 * tutorial request, whose listener callbacks set the state the request coroutine waits on.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class SceneBattle : SceneStageLoaderBase, Pluto.Network.ContinueMissionListener.IEventListener, Pluto.Network.EndMissionListener.IEventListener, Pluto.Network.EndRaidListener.IEventListener, Pluto.Network.GetTestMonsterListener.IEventListener, Pluto.Network.TutorialListener.IEventListener, Pluto.Network.DB.IGetItemListener
{
	public enum PrefabIds
	{
		EnemyIcon = 0x0,
		Coin = 0x1,
		ItemPotion = 0x2,
		ItemHuge = 0x3,
		ItemGuard = 0x4,
		Locus = 0x5,
		Doppel = 0x6,
	}

	public enum ButtonIds
	{
		None = 0x0,
		FastMode = 0x1,
		AutoMode = 0x2,
		Pause = 0x3,
		Close = 0x4,
		Retire = 0x5,
		Invalid = -1,
	}

	// TutorialAPIState (None, Request, Success, Failure): src/Code/Scene/SceneBattle.cs

	private struct AutoSearchData
	{
		public float angle;

		public int hitRect;

		public bool naviCharFlg;

		public bool naviItemFlg;

		public int whatObj;

		/// <summary>
		/// Set when a traced shot first hits an enemy; it stays false otherwise, so it also means a
		/// candidate exists.
		/// </summary>
		public bool breakFlg;

		public Vector3 hitPosition;

		public bool hitTapSkill;

		public string hitObjName;

		/// <summary>
		/// Straight-line distance from launch point to hit point; the search seeds its best with
		/// float.MaxValue.
		/// </summary>
		public float enemyLength;

		public bool isBoss;
	}

	// オートバトル: パワーゲージを引く向きを順に試し、ボールの軌道 (ガイドと同じ放物線) が最初に当たるのが敵なら候補にする.
	// ボスを優先し、なければ一番近い敵を狙う向きでゲージを引いたままにして callback(true)、候補がなければ callback(false).
	private IEnumerator TargetEnemyAutoSearch(Action<bool> callback)
	{
		// Waits one frame before touching the gauge.
		yield return null;

		// Converts the maximum pull radius from field units to pixels, since OrthoHeight*2 field
		// units fill Screen.height; radius 2, height 1080 and OrthoHeight 5 give 216 pixels.
		float pixels = _controller.PullSwipeMaxR * Screen.height / (_controller.OrthoHeight * 2.0f);
		AutoSearchData best = new AutoSearchData();
		best.enemyLength = float.MaxValue;
		// Tries every 10 degrees inside the border; a border of 45 tests -45, -35, ... 45, ten
		// angles.
		for (float angle = -_controller.PullBorderAngle; angle <= _controller.PullBorderAngle; angle += 10.0f)
		{
			if (!PullGaugeTo_(angle, pixels))
			{
				continue;
			}
			// Waits a frame after pulling before reading the gauge's Force and locator.
			yield return null;

			AutoSearchData data = new AutoSearchData();
			data.angle = angle;
			if (!TraceBall_(_powerGauge.Locator.transform.position, _powerGauge.Force, ref data))
			{
				continue;
			}
			// The first hit is always taken, a boss beats a non-boss, and among equals the nearer
			// hit wins.
			if (!best.breakFlg || (data.isBoss && !best.isBoss) || (data.isBoss == best.isBoss && data.enemyLength < best.enemyLength))
			{
				best = data;
			}
		}

		if (best.breakFlg)
		{
			// The sweep leaves the gauge at the last accepted angle, so it is pulled back to the
			// chosen one and held there.
			PullGaugeTo_(best.angle, pixels);
			yield return null;
		}
		callback(best.breakFlg);
	}

	// ゲージの中心から angle 度 (右上向きが正) の反対側へ pixels だけ引く
	private bool PullGaugeTo_(float angle, float pixels)
	{
		Vector3 center = _controller.FieldToScreenPoint(_powerGauge.Locator.transform.position);
		float a = angle * Mathf.Deg2Rad;
		// Angle 0 puts the touch point pixels to the left of the center and 90 straight below; the
		// result is whatever the gauge's move reports.
		return _powerGauge.ApplyTouchMove(center - new Vector3(Mathf.Cos(a), Mathf.Sin(a), 0.0f) * pixels);
	}

	// 初速 velocity のボールの軌道を区切って調べ、最初に当たるのが敵なら data に記録して true
	private bool TraceBall_(Vector3 origin, Vector2 velocity, ref AutoSearchData data)
	{
		float gravity = Physics2D.gravity.y * _controller.BallGravity;
		int mask = GameHelper.FieldLayerMask | GameHelper.EnemyLayerMask;
		Vector2 prev = origin;
		// Samples 60 points 0.05 s apart, so only the first 3 seconds of flight are checked; no
		// hit by then gives false.
		for (int i = 1; i <= 60; i++)
		{
			float t = i * 0.05f;
			// Position at time t is origin + velocity*t + gravity*t²/2.
			Vector2 next = new Vector2(origin.x + velocity.x * t, origin.y + velocity.y * t + gravity * 0.5f * t * t);
			Vector2 step = next - prev;
			// Each segment between samples is raycast against field and enemy layers only, finding
			// the first collider along the arc.
			RaycastHit2D hit = Physics2D.Raycast(prev, step, step.magnitude, mask);
			if (hit)
			{
				Pluto.Engine.PLBtlUnit unit = hit.collider.gameObject.UpstreamBehaviour() as Pluto.Engine.PLBtlUnit;
				// Terrain or a non-enemy unit blocks the shot, so this angle is rejected.
				if (unit == null || !unit.IsEnemyUnit)
				{
					return false;
				}
				data.breakFlg = true;
				data.hitPosition = hit.point;
				data.hitObjName = unit.name;
				data.isBoss = unit.IsBoss;
				// Measured in a straight line from the origin, not along the arc.
				data.enemyLength = ((Vector2)hit.point - (Vector2)origin).magnitude;
				return true;
			}
			prev = next;
		}
		return false;
	}

	/// <summary>
	/// Sends one progress value and waits until a listener callback moves the state off Request or
	/// CoroutineTimeOut ends the wait, then hands ServerError to callback; unlike TutorialRequest_
	/// it does not check for a pending request.
	/// </summary>
	private IEnumerator CoroutineTutorial_(int value, Action<Pluto.Network.ErrorCode> callback)
	{
		ClearServerError(true);
		_tutorialAPIState = TutorialAPIState.Request;
		Pluto.Network.RequestHelper.tutorial(this, value);
		yield return StartCoroutine(CoroutineTimeOut(() => _tutorialAPIState == TutorialAPIState.Request));
		callback(ServerError);
	}

	/// <summary>
	/// Fire-and-forget progress report; a call while a request is pending is dropped, otherwise the
	/// value is written to PlayerPrefs without waiting for the server's answer.
	/// </summary>
	private void TutorialRequest_(long value)
	{
		if (_tutorialAPIState == TutorialAPIState.Request)
		{
			return;
		}
		ClearServerError(true);
		_tutorialAPIState = TutorialAPIState.Request;
		Pluto.Network.RequestHelper.tutorial(this, value);
		PlayerPrefs.SetInt("TutorialProgress", (int)value);
	}

	/// <summary>
	/// Leaving Request ends the wait in CoroutineTutorial_.
	/// </summary>
	public void onTutorial(Pluto.Network.TutorialResponse response)
	{
		GameHelper.Log("Tutorial success.");
		_tutorialAPIState = TutorialAPIState.Success;
	}

	/// <summary>
	/// Failure only changes the state; CoroutineTutorial_ passes ServerError on to its caller.
	/// </summary>
	public void onTutorialFailed(int errorCode)
	{
		GameHelper.Log("Tutorial failed(" + errorCode + ").");
		_tutorialAPIState = TutorialAPIState.Failure;
	}

	/// <summary>
	/// Phase 0 reports progress 2 and pushes the navi message; once that is pulled, phase 1 records
	/// tutorial phase 11 and swaps to StateTutorial01_. StateTutorial20_ does the same with 3 and
	/// 21.
	/// </summary>
	private StateStack.Result StateTutorial10_()
	{
		StateStack.Result result = StateStack.Result.Yield;
		if (base.State.Phase == 0)
		{
			TutorialRequest_(2L);
			base.State.Phase++;
			List<NaviMessageBox.Page> list = new List<NaviMessageBox.Page>();
			list.Add(new NaviMessageBox.Page("tutorial_battle_08", "TutorialBattle10"));
			PushStateNaviMessage(list, true);
		}
		else if (base.State.Phase == 1)
		{
			_tutorialPhase = 11;
			base.State.Swap(StateTutorial01_);
		}
		return result;
	}

	private StateStack.Result StateTutorial20_()
	{
		StateStack.Result result = StateStack.Result.Yield;
		if (base.State.Phase == 0)
		{
			TutorialRequest_(3L);
			base.State.Phase++;
			List<NaviMessageBox.Page> list = new List<NaviMessageBox.Page>();
			list.Add(new NaviMessageBox.Page("tutorial_battle_12", "TutorialBattle20"));
			PushStateNaviMessage(list, true);
		}
		else if (base.State.Phase == 1)
		{
			_tutorialPhase = 21;
			base.State.Swap(StateTutorial01_);
		}
		return result;
	}

	private StateStack.Result StateTutorial30_()
	{
		StateStack.Result result = StateStack.Result.Yield;
		if (base.State.Phase == 0)
		{
			// Jumps to 10 so the message's return lands on the finger setup.
			base.State.Phase = 10;
			List<NaviMessageBox.Page> list = new List<NaviMessageBox.Page>();
			list.Add(new NaviMessageBox.Page("tutorial_battle_13", "TutorialBattle21"));
			PushStateNaviMessage(list, true);
		}
		else if (base.State.Phase == 10)
		{
			_tapButton.CanAccept = false;
			_tapButton.SetActive(false);
			SetTutorialFingerAnime_("Tap01");
			base.State.Phase = 11;
		}
		else if (base.State.Phase == 11)
		{
			// Used as a breakable block: every path ends in break, so it runs at most once per
			// poll and only while a click is held.
			while (_isClicked)
			{
				Vector2 vector = ScreenToStatePoint(MousePosition);
				RaycastHit2D raycastHit2D = Physics2D.Raycast(vector, Vector2.up, 0.01f, GameHelper.UILayerMask);
				if (raycastHit2D.collider == null)
				{
					break;
				}
				GameObject gameObject = raycastHit2D.collider.gameObject;
				Pluto.Battle.BattlePartyIcon battlePartyIcon = GameHelper.UpstreamBehaviour(gameObject) as Pluto.Battle.BattlePartyIcon;
				if (battlePartyIcon == null)
				{
					break;
				}
				// Dragging is turned off as soon as any party icon is under the pointer, even one
				// other than index 2.
				_canDrag = false;
				if (battlePartyIcon.Index != 2)
				{
					break;
				}
				if (!SelectPartyUnitWithIndex(battlePartyIcon.Index))
				{
					break;
				}
				SetTutorialFingerAnime_("Idle");
				_tutorialPhase = 31;
				// Swap then push: StateBallNext_ runs on top and StateTutorial01_ takes over when
				// it is pulled.
				base.State.Swap(StateTutorial01_);
				base.State.Push(StateBallNext_);
				result = StateStack.Result.Continue;
				break;
			}
		}
		return result;
	}

	private StateStack.Result StateTutorial40_()
	{
		StateStack.Result result = StateStack.Result.Yield;
		if (base.State.Phase == 0)
		{
			TutorialRequest_(4L);
			base.State.Phase++;
			List<NaviMessageBox.Page> list = new List<NaviMessageBox.Page>();
			list.Add(new NaviMessageBox.Page(NaviMessageBox.Styles.Type01, "TutorialBattle30"));
			PushStateNaviMessage(list, true);
		}
		else if (base.State.Phase == 1)
		{
			// Ends the numbered steps with tutorial phase 99 and hands over to the idle state.
			_tutorialPhase = 99;
			base.State.Swap(StateIdle_);
		}
		return result;
	}

	/// <summary>
	/// Defeats every enemy through the controller in one poll, then swaps to StateWaitForIdling_.
	/// </summary>
	private StateStack.Result StateTutorialDefeat_()
	{
		StateStack.Result result = StateStack.Result.Yield;
		foreach (Pluto.Engine.PLBtlUnit enemyUnit in EnemyUnits)
		{
			_controller.ApplyDefeat(enemyUnit);
		}
		base.State.Swap(StateWaitForIdling_);
		return result;
	}

	private StateStack.Result StateTutorialClear_()
	{
		StateStack.Result result = StateStack.Result.Yield;
		if (base.State.Begin)
		{
			// Progress of 6 or more means the clear was already reported, so the state pulls
			// itself at once.
			if (Director.GameData.TutorialProgress >= 6)
			{
				base.State.Pull();
				return StateStack.Result.Continue;
			}
		}
		if (base.State.Phase == 0)
		{
			base.State.Phase = 1;
			StartCoroutine(CoroutineTutorial_(6, delegate(Pluto.Network.ErrorCode r)
			{
				// Error code 0 leads to phase 2 and a pull; any other code goes to 9.
				base.State.Phase = (r != 0) ? 9 : 2;
			}));
		}
		else if (base.State.Phase != 1)
		{
			if (base.State.Phase == 2)
			{
				base.State.Pull();
			}
			else if (base.State.Phase == 9)
			{
				// Resetting to 0 before pushing the error state makes the request repeat once that
				// state is pulled.
				base.State.Phase = 0;
				base.State.Push(StateConnectionError);
			}
		}
		return result;
	}

	private StateStack.Result StateTutorialTreasure_()
	{
		StateStack.Result result = StateStack.Result.Yield;
		if (base.State.Begin)
		{
			// Battles that aren't the treasure tutorial skip this state entirely.
			if (!IsTreasureTutorial)
			{
				base.State.Pull();
				return StateStack.Result.Continue;
			}
			_fastModeUI.SetActive(false);
			_autoModeUI.SetActive(false);
			_pauseButton.SetActive(false);
			_turnUI.SetActive(false);
		}
		// Looked up on every poll; null when no treasure enemy is left, which the phases check.
		Pluto.Engine.PLBtlUnit treasure = EnemyUnits.Find((Pluto.Engine.PLBtlUnit item) => true == item.IsTreasure);
		if (base.State.Phase == 0)
		{
			base.State.Phase = 1;
			_tapButton.CanAccept = false;
			_tapButton.SetActive(false);
			PushStateWaitForDeltaSeconds(0.5f);
		}
		else if (base.State.Phase == 1)
		{
			base.State.Phase = 2;
			// Without a treasure it still moves on, only skipping the camera move.
			if (treasure == null)
			{
				return result;
			}
			_camera.ApplyTargetMode(treasure.gameObject, Vector3.zero, 1f);
			_camera.MoveWeight = 0.1f;
			SetPartyIconState("Stay", "Stay", false);
			PushStateWaitForDeltaSeconds(0.75f);
		}
		else if (base.State.Phase == 2)
		{
			// Two navi pages are shown and the flow then continues at phase 4.
			base.State.Phase = 4;
			List<NaviMessageBox.Page> list = new List<NaviMessageBox.Page>();
			list.Add(new NaviMessageBox.Page("tutorial_battle_tr", "TutorialTreasure00"));
			list.Add(new NaviMessageBox.Page("tutorial_battle_lockon", "TutorialLockon00"));
			PushStateNaviMessage(list, true);
		}
		else if (base.State.Phase == 3)
		{
			base.State.Phase = 4;
			if (treasure != null)
			{
				ApplyLockOn_(treasure);
			}
			PushStateWaitForDeltaSeconds(1f);
		}
		else if (base.State.Phase == 4)
		{
			base.State.Phase = 10;
			_camera.ApplyTargetMode(_player.gameObject, _controller.PartyCameraOffset, 1f);
			SetTutorialFingerAnime_("Pull01");
			PushStateWaitForDeltaSeconds(0.75f);
		}
		else if (base.State.Phase == 10)
		{
			// Waits for a drag with the camera zoomed out below scale 1, then resets the drag
			// anchors to the current pointer and pushes the swipe state.
			if (_isDragged && _camera.PinchScale < 1f)
			{
				base.State.Phase = 11;
				SetTutorialFingerAnime_("Idle");
				_camera.ApplyScrollMode();
				_camera.EnemyBounds = CalcValidBounds();
				_dragBegin = MousePosition;
				_dragPoint = _dragBegin;
				_dragDelta = Vector3.zero;
				base.State.Push(StateSwipe_);
			}
		}
		else if (base.State.Phase == 11)
		{
			// After the swipe, staying on the party side restarts the pull hint; otherwise the tap
			// hint begins.
			if (_camera.IsPartySide)
			{
				base.State.Phase = 10;
				SetTutorialFingerAnime_("Pull01");
			}
			else
			{
				base.State.Phase = 12;
				SetTutorialFingerAnime_("Tap02");
			}
		}
		else if (base.State.Phase == 12)
		{
			_lockOnEnabled = true;
			// Keeps the finger over the treasure each poll, in state coordinates, until that unit
			// is locked on.
			Vector3 localPosition = _tutorialFinger.transform.localPosition;
			if (treasure != null)
			{
				Vector2 vector = WorldToStatePoint(treasure.transform.position);
				localPosition.x = vector.x;
				localPosition.y = vector.y;
			}
			_tutorialFinger.transform.localPosition = localPosition;
			if (LockOnUnit == treasure)
			{
				base.State.Phase = 13;
				SetTutorialFingerAnime_("Idle");
				PushStateWaitForDeltaSeconds(0.5f);
			}
		}
		else if (base.State.Phase == 13)
		{
			base.State.Phase = 90;
			_camera.ApplyTargetMode(_player.gameObject, _controller.PartyCameraOffset, 1f);
			_camera.SwitchToParty();
			_turnUI.SetActive(true);
			PushStateWaitForDeltaSeconds(0.75f);
		}
		else if (base.State.Phase == 90)
		{
			base.State.Phase = 91;
			StartCoroutine(CoroutineTutorial_(101, delegate(Pluto.Network.ErrorCode r)
			{
				// Same success and retry scheme as StateTutorialClear_, with value 101.
				base.State.Phase = ((r != 0) ? 99 : 92);
			}));
		}
		else if (base.State.Phase != 91)
		{
			if (base.State.Phase == 92)
			{
				// Restores the buttons hidden on entry; the turn UI was already shown in phase 13.
				_fastModeUI.SetActive(true);
				_autoModeUI.SetActive(true);
				_pauseButton.SetActive(true);
				base.State.Pull();
			}
			else if (base.State.Phase == 99)
			{
				base.State.Phase = 90;
				base.State.Push(StateConnectionError);
			}
		}
		// Runs on every poll that reaches here, whatever the phase.
		_camera.Adsorption();
		return result;
	}
}
