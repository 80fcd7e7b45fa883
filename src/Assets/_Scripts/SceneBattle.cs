/*
 * Runs the battle scene's per-frame loop and its helpers. Update reads the first touch into click,
 * drag and tap flags, updates the counters and enemy icons, and routes a click to the battle
 * buttons first. It then ticks the player, ball, units and controller, runs the base state
 * machine, handles pause, and applies lock-on. The one-frame input flags are cleared at the end of
 * each frame. Helpers pick AI targets and facing, compute camera bounds, spawn the ball, pop
 * items, switch wave objects and stage parts, select party units and trigger party icon
 * animations.
 */
using System.Collections.Generic;
using UnityEngine;
using Pluto;
using Pluto.Network;
using Pluto.Network.DB;
using Pluto.Engine;
using Pluto.Battle;
using Pluto.Model;

public partial class SceneBattle : SceneStageLoaderBase, ContinueMissionListener.IEventListener, EndMissionListener.IEventListener, EndRaidListener.IEventListener, GetTestMonsterListener.IEventListener, TutorialListener.IEventListener, IGetItemListener {

    protected override void Update() {
        // The effective speed is the product of three factors, so a zero in any of them stops the
        // game. The pause path below relies on this by zeroing _baseTimeScale.
        Director.TimeScale = _baseTimeScale * _autoTimeScale * _controller.GameSpeed;

		// Input is read before anything else, so the click and tap flags are fresh for the rest of
		// this frame.
		OnGUI_();

		if (_isAutoBattle) {
			UnityEngine.Screen.sleepTimeout = UnityEngine.SleepTimeout.NeverSleep;
		} else {
			UnityEngine.Screen.sleepTimeout = UnityEngine.SleepTimeout.SystemSetting;
		}

		_coinNumber.Value = _controller.Coin;
		_exprNumber.Value = _controller.ExpItem;
		_dropNumber.Value = _controller.DropItem;

		// Counts enemies that are still in play, leaving out bosses. A treasure unit that is alive
		// but inactive has its icon hidden and removed, which shortens the icon row.
		int _nEnemies = 0;
        foreach (var unit in EnemyUnits) {
			if (unit.IsTreasure && unit.IsAlive && (!unit.IsActive)) {
				unit.IconObject.SetActive(false);
				_enemyIcons.Remove(unit.IconObject);
			} else if (!unit.IsDefeated && !unit.IsBoss) {
				_nEnemies++;
			}
        }

		// Icons are laid out right to left, 0.38 apart and 0.06 below the origin. The first
		// _nEnemies icons use the enabled sprite and the rest use the disabled one. For example,
		// with 4 icons and 1 enemy left, the first icon is enabled and the other three are
		// disabled.
		Vector3 _vec = Vector3.zero;
		_vec.y -= 0.06f;
        foreach (var go in _enemyIcons) {
            go.transform.localPosition = _vec;
            _vec.x -= 0.38f;

            var _sr = go.GetComponent<SpriteRenderer>();
            if (_nEnemies > 0) {
                _sr.sprite = _controller.SpriteAt(BattleController.SpriteIndex.EnemyIconEnable);
            } else {
				_sr.sprite = _controller.SpriteAt(BattleController.SpriteIndex.EnemyIconDisable);
			}

			_nEnemies--;
        }

        // ボタン..
        if (_pressedButton == null && _isClicked) {
            // The UI hit test runs in state space and casts upward for _uiScale units against the
            // UI layer only.
            var _point = ScreenToStatePoint(_touchPoint);
            var _hit = Physics2D.Raycast(_point, Vector2.up, _uiScale, GameHelper.UILayerMask);

			if (_hit.collider != null) {
				var _button = _hit.collider.GetComponent<BattleButton>();
				if (_button != null) {
					// Clearing _isClicked consumes the click, so the lock-on raycast later in this
					// frame does not also act on it.
					_isClicked = false;
					_canDrag = false;

					switch (_button.Id) {
					case BattleButton.Ids.None:
						// A None button is nulled so that OnDone is not called for it.
						_button = null;
						break;
					case BattleButton.Ids.TapShot:
						_isTapShot = !_isAutoBattle;
						break;
					case BattleButton.Ids.FastMode:
						// Toggles between speed index 1 and 2 and saves it, so the choice persists
						// across battles.
						_autoTimeIndex = _autoTimeIndex == 1 ? 2 : 1;
						PlayerPrefs.SetInt(_fastModePref, _autoTimeIndex);
						break;
					case BattleButton.Ids.AutoMode:
						_isAutoToggle = !_isAutoToggle;
						break;
					case BattleButton.Ids.Pause:
						_isPauseClicked = true;
						break;
					case BattleButton.Ids.Close:
						_isPauseClicked = true;
						break;
					case BattleButton.Ids.Retire:
						_isRetireClicked = true;
						break;
					}

					if (_button != null) {
						_button.OnDone();
					}
				}
			}
        }
        
		// LockOnUnit..
		_lockOnEnabled = false;

		if (LockOnUnit != null) {
			// A locked unit that can no longer be targeted is dropped, and the marker is detached
			// so it is not hidden along with that unit.
			if (!LockOnUnit.IsTargetable) {
				LockOnUnit = null;

				_lockOnUI.transform.parent = null;
				_lockOnUI.SetActive(false);
			}
		}

        // Pause button..
        _pauseButton.CanAccept = false;

        // Battle..
        float _deltaTime = Director.DeltaTime;

		if (_player != null)
        	_player.Tick(_deltaTime);

		// Ball contacts are snapshotted before the ball ticks. Only colliders that belong to a
		// PLBtlUnit are kept, each contact once.
		_contacts.Clear();

		if (_ball != null) {
			foreach (var _contact in _ball.Contacts) {
				var _unit = _contact.collider.gameObject.UpstreamBehaviour() as PLBtlUnit;
				if (_unit != null) {
					if (!_contacts.Contains(_contact))
						_contacts.Add(_contact);
				}
			}

        	_ball.Tick(_deltaTime);
		}

        foreach (var _unit in Units)
            _unit.Tick(_deltaTime);

        _controller.Tick(_deltaTime);

        // Ok, base..
        base.Update();

        // Pauseボタン優先..
        if (_pauseButton.CanAccept && _isPauseClicked && !_isPaused) {
			// Pausing zeroes the engine time scale at once and keeps the base scale in
			// _backTimeScale so it can be restored, then pushes the pause state.
			Director.TimeScale = 0.0f;
			_uiOverlay.gameObject.SetActive(true);
            _backTimeScale = _baseTimeScale;
            _baseTimeScale = 0.0f;
            State.Push(StatePause_);
        }

        if (_isPaused)
            _lockOnEnabled = false;

		// Click..
		if (_lockOnEnabled && _isClicked) {
            // The lock-on hit test uses world space against the enemy layer, unlike the button
            // test above, which uses state space.
            var _point = ScreenToWorldPoint(_touchPoint);
            var _hit = Physics2D.Raycast(new Vector2(_point.x, _point.y), Vector2.up, _uiScale, GameHelper.EnemyLayerMask);

			if (_hit.collider != null) {
                var _unit = _hit.collider.gameObject.UpstreamBehaviour() as PLBtlUnit;

                if (ApplyLockOn_(_unit)) {
                    // After a new lock-on, idle living party members turn to face the target.
                    // Those that are busy keep their current facing.
                    foreach (var _party in PartyUnits) {
                        if (_party.Exists && !_party.IsDefeated && _party.IsIdle) {
                            _party.IsFlipped = LockOnUnit.transform.position.x < _party.transform.position.x;
                        }
                    }
                }
            }
        }

		// Must run last, so every one-frame flag is seen for exactly one Update.
		PostUpdate_();
	}

