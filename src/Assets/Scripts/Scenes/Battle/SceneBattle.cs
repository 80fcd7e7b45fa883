/*
 * Runs the first part of the battle flow as a stack of state methods. Each one returns a
 * StateStack.Result and uses State.Begin, State.Phase, State.Timer and State.Count to keep its
 * progress between frames. StateBoot_ builds the wave objects, the player, the navigation ball and
 * the party units. The entry and camera-focus states then play tweens and move the camera, and
 * StateIdle_ sends input to the auto battle, pinch, pull, unit-selection or swipe states.
 * StatePull_ turns the power gauge into _throwForce for StateThrow_. The trajectory markers come
 * from a pool and are kept in a current list and a previous list.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

using Pluto.Model;
using Pluto.Engine;
using Pluto.Battle;


using G = UnityEngine.GameObject;

public partial class SceneBattle : SceneStageLoaderBase
	, Pluto.Network.ContinueMissionListener.IEventListener
	, Pluto.Network.EndMissionListener.IEventListener
	, Pluto.Network.EndRaidListener.IEventListener
	, Pluto.Network.GetTestMonsterListener.IEventListener
	, Pluto.Network.TutorialListener.IEventListener
	, Pluto.Network.DB.IGetItemListener
{
	#region DebugConsole

	#endregion

	#region Accessor

	/// <summary>
	/// Puts each party icon at local y -1.5, keeping its x and z, and activates it; StateBoot_
	/// calls this right after setting the icons to "Stay".
	/// </summary>
	void SetPartyIconTrue()
	{
		foreach(PLBtlUnit unit in PartyUnits)
		{
			unit.IconObject.transform.localPosition = new Vector3(unit.IconObject.transform.localPosition.x, -1.5f,unit.IconObject.transform.localPosition.z );
			unit.IconObject.gameObject.SetActive(true);
		}

	}
	/// <summary>
	/// While the slide UI is active, the effect goes to the slide copy of the icon; otherwise it
	/// goes to the unit's own icon. unitID indexes SlideIcon in the first case and PartyUnits in
	/// the second, so it must be in range for whichever is used. The result is SSAOnceDestroy's
	/// return value.
	/// </summary>
	bool SetPartyIconLeaderSkillEffect(int unitID, string type, int effectPer, float delayTime = 0)
	{
		if ( _iconSlideUI.IsActive )
		{
			BattlePartyIcon icon = _iconSlideUI.SlideIcon[unitID].GetComponent<BattlePartyIcon>();
			return icon.SSAOnceDestroy(type, effectPer, delayTime );
		}
		BattlePartyIcon icon2 = PartyUnits[unitID].IconObject.GetComponent<BattlePartyIcon>();
		return icon2.SSAOnceDestroy(type, effectPer, delayTime );
	}
	#endregion

	#region Main

	
	#endregion

	/// <summary>
	/// Takes the first pooled marker and reactivates it; when the pool is empty, it instantiates
	/// _scenePrefabs[5] instead.
	/// </summary>
	private GameObject LocusFactory_()
	{
		GameObject goLocus = null;
		if ( _locusPool.Count > 0 )
		{
			goLocus = _locusPool[0];
			goLocus.SetActive(true);
			_locusPool.RemoveAt(0);
		}
		else
		{
			goLocus = GameObject.Instantiate(_scenePrefabs[5]) as GameObject;
		};

		return goLocus;
	}		

	/// <summary>
	/// Only deactivates the marker and pools it. Callers must drop it from _locusCur or _locusBef
	/// themselves, as LocusClear_ and LocusSwap_ do.
	/// </summary>
	private void LocusRelease_( GameObject locus )
	{
		locus.SetActive(false);
		_locusPool.Add(locus);
	}

	/// <summary>
	/// Moves the current markers into the previous list so both sets go back to the pool in one
	/// pass.
	/// </summary>
	private void LocusClear_()
	{
		_locusBef.AddRange(_locusCur);
		_locusCur.Clear();
		foreach(GameObject item in _locusBef)
		{
			LocusRelease_(item);
		};
		_locusBef.Clear();
	}

	/// <summary>
	/// Pools the previous set, then the current set becomes the previous one, so one older
	/// generation stays visible until the next swap or clear.
	/// </summary>
	private void LocusSwap_()
	{
		foreach(GameObject item in _locusBef)
		{
			LocusRelease_(item);
		};
		_locusBef.Clear();
		_locusBef.AddRange(_locusCur);
		_locusCur.Clear();
	}

	/// <summary>
	/// Places markers at 0.1 s steps from the gauge locator toward target. x advances at the
	/// constant rate locusAccel.x (force / ball mass), and height moves in a straight line from
	/// _locusPoint.y to the target's relative y. _locusIndex and _locusPoint carry over between
	/// calls, so each call continues where the last one stopped. Example: locusAccel.x = 5, target
	/// 2 to the right, _locusIndex 0 gives locusEnd 0.4 and indices 0 to 4 at x offsets 0, 0.5, 1,
	/// 1.5 and 2.
	/// </summary>
	private void LocusSpawn_( GameObject target )
	{
		float locusTime = 0.1f;
		Vector2 locusAccel = _throwForce / _controller.BallMass;
		Vector3 locusBase = _powerGauge.Locator.transform.position;
		Vector3 locusDiff = target.transform.position - locusBase;
		float locusBegin = _locusIndex * locusTime;
		float locusEnd = locusDiff.x / locusAccel.x;
		// Less than one step left between the last placed marker and the target, so there is
		// nothing to add.
		if ((locusEnd - locusBegin) < locusTime)
		{
			return;
		};
		// Slope per second chosen so the height reaches the target's relative y when the time
		// reaches locusEnd.
		float locusSlope = (locusDiff.y - _locusPoint.y) / (locusEnd - locusBegin);
		int locusIndexLast = Mathf.FloorToInt(locusEnd / locusTime);
		while (_locusIndex <= locusIndexLast)
		{
			float locusOffset = _locusIndex * locusTime * locusAccel.x;
			float locusHeight = _locusPoint.y;
			GameObject goLocus = LocusFactory_();
			goLocus.transform.parent = _goLocusRoot.transform;
			goLocus.transform.position = new Vector3(locusBase.x + locusOffset, locusBase.y + locusHeight, 1f);
			_locusCur.Add(goLocus);

			_locusPoint.x = locusOffset;
			_locusPoint.y = locusHeight + locusSlope * locusTime;
			_locusPoint.z = 0f;

			_locusIndex += 1;
		}
	}

	#region Base
	/// <summary>
	/// 表示グループでTweenを再生する.
	/// </summary>
	/// <param name="group">表示グループ番号.</param>
	public void PlayTween(int group)
	{
		// Restarts from the beginning each tweener whose tweenGroup matches.
		for (int i = 0, max = _tweeners.Length; i < max; ++i)
		{
			UITweener th = _tweeners[i];
			if (th.tweenGroup == group)
			{
				th.ResetToBeginning();
				th.enabled = true;
				th.PlayForward();
			};
		};
	}
	/// <summary>
	/// tagIdでTweenを再生する.
	/// </summary>
	public void PlayTweenWithTagId(string tagId, bool reset = false)
	{
		// Only resets tweeners to the beginning when reset is true; the default call plays
		// matching tweeners forward without resetting them.
		for (int i = 0, max = _tweeners.Length; i < max; ++i)
		{
			UITweener th = _tweeners[i];
			if (th.tweenTagId == tagId)
			{
				if (reset)
				{
					th.ResetToBeginning();
				};
				th.enabled = true;
				th.PlayForward();
			};
		};
	}
	 #endregion

	/// <summary>
	/// Runs once: builds the scene objects, then pulls itself.
	/// </summary>
	StateStack.Result StateBoot_()
	{
		StateStack.Result result = StateStack.Result.Yield;
		_assetsPool.Refresh(null);
		
		_lockOnUI.gameObject.SetActive(true);
		_lockOnUI.SetActive(false);
		
		RegexOptions regoptions = 0;
		// Wave roots are found by names such as Wave01 and sorted by name, so list order follows
		// the wave number; only the current wave's root is made visible.
		Regex regex = new Regex(@"Wave\d{2}", regoptions);
		_waveObjects = StageObjects.FindAll(item => regex.IsMatch(item.name) == true);
		_waveObjects.Sort((a, b) => string.Compare(a.name, b.name));
		WaveSetVisible_(string.Format("Wave{0:00}", _controller.WaveNo));

		// Stage parts nested under a wave root are moved from _stageParts to _wavesParts, so each
		// part is in exactly one of the two lists shown for the wave.
		_stageParts = StageObjects.FindAll(item => item.GetComponent<PLStageParts>() != null);
		foreach (GameObject go in _waveObjects)
		{
			List<GameObject> wavesObjs = GameHelper.CollectGameObjects(go).FindAll(item => item.GetComponent<PLStageParts>());
			foreach (GameObject item in wavesObjs)
			{
				_wavesParts.Add(item);
				_stageParts.Remove(item);
			}
		};
		StagePartsShow_(_controller.WaveNo);
		WavesPartsShow_(_controller.WaveNo);

		GameObject goPlayer = GameObject.Instantiate(_assetsPool.GetMonsterPrefab("M9800_0_r0")) as GameObject;
		goPlayer.name = "Player";
		_player = goPlayer.GetComponent<PLBtlUnit>();
		_player.IsAlive = true;
		_player.IsSpawned = true;
		_player.IsActive = true;

		// The player's Locator is shared by the camera, the power gauge and the guide UI; the
		// player stays hidden until phase 1 of StatePlayerEntry_.
		GameObject goLocator = _player.FindObject("Locator");
		_camera.PlayerObject = goPlayer;
		_powerGauge.Locator = goLocator;
		_guideUI.Locator = goLocator;
		goPlayer.gameObject.SetActive(false);

		// The navigation ball follows the locator as its child and starts inactive.
		GameObject goAutoCollider = GameObject.Instantiate(_assetsPool.GetMonsterPrefab("M0000_0_r0")) as GameObject;
		goAutoCollider.name = "NaviBall";
		_autoCollider = goAutoCollider.GetComponent<PLBtlUnit>();
		goAutoCollider.transform.parent = goLocator.transform;
		goAutoCollider.SetActive(false);

		// Six mission slots; an empty slot or a slot whose prefab is missing is skipped. The slot
		// number i stays as the unit index, the icon path PartyIcon{i} and the 0.05 s entry
		// stagger.
		for (int i=0; i<6; ++i)
		{
			Monster monster = Director.GameData.GetMissionMonsterAt(i);
			if (monster != null)
			{
				GameObject prefab = _assetsPool.GetMonsterPrefab(monster.MonsterModelId);
				if ( prefab == null)
				{
					continue;
				};
				GameObject go = GameObject.Instantiate(prefab) as GameObject;
				PLBtlUnit unit = go.GetComponent<PLBtlUnit>();
				go.transform.parent = _goUnits.transform;
				GameObject goIcon = _goLayoutCB.transform.Find("PartyIconRoot/PartyIcon"+i).gameObject;
				BattlePartyIcon icon = goIcon.GetComponent<BattlePartyIcon>();	

				go.name = string.Format("Party{0:00}", 1 + i);
				go.transform.localPosition = new Vector3(UnityEngine.Random.Range(1f, 20f), 5f, 0f);

				icon.SetSprite(GetMonsterIcon(monster.MonsterModelId));
				icon.Trigger("Entry", 0.05f * i);

				unit.UnitType = PLObject.UnitTypes.Monster;
				unit.UnitGroup = PLObject.UnitGroups.Party;
				unit.IsStandalone = false;
				unit.UnitIndex = i;
				unit.MonsterData = monster;
				unit.IconObject = goIcon;
				unit.IsAlive = true;
				unit.SetupParam(_controller);
				unit.KeyChain = false;
				unit.ReqChain = false;
				unit.CanChain = true;

				icon.OwnerUnit = unit;
				_controller.AttachLifeGauge(unit);
				_controller.ApplyPartyAdd(unit);
			}
		};
		List<PLBtlUnit> partyUnits = PartyUnits;
		// Outside the tutorial, the last party unit becomes the assistant when there are at least
		// two units.
		if (!_controller.IsTutorial && partyUnits.Count > 1)
		{
			partyUnits[partyUnits.Count - 1].IsAssistant = true;
		}
		_selectedUnit = SelectAnyPartyUnit(0, true);

		Pluto.Model.StageInfo stageInfo = Director.GameData.GetMissionStageInfo();
		// Turn shown is the controller turn capped at the stage's TurnNum, minus one, and never
		// below 0. Example: Turn 5 with TurnNum 3 shows 2; Turn 0 shows 0.
		int missionTurn = _controller.Turn;
		if (missionTurn > stageInfo.TurnNum )
		{
			missionTurn = (int)stageInfo.TurnNum;
		};
		missionTurn--;
		if (missionTurn < 0)
		{
			missionTurn = 0;
		}
		_turnUI.Value = missionTurn;

		//ドラッグの移動を止める
		SetPartyIconState("Stay","Stay");

		//ドラッグ中に出現
		SetPartyIconTrue();
		if (_controller.IsTutorialSecond)
		{
			_pauseButton.SetActive(false);
		}
		State.Pull();
		return result;
	}

	/// <summary>
	/// The first call hides the player, plays BaseEnter and turns on the life gauge of each unit.
	/// Phase 0 starts the wave UI and the player's enter sequence. Phase 1 shows the player and
	/// pulls.
	/// </summary>
	StateStack.Result StatePlayerEntry_()
	{
		StateStack.Result result = StateStack.Result.Yield;

		if (State.Begin)
		{
			_player.gameObject.SetActive(false);
			PlayTweenWithTagId("BaseEnter");
			foreach ( PLBtlUnit unit in Units )
			{
				unit.IsLifeGauge = true;
			}
			return result;
		}
		if (State.Phase == 0)
		{
			_challengeUI.ApplyWaveInit();
			_stageEffect.ApplyWaveInit();

			PlayTweenWithTagId("PauseEnter");

			SetPartyIconState("Home","Home");
			
			_player.ApplyRequestSequence(PLBtlUnit.SkillEnter);
			State.Phase = 1;
		}
		else if (State.Phase == 1)
		{
			_player.gameObject.SetActive(true);
			State.Pull();
		}
		return result;
	}

	/// <summary>
	/// First call: enemy view, then a switch to the party side with a 0.675 s wait pushed. When the
	/// wait returns, this state pulls itself and pushes a 1 s wait.
	/// </summary>
	StateStack.Result StateCameraFocus_()
	{
		StateStack.Result result = StateStack.Result.Yield;
		if (State.Begin)
		{
			_camera.ApplyEnemyMode(1f);
			_camera.TimeWeight = 2f;
			_camera.EnemyBounds = CalcValidBounds();
			_camera.SwitchToParty();
			PushStateWaitForDeltaSeconds(0.675f);
		}
		else
		{
			State.Pull();
			PushStateWaitForDeltaSeconds(1f );
		}
		return result;
	}

	/// <summary>
	/// Sets the camera to follow the player with fast time weight and slower zoom and move; the
	/// next call pulls.
	/// </summary>
	StateStack.Result StatePartyFocus_()
	{
		StateStack.Result result = StateStack.Result.Yield;
		if (State.Begin)
		{
			_camera.ApplyTargetMode(_player.gameObject, _controller.PartyCameraOffset, 1f);
			_camera.IgnorePinch = false;
			_camera.TimeWeight = 120f;
			_camera.ZoomWeight = 0.15f;
			_camera.MoveWeight = 0.1f;
			_camera.EnemyBounds = CalcValidBounds();
			_camera.SwitchToParty();
		}
		else
		{
			State.Pull();
		}
		return result;
	}

	/// <summary>
	/// Swipes the camera fully to the enemy side, then holds for 1 s of Director.DeltaTime before
	/// pulling.
	/// </summary>
	StateStack.Result StateEnemyFocus_()
	{
		StateStack.Result result = StateStack.Result.Yield;
		if (State.Begin)
		{
			_camera.ApplyScrollMode();
			_camera.TimeWeight = 1f;
			_camera.ZoomWeight = 1f;
			_camera.MoveWeight = 1f;
			_camera.EnemyBounds = CalcValidBounds();
			
			_camera.SwipeT = 1f;
			_camera.SwitchToEnemy();	// Enemy

			State.Timer = 1f;
			return result;
		}
		State.Timer -= Director.DeltaTime;
		if (State.Timer <= 0f)
		{
			State.Pull();
		};
		return result;
	}

	StateStack.Result StateTurnNotice_()
	{
		// Returns Continue and pulls on the same call. The turn UI action, with an empty callback,
		// runs only outside the tutorial.
		StateStack.Result result = StateStack.Result.Continue;
		
		if(!_controller.IsTutorial)
		{
			if (State.Begin)
			{
				_turnUI.ApplyAction(() => {
				});
			}
		}
		State.Pull();
		return result;
	}

	/// <summary>
	/// Checks run in a fixed order: tutorial, auto battle, two touches for a pinch, a press on the
	/// gauge to pull, a tap on a party icon, and a drag for a swipe. The first one that matches
	/// wins; otherwise the camera adsorbs and lock-on is enabled. The tutorial check comes before
	/// the pause button is enabled.
	/// </summary>
	StateStack.Result StateIdle_()
	{
		StateStack.Result result = StateStack.Result.Yield;

		if (State.Begin)
		{
			_autoTimeScale = 1f;
			_tapButton.CanAccept = false;
			_tapButton.SetActive(false);
		};

		if( _isTutorial )
		{
			State.Swap(StateTutorialRoot_);
			return StateStack.Result.Continue;
		};

		_pauseButton.CanAccept = true;
		if (State.Begin)
		{
			MultiTouch = true;
			_camera.ApplyScrollMode();
			_camera.EnemyBounds = CalcValidBounds();
			_powerGauge.ApplyModeIdle();
			if (_camera.IsPartySide)
			{
				SetPartyIconState("Select","Home",true);
			}
			else
			{
				SetPartyIconState("Stay","Stay");
			}

			if (_nowWeakPoint != null)
			{
				_nowWeakPoint.SetActive(true);
			}

			_goUIBall.SetActive(true);
		};

		// オートバトルの実現
		_isAutoBattle = _isAutoToggle;
		if( _isAutoBattle )
		{
			State.Swap(StateAutoBattle_);
			return StateStack.Result.Continue;
		};
		
		if ( Input.touchCount >= 2 )
		{
			_isPinched = true;
			_pinch0 = Input.GetTouch(0);
			_pinch1 = Input.GetTouch(1);
			State.Swap(StatePinch_);
			return result;
		};
		
		if (_isPressing)
		{
			Vector2 mouse = MousePosition;
			if (_powerGauge.QueryTouchBegin(mouse))
			{
				 _powerGauge.ApplyTouchBegin(mouse);
				_camera.GoodsBounds = CalcGoodsBounds();
				State.Swap(StatePull_);
				return StateStack.Result.Continue;
			}
		};

		// The while loop is used as a block that can be left early: every path breaks or returns,
		// so it runs at most once.
		while(_camera.IsPartySide)
		{
			if( !_isClicked )
			{
				break;
			}
			Vector2 mouse = ScreenToStatePoint(MousePosition);
			RaycastHit2D raycast = Physics2D.Raycast(mouse, Vector2.up, _uiScale, GameHelper.UILayerMask);
			if (raycast.collider == null)
			{
				break;
			};
			GameObject goHit = raycast.collider.gameObject;
			BattlePartyIcon uiIcon = GameHelper.UpstreamBehaviour(goHit) as BattlePartyIcon;
			if (uiIcon == null)
			{
				break;
			};
			_canDrag = false;

			if(uiIcon.OwnerUnit == null)
			{
				break;
			};

			if( !uiIcon.OwnerUnit.CanThrow )
			{
				break;
			};
			
			if( !SelectPartyUnitWithIndex(uiIcon.Index) )
			{
				break;
			};
			State.Push(StateBallNext_);
			return StateStack.Result.Continue;
		};

		// Idle stays beneath the swipe state, so when the swipe pulls itself, control comes back
		// to idle.
		if (_isDragged && _camera.PinchScale < 1f)
		{
			_dragBegin = MousePosition;
			_dragPoint = _dragBegin;
			_dragDelta = Vector3.zero;

			State.Swap(StateIdle_);	// drag
			State.Push(StateSwipe_);
			return result;
		};
		
		_camera.Adsorption();
		_lockOnEnabled = true;

		return result;
	}

	/// <summary>
	/// While the finger is held, the camera's swipe offset follows the finger's movement in world
	/// space. On release the camera picks a side.
	/// </summary>
	StateStack.Result StateSwipe_()
	{
		StateStack.Result result = StateStack.Result.Yield;
		
		if (State.Begin)
		{
			SetPartyIconState("Stay","Stay");
			MultiTouch = false;
		}
		
		if(!_isPressing)
		{
			// _dragDelta is the last frame's movement, because _dragPoint is updated every frame.
			// A fast final flick wider than 0.375 goes to the party side when it moves right and
			// to the enemy side when it moves left. A slower release calls SwitchSide.
			float ratio = ScreenToRadius_(new Vector3(_dragDelta.x, 0f, 0f));
			if(ratio >  0.375f)
			{
				if (_dragDelta.x > 0f )
				{
					_camera.SwitchToParty();
				}
				else
				{
					_camera.SwitchToEnemy();
				}
			}else{
				_camera.SwitchSide();
			};
			State.Pull();
			return result;
		};

		Vector3 posMouse = MousePosition;
		Vector3 swipeOffset = _camera.SwipeOffset;
		if (_isDragged)
		{
			_dragDelta = posMouse - _dragPoint;
		}		

		Vector2 dragPos = (Vector2)(ScreenToWorldPoint(_dragPoint));		
		Vector2 mousePos = (Vector2)(ScreenToWorldPoint(posMouse));

		swipeOffset.x -= mousePos.x - dragPos.x;
		_dragPoint = posMouse;
		_camera.SwipeOffset = swipeOffset;
		
		return result;
	}

	/// <summary>
	/// Compares the current finger spread with the spread stored in _pinch0 and _pinch1 when idle
	/// entered this state. Acts only when the starting scale is about 1 or about 0. At 1, spreading
	/// by more than 0.05 sets the scale to 0. At 0, pinching in by more than 0.05 switches to the
	/// party side and sets it to 1. It returns to idle once fewer than two touches remain.
	/// </summary>
	StateStack.Result StatePinch_()
	{
		StateStack.Result result = StateStack.Result.Yield;
		if( State.Begin )
		{
			_pinchScale = _camera.PinchScale;
		}
		
		if( !_isPinched || Input.touchCount < 2 )
		{
			State.Swap(StateIdle_);
			return result;
		};

		Touch prev0 = _pinch0;
		Touch prev1 = _pinch1;
		Touch curr0 = Input.GetTouch(0);
		Touch curr1 = Input.GetTouch(1);

		float prev = ScreenToRatio_(prev0.position, prev1.position);
		float curr = ScreenToRatio_(curr0.position, curr1.position);

		if( Mathf.Approximately(_pinchScale, 1f) )
		{
			if( curr - prev > 0.05f )
			{
				_camera.PinchScale = 0f;
			};
		}
		else if( Mathf.Approximately(_pinchScale, 0f) )
		{
			if( prev - curr > 0.05f )
			{
				_camera.SwitchToParty();
				_camera.PinchScale = 1f;
			};
		};
		return result;
	}

	/// <summary>
	/// Phase 0 waits until a drag on the gauge enables the pull, phase 1 tracks the pull until
	/// release, and phase 91 cancels, restores idle and waits 0.25 s. Auto battle skips the touch
	/// steps and throws the gauge force at once.
	/// </summary>
	StateStack.Result StatePull_()
	{
		StateStack.Result result = StateStack.Result.Yield;
		if (State.Begin)
		{
			MultiTouch = false;
			_camera.SwitchToParty();
			_camera.ApplyPullMode(0f);
			_guideUI.SetActive(true);
		};
		if (State.Phase == 0)
		{
			if (_isAutoBattle)
			{
				_throwForce = _powerGauge.Force * _controller.BallMass;
				_guideUI.SetActive(false);
				State.Swap(StateThrow_);
				return result;
			}

			if (!_isPressing)
			{
				State.Phase = 91;
				return result;
			}

			Vector2 mouse = MousePosition;
			if (_powerGauge.ApplyTouchMove(mouse) && _powerGauge.PullEnabled)
			{
				Director.SoundManager.Play("se_throw_ready", 1.0f, 1.0f);
				_player.ApplyRequestSequence(PLBtlUnit.SkillPull);

				SetPartyIconPullState("Select","Stay",true);

				_pullKeepForce = _powerGauge.Force * _controller.BallMass;
				_pullKeepValue = 0f;
				_throwForce = Vector2.zero;
				State.Phase = 1;
			};
		}
		else if (State.Phase == 1)
		{
			if (_isPressing)
			{
				Vector2 mouse = MousePosition;
				if (_powerGauge.ApplyTouchMove(mouse))
				{
					float ratio = _powerGauge.Ratio;
					// State.Count makes the maximum-power sound play once per pull.
					if (State.Count == 0 && ratio > 0.95f)
					{
						Director.SoundManager.Play("se_throw_maximum", 1.0f, 1.0f);
						State.Count = 1;
					}
					_camera.ArrowScale = _powerGauge.Ratio;
					_throwForce = _powerGauge.Force * _controller.BallMass;

					// Smooths the force held at release. While the force stays within 0.005 of the
					// kept force, _pullKeepValue rises by 0.1 per frame. Otherwise it falls by 0.2
					// and the kept force is lerped from the current force toward the kept one by
					// PullCurve at that value. Example: at value 0.5 a large move drops it to 0.3
					// and lerps by PullCurve(0.3). Release throws the kept force, not the last
					// frame's force.
					float diffKeep = (_pullKeepForce - _throwForce).magnitude;
					if ( diffKeep < 0.005f )
					{
						_pullKeepValue = Mathf.Clamp01(_pullKeepValue + 0.1f);
					}
					else
					{
						_pullKeepValue = Mathf.Clamp01(_pullKeepValue - 0.2f);
						_pullKeepForce = Vector2.Lerp(_throwForce, _pullKeepForce, _controller.PullCurve.Evaluate(_pullKeepValue));
					};

					// Tilts the player a quarter of the gauge angle; the cancel phase sets it back
					// to zero.
					Vector3 offsetEulerAngles = new Vector3(0f, 0f, _powerGauge.Angle * 0.25f);
					_player.OffsetObject.transform.localEulerAngles = offsetEulerAngles;
				}
				else
				{
					State.Phase = 91;
				}
			}
			else
			{
				float goodsLen = _powerGauge.Length;
				// A release with no pull length cancels instead of throwing.
				if (goodsLen > float.Epsilon)
				{
					_throwForce = _pullKeepForce;
					_guideUI.SetActive(false);
					State.Swap(StateThrow_);
				}
				else
				{
					State.Phase = 91;
				}
			}
		}
		else if (State.Phase == 91)
		{
			_camera.ApplyPushMode();
			_powerGauge.ApplyModeIdle();
			_guideUI.SetActive(false);
			_player.ApplyRequestSequence(PLBtlUnit.SkillIdle);
			_player.OffsetObject.transform.localEulerAngles = Vector3.zero;
			SetPartyIconState("Select","Home",true);
			State.Swap(StateIdle_);
			PushStateWaitForDeltaSeconds(0.25f);
		}
		return result;
	}
}
