/*
 * Runs the throw-and-turn portion of a battle as state methods for a stack-based state machine.
 * Each method is called once per frame through State, using State.Begin for one-time setup and
 * State.Phase, Timer and Count to step through its stages. A throw launches the ball and follows
 * its collisions, then spawns the selected unit where the ball stops. It then replaces itself with
 * idle and stacks the turn pipeline: party AI, enemy AI, flip, boss checks, turn end and next
 * ball. Chain, navi-tap and wait states are pushed on top whenever needed, and PopEnemyAt_ builds
 * one enemy unit from mission data at a spawn marker.
 */
using System;
using UnityEngine;
using Pluto;
using Pluto.Engine;
using Pluto.Battle;
using Pluto.Model;
using Pluto.Network;
using Pluto.Network.DB;

public partial class SceneBattle : SceneStageLoaderBase,
	ContinueMissionListener.IEventListener,
	EndMissionListener.IEventListener,
	EndRaidListener.IEventListener,
	GetTestMonsterListener.IEventListener,
    TutorialListener.IEventListener,
    IGetItemListener
{
    /// <summary>
    /// Drives one ball throw from release to landing. Phase 0 plays the release animation timing,
    /// phases 1 and 2 track the ball in flight until a collision, and phase 3 waits for chains or
    /// for the ball to settle before the turn pipeline is queued.
    /// </summary>
    private StateStack.Result StateThrow_()
    {
        StateStack.Result res = StateStack.Result.Yield;

        _pauseButton.CanAccept = true;

        // One-time setup: hides the selection UI, enables the tap button for an in-flight tap
        // shot, and resets the flight trackers. _spawnTimeOut starts at 60 seconds as the longest
        // a throw may last before the turn ends on its own.
        if (State.Begin)
        {
            SetPartyIconState("Stay", "Stay", false);

            _iconSlideUI.ApplyStartSlide(_selectedUnit);
            _selectInfo.SlideHide();
            SetPartyIconFalse();

            _tapButton.CanAccept = true;
            _tapButton.SetActive(true);

            _landingTime = 0.0f;
            _spawnTimeOut = 60.0f;
            _locusIndex = 0;
            _locusPoint = Vector3.zero;

            _powerGauge.ApplyModeIdle();
            _camera.ApplyPushMode();
            _camera.IgnorePinch = true;
            _camera.TimeWeight = 8.0f;
            _player.ApplyRequestSequence(PLBtlUnit.SkillAttack);

            if( _controller.IsTutorial == false )
            {
                _turnUI.ApplyLeaveAction( () => {
                });
            }

            // With auto play on, the time scale is restored from _autoTimeIndex for the throw.
            if(_isAutoToggle)
            {
                _autoTimeScale = _autoTimeIndex;
            }
        }

        float deltaTime = Director.DeltaTime;

        // Phase 0 is timed from entry: the release sound plays at 0.75 s (Count 0 to 1), the ball
        // is built and launched at 0.82 s (Count 1 to 2), and flight tracking starts at 1.0 s with
        // Phase 1 and Timer and Count reset.
        if (State.Phase == 0)
        {
            State.Timer += deltaTime;

            if(State.Count == 0)
            {
                if (State.Timer >= 0.75f)
                {
                    Director.SoundManager.Play("se_throw_release");

                    State.Count = 1;
                }
            }
            else if(State.Count == 1)
            {
                if (State.Timer >= 0.82f)
                {
                    // Element 0 is used when no unit is selected, so a ball can still be made
                    // without one.
                    int element = 0;

                    if(_selectedUnit != null)
                    {
                        element = _selectedUnit.Element;
                    }

                    MakeBall_(element);

                    _goUIBall.SetActive(false);

                    // Velocity is zeroed before the impulse so the launch depends only on
                    // _throwForce.
                    _ball.MulVelocity(0);

                    if (_selectedUnit != null)
                    {
                        UnityEngine.Object thruster = null;

                        // The guide effect is looked up by tap skill type in the ball's alias
                        // table. When found, it is parented to the ball at its origin and scaled
                        // by _uiScale. PlayTimes 0 is set so it keeps playing with the ball.
                        string key = "SEF_guide0" + _selectedUnit.MonsterData.TapSkillType;
                        if (_ball.Aliases.GetTable().TryGetValue(key, out thruster) == true)
                        {
                            SojournSSA bhv = SojournSSA.Factory(thruster as GameObject, null);
                            bhv.PlayTimes = 0;
                            bhv.transform.parent = _ball.transform;
                            bhv.transform.localScale = new Vector3(_uiScale, _uiScale, 1.0f);
                            bhv.transform.localPosition = Vector3.zero;
                        }
                    }

                    _ball.AddForce(_throwForce, ForceMode2D.Impulse);

                    // The camera follows the ball with an offset of 62.5% of the orthographic
                    // width to the right. For example, a width of 16 gives an offset of 10 units.
                    var posOffset = new Vector3(_camera.OrthoWidth * 0.625f, 0.0f, 0.0f);

                    _camera.ApplyThrowMode(_ball.gameObject, posOffset);

                    State.Count = 2;
                }
            }
            else if(State.Count == 2)
            {
                if(State.Timer >= 1.0f)
                {
                    State.Phase++;
                    State.Timer = 0.0f;
                    State.Count = 0;
                }
            }
        }
        else if(State.Phase == 1 || State.Phase == 2)
        {
            // On a contact in the first mask, every contacted party monster gets a chain sequence
            // at its contact point, with no break. The ball stops, gets a small 0.1 upward nudge,
            // and tap shots are disabled. The throw then ends 0.25 s later.
            if (_ball.CollisionCheckCurrent(61440u) == true)
            {
                _ball.PhysicsLayer = GameHelper.StrayLayer;

                foreach (ContactPoint2D conpoint in _contacts)
                {
                    var behaviour = GameHelper.UpstreamBehaviour( conpoint.collider.gameObject );
                    PLBtlUnit unit = behaviour as PLBtlUnit;
                    if(unit.IsPartyMonster == true)
                    {
                        _ball.AttachContactSequence(conpoint.point,PLBtlUnit.SkillChain);
                    }
                }

                _ball.MulVelocity(0);
                _ball.AddForce(Vector2.up * 0.1f,ForceMode2D.Impulse);

                _tapButton.CanAccept = false;
                _tapButton.SetActive(false);

                _spawnTimeOut = 0.25f;
                State.Phase = 3;
            }
            else if (_ball.CollisionCheckCurrent(3840u) == true)
            {
                _ball.PhysicsLayer = GameHelper.StrayLayer;

                // Only the first contacted enemy monster gets the attack sequence, because of the
                // break.
                foreach (ContactPoint2D conpoint in _contacts)
                {
                    var behaviour = GameHelper.UpstreamBehaviour( conpoint.collider.gameObject );
                    PLBtlUnit unit = behaviour as PLBtlUnit;
                    if(unit.IsEnemyMonster == true)
                    {
                        _ball.AttachContactSequence(conpoint.point,PLBtlUnit.SkillAttack);
                        break;
                    }
                }

                // The ball keeps 0.375 of its velocity, then gets an impulse of (-0.3, 0.3) after
                // the multiply by 4, which bounces it back and up. The 1.0 s timeout gives the
                // bounce time to play before the turn ends.
                _ball.MulVelocity(0.25f + 0.125f);
                
                _ball.AddForce(new Vector2(-0.075f,0.075f) * 4.0f,ForceMode2D.Impulse);

                _tapButton.CanAccept = false;
                _tapButton.SetActive(false);

                _spawnTimeOut = 1.0f;
                
                _camera.ApplyBattleMode(0.5f);
                
                State.Phase = 3;
            }
            else if (
				_ball.CollisionCheckCurrent(15u) == true
				&& State.Phase == 1
			)
            {
				// A landed ball keeps 60% of its velocity and gets a 0.4 upward impulse. A ball
				// that only grazed is left alone, as the comment says. Either way the throw gets
				// up to 10 more seconds.
				if(_ball.IsLanding == true)
				{
					_ball.MulVelocity(0.6f);
					
					_ball.AddForce( Vector2.up * 0.1f * 4.0f ,ForceMode2D.Impulse);
				}
				else
				{
					// 跳ねただけだよ！もうすこし続ける
				}

                _spawnTimeOut = 10.0f;
                
                _camera.ApplyBattleMode(0.5f);
                
                State.Phase = 2;
            }
        }
        else if (State.Phase == 3)
        {
            if (IsChain_() == true)
            {
                State.Push(StateChain_);
                return StateStack.Result.Continue;
            }
        }
        
        // From Phase 1 onward, the camera bounds follow the ball. A locus trail is spawned only
        // during free flight (Phase 1), and auto tap skill runs each frame.
        if(State.Phase >= 1)
        {
            _camera.EnemyBounds = CalcValidBounds( _ball );
            
            if(State.Phase == 1 && _ball != null && _ball.IsPaused == false )
            {
                LocusSpawn_(_ball.gameObject);
            }
            
            AutoTapSkill();
            
            if(_ball.IsPaused == false)
            {
                // The ball image spins with horizontal speed. At velocity.x = 2, the z angle drops
                // by 10 degrees each unpaused frame.
                Vector2 velocity = _ball.rigidbody2D.velocity;
                Vector3 eular = _ball.ImageObject.transform.localEulerAngles;
                eular.z -= velocity.x * 5.0f;
                _ball.ImageObject.transform.localEulerAngles = eular;
            }
            
            if(_spawnTimeOut > 0.0f)
            {
                _spawnTimeOut -= deltaTime;
            }
            
            // _landingTime counts seconds the ball has been landed and has moved less than 0.02
            // units since the previous frame. Any larger move, or leaving the ground, resets it to
            // 0.
            _landingTime = _landingTime + deltaTime;
            
            if ((_ball.transform.position - _lastPosition).magnitude >= 0.02f)
            {
                _landingTime = 0;
            }
            _lastPosition = _ball.transform.position;

            if(_ball.IsLanding == false)
            {
                _landingTime = 0;
            }
            
            // The throw ends once the ball has rested for 1 s or the timeout has run out.
            // Whichever timeout the last collision set (60, 10, 1.0 or 0.25 s) decides how long a
            // rolling ball is allowed.
            if (_landingTime >= 1.0f || _spawnTimeOut <= 0.0f)
            {
                LocusSwap_();

                // The selected unit is spawned at the ball's position with chain flags cleared and
                // facing unflipped. The x scale is forced positive so it faces its default way.
                // The next party unit is picked from its index.
                if (_selectedUnit != null)
                {
                    _selectedUnit.IsActive = true;
                    _selectedUnit.IsSpawned = true;
                    _selectedUnit.KeyChain = false;
                    _selectedUnit.ReqChain = false;
                    _selectedUnit.CanChain = false;
                    _selectedUnit.IsFlipped = false;

                    _selectedUnit.transform.position = _ball.transform.position;
                    Vector3 scaleDefault = _selectedUnit.transform.localScale;
                    scaleDefault.x = Mathf.Abs(scaleDefault.x);
                    _selectedUnit.transform.localScale = scaleDefault;

                    _selectedUnit.ApplyRequestSequence(PLBtlUnit.SkillEnter);

                    _selectedUnit = SelectAnyPartyUnit(_selectedUnit.UnitIndex);
                }


                // Swap replaces this state with idle, and the pushes stack the turn pipeline above
                // it. Read from the last push back, it waits for units to settle, runs the party
                // AI, waits, runs the enemy AI with boss checks, flips monsters, and then ends the
                // turn, checks game over and readies the next ball.
                State.Swap(StateIdle_);
                State.Push(StateBallNext_);
                State.Push(StateTurnSkill_);
                State.Push(StateTurnNotice_);
                State.Push(StatePartyFocus_);
                State.Push(StateTurnNext_);
                State.Push(StateGameOverCheck_);
                State.Push(StateSaveInterruptTurn_);
                State.Push(StateTurnTerm_);

				// モンスターを引っ繰り返す！
                State.Push(StateAIFlip_);
                State.Push(StateBossDefeated_);
                State.Push(StateWaitForIdling_);
                State.Push( StateAIEnemy_ );
                State.Push(StateBossDefeated_);
                State.Push( StateWaitForActive_ );
				//　味方のターン
                State.Push( StateAIParty_ );
                PushStateWaitForDeltaSeconds(1.0f);
                State.Push( StateWaitForActive_ );
				
                KillBall_();
                
                _camera.ApplyBattleMode(0.5f);

                _autoTimeScale = _autoTimeIndex;             
            }
            else if(_tapButton.CanAccept == true && _isTapShot == true)
            {
                LocusSwap_();

                _tapButton.CanAccept = false;
                _tapButton.SetActive(false);

                State.Swap(StateIdle_);
                State.Push(StateBallNext_);
                State.Push(StateTurnSkill_);
                State.Push(StateTurnNotice_);
                State.Push(StatePartyFocus_);
                State.Push(StateTurnNext_);
                State.Push(StateGameOverCheck_);
                State.Push(StateSaveInterruptTurn_);
                State.Push(StateTurnTerm_);

                State.Push(StateAIFlip_);
                State.Push(StateBossDefeated_);
                State.Push(StateWaitForIdling_);
                State.Push(StateAIEnemy_);
                State.Push(StateBossDefeated_);
                State.Push(StateWaitForActive_);
                State.Push(StateAIParty_);
                PushStateWaitForDeltaSeconds(1.0f);
                State.Push(StateWaitForActive_);

                if (_selectedUnit != null)
                {
                    _selectedUnit.IsActive = true;
                    _selectedUnit.IsSpawned = true;
                    _selectedUnit.KeyChain = false;
                    _selectedUnit.ReqChain = false;
                    _selectedUnit.CanChain = false;
                    _selectedUnit.IsFlipped = false;

                    _selectedUnit.transform.position = _ball.transform.position;
					Vector3 scaleDefault = _selectedUnit.transform.localScale;
					scaleDefault.x = Mathf.Abs(scaleDefault.x);
					_selectedUnit.transform.localScale = scaleDefault;
					
                    _selectedUnit.ApplyRequestSequence(PLBtlUnit.SkillTap);
                    // キーむすを実行しているのでナビは不要
                    _selectedUnit = SelectAnyPartyUnit(_selectedUnit.UnitIndex);

                    // The ball is removed here only when a unit was spawned from it.
                    KillBall_();
                }
                else
                {
                    // With no selected unit, the ball stays alive and StateNaviTap_ is pushed
                    // above the pipeline to play its navi effect. Continue is returned so the new
                    // state is reached without the usual yield.
                    State.Push(StateNaviTap_);
                    res = StateStack.Result.Continue;
                }
                
                _camera.ApplyBattleMode(0.5f);

                _autoTimeScale = _autoTimeIndex;             
            }
        }
        
        // Lock-on targeting is enabled once the ball has hit something (Phase 3) or the turn
        // pipeline has taken over.
        if(State.Phase >= 3)
        {
            _lockOnEnabled = true;
        }

        return res;
    }
    
    /// <summary>
    /// Plays the ball's tap skill, showing only the command layer that matches its NaviType. It
    /// then waits for the ball to go idle, handing off to StateChain_ if a chain starts, and
    /// removes the ball.
    /// </summary>
    private StateStack.Result StateNaviTap_()
    {
		// The wait is twice the UI tap duration: 0.1 × 2 = 0.2 s.
		var uiNaviTapDuration = 0.1f;
		var duration = uiNaviTapDuration * 2.0f;
	
        StateStack.Result res = StateStack.Result.Yield;

        _pauseButton.CanAccept = true;

        if (State.Begin)
        {
            // Without a ball there is nothing to play, so the state removes itself at once.
            if( _ball == null )
            {
                State.Pull();
                return StateStack.Result.Continue;
            }
            
            PLSeqCtrl ctrl = _ball.ApplyRequestSequence(PLBtlUnit.SkillTap);
            PLCmdLayer[] layers = ctrl.GetComponentsInChildren<PLCmdLayer>(); 

            // LayerChain is the fallback for any NaviType other than Heal, Huge or Wall. Every
            // other layer is put to sleep, so exactly the layers with the matching name stay
            // active.
            string key = "LayerChain";
            switch(_ball.NaviType)
            {
                case PLBtlUnit.NaviTypes.Heal:  key="LayerHeal";    break;
                case PLBtlUnit.NaviTypes.Huge:  key="LayerHuge";    break;
                case PLBtlUnit.NaviTypes.Wall:  key="LayerWall";    break;
                default:
                    break;
            }

            foreach(PLCmdLayer layer in layers)
            {
                layer.IsSleep = ( layer.gameObject.name != key );
            }

            // The ball is paused for the same 0.2 s as the pushed wait, so the effect holds still
            // until the wait finishes and this state resumes.
            _ball.ApplyPause( duration );
            PushStateWaitForDeltaSeconds( duration );
            return res;
        }
        
        _camera.EnemyBounds = CalcValidBounds( _ball );

        if(State.Phase == 0)
        {
            if (IsChain_() == true)
            {
                State.Push(StateChain_);
                return StateStack.Result.Continue;
            }
            
            // The ball is removed only once it reports idle. Until then this state yields each
            // frame.
            if(_ball.IsIdle == true)
            {
                KillBall_();
                State.Pull();
            }
        }

        return res;
    }
    
    /// <summary>
    /// Flips the party once and removes itself in the same call. It returns Continue so the next
    /// stacked state follows.
    /// </summary>
    private StateStack.Result StateAIFlip_()
    {
        StateStack.Result res = StateStack.Result.Continue;
        
        _pauseButton.CanAccept = true;
        _lockOnEnabled = true;
        
        FlipParty_();
        
        State.Pull();
        
        return res;
    }
    
    /// <summary>
    /// Runs the party's automatic moves. Phase 0 resets AI fields on all party units. Phase 11
    /// picks the next acting unit, and Phase 12 asks that unit for a score and plays the matching
    /// skill, pushing StateAIWait_ after each step.
    /// </summary>
    StateStack.Result StateAIParty_()
    {
        StateStack.Result res = StateStack.Result.Yield;

        _pauseButton.CanAccept = true;
        _lockOnEnabled = true;
        
        // Once the boss is defeated, the party AI is skipped entirely.
        if(_controller.DefeatBoss == true)
        {
            State.Pull();
            return res;
        }
        
        if(State.Phase == 0)
        {
            foreach( PLBtlUnit unit in PartyUnits )
            {
                unit.IsAIEnd = false;
                unit.AICount = 0;
                unit.AITarget = null;
                unit.AIScore = System.Int32.MaxValue;
            }

            _camera.ApplyBattleMode(0.5f);
            _camera.EnemyBounds = CalcValidBounds(null);

            State.Phase = 11;
        }
        else if(State.Phase == 11)
        {
            // Units that still exist, are not defeated and have not ended their AI form the acting
            // pool. The targets are the lock-on unit alone when one is set, otherwise every living
            // enemy.
            _aiParty.Clear();
            
            foreach( PLBtlUnit unit in PartyUnits )
            {
                if(unit.Exists == true && unit.IsDefeated == false && unit.IsAIEnd == false)
                {
                    unit.AITarget = null;
                    unit.AIScore = System.Int32.MaxValue;
                    _aiParty.Add( unit );
                }
            }

            _aiEnemy.Clear();

            if (_controller.LockOnUnit != null)
            {
                _aiEnemy.Add(_controller.LockOnUnit);
            }
            else
            {
                foreach (PLBtlUnit unit in EnemyUnits)
                {
                    if (unit.Exists == true && unit.IsDefeated == false)
                    {
                        _aiEnemy.Add(unit);
                    }
                }
            }
            
            // An empty pool on either side ends the party turn. This is also how the loop finishes
            // once every unit has IsAIEnd set.
            if( _aiParty.Count <= 0 || _aiEnemy.Count <= 0 )
            {
                State.Pull();
                return res;
            }
            
			// The last argument is true when LockOnUnit is set, matching the single-target list
			// built above.
			QueryAI_(_aiParty,_aiEnemy, LockOnUnit != null);
			
            _aiUnit = null;
            // The unit with the lowest Offence acts first. The strict > keeps the earliest unit on
            // ties.
            foreach( PLBtlUnit unit in _aiParty )
            {
				if(_aiUnit == null)
				{
					_aiUnit = unit;
				}
				
                if( _aiUnit.Offence > unit.Offence )
                {
                    _aiUnit = unit;
                }
            }
            
            if( _aiUnit == null )
            {
                State.Pull();
                return res;
            }
            
            State.Phase = 12;
            State.Push(StateAIWait_);
        }
        else if(State.Phase == 12)
        {
            PLBtlUnit target = _aiUnit.AITarget;
            // The score picks the skill: 1 attacks, 2 backs off, 3 to 6 step forward. Any other
            // score leaves the skill as an empty string.
            int score = _aiUnit.QueryAIScore(target,_aiUnit.AICount,_aiUnit.AIScore,_camera.WaveRect.width,_aiUnit.IsFlipped,false);
            _aiUnit.AIScore = score;

            string skill = string.Empty;

            switch (score)
            {
                case 1: skill = PLBtlUnit.SkillAttack;      break;
                case 2: skill = PLBtlUnit.SkillBack;        break;
                case 3: skill = PLBtlUnit.SkillFront;        break;
                case 4: skill = PLBtlUnit.SkillFront;     break;
                case 5: skill = PLBtlUnit.SkillFront;     break;
                case 6: skill = PLBtlUnit.SkillFront;       break;
                default: break;
            }

            // A unit gets at most two AI steps. An attack sets AICount to 2, so attacking always
            // ends its moves. For example, a front step then an attack gives counts 1, then 2.
            _aiUnit.AICount += 1;
            _aiUnit.ApplyRequestSequence(skill);

            if (skill == PLBtlUnit.SkillAttack)
            {
                _aiUnit.AICount = 2;
            }

            // When the unit is done, Phase 11 is selected so the next round of selection leaves it
            // out of the pool.
            if (_aiUnit.AICount >= 2)
            {
                _aiUnit.IsAIEnd = true;
                State.Phase = 11;
            }

            State.Push( StateAIWait_ );
        }
        
        return res;
    }
    
    /// <summary>
    /// Runs the enemy side with the same Phase 0, 11 and 12 loop as the party AI, with the roles of
    /// the lists swapped. _aiParty holds the acting enemies and _aiEnemy the living party units.
    /// </summary>
    StateStack.Result StateAIEnemy_()
    {
        StateStack.Result res = StateStack.Result.Yield;

        _pauseButton.CanAccept = true;
        _lockOnEnabled = true;
        
        if(State.Phase == 0)
        {
            _controller.ApplyAIEnemyInit();
            
            foreach( PLBtlUnit unit in EnemyUnits )
            {
                unit.IsAIEnd = false;
                unit.AICount = 0;
                unit.AITarget = null;
                unit.AIScore = System.Int32.MaxValue;
            }

            // The combo UI's total damage is applied before the enemies act.
            _comboUI.ApplyTotalDamage();

            _camera.ApplyBattleMode(0.5f);
            _camera.EnemyBounds = CalcValidBounds(null);
            
            State.Phase = 11;
        }
        else if(State.Phase == 11)
        {
            _aiParty.Clear();

            foreach( PLBtlUnit unit in EnemyUnits )
            {
                if(unit.Exists == true && unit.IsDefeated == false && unit.IsAIEnd == false)
                {
                    unit.AITarget = null;
                    unit.AIScore = System.Int32.MaxValue;
                    _aiParty.Add( unit );
                }
            }

            _aiEnemy.Clear();
            
            foreach( PLBtlUnit unit in PartyUnits )
            {
                if(unit.Exists == true && unit.IsDefeated == false)
                {
                    _aiEnemy.Add( unit );
                }
            }
            
            if( _aiParty.Count <= 0 || _aiEnemy.Count <= 0 )
            {
                State.Pull();
                return res;
            }
            
            QueryAI_(_aiParty,_aiEnemy);

            _aiUnit = null;
            // The enemy furthest right (largest x) acts first. The first unit found wins on ties.
            foreach( PLBtlUnit unit in _aiParty )
            {
                if(_aiUnit == null)
                {
                    _aiUnit = unit;
                }
            
                if(unit.transform.position.x > _aiUnit.transform.position.x)
                {
                    _aiUnit = unit;
                }
            }
            
            // Unlike the party AI, StateAIWait_ is not pushed on entry to Phase 12. The unit's
            // first step runs on the next call.
            if( _aiUnit == null )
            {
                State.Pull();
                return res;
            }
            
            State.Phase = 12;
        }
        else if(State.Phase == 12)
        {
            PLBtlUnit target = _aiUnit.AITarget;
            int score = _aiUnit.QueryAIScore(target,_aiUnit.AICount,_aiUnit.AIScore,_camera.WaveRect.width,_aiUnit.IsFlipped,false);
            _aiUnit.AIScore = score;
            
            string skill = string.Empty;
            
            switch(score)
            {
                case 1: skill = PLBtlUnit.SkillAttack;      break;
                case 2: skill = PLBtlUnit.SkillBack;        break;
                case 3: skill = PLBtlUnit.SkillFront;       break;
                case 4: skill = PLBtlUnit.SkillFront;       break;
                case 5: skill = PLBtlUnit.SkillFront;       break;
                case 6: skill = PLBtlUnit.SkillFront;       break;
                default: break;
            }
            
            // トレションを攻撃して逃げる
            if(_aiUnit.IsTreasure)
            {
                _aiUnit.IsFlipped = false;
                // A treasure unit always faces unflipped and attacks until the turn before it
                // leaves, then escapes. For example, with WaveTurn 2 and AwayTurn 3, 2 + 1 >= 3 so
                // it escapes now.
                if (_controller.WaveTurn + 1 >= _controller.AwayTurn)
                {
                    skill = PLBtlUnit.SkillEscape;
                    _controller.ApplyTreasureEscape();
                }
                else
                {
                    skill = PLBtlUnit.SkillAttack;
                }
            }
            
            _aiUnit.AICount += 1;
            _aiUnit.ApplyRequestSequence(skill);

            // An attack or escape sets the count to the limit of 2, so it ends that enemy's AI.
            if(skill == PLBtlUnit.SkillAttack || skill == PLBtlUnit.SkillEscape)
            {
                _aiUnit.AICount = 2;
            }

            int aiMaxCount = 2;

            // 攻撃したら終わり
            if (_aiUnit.IsBoss && skill == PLBtlUnit.SkillAttack)
            {
                _aiUnit.AICount = 2;
            }
                
            if(_aiUnit.AICount >= aiMaxCount)
            {
                _aiUnit.IsAIEnd = true;
                State.Phase = 11;
            }
            
            State.Push( StateAIWait_ );
        }
        
        return res;
    }

    /// <summary>
    /// Waits until every unit reports idle, handing off to StateChain_ first if a chain is pending.
    /// </summary>
    StateStack.Result StateWaitForIdling_()
    {
        StateStack.Result res = StateStack.Result.Yield;
        
        _pauseButton.CanAccept = true;
        _lockOnEnabled = true;

        if (State.Begin)
        {
            _camera.ApplyBattleMode(0.5f);
        }

        _camera.EnemyBounds = CalcValidBounds(null);
        
        if (IsChain_() == true)
        {
            State.Push(StateChain_);
            return StateStack.Result.Continue;
        }
        
		// アイドル状態になるまで待つ
        foreach(PLBtlUnit unit in Units)
        {
            if(unit.IsIdle == false)
            {
                return res;
            }
        }
        
        State.Pull();

        return res;
    }
    
    /// <summary>
    /// Like StateWaitForIdling_, except that retired units are also accepted as finished.
    /// </summary>
    private StateStack.Result StateWaitForActive_()
    {
        StateStack.Result res = StateStack.Result.Yield;
        
        _pauseButton.CanAccept = true;
        _lockOnEnabled = true;

        if (State.Begin)
        {
            _camera.ApplyBattleMode(0.5f);
        }

        _camera.EnemyBounds = CalcValidBounds(null);
        
        if(IsChain_() == true)
        {
            State.Push(StateChain_);
            return StateStack.Result.Continue;
        }
        
		// アイドル状態か退かせ終わるまで待つ
        foreach(PLBtlUnit unit in Units)
        {
            if(unit.IsIdle == false && unit.IsRetired == false)
            {
                return res;
            }
        }
        
        State.Pull();

        return res;
    }
    
    /// <summary>
    /// Plays a chain for 0.35 s. Every existing party unit and the controller's spawns are paused
    /// for that time. Units with KeyChain and CanChain set and ReqChain clear run their chain with
    /// a doppel and a spotlight. The state ends once Timer passes the duration.
    /// </summary>
    private StateStack.Result StateChain_()
    {
        StateStack.Result res = StateStack.Result.Yield;

        float duration = 0.35f;

        _pauseButton.CanAccept = true;

        if (State.Begin)
        {
            Director.SoundManager.Play("se_chain");

            _shadeUI.ApplySetEnabled(0.375f, true);

            foreach (PLBtlUnit unit in PartyUnits)
            {
                if (unit.Exists == false ) { continue; }

                unit.ApplyPause(duration);

                // ApplyPauseSpawns is called once per existing party unit, each time with the same
                // duration.
                _controller.ApplyPauseSpawns(duration);

                if (unit.KeyChain == true && unit.CanChain == true && unit.ReqChain == false)
                {
                    unit.ApplyChain();

                    _controller.ApplyIncChain();

                    _iconSlideUI.ApplyChainEffect( unit.UnitIndex );

                    // The doppel prefab is _scenePrefabs[6] and is linked to the chaining unit.
                    var doppel = Instantiate(_scenePrefabs[6]) as GameObject;
                    doppel.name = "Doppel";

                    var bhvDoppel = doppel.GetComponent<BattleDoppel>();
                    bhvDoppel.Unit = unit;

                    var bhv = OneShotSSA.Factory(_assetsPool, "sef_br_spotlight",null,false);
                    if (bhv != null)
                    {
                        // The spotlight is first parented to the doppel to take its position just
                        // in front (z -0.1). It is then detached and rescaled to the unit's scale
                        // times _uiScale. BattleSpotlight keeps it tied to the unit.
                        var go = bhv.gameObject;
                        go.transform.parent = doppel.transform;
                        go.transform.localPosition = new Vector3(0, 0, -0.1f);
                        go.transform.localScale = Vector3.one * _uiScale;

                        go.transform.parent = null;
                        go.transform.localScale = Vector3.one * unit.Scale * _uiScale;

                        var link = go.AddComponent<BattleSpotlight>();
                        link.Target = unit;

                        bhv.RenderMode = OneShotSSA.RenderModes.Overlay;
                        // The spotlight starts after 10% of the duration, 0.035 s. Its exit
                        // callback disables the shade enabled above and returns false.
                        bhv.DelayTime = duration * 0.1f;
                        bhv.PlayCallback = () => {
                            bhv.Layer = GameHelper.DefaultLayer;
                        };
                        bhv.ExitCallback = () => {
                            _shadeUI.ApplySetDisabled();
                            return false;
                        };
                    }
                }
            }
        }

        State.Timer += Director.DeltaTime;
        if (State.Timer > duration)
        {
            State.Pull();
        }

        return res;
    }

    /// <summary>
    /// Holds the stack while the acting AI unit is busy. It pops once that unit stops waiting, or
    /// at once if none is set, and slides the AI icon when that unit has finished its moves.
    /// </summary>
    StateStack.Result StateAIWait_()
    {
        StateStack.Result res = StateStack.Result.Yield;
        
        _pauseButton.CanAccept = true;
        if(State.Begin)
        {
            _camera.ApplyBattleMode(0.5f);
        }
        _lockOnEnabled = true;
        
        _camera.EnemyBounds = CalcValidBounds(null);
        
        if( _aiUnit == null || _aiUnit.IsWait == false )
        {
            if(_aiUnit != null && _aiUnit.IsAIEnd == true)
            {
                _iconSlideUI.ApplyAISlide();
            }
            State.Pull();
        }
        
        return res;
    }
    
    /// <summary>
    /// Builds an enemy unit at a spawn marker. It returns null when the mission has no enemy for
    /// that pop id.
    /// </summary>
    private PLBtlUnit PopEnemyAt_(int waveAt, GameObject popObj)
    {
        GameData gameData = Director.GameData;

        // The pop id is read from characters 1 and 2 of the marker's name. For example, "P03"
        // gives 3, and the unit is then named "Enemy03".
        int unitIndex = int.Parse( popObj.name.Substring(1,2) );
        Pluto.Model.Enemy enemy = gameData.GetMissionEnemyWithPopId( waveAt, unitIndex );
        if( enemy == null ){ return null; }

        GameObject iconsRoot = _goLayoutRT.transform.Find("EnemyIconRoot").gameObject;

        Pluto.Model.Monster monster = gameData.ConvertToMonster( enemy );

        GameObject prefabUnit = _assetsPool.GetMonsterPrefab( monster.MonsterModelId );
        GameObject goUnit = Instantiate( prefabUnit ) as GameObject;
        PLBtlUnit unit = goUnit.GetComponent<PLBtlUnit>();

        goUnit.name = string.Format("Enemy{0:00}",unitIndex);
        goUnit.transform.parent = _goUnits.transform;
        goUnit.transform.position = popObj.transform.position;
        unit.ApplyEnemyType( enemy.EnemyType );
        unit.IsDrop = enemy.DropType == gv.DropType.Item || enemy.DropType == gv.DropType.Monster;

        // Every enemy gets an icon under EnemyIconRoot. A boss icon is hidden and left out of
        // _enemyIcons.
        GameObject icon = Instantiate( _scenePrefabs[0] ) as GameObject;
        icon.transform.parent = iconsRoot.transform;

        if(unit.IsBoss == true)
        {
            icon.SetActive(false);
        }
        else
        {
            _enemyIcons.Add(icon);
        }
        
        // Enemy scale is stored in ten-thousandths: 15000 gives 1.5.
        unit.Scale = ((float)enemy.Scale) / 10000.0f;
        unit.UnitType = PLBtlUnit.UnitTypes.Monster;
        unit.UnitGroup = PLBtlUnit.UnitGroups.Enemy;
        unit.IsStandalone = false;
        unit.UnitIndex = (int)enemy.PopIndex;
        unit.MonsterData = monster;
        unit.IconObject = icon;
        unit.IsFlipped = true;
        unit.IsActive = true;
        unit.IsAlive = true;
        unit.IsSpawned = true;
        // Only bosses show a life gauge.
        unit.IsLifeGauge = unit.IsBoss;
        unit.SetupParam(_controller);

        if (unit.IsRaid)
        {
            // raid_hp
            unit.Hp = (int)gameData.MissionMaster.RaidBossHp;
        }

        unit.DropCoin = (int)enemy.DropCoin;
        unit.DropExperience = (int)enemy.DropExperience;
        
        unit.KeyChain = false;
        unit.ReqChain = false;
        unit.CanChain = false;

        // A downward ray against the field layer drops the unit onto the ground. If nothing is
        // hit, it stays at the marker's position.
        RaycastHit2D raycastHit = Physics2D.Raycast(goUnit.transform.position, -Vector2.up, Mathf.Infinity, GameHelper.FieldLayerMask);
        if (raycastHit.collider != null)
        {
            goUnit.transform.position = raycastHit.point;
        }

        unit.ApplyRequestSequence(PLObjUnit.SkillIdle);

        _controller.AttachLifeGauge(unit);
        _controller.ApplyEnemyAdd(unit);

        return unit;
    }
}