	// _isClicked/_isTapped..
	private void PostUpdate_() {
		// These flags each mean "happened this frame" and must not carry over to the next frame.
		_isClicked = false;
		_isTapped = false;
		_isTapShot = false;
		_isPauseClicked = false;
		_isRetireClicked = false;
	}

	// Screen..
	private void OnGUI_() {
		// Pinch..
		if (UnityEngine.Input.touchCount < 2) {
			// The pinch flag is released once fewer than two fingers remain. While it is set,
			// single-touch handling is skipped.
			_isPinched = false;
		}

		// Touch..
		if (UnityEngine.Input.touchCount >= 1 && !_isPinched) {
			var _touch = UnityEngine.Input.GetTouch(0);
			// Only a change of phase is processed, so repeated Moved or Stationary frames do not
			// re-check the drag thresholds.
			if (_touch.phase != _touchPhase) {
				switch (_touch.phase) {
				case UnityEngine.TouchPhase.Began:
					_touchPoint		= _touch.position;
					_isPressing		= true;
					// A new touch counts as a click and may become a drag. _isClicked is dropped
					// as soon as the phase changes.
					_isClicked		= true;
					_canDrag		= true;
					_isDragging		= false;
					_isDragged		= false;
					break;
				case UnityEngine.TouchPhase.Stationary:
					_touchPoint		= _touch.position;
					_isPressing		= true;
					_isClicked		= false;
					_isDragging		= _canDrag;
					// A finger held still for more than 0.02 s counts as a drag.
					if (_touch.deltaTime > 0.02f)
						_isDragged = _canDrag;
					break;
				case UnityEngine.TouchPhase.Moved:
					_touchPoint		= _touch.position;
					_isPressing		= true;
					_isClicked		= false;
					_isDragging		= _canDrag;
					// A move of more than 4 pixels in one frame counts as a drag.
					if (_touch.deltaPosition.magnitude > 4.0f)
						_isDragged = _canDrag;
					break;
				default:
					// Only Ended, not Canceled, yields a tap, and only if the touch never became a
					// drag.
					if (_touch.phase == UnityEngine.TouchPhase.Ended)
						_isTapped = !_isDragged;

					_touchPoint		= _touch.position;
					_isPressing		= false;
					_canDrag		= true;
					_isDragging		= false;
					_isDragged		= false;
					break;
				}
			}

			_touchPhase = _touch.phase;
		} else {
			// With no touch, the phase is reset to Ended, so the next touch's Began is seen as a
			// change.
			_touchPhase		= UnityEngine.TouchPhase.Ended;
			_isPressing		= false;
			_canDrag		= true;
			_isDragging		= false;
			_isDragged		= false;
		}
    }

