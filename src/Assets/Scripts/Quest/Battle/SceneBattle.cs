/*
 * Drives the battle scene's steps for pausing and retiring, boss defeat and boss entrance, wave
 * changes, stage clear, the continue-after-defeat flow, and loading of BGM, sound effects and
 * monster models. The StateStack calls each handler repeatedly. State.Begin marks its first call
 * and State.Phase picks the sub-step. Timed pauses and dialogs are pushed states that sit on top
 * until they finish. Handlers pass control on with Pull, Swap or Push, and because the top of the
 * stack runs first, states pushed later run earlier. They share scene fields such as
 * _dialog.Result, the time scale fields, _goods, _gameOverSpot and the controller's wave counters,
 * and server requests run as coroutines whose callbacks write the next phase.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Pluto;
using Pluto.Battle;
using Pluto.Engine;
using Pluto.Gatsha;
using Pluto.Model;
using Pluto.Network;
using Pluto.Network.DB;

public partial class SceneBattle : SceneStageLoaderBase, ContinueMissionListener.IEventListener, EndMissionListener.IEventListener, EndRaidListener.IEventListener, GetTestMonsterListener.IEventListener, TutorialListener.IEventListener, IGetItemListener
{
	#region SceneStageLoaderBase methods
	// >> StateIdle
	private StateStack.Result StatePause_()
	{
		StateStack.Result ret = StateStack.Result.Yield;
		SoundManager sndMgr = Director.SoundManager;

		// Deal with the state
		if(State.Begin)
		{
			sndMgr.Play("se_button_decide");
			// The Begin call only plays the sound and pushes a 0.2 s real-time wait; the layout
			// switch in phase 0 happens on the first call after that wait state has popped.
			PushStateWaitForRealSeconds(0.2f);
			return ret;
		}

		if(State.Phase == 0)
		{
			// Switch layouts
			_fastModeUI.SetActive(false);
			_autoModeUI.SetActive(false);
			_pauseButton.SetActive(false);
			_goLayoutPause.SetActive(true);
			_isPaused = true;
			State.Phase = 1;
		}
		else if(State.Phase == 1)
		{
			// State.Timer accumulates Director.RealTime on each call, so the overlay is hidden on
			// the first call where the running total exceeds 0.1.
			State.Timer += Director.RealTime;
			if(State.Timer > 0.1f)
			{
				_uiOverlay.SetActive(false);
				State.Phase = 10;
			}
		}
		else if(State.Phase == 10)
		{
			// Phase 10 polls the click flags on every call; while neither is set, the pause button
			// is re-enabled so that a click can be taken.
			if(_isPauseClicked)
			{
				sndMgr.Play("se_button_cancel");
				State.Phase = 11;
				PushStateWaitForRealSeconds(0.2f);
			}
			else if(_isRetireClicked)
			{
				sndMgr.Play("se_button_decide");
				// The wait is pushed after StateRetire_, so it sits on top and runs first; the
				// retire dialog opens 0.2 s later, and if it is declined StateRetire_ pulls itself
				// and this phase 10 resumes polling.
				State.Push(StateRetire_);
				PushStateWaitForRealSeconds(0.2f);
			}
			else
			{
				_pauseButton.CanAccept = true;
			}
		}
		else if(State.Phase == 11)
		{
			// Restore the layout
			_fastModeUI.SetActive(true);
			_autoModeUI.SetActive(true);
			_pauseButton.SetActive(true);
			_goLayoutPause.SetActive(false);
			_isPaused = false;
			// Resuming restores _baseTimeScale from _backTimeScale, the saved value that
			// StateRetire_ overwrites with 1.0 when the player gives up.
			_baseTimeScale = _backTimeScale;
			State.Pull();
		}

		// Return
		return ret;
	}

	private StateStack.Result StateRetire_()
	{
		StateStack.Result ret = StateStack.Result.Yield;
		SoundManager sndMgr = Director.SoundManager;

		// Deal with the state
		if(State.Begin)
		{
			string msgId = "BattleContinueGiveUp";
			// Raid battles use their own confirmation message id; both go through the same dialog
			// state.
			if(_controller.IsRaidBattle)
			{
				// Show 'giving up' message
				msgId = "RaidRealyWantToRetire";
			}
			PushStateDialog(msgId, true);
			sndMgr.Play("se_menu_open");
			return ret;
		}

		// Read on each call after the dialog state pops; a result that is neither Yes nor No
		// leaves this state waiting.
		if(_dialog.Result == DialogCommon.Results.Yes)
		{
			sndMgr.Play("se_menu_close");
			// Giving up resets both stored time scales and Director.TimeScale to 1, deletes the
			// interrupt record and clears the music queue before the transition to the raid or
			// quest menu.
			_backTimeScale = 1.0f;
			_baseTimeScale = _backTimeScale;
			Director.TimeScale = 1.0f;
			InterruptRecord.DeleteInterruptData();
			Director.MusicManager.Enqueue(string.Empty, true);
			if(_controller.IsRaidBattle)
				PushStateTransition("RaidMenu");
			else
				PushStateTransition("QuestMenu");
		}
		else if(_dialog.Result == DialogCommon.Results.No)
		{
			sndMgr.Play("se_menu_close");
			// Declining pops this state, which hands control back to StatePause_ phase 10.
			State.Pull();
		}

		// Return
		return ret;
	}

	// >> StateFieldSetup
	//   >> StateWaveClear
	private StateStack.Result StateBossDefeated_()
	{
		StateStack.Result ret = StateStack.Result.Yield;
		// The pause button is re-enabled on every call of this state, not only on its first.
		_pauseButton.CanAccept = true;
		
		if(State.Begin)
		{
			// The defeat sequence plays only when the boss is down and the wave is not yet
			// cleared; in any other case the state pops itself at once.
			if(_controller.DefeatBoss && !_controller.IsWaveClear)
			{
				PushStateWaitForDeltaSeconds(0.75f);
			}
			else
			{
				State.Pull();
			}
			return ret;
		}

		if(State.Phase == 0)
		{
			// After the first 0.75 s wait, every unit in EnemyUnits goes through ApplyDefeat. A
			// second 0.75 s wait follows, and then Swap replaces this state with
			// StateWaitForIdling_.
			foreach(PLBtlUnit unit in EnemyUnits)
			{
				_controller.ApplyDefeat(unit);
			}

			State.Phase = 1;
			PushStateWaitForDeltaSeconds(0.75f);
		}
		else if(State.Phase == 1)
		{
			State.Swap(StateWaitForIdling_);
		}

		return ret;
	}

	//   >> StateFieldSetup
	private StateStack.Result StateBossAppeared_()
	{
		StateStack.Result ret = StateStack.Result.Yield;

		// Get Boss
		PLBtlUnit boss = null;
		// The boss is looked up again on each call. If several enemies have IsBoss, the last one
		// in EnemyUnits wins, and with none the state pops immediately.
		foreach(PLBtlUnit unit in EnemyUnits)
		{
			if(unit.IsBoss)
				boss = unit;
		}
		if(boss == null)
		{
			State.Pull();
			return ret;
		}

		// Deal with the state
		if(State.Begin)
		{
			// On the first wave the party icons are set to Stay and the wait is 2 s; later waves
			// wait 1 s.
			if(_controller.WaveAt == 0)
			{
				// Wait players to take average icon position
				SetPartyIconState("Stay", "Stay", false);
				PushStateWaitForDeltaSeconds(2.0f);
			}
			else
			{
				// Wait nothing
				PushStateWaitForDeltaSeconds(1.0f);
			}
			return ret;
		}

		if(State.Phase == 0)
		{
			// Focus the boss
			Vector3 tgtOffset = new Vector3(-_camera.OrthoWidth / 3, _camera.OrthoHeight / 2, 0);
			// The offset places the boss a third of the ortho width to the left and half the
			// height up; with OrthoWidth 9 and OrthoHeight 6 it is (-3, 3, 0).
			_camera.ApplyTargetMode(boss.gameObject, tgtOffset, 1.0f);
			_camera.ZoomWeight = 0.2f;
			_camera.MoveWeight = 0.2f;
			State.Phase += 1;
			PushStateWaitForDeltaSeconds(0.3f);
		}
		else if(State.Phase == 1)
		{
			// Let doppel enter
			Director.SoundManager.Play("SE_bossalart");
			// The shade enabled here at 0.85 is turned off only by the spotlight's ExitCallback in
			// the next phase.
			GameObject child = Instantiate(_scenePrefabs[6]) as GameObject;
			child.name = "Doppel";
			child.GetComponent<BattleDoppel>().Type = BattleDoppel.Types.BossEnter;
			child.GetComponent<BattleDoppel>().Unit = boss;
			_shadeUI.ApplySetEnabled(0.85f);
			State.Phase += 1;
			PushStateWaitForDeltaSeconds(0.3f);
		}
		else if(State.Phase == 2)
		{
			// Show spotlight
			OneShotSSA bhv = OneShotSSA.Factory(_assetsPool, "sef_be_spotlight");
			// Factory can return null; the phase still advances, and no spotlight is shown.
			if(bhv != null)
			{
				GameObject child = bhv.gameObject;
				child.transform.localPosition = boss.transform.position;
				child.transform.localScale = Vector3.one * _uiScale;
				bhv.RenderMode = OneShotSSA.RenderModes.Overlay;
				// Back to the default layer on play
				bhv.PlayCallback = delegate()
				                {
					bhv.Layer = GameHelper.DefaultLayer;
				};
				// Exit actions
				bhv.ExitCallback = delegate()
				{
					_shadeUI.ApplySetDisabled();
					return false;
				};
			}
			State.Phase++;
			PushStateWaitForSeconds(0.2f);
		}
		else if(State.Phase == 3)
		{
			// Show enemy hp gauge
			boss.LifeGauge.gameObject.SetActive(true);
			// The gauge is placed at the boss's LocatorOverhead child, converted with
			// FieldToStatePoint. The boss then moves to z -11 while its x and y are kept.
			GameObject tgt = boss.FindObject("LocatorOverhead");
			Vector3 tgtP = _controller.FieldToStatePoint(tgt.transform.position);
			boss.LifeGauge.transform.position = tgtP;
			boss.LifeGauge.ApplyPopScaleTween(0.0f);
			boss.transform.localPosition = new Vector3(boss.transform.localPosition.x, boss.transform.localPosition.y, -11.0f);
			// Phases 3 to 7 are spaced by waits of 0.03, 0.42, 0.67, 0.35 and 0.8 s: gauge pop, HP
			// bar release, second pop, boss entry skill and the gauge tweening to its position.
			State.Phase++;
			PushStateWaitForSeconds(0.03f);
		}
		else if(State.Phase == 4)
		{
			boss.LifeGauge.IsHpBarStop = false;
			State.Phase++;
			PushStateWaitForSeconds(0.42f);
		}
		else if(State.Phase == 5)
		{
			boss.LifeGauge.ApplyPopScaleTween(0.0f);
			State.Phase++;
			PushStateWaitForSeconds(0.67f);
		}
		else if(State.Phase == 6)
		{
			// Skill appear boss
			boss.ApplyRequestSequence(PLBtlUnit.SkillEnterBoss);
			State.Phase++;
			PushStateWaitForSeconds(0.35f);
		}
		else if(State.Phase == 7)
		{
			// Life gauge exchange
			boss.LifeGauge.ApplySetPositionTween();
			State.Phase++;
			PushStateWaitForSeconds(0.8f);
		}
		else if(State.Phase == 8)
		{
			// The state pops first, so the states pushed next take its place. On wave 0,
			// StatePartyFocus_ is pushed last and runs before the 0.5 s wait. Later waves switch
			// the camera to enemy mode over CalcValidBounds and wait 1 s.
			State.Pull();
			if(_controller.WaveAt == 0)
			{
				// Focus the players
				PushStateWaitForDeltaSeconds(0.5f);
				State.Push(StatePartyFocus_);
			}
			else
			{
				// Focus the field
				_camera.ApplyEnemyMode(1.0f);
				_camera.EnemyBounds = CalcValidBounds();
				_camera.ZoomWeight = 0.2f;
				_camera.MoveWeight = 0.2f;
				PushStateWaitForDeltaSeconds(1.0f);
			}
		}

		// Return
		return ret;
	}

	//   >> StateFieldSetup
	private StateStack.Result StateWaveClear_()
	{
		StateStack.Result ret = StateStack.Result.Yield;

		if(State.Begin)
		{
			// WaveAt advances on entry, so WaveAtToNo_ below already resolves the next wave's
			// number while _controller.WaveNo still holds the current one.
			_controller.WaveAt++;

			// Store goods
			Collider2D[] colliders = _goGoods.GetComponentsInChildren<Collider2D>();
			foreach(Collider2D collider in colliders)
				collider.enabled = false;
			_goods.Clear();
			// The children are copied into _goods first because the loop below reparents them,
			// which would change _goGoods' child list while it was being indexed.
			for(int index = 0; index < _goGoods.transform.childCount; index++)
			{
				GameObject goodsChild = _goGoods.transform.GetChild(index).gameObject;
				_goods.Add(goodsChild);
			}

			// Reattach goods to wave
			foreach(GameObject good in _goods)
			{
				// Each good is dropped onto the field collider straight below it and parented
				// there with local z set to 0; a good with nothing below it stays under _goGoods.
				RaycastHit2D hinfo = Physics2D.Raycast((Vector2)good.transform.position, -Vector2.up, Mathf.Infinity, GameHelper.FieldLayerMask);
				if(hinfo.collider != null)
				{
					good.transform.parent = hinfo.collider.gameObject.transform;
					Vector3 temp = good.transform.localPosition;
					temp.z = 0;
					good.transform.localPosition = temp;
				}
			}

			// Close every life gauge not a boss
			foreach(PLBtlUnit unit in Units)
			{
				// Only bosses keep a life gauge across the wave change.
				unit.IsLifeGauge = unit.IsBoss;
			}

			// Disable fields and barriers
			LocusClear_();
		}

		// Get both field IDs
		int waveNow = _controller.WaveNo;
		int waveNext = WaveAtToNo_(_controller.WaveAt);

		// Do exist both world objects ?
		GameObject waveObj0 = WaveObjectWithNo_(waveNow);
		GameObject waveObj1 = WaveObjectWithNo_(waveNext);

		// Deal with the state
		if(State.Phase == 0)
		{
			// A cleared stage or a missing wave object ends the battle. State.Clear drops every
			// stacked state before StateStageClear_ is pushed.
			if(IsStageClear() || waveObj0 == null || waveObj1 == null)
			{
				// Enter clear states
				State.Clear();
				State.Push(StateStageClear_);
			}
			else
			{
				// Enter wave leaving states
				State.Phase++;
				// This state moves to phase 1 and StateWaveLeave_ runs on top; phase 1 runs once
				// that state pops.
				State.Push(StateWaveLeave_);

				// Focus wave
				_shadeUI.ApplySetEnabled(0.25f * 1.5f);
				_camera.ApplyWholeMode();
				_camera.TimeWeight = 2.0f;
			}
		}
		else if(State.Phase == 1)
		{
			// Update wave info
			_controller.WaveNo = waveNext;
			// WaveNo takes the next wave's number before ApplyWaveInit, and the old wave object is
			// hidden only after its parts have been told to leave.
			_controller.ApplyWaveInit();

			// Left and enter parts
			StagePartsLeave_(waveNow);
			StagePartsEnter_(waveNext);

			// Change wave
			waveObj0.SetActive(false);
			waveObj1.SetActive(true);

			// Swap replaces this state with StateIdle_ and the pushes stack on top of it, so they
			// run in reverse order: StateWaveSetup_, StateWaveMovie_, StateWaveEnter_ (only when
			// WaveNo is above 1), StateTurnInit_, StateCameraFocus_, StateBossAppeared_,
			// StateWaveSkill_, StatePartyFocus_, StatePlayerEntry_, StateTurnNotice_,
			// StateTurnSkill_, StateBallNext_, then StateIdle_.
			State.Swap(StateIdle_);
			State.Push(StateBallNext_);
			State.Push(StateTurnSkill_);
			State.Push(StateTurnNotice_);
			State.Push(StatePlayerEntry_);
			State.Push(StatePartyFocus_);
			State.Push(StateWaveSkill_);
			State.Push(StateBossAppeared_);
			State.Push(StateCameraFocus_);
			State.Push(StateTurnInit_);
			if(_controller.WaveNo > 1)
				State.Push(StateWaveEnter_);
			State.Push(StateWaveMovie_);
			State.Push(StateWaveSetup_);
			ret = StateStack.Result.Continue;
		}

		// Return
		return ret;
	}

	private StateStack.Result StateStageClear_()
	{
		StateStack.Result ret = StateStack.Result.Yield;

		if(State.Begin)
		{
			// Both time scales return to 1, and the goods parked on wave fields by StateWaveClear_
			// go back under _goGoods, so destroying _goGoods in the load callback removes them
			// all.
			_baseTimeScale = 1.0f;
			_autoTimeScale = 1.0f;

			PlayTweenWithTagId("PauseLeave");
			_fastModeUI.SetActive(false);
			_autoModeUI.SetActive(false);

			foreach(GameObject good in _goods)
				good.transform.parent = _goGoods.transform;
		    _goods.Clear();

		    // Make the loading screen appear on transition.
			LoadingActivate(0.0f, true);

			// StateTutorialClear_ runs on top first; phase 0 starts the scene load after it pops.
			State.Push(StateTutorialClear_);

			return ret;
		}

		if(State.Phase == 0)
		{
			State.Phase = 1;

			// Without a login the mission report is skipped and the scene goes straight to
			// HomeMenu with an empty callback.
			if(!_isLoggedIn)
			{
				// Sceen transition
				Director.LoadLevelWithCallback("HomeMenu", Director.TransitionModes.WhiteFade, 0.5f,
				delegate()
				{
				});
				return ret;
			}

			GameData gameData = Director.GameData;
			BattleMaster master = gameData.MissionMaster;

			// Update the missionReport.
			BattleReport report = gameData.MissionReport;
			// Update reads the mission master and the controller, and DumpMissionReport is then
			// called on the same game data before ResultMenu loads.
			report.NeedsSaveMissionInterruption = InterruptRecordEnabled;
			report.Update(master, _controller);

			// Dump the report.
			gameData.DumpMissionReport();

			// Sceen transition
			Director.LoadLevelWithCallback("ResultMenu", Director.TransitionModes.WhiteFade, 0.5f,
			delegate()
			{
				Director.MusicManager.Enqueue(string.Empty, true);

				// Release the myPlayer from scene.
				_player.transform.parent = null;
				_player.gameObject.SetActive(false);

				// Clear scene
				if(_goGoods != null)
					Destroy(_goGoods);
				WaveSetVisible_("Wave00");

				// Release static so as to release the mesh memory.
				GameObjects objs = GameHelper.CollectGameObjects(StageObject);
				foreach(GameObject obj in objs)
					obj.isStatic = false;

				Director.LockObject(StageObject);
				Director.LockObject(_assetsPool.gameObject);

				// Release the gameData.missionResult.
				gameData.MissionResult = null;
			});

			Director.TransitionBase.WakeUpFlag = false;
		}
		else if(State.Phase == 1)
		{
			// Wait for an animation end.
		}

		// Return
		return ret;
	}

	private StateStack.Result StateContinueIntr_()
	{
		StateStack.Result ret = StateStack.Result.Yield;

		//--- State begins.
		if(State.Begin)
		{
			// Focus the player
			Vector3 tgtOffset = _controller.PartyCameraOffset;
			// The party camera offset is lowered by the player's local y; with offset y 2 and
			// player local y 0.5, the target offset y is 1.5.
			tgtOffset.y -= _player.transform.localPosition.y;
			_camera.ApplyTargetMode(_player.gameObject, tgtOffset, 1.0f);

			// Reset viewing mode.
			_autoTimeScale = 1.0f;

			// Reset the layouts.
			PlayTweenWithTagId("PauseLeave");
			_fastModeUI.SetActive(false);
			_autoModeUI.SetActive(false);

			// Step the turn back.
			_controller.Turn--;
			// The turn counter steps back by one and the turn UI is refreshed with an empty
			// completion action.
			_turnUI.ApplyAction(delegate() {});

			PushStateWaitForDeltaSeconds(2.0f);

			return ret;
		}

		if(State.Phase == 0)
		{
			// Play the interrupt animation each units.
			_player.ApplyRequestSequence(PLBtlUnit.SkillGameOver);

			// Play the stage setting spot.
			if(_gameOverSpot == null)
			{
				// The spotlight is built once and kept in _gameOverSpot, so a later game over in
				// the same battle replays it. StateContinueLoop_ phase 40 and StateContinueSure_
				// phase 10 later play its tag 18.
				var spot = SojournSSA.Factory(_assetsPool, "SEF_br_spotlight", null, true);
				if(spot != null)
				{
					spot.transform.parent = _player.transform;
					spot.transform.localPosition = Vector3.zero;
					spot.transform.localScale = Vector3.one * _uiScale;

				    spot.RenderMode = OneShotSSA.RenderModes.Overlay;
				    spot.ExitCallback = delegate()
					{
				        return false;
				    };
				}
				_gameOverSpot = spot;
			}
			_gameOverSpot.PlayWithTag(0, 0, -5);

			// Represent party distribution
			SetPartyIconState("Stay", "Stay", false);

			// Enable scene shadowing
			_shadeUI.ApplySetEnabled(0.25f * 1.5f);
			_uiOverlay.gameObject.SetActive(true);

			// Wait for wait time to elapse
			State.Swap(StateContinueLoop_);
			// Swap and then push leaves the 0.75 s wait on top, so StateContinueLoop_ begins after
			// the wait.
			PushStateWaitForDeltaSeconds(0.75f);
		}

		return ret;
	}

	private StateStack.Result StateContinueLoop_()
	{
		StateStack.Result ret = StateStack.Result.Yield;

		//--- State begins.
		if(State.Begin)
		{
			// Begin falls through to phase 0 in the same call, so the continue dialog opens at
			// once.
			_serverPhase = 0;
		}

		if(State.Phase == 0)
		{
			State.Phase = 1;
			PushStateDialog("BattleContinue", true);
		}
		else if(State.Phase == 1)
		{
			if(_dialog.Result == DialogCommon.Results.Yes)
			{
				State.Phase = 10;
			}
			else if(_dialog.Result == DialogCommon.Results.No)
			{
				State.Swap(StateContinueSure_);
			}
		}
		else if(State.Phase == 10)
		{
			// Request item lack check to the server.
			State.Phase = 70;
			// Phase 70 is set before StartCoroutine because Unity runs a coroutine up to its first
			// yield inside that call; a response arriving then would otherwise be overwritten.
			// Success leads to phase 20 and any error code to phase 50.
			StartCoroutine(
			CoroutineGetContinueItem_(
			(ErrorCode r)=>
			{ // Response action
				State.Phase = r == ErrorCode.Error_None ? 20 : 50;

			 }));
		}
		else if(State.Phase == 20)
		{
			State.Phase = 30;

			// Continue items are offered before gems. The item dialog is made 350 high, the gem
			// dialog keeps the current height, and phase 30 resets it to 320 whatever the answer.
			if(_continueItemCount > 0)
			{
				_dialog.Height = 350;

				// Player has game-continue items.
				string itemName = Localized.Text("itemName_4");
				_dialog.SetMessageArgs(new string[]{itemName, _continueItemCount.ToString()});
				PushStateDialog("BattleContinueItemCon", true);
			}
			else if(UniqueComponent<gv>.Instance.My.Gem > 0)
			{
				// Player has gems.
				string itemName = Localized.Text("itemName_1");
				_dialog.SetMessageArgs(new string[]{itemName, UniqueComponent<gv>.Instance.My.Gem.ToString()});
				PushStateDialog("BattleContinueItemCon", true);
			}
			else
			{
				// Lead an user to the shop.
				State.Swap(StateContinueShop_);
			}
		}
		else if(State.Phase == 30)
		{
			_dialog.Height = 320;

			// Confirm the continue.
			if(_dialog.Result == DialogCommon.Results.Yes)
			{
				// Request the game continue to the server.
				State.Phase = 70;
				// As in phase 10, phase 70 holds until the response arrives; success leads to
				// phase 40 and any error to phase 60.
				StartCoroutine(
				CoroutineContinue_(
				(ErrorCode r)=>
				{ // Response action
					State.Phase = r == ErrorCode.Error_None ? 40 : 60;

				 }));
			}
			else if(_dialog.Result == DialogCommon.Results.No)
			{
				// Declining the cost goes back to the first continue dialog.
				State.Phase = 0;
			}
		}
		else if(State.Phase == 40)
		{
			// Adapt stage_info
			_controller.ApplyContinue();

			// Resume each units.
			_selectedUnit = SelectAnyPartyUnit();
			_player.ApplyRequestSequence(PLBtlUnit.SkillContinue);
			Director.SoundManager.Play("SE_continue");

			// Reset scene status.
			PlayTweenWithTagId("PauseEnter");
			_fastModeUI.SetActive(true);
			_autoModeUI.SetActive(true);
			_uiOverlay.gameObject.SetActive(false);

			// Reset shading flag.
			if(_gameOverSpot != null)
				_gameOverSpot.PlayWithTag(0, 18);
			_shadeUI.ApplySetDisabled();

			// Return pre-battle states.
			State.Pull();
			// Pull removes this state and StateSaveInterruptTurn_ takes its place; the 1 s wait
			// pushed after it sits on top and runs first.
			State.Push(StateSaveInterruptTurn_);

			// Resume the player.
			_player.ApplyRequestSequence(PLBtlUnit.SkillContinue);

			// Wait animation end.
			PushStateWaitForDeltaSeconds(1.0f);
		}
		else if(State.Phase == 50)
		{
			// For an item-check error, Retry sends the request again from phase 10 and Warning
			// restarts at the first dialog. StateConnectionError is pushed in every case and runs
			// before the chosen phase.
			ErrorDealings error = GetErrorDealing(ServerError);
			if(error == ErrorDealings.Retry)
			{
				State.Phase = 10;
			}
			else if(error == ErrorDealings.Warning)
			{
				State.Phase = 0;
			}
			State.Push(StateConnectionError);
		}
		else if(State.Phase == 60)
		{
			// For a continue-request error, Retry returns to phase 30, which re-reads
			// _dialog.Result to decide whether to send again, and Warning restarts at the first
			// dialog.
			ErrorDealings error = GetErrorDealing(ServerError);
			if(error == ErrorDealings.Retry)
			{
				State.Phase = 30;
			}
			else if(error == ErrorDealings.Warning)
			{
				State.Phase = 0;
			}
			State.Push(StateConnectionError);
		}
		else if(State.Phase == 70)
		{
			// Ignore any key inputs while the phase is 70.
		}

		// Return
		return ret;
	}

	private StateStack.Result StateContinueSure_()
	{
		StateStack.Result ret = StateStack.Result.Yield;

		//--- State begins.
		if(State.Begin)
		{
			PushStateDialog("BattleContinueSure", true);
			return ret;
		}

		//--- State phases.
		if(State.Phase == 0)
		{
			// Confirming the give-up shows the game-over effect on the UI root. Phase 10 is
			// reached only through that effect's ExitCallback, so this state waits in phase 1
			// until the effect ends.
			if(_dialog.Result == DialogCommon.Results.Yes)
			{
				State.Phase = 1;

				// Show game-over typo.
				OneShotSSA bhv = OneShotSSA.Factory(_assetsPool, "SEF_gameover", null, true);
				if(bhv != null)
				{
					// Arrange the object
					var child = bhv.gameObject;
					child.transform.parent = _goUIRoot.transform;
					child.transform.position = new Vector3(0,0,0);
					child.transform.localScale = new Vector3(_uiScale, _uiScale, 1);

					// Cast on UI layer
					bhv.Layer = GameHelper.UILayer;
					bhv.RenderMode = OneShotSSA.RenderModes.Overlay;
					bhv.ExitCallback = delegate()
					{
						// Wait a minute
						State.Phase = 10;
						return false;
					};
				}

				// Delete interrupt battle record on the serever and on the device.
				if(InterruptRecordEnabled)
					InterruptRecord.DeleteInterruptData();

				// The game-over jingle played here is one of the tracks requested by
				// StateBGMLoader_.
				Director.MusicManager.Enqueue("JINGLE_gameover", false);
			}
			else if(_dialog.Result == DialogCommon.Results.No)
			{
				// Declining goes back to the continue dialog.
				State.Swap(StateContinueLoop_);
			}
		}
		else if(State.Phase == 10)
		{
			// Get back to the scene home.
			if(_gameOverSpot != null)
				_gameOverSpot.PlayWithTag(0, 18);

			// StateCloseInit_ is pushed over StateCloseMain_, so it runs first.
			State.Swap(StateCloseMain_);
			State.Push(StateCloseInit_);
		}

		// Return
		return ret;
	}

	private StateStack.Result StateContinueShop_()
	{
		StateStack.Result ret = StateStack.Result.Yield;

		//--- State begins.
		if(State.Begin)
		{
			PushStateDialog("BattleContinueGemShop", true);
			return ret;
		}

		//--- State phases.
		if(State.Phase == 0)
		{
			if(_dialog.Result == DialogCommon.Results.Yes)
			{
				// Opening the gem shop moves to phase 1, which polls until the shop's GameObject
				// is inactive. Either way, the continue loop restarts from its first dialog.
				_gemShop.Open();
				State.Phase++;
			}
			else if(_dialog.Result == DialogCommon.Results.No)
			{
				State.Swap(StateContinueLoop_);
			}
		}
		else if(State.Phase == 1)
		{
			// Wait "ShopGem" to close.
			if(_gemShop.gameObject.activeSelf == false)
				State.Swap(StateContinueLoop_);
		}

		// Return
		return ret;
	}

	// Resource loads
	private StateStack.Result StateBGMLoader_()
	{
		StateStack.Result ret = StateStack.Result.Yield;
		GameData gameData = Director.GameData;
		BattleMaster master = gameData.MissionMaster;
		Enemy[][] enemies = master.EnemyMonsters;
		
		if(State.Begin)
		{
			bool isBgmBoss = false;
			bool isBgmTreasure = false;
			// Every enemy of every wave is scanned. Boss or RaidBoss marks the boss BGM and
			// Treasure marks the treasure BGM; each is requested once however many enemies
			// qualify.
			for(int waveAt = 0; waveAt < enemies.Length; waveAt++)
			{
				for(int index = 0; index < enemies[waveAt].Length; index ++)
				{
					Enemy enemy = enemies[waveAt][index];
					if(enemy.EnemyType == gv.EnemyType.Boss ||
					   enemy.EnemyType == gv.EnemyType.RaidBoss)
					{
						isBgmBoss = true;
					}
					else if(enemy.EnemyType == gv.EnemyType.Treasure)
					{
						isBgmTreasure = true;
					}
				}
			}
			// The normal BGM and the game-over jingle are always requested; the other two tracks
			// depend on the scan above.
			AddRequestBGM(_bgmNormal);
			if(isBgmTreasure)
				AddRequestBGM(_bgmTreasure);
			if(isBgmBoss)
				AddRequestBGM(_bgmBoss);
			AddRequestBGM("JINGLE_gameover");

			Director.TransitionBase.WakeUpFlag = true;
			// StateBGMLoader does the loading. When it pops, the next call here takes the else
			// branch and pulls this state.
			State.Push(StateBGMLoader);
		}
		else
		{
			State.Pull();
		}
		return ret;
	}
		
	private StateStack.Result StateSELoader_()
	{
		StateStack.Result ret = StateStack.Result.Yield;
		if(State.Begin)
		{
			string[] seIds =
			{
				"SE_battlestart",
				"SE_throw_ready",
				"SE_throw_maximum",
				"SE_throw_release",
				"SE_ballset",
				"SE_leaderskill",
				"SE_chain",
				"SE_itemget",
				"SE_item_invincible",
				"SE_item_growth",
				"SE_drop",
				"SE_challenge_clear",
				"SE_bonus_start",
				"SE_pause",
				"SE_wave_change",
				"SE_wave_side",
				"SE_bossalart",
				"SE_recovery01",
				"SE_continue",
			};
			// Each id is queued with AddRequestSE, and the StateSELoader pushed below loads them;
			// the first call after it pops pulls this state.
			foreach(string seId in seIds)
			{
				AddRequestSE(seId);
			}
			State.Push(StateSELoader);
			return ret;
		}
		State.Pull();
		return ret;
	}

	protected StateStack.Result StateMonsterLoader_()
	{
		StateStack.Result ret = StateStack.Result.Yield;
		
		if(State.Begin)
		{
			GameData gameData = Director.GameData;
			BattleMaster master = gameData.MissionMaster;
			Monster[] party = master.PartyMonsters;
			Enemy[][] enemies = master.EnemyMonsters;
			RegexOptions options = RegexOptions.None;
			// The pattern is not anchored, so IsMatch accepts any effect type that contains L,
			// four digits, an underscore, a digit, _r and a digit, such as L1100_0_r0.
			Regex regExp = new Regex("L\\d{4}_\\d_r\\d", options);
			
			// Units
			_requestUnits.Clear();
			// This model id is requested on every load, whatever the party and enemies are.
			AddRequestUnit("M9800_0_r0");
			
			// Index 0 starts set, so M0000_0_r0 is always requested. Each party monster sets index
			// Element % 6; elements 2 and 8 both set index 2, and the loop below then requests
			// M0000_0_r0 and M0000_2_r0.
			int[] elementFlags = new int[]{1, 0, 0, 0, 0, 0};
			for(int index = 0; index < party.Length; index ++)
			{
				Monster monster = party[index];
				string modelId = monster.MonsterModelId;
				AddRequestUnit(modelId);
				
				elementFlags[monster.Element % 6] = 1;
				
				// Leader Skill Part
				if(!string.IsNullOrEmpty(monster.LeaderSkillEffectType) &&
				   regExp.IsMatch(monster.LeaderSkillEffectType))
				{
					// L1100_0_r0 is replaced by its variants 1 to 5; the _0 id itself is not
					// requested.
					if(monster.LeaderSkillEffectType == "L1100_0_r0")
					{
						AddRequestUnit("L1100_1_r0");
						AddRequestUnit("L1100_2_r0");
						AddRequestUnit("L1100_3_r0");
						AddRequestUnit("L1100_4_r0");
						AddRequestUnit("L1100_5_r0");
					}
					else
					{
						AddRequestUnit(monster.LeaderSkillEffectType);
					}
				}
			}
			for(int index = 0; index < elementFlags.Length; index++)
			{
				if(elementFlags[index] > 0)
					AddRequestUnit(string.Format("M0000_{0}_r0", index));
			}
			
			for(int waveAt = 0; waveAt < enemies.Length; waveAt++)
			{
				for(int index = 0; index < enemies[waveAt].Length; index ++)
				{
					Enemy enemy = enemies[waveAt][index];
					AddRequestUnit(enemy.MonsterModelId);
					
					if(enemy.EnemyType == gv.EnemyType.Treasure)
					{
						_treasureExists = true;
					}
				}
			}
			State.Push(StateMonsterLoader);
			return ret;
		}
		
		// Transform monsters as units
		_assetsPool.MonsterPrefabs.Clear();
		// Once the loader pops, the units it cached replace MonsterPrefabs and CachedUnits is
		// emptied.
		_assetsPool.MonsterPrefabs.AddRange(CachedUnits);
		CachedUnits.Clear();
		
		State.Pull();
		
		if(IsTreasureTutorial)
		{
			// This push comes after Pull, so StateTutorialLoader runs in this state's place, and
			// only for the treasure tutorial.
			State.Push(StateTutorialLoader);
		}
		
		return ret;
	}
	
	protected StateStack.Result StateMonsterSnatch_()
	{
		StateStack.Result ret = StateStack.Result.Yield;
		GameData gameData = Director.GameData;
		BattleMaster master = gameData.MissionMaster;
		Monster[] party = master.PartyMonsters;
		Enemy[][] enemies = master.EnemyMonsters;

		if(State.Begin)
		{
			// Begin does not return, so phase 0 runs in the same call.
			_testMonsterWaves = 0;
			_testMonsterIndex = 0;
		}

		if(State.Phase == 0)
		{
			// Party monsters are fetched one at a time by model id and level. When the index
			// passes the party size, the index resets and phase 10 fetches the enemy at
			// _testMonsterWaves and _testMonsterIndex.
			if(_testMonsterIndex >= party.Length)
			{
				_testMonsterIndex = 0;
				State.Phase = 10;
			}
			else
			{
				State.Phase = 1;
				StartCoroutine(CoroutineGetTestMonster_(party[_testMonsterIndex].MonsterModelId, party[_testMonsterIndex].Level,
													(ErrorCode result) =>
													{ // delegate
														State.Phase = result == ErrorCode.Error_None ? 2 : 9;
													}));
			}
		}
		else if(State.Phase == 1)
		{
			// Wait for the player data to be fetched through network
		}
		else if(State.Phase == 2)
		{
			_testMonsterIndex++;
			// Only a success advances the index. Phase 9 returns to 0 with the index unchanged, so
			// a failed fetch is requested again.
			State.Phase = 0;
		}
		else if(State.Phase == 9)
		{
			// error
			State.Phase = 0;
		}
		else if(State.Phase == 10)
		{
			State.Phase = 11;
			StartCoroutine(CoroutineGetTestMonster_(enemies[_testMonsterWaves][_testMonsterIndex].MonsterModelId, 
												enemies[_testMonsterWaves][_testMonsterIndex].Level,
												(ErrorCode result) =>
												{ // delegate
													State.Phase = result == ErrorCode.Error_None ? 12 : 19;
												}));
		}
		else if(State.Phase == 11)
		{
			// Wait for the player data to be fetched through network
		}
		else if(State.Phase == 12)
		{
		}
		else if(State.Phase == 19)
		{
		}

		State.Pull();

		return ret;
	}
	#endregion
}
