/*
 * Runs the battle scene's flow outside combat itself, on a stack of state functions that are
 * called each frame and return Yield, using State.Begin for first-frame setup and State.Phase for
 * later steps. It loads and plays the opening and closing curtain animations and sends the
 * continue, item, end-of-battle and test-monster server requests. Each request coroutine clears
 * the server error, sends through RequestHelper and polls a flag that a listener callback on this
 * class sets. A failure callback stores an ErrorCode instead, which also ends the wait. The file
 * also drives auto battle targeting with 2D raycasts and shows leader skills at stage start and at
 * each wave.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System;
using Pluto.Network;
using Pluto.Model;
using Pluto.Network.DB;
using Pluto.Battle;
using Pluto.Engine;
using Pluto.Gatsha;

public partial class SceneBattle : SceneStageLoaderBase,
  ContinueMissionListener.IEventListener,
  EndMissionListener.IEventListener,
  EndRaidListener.IEventListener,
  GetTestMonsterListener.IEventListener,
  TutorialListener.IEventListener,
  IGetItemListener
{
  // ========================================
  // ステート

  protected StateStack.Result StateBattleLoader_()
  {
    // Progress is kept in State.Phase: 0 requests the curtain bundle, 1 pumps the cache until the
    // load callback fires, 2 builds the curtain objects, 3 pops this state, and 9 reports the load
    // error.
    StateStack.Result result = StateStack.Result.Yield;
    ResourceCache cache = _battleCache;

    if (State.Phase == 0) {
      string[] names = { "ui_curtain" };
      List<GameData.AssetInfo> info = Director.GameData.CollectAssetInfoWithStrings(names);
      // If no asset info is found for "ui_curtain", nothing needs downloading, so loading goes
      // straight to building the curtains.
      if (info.Count > 0) {
        State.Phase = 1;
        // The callback moves the phase to 2 on success or 9 on failure; until then phase 1 keeps
        // the request running.
        cache.RequestAssetBundle(info, ResourceCache.LoadTypes.All, ResourceCache.Dependencies.No, (r)=> {
          if (r) {
            State.Phase = 2;
            GameHelper.Log("Curtain load success.");
          } else {
            State.Phase = 9;
            GameHelper.Log("Curtain load failure.");
          }
          return;
        }, false);
      } else {
        State.Phase = 2;
      }
    } else if (State.Phase == 1) {
      // Updating the cache every frame is what advances the pending bundle request so that the
      // callback above can fire.
      cache.Update();
    } else if (State.Phase == 2) {
      // The pool is refreshed from the cache before the Factory calls so that the freshly loaded
      // curtain animations can be found in it.
      _assetsPool.Refresh(cache);

      _curtainOp = SojournSSA.Factory(_assetsPool, "sef_loading_start", null, true);
      _curtainEd = SojournSSA.Factory(_assetsPool, "sef_loading_end", null, true);

      // Only x and y follow _uiScale; z stays at 1.
      _curtainOp.transform.localScale = new Vector3(_uiScale, _uiScale, 1.0f);
      _curtainEd.transform.localScale = new Vector3(_uiScale, _uiScale, 1.0f);
      _curtainOp.PlayTimes = 1;
      _curtainEd.PlayTimes = 1;
      _curtainOp.Layer = GameHelper.UILayer;
      _curtainEd.Layer = GameHelper.UILayer;
      // The opening curtain draws at a user-set render queue of 3001 and the closing curtain in
      // overlay mode. Both start hidden, and the open and close states show them.
      _curtainOp.RenderMode = OneShotSSA.RenderModes.UserSetting;
      _curtainOp.RenderQ = 3001;
      _curtainEd.RenderMode = OneShotSSA.RenderModes.Overlay;
      _curtainOp.SetActive(false);
      _curtainEd.SetActive(false);

      ++State.Phase;
    } else if (State.Phase == 3) {
      State.Pull();
    } else if (State.Phase == 9) {
      //TIPS: エラーメッセージ
      State.Phase = 0;
      // Phase is set back to 0 before the error state is pushed, so if this state runs again it
      // requests the curtain bundle again.
      SetServerError(ErrorCode.Error_File_Not_Found);
      State.Push(StateConnectionError);
    }

    return result;
  }

  // ----------------------------------------

  private StateStack.Result StatePreOpen_()
  {
    StateStack.Result result = StateStack.Result.Yield;

    // On the first frame the camera switches to pre-open mode and the opening curtain is shown. On
    // the next frame the stage is turned on and the curtain is paused, so it covers the stage
    // until StateOpening_ resumes it.
    if (State.Begin) {
      _camera.ApplyPreOpenMode();
      _curtainOp.SetActive(true);
    } else {
      StageObject.SetActive(true);

      Script_SpriteStudio_PartsRoot root = _curtainOp.SSRoot ;
      root.AnimationPause(true);

      // Tips stay visible while the curtain is held; StateOpening_ hides them again.
      _goUITips.SetActive(true);
      State.Pull();
    }

    return result;
  }

  // ----------------------------------------

  private StateStack.Result StateOpening_()
  {
    StateStack.Result result = StateStack.Result.Yield;
    Script_SpriteStudio_PartsRoot root = _curtainOp.SSRoot;

    // The first frame plays the start sound and unpauses the curtain. After that, each frame
    // checks whether the animation is still playing, and when it has ended the curtain is hidden
    // and the state pops.
    if (State.Begin) {
      _camera.ApplyOpeningMode();
      _goUITips.SetActive(false);

      Director.SoundManager.Play("se_battlestart", 1.0f, 1.0f);
      root.AnimationPause(false);
    } else {
      if (!root.AnimationCheckPlay()) {
        _curtainOp.SetActive(false);
        State.Pull();
      }
    }

    return result;
  }

  // ----------------------------------------

  private StateStack.Result StateCloseInit_()
  {
    StateStack.Result result = StateStack.Result.Yield;

    // Closing mirrors opening: show the end curtain on the first frame, then pause it on the next.
    if (State.Begin) {
      _camera.ApplyPreCloseMode();
      _curtainEd.SetActive(true);
    }
    else {
      Script_SpriteStudio_PartsRoot root = _curtainEd.SSRoot;

      root.AnimationPause(true);
      // Pulling before the push leaves the 0.75 second wait on top of the stack in place of this
      // state.
      State.Pull();
      PushStateWaitForDeltaSeconds(0.75f);
    }

    return result;
  }

  // ----------------------------------------

  private StateStack.Result StateCloseMain_()
  {
    StateStack.Result result = StateStack.Result.Yield;
    Script_SpriteStudio_PartsRoot root = _curtainEd.SSRoot;
    
    // The first frame resumes the end curtain. Once its animation ends, this state pushes a
    // transition to RaidMenu for raid battles or to QuestMenu otherwise, and never pulls itself.
    if (State.Begin) {
      _camera.ApplyClosingMode();
      root.AnimationPause(false);
    } else {
      if (!root.AnimationCheckPlay()) {
        if (_controller.IsRaidBattle) {
          PushStateTransition("RaidMenu");
        } else {
          PushStateTransition("QuestMenu");
        }
      }
    }

    return result;
  }

  // ========================================
  // コルーチン

  private IEnumerator CoroutineContinue_(Action<ErrorCode> callback)
  {
    // Clearing first keeps an earlier error from ending the wait below at once.
    ClearServerError(true);

    // onContinueMission sets this flag back to true when the server answers.
    _continueDone = false;
    RequestHelper.continueMission(this);

    // The loop yields at least one frame and ends when the success flag is set or
    // onContinueMissionFailed has stored an error.
    do {
      yield return null;
    } while (!_continueDone && !HasServerError());

    // The caller receives ServerError, which a failure listener sets when the request fails.
    callback(ServerError);
  }

  // ----------------------------------------

  private IEnumerator CoroutineGetContinueItem_(Action<ErrorCode> callback)
  {
    ClearServerError(true);
    _getItemDone = false;
    // onGetItem sets _getItemDone and records how many continue items are held.
    RequestHelper.getItem(this, Item.Id.ContinueDrink);

    // The wait goes through CoroutineTimeOut with a predicate over _getItemDone.
    yield return StartCoroutine(CoroutineTimeOut(()=> {
      return !_getItemDone;
    }));

    callback(ServerError);
  }

  // ----------------------------------------

  private IEnumerator CoroutineEndBattle_(Action<ErrorCode> callback)
  {
    GameData gameData = Director.GameData;
    BattleMaster master = gameData.MissionMaster;
    BattleReport report = gameData.MissionReport;
    ClearServerError(true);

    // _serverPhase makes the end request go out only once. This coroutine does not reset it, so a
    // later call skips the send and only waits for _missionDone.
    if (_serverPhase == 0) {
      // Raid battles also send the boss id and the damage dealt. Every other battle type sends
      // only the shared report fields.
      switch (master.Type) {
      case BattleMaster.Types.Raid:
        GameHelper.LogWithColor("*** End raid request.", "#efffef");
        RequestHelper.endRaid(this, report.RaidBossId, report.RaidDamage,
                              report.StageInfo, report.Waves, report.Items, report.Enemies);
        break;

      default:
        GameHelper.LogWithColor("*** End mission request.", "#efffef");
        RequestHelper.endMission(this, report.StageInfo, report.Waves, report.Items, report.Enemies);
        break;
      }

      _serverPhase = 1;
    }

    // onEndMission or onEndRaid sets _missionDone after storing the result; this coroutine does
    // not reset the flag.
    do {
      yield return null;
    } while (!_missionDone && !HasServerError());

    callback(ServerError);
  }

  // ----------------------------------------

  private IEnumerator CoroutineGetTestMonster_(string modelId, long level, Action<ErrorCode> callback)
  {
    // The response is cleared so the wait can detect its arrival by _testMonster becoming
    // non-null.
    _testMonster = null;
    ClearServerError(true);

    RequestHelper.getTestMonster(this, modelId, level);
    yield return StartCoroutine(CoroutineTimeOut(()=> {
      return (_testMonster != null) || (HasServerError() == true);
    }));

    callback(ServerError);
  }

  // ========================================
  // リスナー

  public void onContinueMission(ContinueMissionResponse response)
  {
    GameHelper.Log("Continue success.");
    // Only the flag is set; the response body is not kept.
    _continueDone = true;
  }

  // ----------------------------------------

  public void onContinueMissionFailed(int errorCode)
  {
    GameHelper.Log("Continue failed("+ errorCode +").");
    // Failure codes are cast to ErrorCode and stored, which ends the polling loops through
    // HasServerError.
    SetServerError((ErrorCode)errorCode);
  }

  // ----------------------------------------

  public void onEndMission(EndMissionResponse response)
  {
    GameHelper.LogWithColor("*** End mission success.", "#efffef");
    // The result is stored in GameData before the flag is raised, so it is already there when
    // CoroutineEndBattle_ sees the flag.
    Director.GameData.SetMissionResult(response);
    _missionDone = true;
  }

  // ----------------------------------------

  public void onEndMissionFailed(int errorCode)
  {
    GameHelper.Log("*** End mission failed("+ errorCode +").");
    SetServerError((ErrorCode)errorCode);
  }

  // ----------------------------------------

  public void onEndRaid(EndRaidResponse response)
  {
    GameHelper.LogWithColor("*** End raid success.", "#efffef");
    // The raid result goes through the same SetMissionResult path and the same flag as a normal
    // mission.
    Director.GameData.SetMissionResult(response);
    _missionDone = true;
  }

  // ----------------------------------------

  public void onEndRaidFailed(int errorCode)
  {
    GameHelper.Log("*** End raid failed("+ errorCode +").");
    SetServerError((ErrorCode)errorCode);
  }

  // ----------------------------------------

  public void onGetTestMonster(GetTestMonsterResponse response)
  {
    GameHelper.Log("Get test monster success.");
    // Storing a non-null response is what ends the wait in CoroutineGetTestMonster_.
    _testMonster = response;
  }

  // ----------------------------------------

  public void onGetTestMonsterFailed(int errorCode)
  {
    GameHelper.Log("Get test monster failed("+ errorCode +").");
    SetServerError((ErrorCode)errorCode);
  }

  // ----------------------------------------

  public void onGetItem(Item result)
  {
    _getItemDone = true;
    // The item count is narrowed from Item.Count to int.
    _continueItemCount = (int)result.Count;
  }

  // ========================================

  private bool IsBoss {
  get {
    // True as soon as any enemy unit is a boss; false when there are no enemy units.
    foreach (PLBtlUnit unit in _controller.EnemyUnits) {
      if (unit.IsBoss) {
        return true;
      }
    }

    return false;
  }
 }

  private StateStack.Result StateAutoBattle_()
  {
    StateStack.Result result = StateStack.Result.Yield;

    if (State.Begin) {
      // The camera follows the player with the party offset, pinch is allowed, and enemy bounds
      // come from CalcValidBounds(null).
      _camera.ApplyTargetMode(_player.gameObject, _controller.PartyCameraOffset, 1.0f);
      _camera.IgnorePinch = false;
      _camera.TimeWeight = 120f;
      _camera.ZoomWeight = 0.15f;
      _camera.MoveWeight = 0.1f;
      _camera.EnemyBounds= CalcValidBounds(null);
      _camera.SwitchToParty();
    }

    // Phase 0 starts the target search and simulates a touch beginning at the power gauge's own
    // position. Phase 1 waits, and the search callback sets phase 2 once a target is found.
    if (State.Phase == 0) {
      StartCoroutine(AutoBattleSearch( (r)=> {
          if (r) {
            State.Phase = 2;
          }
          return;
      } ));

      _powerGauge.ApplyTouchBegin(_powerGauge.gameObject.transform.position);

      State.Phase = 1;
    } else if (State.Phase == 1) {
    } else if (State.Phase == 2) {
      // Swap replaces this state with StatePull_ instead of pushing on top of it.
      _stateStack.Swap(StatePull_);
    }

    return result;
  }

  private IEnumerator AutoBattleSearch(Action<bool> callback)
  {
    // Without a ball the search ends without calling back, so StateAutoBattle_ stays in phase 1.
    if (_ball == null) {
      yield break;
    }

    // The selection is cleared before the search runs.
    _selectedUnit = null;
    yield return StartCoroutine(TargetEnemyAutoSearch( (r)=> {
        if (r) {
          // The callback fires only on success; a failed search leaves the caller waiting.
          callback(true);
          GameHelper.Log("### Auto Find2");
        }
    }));

    yield break;
  }

  private void AutoTapSkill()
  {
    // Does nothing unless auto battle is on.
    if (!_isAutoBattle) { return; }
    RegexOptions options = RegexOptions.None;
    // When _selectedUnit is null, the rays look for objects whose grandparent name starts with
    // "Party"; otherwise they look for "Enemy".
    bool isEnemy = (_selectedUnit == null);
    // Probe points sit around the ball at offsets of 0.3. Each ray is cast straight up for
    // _uiScale units against RaycastLayerMask.
    Vector2[] up = new Vector2[4] {
      new Vector2(_ball.transform.position.x + 0.3f, _ball.transform.position.y + 0.3f),
      new Vector2(_ball.transform.position.x + 0.3f, _ball.transform.position.y - 0.3f),
      new Vector2(_ball.transform.position.x - 0.3f, _ball.transform.position.y - 0.3f),
      new Vector2(_ball.transform.position.x,        _ball.transform.position.y)
    };
    bool hit = false;

    for (int i = 0; i < 3; i++) {
      RaycastHit2D hitObj = Physics2D.Raycast(up[i], Vector2.up, _uiScale, GameHelper.RaycastLayerMask);

      if (!isEnemy) {
        if (hitObj.collider != null) {
          Regex targetRegex = new Regex(@"^Enemy", options);
          // The name is tested on the collider's grandparent transform, not on the collider
          // itself.
          if (targetRegex.IsMatch(hitObj.collider.transform.parent.parent.name)) {
            // If field geometry lies between the ball and the hit, the method returns early and
            // leaves _isTapShot unchanged.
            if (SkillGapField(up[0], hitObj.transform.position)) {
              return;
            }
            if (findBoss) {
              PLBtlUnit unit = hitObj.collider.transform.parent.parent.GetComponent<PLBtlUnit>();
              if (unit != null && unit.IsBoss) {
                hit = true;
              }
            } else {
              hit = true;
            }
          }
        }
      } else {
        if (hitObj.collider != null) {
          Regex targetRegex = new Regex(@"^Party", options);
          if (targetRegex.IsMatch(hitObj.collider.transform.parent.parent.name)) {
            if (SkillGapField(up[0], hitObj.transform.position)) {
              return;
            }
            hit = true;
          }
        }
      }

      if (hit) {
        break;
      }
    }

    // Stores whether any probe found a valid target.
    _isTapShot = hit;
  }

  private void SetTapSkillAutoCollider()
  {
    RegexOptions options = RegexOptions.None;
    // Existing AutoCollider objects are removed first so that repeated calls do not add
    // duplicates.
    DeleateCollider();

    GameObjects getObjs = GameHelper.CollectGameObjects(_goUnits);
    Regex targetRegex = new Regex(@"^AutoCollider$", options);
    getObjs = GameHelper.CollectGameObjects(_goUnits);
    List<GameObject> targetObjs = getObjs.FindAll(item => targetRegex.IsMatch(item.name));
    targetRegex     = new Regex(@"^Enemy", options);
    targetObjs      = getObjs.FindAll(item => targetRegex.IsMatch(item.name));
    // For each object whose name starts with "Enemy", a collider is placed at its
    // Locator/Center_flat child, turned 180 degrees about Y if the unit is flipped, and parented
    // to the unit.
    foreach (GameObject testObj in targetObjs) {
      float flip = testObj.transform.GetComponent<PLBtlUnit>().IsFlipped ? 180f : 0f;
      GameObject testInstance = Instantiate(GetAutoCollider(), testObj.transform.FindChild("Locator/Center_flat").position,
                                Quaternion.Euler(0f,flip,0f)) as GameObject;
      testInstance.name = "AutoCollider";
      testInstance.transform.parent = testObj.transform;
      // Dividing by the unit's y scale offsets the parent's scale. For example, a prefab scale of
      // 1 under a unit scale of 2 gives a local scale of 0.5, which is back to 1 in world space.
      testInstance.transform.localScale = GetAutoCollider().transform.localScale / testObj.transform.localScale.y;
    }

    targetRegex     = new Regex(@"^Party", options);
    targetObjs      = getObjs.FindAll(item => targetRegex.IsMatch(item.name));
    foreach (GameObject testObj in targetObjs) {
      float flip = testObj.transform.GetComponent<PLBtlUnit>().IsFlipped ? 180f : 0f;
      GameObject testInstance = Instantiate(GetAutoCollider(), testObj.transform.FindChild("Locator/Center_flat").position,
                                Quaternion.Euler(0f, flip, 0f)) as GameObject;
      testInstance.name = "AutoCollider";
      testInstance.transform.parent = testObj.transform;
      // Party colliders take the unit's own local scale rather than the prefab's.
      testInstance.transform.localScale = testObj.transform.localScale;
    }
  }

  /// <summary>
  /// Returns true if any of five rays, cast from the ball's centre and from corners offset by 0.5,
  /// hits a FieldLayerMask collider on its way to hitObjPos. Each ray's length equals the distance,
  /// so only obstacles in between count.
  /// </summary>
  private bool SkillGapField(Vector2 ballPos, Vector3 hitObjPos)
  {
    int frame = 0;
    Vector2 ballMoveLine = new Vector2(ballPos.x - hitObjPos.x, ballPos.y - hitObjPos.y);
    Vector2 moveWeight   = ballMoveLine * frame;
    Vector2[] raycastPos = new Vector2[5] {
      new Vector2(ballPos.x + 0.5f + moveWeight.x, ballPos.y + 0.5f + moveWeight.y),
      new Vector2(ballPos.x - 0.5f + moveWeight.x, ballPos.y + 0.5f + moveWeight.y),
      new Vector2(ballPos.x - 0.5f + moveWeight.x, ballPos.y - 0.5f + moveWeight.y),
      new Vector2(ballPos.x + 0.5f + moveWeight.x, ballPos.y - 0.5f + moveWeight.y),
      new Vector2(ballPos.x + moveWeight.x,        ballPos.y + moveWeight.y)
    };

    for (int i = 0; i < 5; i++) {
      Vector2 top    = hitObjPos;
      Vector2 up2pos = top - raycastPos[i];
      if(Physics2D.Raycast(raycastPos[i], up2pos.normalized, up2pos.magnitude, GameHelper.FieldLayerMask).collider != null) {
        return true;
      }
    }

    return false;
  }

  /// <summary>
  /// This overload also tests each ray against the layer mask given in type whenever the field mask
  /// finds nothing.
  /// </summary>
  private bool SkillGapField(Vector2 ballPos, Vector3 hitObjPos, int type)
  {
    int frame = 0;
    Vector2 ballMoveLine = new Vector2(ballPos.x - hitObjPos.x, ballPos.y - hitObjPos.y);
    Vector2 moveWeight   = ballMoveLine * frame;
    Vector2[] raycastPos = new Vector2[5] {
      new Vector2(ballPos.x + 0.5f + moveWeight.x, ballPos.y + 0.5f + moveWeight.y),
      new Vector2(ballPos.x - 0.5f + moveWeight.x, ballPos.y + 0.5f + moveWeight.y),
      new Vector2(ballPos.x - 0.5f + moveWeight.x, ballPos.y - 0.5f + moveWeight.y),
      new Vector2(ballPos.x + 0.5f + moveWeight.x, ballPos.y - 0.5f + moveWeight.y),
      new Vector2(ballPos.x + moveWeight.x,        ballPos.y + moveWeight.y)
    };

    for (int i = 0; i < 5; i++) {
      Vector2 top    = hitObjPos;
      Vector2 up2pos = top - raycastPos[i];
      if(Physics2D.Raycast(raycastPos[i], up2pos.normalized, up2pos.magnitude, GameHelper.FieldLayerMask).collider != null) {
        return true;
      } else {
        if (Physics2D.Raycast(raycastPos[i], up2pos.normalized, up2pos.magnitude, type).collider != null) {
          return true;
        }
      }
    }

    return false;
  }

  private GameObject GetAutoCollider()
  {
    // With no unit selected, the prefab comes from the "Auto_Collider" alias of _autoCollider;
    // otherwise it comes from the selected unit's aliases. TapSkillHitCollider is the fallback
    // when the alias is absent.
    if (_selectedUnit == null) {
      Dictionary<string, UnityEngine.Object> dic = _autoCollider.Aliases.GetTable();
      UnityEngine.Object ptr = null;
      if (dic.TryGetValue("Auto_Collider", out ptr)) {
        return ptr as GameObject;
      } else {
        return TapSkillHitCollider;
      }
    } else {
      Dictionary<string, UnityEngine.Object> dic = _selectedUnit.Aliases.GetTable();
      UnityEngine.Object ptr = null;
      if (dic.TryGetValue("Auto_Collider", out ptr)) {
        return ptr as GameObject;
      } else {
        return TapSkillHitCollider;
      }
    }
  }

  private void DeleateCollider()
  {
    RegexOptions options = RegexOptions.None;

    GameObjects getObjs = GameHelper.CollectGameObjects(_goUnits);
    Regex targetRegex = new Regex(@"^AutoCollider$", options);
    // Only objects named exactly "AutoCollider" under _goUnits are destroyed.
    List<GameObject> targetObjs = getObjs.FindAll(item => targetRegex.IsMatch(item.name));
    foreach (GameObject testObj in targetObjs) {
      Destroy(testObj);
    }
  }

  // ----------------------------------------

  private StateStack.Result StateOnceSkill_()
  {
    StateStack.Result result = StateStack.Result.Yield;

    // In the tutorial this state pops itself at once and returns Continue rather than Yield.
    if (_isTutorial) {
      State.Pull();
      return StateStack.Result.Continue;
    }

    // The first frame applies the stage effect to the party, evaluates enemy and party leader
    // skills for Stage timing, and waits 0.3 seconds.
    if (State.Begin) {
      _stageEffect.ApplyEffect(_controller.PartyUnits);
      _controller.CheckEnemyLeaderSkillExecParam(BattleController.LeaderSkill.ExecTimings.Stage);
      _leaderSkillResult = _controller.CheckLeaderSkillExecParam(BattleController.LeaderSkill.ExecTimings.Stage, null, 0, 0);
      if (_leaderSkillResult != null) {
        SetPartyIconState("Home", "Home", false);
      }
      PushStateWaitForSeconds(0.3f);
    } else {
      List<BattleController.LeaderSkillResult> skillResult = _leaderSkillResult;
      if (skillResult != null) {
        // Phase 0 announces the first result, phase 1 flashes its targets, phase 2 announces the
        // second result and phase 3 flashes its targets. A missing result adds 10 to the phase and
        // falls through in the same frame. For example, with one result the order is 0, 1, 2, then
        // a fall-through to the end.
        if (State.Phase == 0) {
          if (skillResult.Count < 1) {
            State.Phase += 10;
          } else {
            Director.SoundManager.Play("SE_leaderskill", 1f, 1f);
            SetPartyIconState("Select", "Home", skillResult[0].ExecUnit.UnitIndex, false);
            _leaderSkillUI.ApplyEnterText(skillResult[0].LeaderSkillDescription, skillResult[0].LeaderSkillEffectValue);
            State.Phase += 1;
            PushStateWaitForSeconds(0.5f);
            return result;
          }
        } else if (State.Phase == 1) {
          int i = 0;
          foreach (PLBtlUnit unit in skillResult[0].TargetUnits) {
            // Target i starts at i*0.15 seconds, and each effect that shows pushes the unit's next
            // effect back another 0.15. For example, target 2 starts at 0.3 and its second effect
            // at 0.45.
            float flash1 = i  * 0.15f;

            if (SetPartyIconLeaderSkillEffect(unit.UnitIndex, skillResult[0].LeaderSkillEffectType, skillResult[0].LeaderSkillEffectValue, flash1)) {
              flash1 += 0.15f;
            }
            if (SetPartyIconLeaderSkillEffect(unit.UnitIndex, skillResult[0].LeaderSkillEffectType2, skillResult[0].LeaderSkillEffectValue, flash1)) {
              flash1 += 0.15f;
            }
            if (SetPartyIconLeaderSkillEffect(unit.UnitIndex, skillResult[0].LeaderSkillEffectType3, skillResult[0].LeaderSkillEffectValue, flash1)) {
              flash1 += 0.15f;
            }

            i++;
          }
          // The wait covers the stagger plus 0.3 seconds; three targets give 0.75 seconds.
          float delay1 = i  * 0.15f + 0.3f;
          State.Phase++;
          PushStateWaitForSeconds(delay1);
          return result;
        } else if (State.Phase == 2) {
          if (skillResult.Count < 2) {
            State.Phase += 10;
          } else {
            Director.SoundManager.Play("SE_leaderskill", 1f, 1f);
            SetPartyIconState("Select", "Home", skillResult[1].ExecUnit.UnitIndex, false);
            _leaderSkillUI.ApplyEnterText(skillResult[1].LeaderSkillDescription, skillResult[1].LeaderSkillEffectValue);
            State.Phase += 1;
            PushStateWaitForSeconds(0.5f);
            return result;
          }
        } else if (State.Phase == 3) {
          int i = 0;
          foreach (PLBtlUnit unit in skillResult[1].TargetUnits) {
            float flash1 = i  * 0.15f;

            if (SetPartyIconLeaderSkillEffect(unit.UnitIndex, skillResult[1].LeaderSkillEffectType, skillResult[1].LeaderSkillEffectValue, flash1)) {
              flash1 += 0.15f;
            }
            if (SetPartyIconLeaderSkillEffect(unit.UnitIndex, skillResult[1].LeaderSkillEffectType2, skillResult[1].LeaderSkillEffectValue, flash1)) {
              flash1 += 0.15f;
            }
            if (SetPartyIconLeaderSkillEffect(unit.UnitIndex, skillResult[1].LeaderSkillEffectType3, skillResult[1].LeaderSkillEffectValue, flash1)) {
              flash1 += 0.15f;
            }

            i++;
          }
          float delay1 = i  * 0.15f + 0.3f;
          State.Phase++;
          PushStateWaitForSeconds(delay1);
          return result;
        }
      }
      // Reached when there are no results, or when a missing result has been skipped, or when the
      // phases have run out.
      SetContinuedLeaderSkill(true);
      State.Pull();
    }

    return result;
  }

  // ----------------------------------------
  // 敵出現した時のスキル

  private StateStack.Result StateWaveSkill_()
  {
    StateStack.Result result = StateStack.Result.Yield;

    if (_isTutorial) {
      State.Pull();
      return StateStack.Result.Continue;
    }

    if (State.Begin) {
      // Same flow as StateOnceSkill_, but the stage effect goes to the enemy units and skills are
      // checked for Wave timing.
      _stageEffect.ApplyEffect(_controller.EnemyUnits);
      _controller.CheckEnemyLeaderSkillExecParam(BattleController.LeaderSkill.ExecTimings.Wave);
      _leaderSkillResult = _controller.CheckLeaderSkillExecParam(BattleController.LeaderSkill.ExecTimings.Wave, null, 0, 0);
      if (_leaderSkillResult != null) {
        SetPartyIconState("Home", "Home", false);
      }
      PushStateWaitForSeconds(0.3f);
    } else {
      List<BattleController.LeaderSkillResult> skillResult = _leaderSkillResult;
      if (skillResult != null) {
        if (State.Phase == 0) {
          if (skillResult.Count < 1) {
            State.Phase += 10;
          } else {
            Director.SoundManager.Play("SE_leaderskill", 1f, 1f);
            SetPartyIconState("Select", "Home", skillResult[0].ExecUnit.UnitIndex, false);
            _leaderSkillUI.ApplyEnterText(skillResult[0].LeaderSkillDescription, skillResult[0].LeaderSkillEffectValue);
            State.Phase += 1;
            PushStateWaitForSeconds(0.5f);
            return result;
          }
        } else if (State.Phase == 1) {
          int i = 0;
          foreach (PLBtlUnit unit in skillResult[0].TargetUnits) {
            float flash1 = i  * 0.15f;

            if (SetPartyIconLeaderSkillEffect(unit.UnitIndex, skillResult[0].LeaderSkillEffectType, skillResult[0].LeaderSkillEffectValue, flash1)) {
              flash1 += 0.15f;
            }
            if (SetPartyIconLeaderSkillEffect(unit.UnitIndex, skillResult[0].LeaderSkillEffectType2, skillResult[0].LeaderSkillEffectValue, flash1)) {
              flash1 += 0.15f;
            }
            if (SetPartyIconLeaderSkillEffect(unit.UnitIndex, skillResult[0].LeaderSkillEffectType3, skillResult[0].LeaderSkillEffectValue, flash1)) {
              flash1 += 0.15f;
            }

            i++;
          }
          float delay1 = i  * 0.15f + 0.3f;
          State.Phase++;
          PushStateWaitForSeconds(delay1);
          return result;
        } else if (State.Phase == 2) {
          if (skillResult.Count < 2) {
            State.Phase += 10;
          } else {
            Director.SoundManager.Play("SE_leaderskill", 1f, 1f);
            SetPartyIconState("Select", "Home", skillResult[1].ExecUnit.UnitIndex, false);
            _leaderSkillUI.ApplyEnterText(skillResult[1].LeaderSkillDescription, skillResult[1].LeaderSkillEffectValue);
            State.Phase += 1;
            PushStateWaitForSeconds(0.5f);
            return result;
          }
        } else if (State.Phase == 3) {
          int i = 0;
          foreach (PLBtlUnit unit in skillResult[1].TargetUnits) {
            float flash1 = i  * 0.15f;

            if (SetPartyIconLeaderSkillEffect(unit.UnitIndex, skillResult[1].LeaderSkillEffectType, skillResult[1].LeaderSkillEffectValue, flash1)) {
              flash1 += 0.15f;
            }
            if (SetPartyIconLeaderSkillEffect(unit.UnitIndex, skillResult[1].LeaderSkillEffectType2, skillResult[1].LeaderSkillEffectValue, flash1)) {
              flash1 += 0.15f;
            }
            if (SetPartyIconLeaderSkillEffect(unit.UnitIndex, skillResult[1].LeaderSkillEffectType3, skillResult[1].LeaderSkillEffectValue, flash1)) {
              flash1 += 0.15f;
            }

            i++;
          }
          float delay1 = i  * 0.15f + 0.3f;
          State.Phase++;
          PushStateWaitForSeconds(delay1);
          return result;
        }
      }
      SetContinuedLeaderSkill(true);
      State.Pull();
    }

    return result;
  }

  // ========================================
  // ボタンイベント

  private void OnYesClick()
  {
    // Only logs the click.
    GameHelper.Log("Yes clicked.");
  }

  // ----------------------------------------

  private void OnNoClick()
  {
    GameHelper.Log("No clicked.");
  }

  // ----------------------------------------

  private void OnDelClick()
  {
    // Hides the gem shop.
    _gemShop.gameObject.SetActive(false);
  }
} // class SceneBattle