    public bool IsStageClear() {
        return _controller.IsStageClear;
    }

    public bool IsWaveClear() {
        return _controller.IsWaveClear;
    }

    public bool IsGameOver() {
        return _controller.IsGameOver;
    }

    Sprite GetMonsterIcon(string modelId) {
		return GameHelper.GetMonsterIcon(modelId);
	}

	PLBtlUnit FindPartyAt_(int index) {
        // Matches on UnitIndex rather than list position, and returns null if no unit has that
        // index.
        return PartyUnits.Find(delegate (PLBtlUnit item) { return item.UnitIndex == index; });
    }

	PLBtlUnit SelectAnyPartyUnit(int index = 0, bool reset = false) {
        if (reset)
            SelectPartyUnit(null);

        // Tries up to 6 indices, wrapping at 6. For example, a start of 4 tries 4, 5, 0, 1, 2, 3.
        // An index fails if its unit is absent, already selected, dead, spawned or has no party
        // icon.
        for (int i = 0; i < 6; i++) {
            if (SelectPartyUnitWithIndex(index))
                return FindPartyAt_(index);

            index++;
            index %= 6;
        }

        return null;
	}

	bool SelectPartyUnit(PLBtlUnit unit) {
        if (_selectedUnit == unit)
            return false;

        // The unit is stored and the gauge element is reset before validation. A dead or spawned
        // unit therefore still becomes _selectedUnit, but the method returns false.
        _selectedUnit = unit;
        _powerGauge.Element = 0;

        if (unit == null)
            return false;

        if (unit.IsDead)
            return false;

        if (unit.IsSpawned)
            return false;

		var _li = unit.IconBehaviour as BattlePartyIcon;
		if (_li == null)
            return false;

		_selectInfo.SelectIconUnit = unit;
		_powerGauge.Element = (int)unit.MonsterData.Element;

       	return true;
	}

	bool SelectPartyUnitWithIndex(int index) {
        return SelectPartyUnit(FindPartyAt_(index));
    }

    void FlipParty_() {
        var _p_units = new System.Collections.Generic.List<PLBtlUnit>();
        var _e_units = new System.Collections.Generic.List<PLBtlUnit>();

        _p_units.Clear();
        foreach (var _unit in PartyUnits) {
            // The AI state of each living party member is reset before targeting. AIScore starts
            // at int.MaxValue, so the first scored enemy always wins.
            if (_unit.Exists && !_unit.IsDefeated) {
                _unit.IsAIEnd = false;
                _unit.AICount = 0;
                _unit.AITarget = null;
                _unit.AIScore = int.MaxValue;
                _p_units.Add(_unit);
            }
        }

        _e_units.Clear();
        foreach (var _unit in EnemyUnits) {
            if (_unit.Exists && !_unit.IsDefeated) {
                _e_units.Add(_unit);
            }
        }

		var _tar_unit = LockOnUnit;

		// With no lock-on, QueryAI_ picks targets. Otherwise every living party member targets the
		// locked unit.
		if (_tar_unit == null) {
			QueryAI_(_p_units, _e_units, false);
		} else {
			foreach (var _unit in _p_units) {
				_unit.AITarget = LockOnUnit;
			}
		}

        foreach (var _unit in _p_units) {
			var _e = _unit.AITarget;
            // Units in brink mode keep the facing that QueryAI_ gave them.
            if (_e != null && !_unit.AIBrink)
                _unit.IsFlipped = _e.transform.position.x < _unit.transform.position.x;
        }
    }

    void FlipEnemy_() {
        var _p_units = new System.Collections.Generic.List<PLBtlUnit>();
        var _e_units = new System.Collections.Generic.List<PLBtlUnit>();

        _e_units.Clear();
        foreach (var _unit in EnemyUnits) {
            if (_unit.Exists && !_unit.IsDefeated) {
                _unit.IsAIEnd = false;
                _unit.AICount = 0;
                _unit.AITarget = null;
                _unit.AIScore = int.MaxValue;
                _e_units.Add(_unit);
            }
        }

        _p_units.Clear();
        foreach (var _unit in PartyUnits) {
            if (_unit.Exists && !_unit.IsDefeated) {
                _p_units.Add(_unit);
            }
        }

		// Enemies always choose targets through QueryAI_ and ignore lock-on, with the roles of the
		// two lists reversed.
		QueryAI_(_e_units, _p_units, false);

        foreach (var _unit in _e_units) {
            var _p = _unit.AITarget;
            if (_p != null && !_unit.AIBrink)
                _unit.IsFlipped = _p.transform.position.x < _unit.transform.position.x;
        }
    }

	public Bounds CalcValidBounds(PLBtlUnit ball = null) {
		var _e_bounds = CalcEnemyBounds(ball);

		// In a bonus wave, the framed area also covers the goods.
		if (_controller.IsBonusWave()) {
			var _g_bounds = CalcGoodsBounds();
			_e_bounds.Encapsulate(_g_bounds);
		}

		return _e_bounds;
	}

	Bounds CalcEnemyBounds(PLBtlUnit ball = null) {
		var _min = new Vector3(float.MaxValue, float.MaxValue, 0.0f);
		var _max = new Vector3(float.MinValue, float.MinValue, 0.0f);
		// A copy is made so that the optional ball can be added without changing Units.
		var _units = new List<PLBtlUnit>(Units);

		if (ball != null)
			_units.Add(ball);

        foreach (var _unit in _units) {
			if (!_unit.Exists)
				continue;

            var _b = _unit.ShapeBounds;
            var _pmin = _b.min;
            var _pmax = _b.max;

            if (_min.x > _pmin.x)
                _min.x = _pmin.x;

            if (_min.y > _pmin.y)
                _min.y = _pmin.y;

            if (_max.x < _pmax.x)
                _max.x = _pmax.x;

            if (_max.y < _pmax.y)
                _max.y = _pmax.y;
        }

        // If no unit exists, min stays above max. The box then falls back to the player's position
        // with zero extent, so only the margin remains.
        if (_min.x > _max.x) {
            _min = _player.transform.position;
            _max = _min;
        }

        // The margin is added to the size, and half of it is taken back from the center, which
        // keeps the box centred. For example, min (0,0) and max (4,2) with margin (2,2) give size
        // (6,4) and center (2,1).
        var _size = _max - _min + _cameraMargin;
        var _center = _min + _size * 0.5f + _cameraMargin * -0.5f;

        return new Bounds(_center, _size);
	}

	Bounds CalcGoodsBounds() {
		var _min = new Vector3(float.MaxValue, float.MaxValue, 0.0f);
		var _max = new Vector3(float.MinValue, float.MinValue, 0.0f);
		var _found = false;

		// Uses child pivot positions rather than renderer bounds, so goods are framed by their
		// centre points.
		for (int i = 0; i < _goGoods.transform.childCount; i++) {
			var _child = _goGoods.transform.GetChild(i);

            if (_min.x > _child.position.x)
                _min.x = _child.position.x;

            if (_min.y > _child.position.y)
                _min.y = _child.position.y;

            if (_max.x < _child.position.x)
                _max.x = _child.position.x;

            if (_max.y < _child.position.y)
                _max.y = _child.position.y;

			_found = true;
		}

		if (!_found)
			return _camera.EnemyBounds;

        var _size = _max - _min + _cameraMargin;
        var _center = _min + _size * 0.5f + _cameraMargin * -0.5f;

        return new Bounds(_center, _size);
	}

    void ItemPop_(int wave, int turn) {
        var _data = Director.GameData;
        // The data side counts turns from 1, so this 0-based turn is shifted by one.
        var _items = _data.GetMissionItemsWithPopTurn(wave, 1 + turn);
        foreach (var _item in _items) {
			// Starts at a random pop point and tries each point once, wrapping around, until the
			// controller accepts. If every point refuses, the item is not popped.
			var _index = UnityEngine.Random.Range(0, _popPoints.Count);
			for (int i = 0; i < _popPoints.Count; i++) {
				// Characters 1–2 of the point's name give a 1-based index, with 1 as the fallback.
				// For example, the name "P03" gives 3 and then index 2.
				var _popIndex = StringHelper.IntValue(_popPoints[_index].name.Substring(1, 2), 1) - 1;

				if (_controller.RequestItemPop(_popIndex, _item.PopType))
					break;

				_index++;
				_index %= _popPoints.Count;
			}
        }
    }

    PLBtlUnit MakeBall_(int elem) {
		string[] _FILENAMES = {
			"M0000_0_r0",
			"M0000_1_r0",
			"M0000_2_r0",
			"M0000_3_r0",
			"M0000_4_r0",
			"M0000_5_r0",
		};

		// elem selects the prefab and must be 0–5. Element 0 makes an extra ball that does not
		// copy the selected unit's parameters.
		bool _isExtra = elem == 0;

		var _goBall = GameObject.Instantiate(_assetsPool.GetMonsterPrefab(_FILENAMES[elem])) as GameObject;
		_goBall.name = "Ball";

		// The new ball replaces whatever _ball referred to. KillBall_ destroys only the current
		// one.
		_ball = _goBall.GetComponent<PLBtlUnit>();
		_ball.IsStandalone = false;
		_ball.IsActive = true;
		_ball.IsAlive = true;
		_ball.IsSpawned = true;
		_ball.UnitType = PLObject.UnitTypes.Ball;
		_ball.UnitGroup = PLObject.UnitGroups.Stuff;
		_ball.MonsterData = null;
		_ball.IconObject = null;
		_ball.Spawner = _ball;

		_ball.SetupParam(_controller);

		// Parenting to the player's Locator with a zero local position puts the ball at the
		// locator's world position. Unparenting afterwards leaves it there as a free object.
		_ball.transform.parent = _player.FindObject("Locator").transform;
		_ball.transform.localPosition = Vector3.zero;

		_ball.transform.parent = null;

		if (!_isExtra) {
			_ball.ShareParam(_selectedUnit);
			_ball.ExtraUnit = _selectedUnit;
		} else {
			_ball.NaviType = PLBtlUnit.NaviTypes.None;
		}

		var _enterSeqCtl = _ball.ApplyAttachSequence(PLObjUnit.SkillEnter, true);

		// Every gravity command in the enter sequence gets the controller's ball gravity, so the
		// ball falls as the controller sets.
		var _gos = _enterSeqCtl.gameObject.CollectGameObjects();
		foreach (var _go in _gos) {
			var _cmdGravity = _go.GetComponent<PLCmdGravity>();
			if (_cmdGravity != null)
				_cmdGravity.GravityScale = _controller.BallGravity;
		}

		_ball.rigidbody2D.mass = _controller.BallMass;
		_ball.rigidbody2D.velocity = Vector3.zero;
		_ball.rigidbody2D.sleepMode = RigidbodySleepMode2D.NeverSleep;

		// Triggers, collisions and contacts are cleared, so the new ball starts with none of the
		// prefab's earlier contacts.
		_ball.TriggerClear();
		_ball.CollisionClear(true);
		_ball.Contacts.Clear();

		return _ball;
    }

    void KillBall_() {
		if (_ball != null) {
			Destroy(_ball.gameObject);
			_ball = null;
		}
    }

    bool ApplyLockOn_(PLBtlUnit unit) {
        if (unit == null)
            return false;

        // Locking the same unit again toggles the lock off and returns false, so the party does
        // not re-face.
        if (LockOnUnit == unit) {
            LockOnUnit = null;

            _lockOnUI.transform.parent = null;
            _lockOnUI.ApplyLockOff();
            return false;
        }

        LockOnUnit = unit;

        var _go = LockOnUnit.CollisionObject;
        var _bounds = _go.GetComponent<Collider2D>().bounds;
        // The marker is placed at the collider's centre rather than the unit's pivot. z = -1 keeps
        // it in front.
        var _delta = _bounds.center - _go.transform.position;

        _delta.z = -1.0f;

        _lockOnUI.transform.parent = LockOnUnit.transform;
        _lockOnUI.transform.localScale = new Vector3(_uiScale, _uiScale, 1.0f);
        // The marker is parented to the unit, so the world offset is divided by the unit's scale
        // to become a local offset.
        _lockOnUI.transform.localPosition = _delta / unit.LossyScale;
        _lockOnUI.ApplyLockOn();
        return true;
    }

    int WaveAtToNo_(int waveAt) {
        var _wave = Director.GameData.GetMissionWaveAt(waveAt);
        // Missing wave data is logged and falls back to wave 1.
        if (_wave == null) {
			GameHelper.Error("Missing mission wave data at " + waveAt);
			return 1;
        }

        return (int)_wave.StageEditorNum;
    }

    string ToWaveName_(int waveNo) {
        // Pads to two digits: 3 gives "Wave03" and 12 gives "Wave12".
        return string.Format("Wave{0:00}", waveNo);
    }

    GameObject WaveObjectWithName_(string waveName) {
        return _waveObjects.Find(delegate (GameObject item) { return string.Compare(item.name, waveName) == 0; });
    }

    GameObject WaveObjectWithNo_(int waveNo) {
        return WaveObjectWithName_(ToWaveName_(waveNo));
    }

    void WaveSetVisible_(string waveName) {
        foreach (var _obj in _waveObjects) {
            // Exactly the objects whose names match are active, and all others are deactivated. A
            // name with no match hides them all.
            _obj.SetActive(string.Compare(_obj.name, waveName) == 0);
        }
    }

    void StagePartsShow_(int waveNo) {
        foreach (var _go in _stageParts) {
            var _parts = _go.GetComponent<PLStageParts>();
            // The range is inclusive. Parts with enter 2 and leave 4 are shown for waves 2, 3 and
            // 4 and hidden otherwise.
            if (_parts.EnterWaveNo <= waveNo && _parts.LeaveWaveNo >= waveNo) {
                _parts.Show();
            } else {
				 _parts.Hide();
			}
        }
    }

    void StagePartsEnter_(int waveNo) {
        foreach (var _go in _stageParts) {
            var _parts = _go.GetComponent<PLStageParts>();
            // Only the wave where a part starts triggers its enter animation. Show_ handles the
            // waves in between.
            if (_parts.EnterWaveNo == waveNo) {
				_parts.DoEnter();
			}
        }
    }

    void StagePartsLeave_(int waveNo) {
        foreach (var _go in _stageParts) {
            var _parts = _go.GetComponent<PLStageParts>();
            if (_parts.LeaveWaveNo == waveNo) {
				_parts.DoLeave();
			}
        }
    }

    void WavesPartsShow_(int waveNo) {
        // Same rules as the stage-parts methods above, applied to the _wavesParts list.
        foreach (var _go in _wavesParts) {
            var _parts = _go.GetComponent<PLStageParts>();
            if (_parts.EnterWaveNo <= waveNo && _parts.LeaveWaveNo >= waveNo) {
                _parts.Show();
            } else {
				_parts.Hide();
			}
        }
    }

    void WavesPartsEnter_(int waveNo) {
        foreach (var _go in _wavesParts) {
            var _parts = _go.GetComponent<PLStageParts>();
            if (_parts.EnterWaveNo == waveNo) {
				_parts.DoEnter();
			}
        }
    }

    void WavesPartsLeave_(int waveNo) {
        foreach (var _go in _wavesParts) {
            var _parts = _go.GetComponent<PLStageParts>();
            if (_parts.LeaveWaveNo == waveNo) {
				_parts.DoLeave();
			}
        }
    }

	bool IsChain_() {
        foreach (var _unit in PartyUnits) {
			// True as soon as any existing party unit has KeyChain and CanChain set and no pending
			// ReqChain.
			if (_unit.Exists && _unit.KeyChain && _unit.CanChain && (!_unit.ReqChain)) {
				return true;
			}
        }

        return false;
	}

    void QueryAI_(List<PLBtlUnit> party, List<PLBtlUnit> enemy, bool lockON = false) {
        PLBtlUnit pu = null;
        foreach (var _p in party) {
            pu = _p;

            // The enemy list is re-sorted in place for each party unit, ground types first and
            // then by distance to that unit. The comparator captures pu, which is why the loop
            // variable is copied into it.
            enemy.Sort(delegate(PLBtlUnit a, PLBtlUnit b) {
                if (a == b)
                    return 0;

                if (a.IsGroundType && !b.IsGroundType) return -1;
                if (b.IsGroundType && !a.IsGroundType) return 1;

                var _d0 = (a.transform.position - pu.transform.position).magnitude;
                var _d1 = (b.transform.position - pu.transform.position).magnitude;
                var _delta = _d0 - _d1;
                if (_delta > 0) return 1;
                if (_delta < 0) return -1;
                return 0;
            });

			// The facing before scoring is kept, so a unit in brink mode scores every enemy with
			// that facing.
			var _lastFlip = pu.IsFlipped;

            foreach (var _e in enemy) {
                var _flip = pu.IsFlipped;

                // 最初は必ず取る..
                if (pu.AICount == 0) {
                    // On a unit's first query, it faces each enemy it is scoring.
                    _flip = _e.transform.position.x < pu.transform.position.x;
                }
                
                // ブリンク..
				if (pu.AIBrink) {
					_flip = _lastFlip;
				}

                // Pure..
                var _score = pu.QueryAIScore(_e, pu.AICount, pu.AIScore, _camera.WaveRect.width, _flip, lockON);
                // Lower scores are better. Only a strict improvement changes the target, so when
                // scores tie, the earlier enemy in sorted order wins.
                if (_score < pu.AIScore) {
                    pu.AITarget = _e;
                    pu.AIScore = _score;

					if (!pu.AIBrink) {
						pu.IsFlipped = _flip;

						// Scores 4 and 5 force the facing to flipped or unflipped, whatever facing
						// was tried.
						if (_score == 4) 
							pu.IsFlipped = true;
						else if (_score == 5) 
							pu.IsFlipped = false;
					}
                }

                // Blink..
                if (pu.AIBrink) {
                    // In brink mode, the opposite facing is also tried without lock-on. Only a
                    // score of 1 is taken, and it replaces the target even if it is not lower.
                    _flip = !_flip;
                    _score = pu.QueryAIScore(_e, pu.AICount, pu.AIScore, _camera.WaveRect.width, _flip, false);
                    if (_score == 1) {
                        pu.AITarget = _e;
                        pu.AIScore = _score;
                        pu.IsFlipped = _flip;
                    }
                }
            }

            if (!pu.AIBrink) {
                // Ending on score 4 or 5 puts the unit into brink mode for later queries. Nothing
                // here clears brink mode again.
                if (pu.AIScore == 4) pu.AIBrink = true;
                else if (pu.AIScore == 5) pu.AIBrink = true;
            }
        }
    }

    // ============================================================================================

    public Vector2 WorldToScreenPoint(Vector3 p) {
        // These conversions all delegate to the controller, which owns the camera mapping between
        // field, screen and state space.
        return _controller.FieldToScreenPoint(p);
    }

    public Vector2 WorldToStatePoint(Vector3 p) {
        return _controller.FieldToStatePoint(p);
    }

    public Vector2 ScreenToWorldPoint(Vector3 p) {
        return _controller.ScreenToFieldPoint(p);
    }

    public Vector2 StateToScreenPoint(Vector3 p) {
        return _controller.StateToScreenPoint(p);
    }

    public Vector2 ScreenToStatePoint(Vector3 p) {
        return _controller.ScreenToStatePoint(p);
    }

	float ScreenToRatio_(Vector3 p0, Vector3 p1) {
        var _size = new Vector2(Director.ScreenWidth, Director.ScreenHeight);
        // Returns the distance as a fraction of the screen diagonal. On a 3×4 screen, points 5
        // pixels apart give 1.0.
        return (p0 - p1).magnitude / _size.magnitude;
	}

	float ScreenToRadius_(Vector3 p0, Vector3 p1) {
		return ScreenToRadius_(p1 - p0);
	}

	float ScreenToRadius_(Vector3 d) {
        // The vector's length is just the screen height, so pixels are scaled by the visible world
        // height. Half the screen height maps to OrthoHeight.
        var _size = new Vector2(0.0f, Director.ScreenHeight);
        return (d.magnitude / _size.magnitude) * (_controller.OrthoHeight * 2.0f);
	}

	void ConvertToPinchPosition_(ref Vector3 p0, ref Vector3 p1) {
		var _cx = Director.ScreenWidth / 2.0f;
		var _cy = Director.ScreenHeight / 2.0f;

		// On each axis, one point is shifted by the other's offset from the screen centre. For
		// example, with cx = 500, p0.x = 700 and p1.x = 600, p0.x becomes 600. With p0.x = 300 and
		// p1.x = 400, p1.x becomes 600.
		if (p0.x >= _cx) {
			p0.x -= (p1.x - _cx);
		} else {
			p1.x += (_cx - p0.x);
		}

		if (p0.y >= _cy) {
			p0.y -= (p1.y - _cy);
		} else {
			p1.y += (_cy - p0.y);
		}
	}

	void SetPartyIconState(string selTrig, string deselTrig, bool cursor = true) {
		// The cursor is shown only if a unit is selected, whatever the caller passes.
		if (_selectedUnit == null) 
			cursor = false;

		// Each deselected icon is delayed 0.05 s more than the one before. The selected icon fires
		// at once unless both triggers match, in which case it joins the stagger. With 4 units and
		// the second selected, delays are 0, none, 0.05 and 0.10.
		int _delay = 0;
        foreach (var unit in PartyUnits) {
            var _li = unit.IconBehaviour as BattlePartyIcon;
			
			if (unit == _selectedUnit) {
				if (selTrig == deselTrig) {
					_li.Trigger(selTrig, 0.05f * _delay);
					_delay++;
				} else {
					_li.Trigger(selTrig);
				}
			} else {
				_li.Trigger(deselTrig, 0.05f * _delay);
				_delay++;
			}
        }

		_selectInfo.Enable = cursor;
	}	

	void SetPartyIconState(string selTrig, string deselTrig, int index, bool cursor = true) {
		if (_selectedUnit == null) 
			cursor = false;

		int _delay = 0;
        foreach (var unit in PartyUnits) {
            var _li = unit.IconBehaviour as BattlePartyIcon;
			
			// Same as the overload above, but the highlighted icon is chosen by UnitIndex. The
			// cursor still depends on _selectedUnit.
			if (index == unit.UnitIndex) {
				if (selTrig == deselTrig) {
					_li.Trigger(selTrig, 0.05f * _delay);
					_delay++;
				} else {
					_li.Trigger(selTrig);
				}
			} else {
				_li.Trigger(deselTrig, 0.05f * _delay);
				_delay++;
			}
        }

		_selectInfo.Enable = cursor;
	}

	void SetPartyIconPullState(string selTrig, string deselTrig, bool cursor = true) {
		if (_selectedUnit == null) 
			cursor = false;

		int _delay = 0;
        foreach (var unit in PartyUnits) {
            var _li = unit.IconBehaviour as BattlePartyIcon;
			
			if (unit == _selectedUnit) {
				if (selTrig == deselTrig) {
					_li.Trigger(selTrig, 0.05f * _delay);
					_delay++;
				} else {
					_li.Trigger(selTrig);
				}
			} else {
				// Living, non-selected icons are sent "Home", staggered only when both triggers
				// match. Defeated or absent units get deselTrig on the stagger.
				if (unit.Exists && !unit.IsDefeated) {
					if (selTrig == deselTrig) {
						_li.Trigger("Home", 0.05f * _delay);
						_delay++;
					} else {
						_li.Trigger("Home");
					}
				} else {
					_li.Trigger(deselTrig, 0.05f * _delay);
					_delay++;
				}
			}
        }

		_selectInfo.Enable = cursor;
	}

	void SetPartyIconFalse() {
        foreach (var unit in PartyUnits) {
			// Hides the selected icon and every living party icon. Icons of defeated or absent
			// unselected units are left as they are.
			if (unit == _selectedUnit) {
				unit.IconObject.gameObject.SetActive(false);
			} else if (unit.Exists && !unit.IsDefeated) {
				unit.IconObject.gameObject.SetActive(false);
			}
		}
	}
}
