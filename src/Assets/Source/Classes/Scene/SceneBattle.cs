/*
 * Runs the battle scene's turn-start leader skill presentation and the scripted battle tutorial as
 * state functions on the scene's state stack. Each state returns Yield or Continue and moves on by
 * changing State.Phase, pushing a wait or message state, swapping itself for another, or pulling
 * itself off. The tutorial keeps its position in _tutorialPhase: StateTutorialInit_ sets it from
 * saved progress, StateTutorialRoot_ dispatches on it, and the aim and throw states step it from
 * x1 to x3 to the next tens value. The tutorial states share the power gauge, camera, ball,
 * _selectedUnit and one guide collider that is created before each throw and destroyed on impact.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class SceneBattle :
	SceneStageLoaderBase,
	Pluto.Network.ContinueMissionListener.IEventListener,
	Pluto.Network.EndMissionListener.IEventListener,
	Pluto.Network.EndRaidListener.IEventListener,
	Pluto.Network.GetTestMonsterListener.IEventListener,
	Pluto.Network.TutorialListener.IEventListener,
	Pluto.Network.DB.IGetItemListener
{
	/// <summary>
	/// Plays up to two party leader skills that fire at turn start, one after the other: phases 0
	/// and 2 announce entries 0 and 1 of the result, and phases 1 and 3 flash their target icons. A
	/// missing entry adds 10 to the phase, which matches no branch and falls through to the end, as
	/// phase 4 does after the second entry. With a null result all phases are skipped.
	/// </summary>
	private StateStack.Result StateTurnSkill_()
	{
		StateStack.Result result = StateStack.Result.Yield;

		// In the tutorial no leader skill runs; the state removes itself and returns Continue at
		// once.
		if (_isTutorial)
		{
			State.Pull();
			return StateStack.Result.Continue;
		}

		if (State.Begin)
		{
			// リーダースキル(アクティブスキル)発動判定
			_controller.CheckEnemyLeaderSkillExecParam(Pluto.Battle.BattleController.LeaderSkill.ExecTimings.Turn);
			// Kept in a field so the phase branches on later calls can read it; a null result
			// skips straight to the end.
			_leaderSkillResult = _controller.CheckLeaderSkillExecParam(Pluto.Battle.BattleController.LeaderSkill.ExecTimings.Turn);

			if (_leaderSkillResult != null)
			{
				// ターン開始時のリーダースキルが発動するのでターン進行操作をできない状態に
				SetPartyIconState("Home", "Home", false);
			}

			// ターン開始時のリーダースキルが発動するかどうかに関わらず間をおく
			PushStateWaitForSeconds(0.3f);
			return result;
		}
		if (_leaderSkillResult != null)
		{
			if (State.Phase == 0)
			{
				// 発動したリーダースキルが無ければ飛ばす
				if (_leaderSkillResult.Count < 1)
				{
					State.Phase += 10;
				}
				else
				{
					Director.SoundManager.Play("SE_leaderskill", 1f, 1f);

					// ターン開始時リーダースキルの元ネタとなるパーティユニットアイコンのエフェクトを先に再生 、遅れてリーダースキル影響を受けるパーティユニットアイコンとアクティブスキルウインドウ
					SetPartyIconState("Select", "Home", _leaderSkillResult[0].ExecUnit.UnitIndex, false);
					// Entry 0's description and effect value go to the leader skill window while
					// the executing unit's icon is set to Select.
					_leaderSkillUI.ApplyEnterText(_leaderSkillResult[0].LeaderSkillDescription, _leaderSkillResult[0].LeaderSkillEffectValue);

					State.Phase += 1;
					PushStateWaitForSeconds(0.5f);
					return result;
				}
			}
			else if (State.Phase == 1)
			{
				int targetCnt = 0;

				foreach (Pluto.Engine.PLBtlUnit targetUnit in _leaderSkillResult[0].TargetUnits)
				{
					// Each target starts 0.15 s after the previous one, and each effect type that
					// SetPartyIconLeaderSkillEffect accepts pushes that target's next effect a
					// further 0.15 s. Example: the second target with all three types accepted
					// plays them at 0.15, 0.30 and 0.45 s.
					float waitTime = targetCnt * 0.15f;
					if (SetPartyIconLeaderSkillEffect(targetUnit.UnitIndex, _leaderSkillResult[0].LeaderSkillEffectType, _leaderSkillResult[0].LeaderSkillEffectValue, waitTime))
					{
						waitTime += 0.15f;
					}
					if (SetPartyIconLeaderSkillEffect(targetUnit.UnitIndex, _leaderSkillResult[0].LeaderSkillEffectType2, _leaderSkillResult[0].LeaderSkillEffectValue, waitTime))
					{
						waitTime += 0.15f;
					}
					if (SetPartyIconLeaderSkillEffect(targetUnit.UnitIndex, _leaderSkillResult[0].LeaderSkillEffectType3, _leaderSkillResult[0].LeaderSkillEffectValue, waitTime))
					{
						waitTime += 0.15f;
					}
					targetCnt++;
				}

				// 対象ユニットアイコンエフェクトを再生した後、ステートを進める
				float lastWaitTime = targetCnt * 0.15f + 0.3f;
				// The wait counts the per-target stagger plus 0.3 s: three targets wait 3 * 0.15 +
				// 0.3 = 0.75 s before the phase advances.
				State.Phase += 1;
				PushStateWaitForSeconds(lastWaitTime);
				return result;
			}
			else if (State.Phase == 2)
			{
				// 発動したリーダースキルが無ければ飛ばす
				if (_leaderSkillResult.Count < 2)
				{
					State.Phase += 10;
				}
				else
				{
					Director.SoundManager.Play("SE_leaderskill", 1f, 1f);

					// ターン開始時リーダースキルの元ネタとなるパーティユニットアイコンのエフェクトを先に再生 、遅れてリーダースキル影響を受けるパーティユニットアイコンとアクティブスキルウインドウ
					SetPartyIconState("Select", "Home", _leaderSkillResult[1].ExecUnit.UnitIndex, false);
					_leaderSkillUI.ApplyEnterText(_leaderSkillResult[1].LeaderSkillDescription, _leaderSkillResult[1].LeaderSkillEffectValue);

					State.Phase += 1;
					PushStateWaitForSeconds(0.5f);
					return result;
				}
			}
			else if (State.Phase == 3)
			{
				// Same as phase 1, but for entry 1 of the result.
				int targetCnt = 0;
				foreach (Pluto.Engine.PLBtlUnit targetUnit in _leaderSkillResult[1].TargetUnits)
				{
					float waitTime = targetCnt * 0.15f;
					if (SetPartyIconLeaderSkillEffect(targetUnit.UnitIndex, _leaderSkillResult[1].LeaderSkillEffectType, _leaderSkillResult[1].LeaderSkillEffectValue, waitTime))
					{
						waitTime += 0.15f;
					}
					if (SetPartyIconLeaderSkillEffect(targetUnit.UnitIndex, _leaderSkillResult[1].LeaderSkillEffectType2, _leaderSkillResult[1].LeaderSkillEffectValue, waitTime))
					{
						waitTime += 0.15f;
					}
					if (SetPartyIconLeaderSkillEffect(targetUnit.UnitIndex, _leaderSkillResult[1].LeaderSkillEffectType3, _leaderSkillResult[1].LeaderSkillEffectValue, waitTime))
					{
						waitTime += 0.15f;
					}
					targetCnt++;
				}

				// 対象ユニットアイコンエフェクトを再生した後、ステートを進める
				float lastWaitTime = targetCnt * 0.15f + 0.3f;
				State.Phase += 1;
				PushStateWaitForSeconds(lastWaitTime);
				return result;
			}
		}

		// Reached once the phases are done or skipped, and also with a null result; resumes the
		// leader skill display on every party icon.
		SetContinuedLeaderSkill(true);

		State.Pull();
		return result;
	}

	/// <summary>
	/// リーダースキルダメージ発動の停止/再開
	/// </summary>
	/// <param name="_view">再開の場合はtrue、停止の場合はfalse</param>
	private void SetContinuedLeaderSkill(bool _view)
	{
		// Each party unit's icon object is expected to carry a BattlePartyIcon component.
		foreach (Pluto.Engine.PLBtlUnit unit in PartyUnits)
		{
			Pluto.Battle.BattlePartyIcon icon = unit.IconObject.GetComponent<Pluto.Battle.BattlePartyIcon>();
			icon.SetContinuedLeaderSkill(_view);
		}
	}

	/// <summary>
	/// パラメータログを出す
	/// </summary>
	private void putLogUnitParam(List<Pluto.Engine.PLBtlUnit> units)
	{
		// Writes one yellow rich-text log line per unit.
		foreach (Pluto.Engine.PLBtlUnit unit in units)
		{
			string str = unit.name;
			// Element indexes this table, so it must be 0 to 5; any other value throws
			// IndexOutOfRangeException.
			string[] elm = { "NONE", "FIRE", "WATER", "WOOD", "LIGHT", "DARK" };
			str += String.Format(" ELEMENT:{0}", elm[unit.Element]);
			// Ratios are held as fractions and printed as percentages: an HpRatio of 1.25 prints
			// as 125%.
			str += String.Format(" HP:{0}({1}%)", unit.HpMax, unit.HpRatio * 100f);
			str += String.Format(" ATK:{0}({1}%)", unit.Offence, unit.OffenceRatio * 100f);
			str += String.Format(" TAP:({0}%)", unit.TapRatio * 100f);
			str += String.Format(" CHAIN:({0}%)", unit.ChainRatio * 100f);
			Logger.info("<color=yellow>" + str + "</color>");
		}
	}

	// チュートリアルのアニメーションを設定する
	private void SetTutorialFingerAnime_(string trigger)
	{
		// Each of the three tutorial prefabs is instantiated once, on the first call that finds
		// its resource, and reused on later calls.
		if (_tutorialFinger == null)
		{
			GameObject effect = Director.TutorialResource.GetResource<GameObject>("TutorialFinger");
			if (effect != null)
			{
				_tutorialFinger = GameObject.Instantiate(effect) as GameObject;
			}
		}
		if (_tutorialTap == null)
		{
			GameObject effect = Director.TutorialResource.GetResource<GameObject>("TutorialTap");
			if (effect != null)
			{
				_tutorialTap = GameObject.Instantiate(effect) as GameObject;
				// The tap marker is shifted 0.6 units right of where the prefab places it.
				_tutorialTap.transform.localPosition += new Vector3(0.6f, 0f, 0f);
			}
		}
		if (_tutorialSwipe == null)
		{
			GameObject effect = Director.TutorialResource.GetResource<GameObject>("TutorialSwipe");
			if (effect != null)
			{
				_tutorialSwipe = GameObject.Instantiate(effect) as GameObject;
			}
		}
		// If any of the three could not be created, no animation is played.
		if (_tutorialFinger == null)
		{
			return;
		}
		if (_tutorialTap == null)
		{
			return;
		}
		if (_tutorialSwipe == null)
		{
			return;
		}

		// アニメーション
		_tutorialTap.SetActive(false);
		// Both markers are hidden first so only the one matching the trigger stays visible: swipe
		// for Pull01, tap for Tap00, none for any other trigger.
		_tutorialSwipe.SetActive(false);
		if (trigger == "Pull01")
		{
			_tutorialSwipe.SetActive(true);
		}
		else if (trigger == "Tap00")
		{
			_tutorialTap.SetActive(true);
		}
		Animator animator = _tutorialFinger.GetComponent<Animator>();
		if (animator != null)
		{
			// A finger without an Animator shows no animation.
			animator.SetTrigger(trigger);
		}
	}

	/// <summary>
	/// Places the guide collider for a tutorial throw: the prefab comes from the given party unit's
	/// alias table and is positioned at the enemy whose PopId equals index, or the party unit whose
	/// UnitIndex equals index, plus offset.
	/// </summary>
	private void AttachTutorialCollider_(Pluto.Engine.PLBtlUnit party, int index, float scaleY, Vector3 offset, bool isEnemy = true)
	{
		// Any previous collider is destroyed first, so at most one exists, even when the alias is
		// missing and nothing new is created.
		DetachTutorialCollider_();
		string alias = "Auto_Collider";
		Dictionary<string, UnityEngine.Object> table = party.Aliases.GetTable();
		if (! table.ContainsKey(alias))
		{
			return;
		}
		UnityEngine.Object prefab = table[alias];
		GameObject inst = GameObject.Instantiate(prefab) as GameObject;
		if (isEnemy)
		{
			Pluto.Engine.PLBtlUnit enemy = EnemyUnits.Find(item => item.PopId == index);
			inst.transform.position = enemy.transform.position + offset;
		}
		else
		{
			Pluto.Engine.PLBtlUnit party2 = PartyUnits.Find(item => item.UnitIndex == index);
			inst.transform.position = party2.transform.position + offset;
		}
		// scaleY stretches only the first child, leaving the root's scale as the prefab has it.
		Transform xform = inst.transform.GetChild(0);
		if (xform != null)
		{
			xform.localScale = new Vector3(1f, scaleY, 1f);
		}
		// Kept so DetachTutorialCollider_ can destroy it when the ball hits something.
		_tutorialCollider = inst;
	}

	private void DetachTutorialCollider_()
	{
		// Clearing the field makes repeated calls do nothing.
		if (_tutorialCollider != null)
		{
			UnityEngine.Object.Destroy(_tutorialCollider);
			_tutorialCollider = null;
		}
	}

	/// <summary>
	/// Restores the battle to where saved tutorial progress resumes, picking the starting
	/// _tutorialPhase and the number of experience items to place. Progress 2, 3 and 4 or above
	/// each set up units by hand; lower progress leaves _tutorialPhase and the field unchanged and
	/// places no items.
	/// </summary>
	private StateStack.Result StateTutorialInit_()
	{
		StateStack.Result result = StateStack.Result.Yield;
		int getExpItemCnt = 0;

		// The state pulls itself before doing anything, so the wait pushed for progress 2 runs and
		// then the state below continues.
		State.Pull();

		int progress = Director.GameData.TutorialProgress;
		if (progress == 2)
		{
			_tutorialPhase = 10;
			getExpItemCnt = 5;

			// 最初の敵を倒した状態にする。
			Pluto.Engine.PLBtlUnit inst = EnemyUnits.Find(item => item.PopId == 1);
			// Find returns null when no enemy has PopId 1, hence this check.
			if (inst != null)
			{
				inst.Hp = 0;
			}

			// ２体目の敵が確実に戦闘視野内に収まるよう移動
			inst = EnemyUnits.Find(item => item.PopId == 2);
			inst.transform.position = new Vector3(20f, 1.45f, 0f);

			// キャラ一体のHPを減らした状態にする。
			_selectedUnit.Hp -= 15;
			// Reproduces the aftermath of the first throw: after losing 15 HP the selected unit is
			// placed on the field, idle and unable to chain, then reselected by index.
			_selectedUnit.IsActive = true;
			_selectedUnit.IsSpawned = true;
			_selectedUnit.KeyChain = false;
			_selectedUnit.ReqChain = false;
			_selectedUnit.CanChain = false;
			_selectedUnit.transform.position = new Vector3(18.3f, 1.015f, 0f);
			_selectedUnit.ApplyRequestSequence(Pluto.Engine.PLBtlUnit.SkillIdle);
			_selectedUnit = SelectAnyPartyUnit(_selectedUnit.UnitIndex, false);

			PushStateWaitForSeconds(0.5f);
		}
		else if (progress == 3)
		{
			_tutorialPhase = 20;
			getExpItemCnt = 10;

			// 主人公のHPを減らした状態にする。
			Pluto.Engine.PLBtlUnit inst = PartyUnits.Find(item => item.UnitIndex == 0);
			// The hero, party unit 0, starts 15 HP below its maximum, e.g. 85 of 100.
			inst.Hp = inst.HpMax - 15;

			inst = EnemyUnits.Find(item => item.PopId == 10);
			inst.LifeGauge.IsHpBarStop = false;
			inst.LifeGauge.transform.localScale = Vector3.one;
		}
		else if (progress >= 4)
		{
			// Progress 4 or more jumps to the last lesson, phase 40, on wave turn 2.
			_controller.WaveTurn = 2;
			_tutorialPhase = 40;
			getExpItemCnt = 16;

			// 選択中ユニットのHPを減らした状態にする
			_selectedUnit.Hp -= 53;
			_selectedUnit.IsActive = true;
			_selectedUnit.IsSpawned = true;
			_selectedUnit.IsFlipped = true;
			_selectedUnit.KeyChain = false;
			_selectedUnit.ReqChain = false;
			_selectedUnit.CanChain = false;
			_selectedUnit.transform.position = new Vector3(20.146f, 1.517f, 0f);
			_selectedUnit.ApplyRequestSequence(Pluto.Engine.PLBtlUnit.SkillIdle);

			// 別のユニットを戦闘フィールドに配置する
			Pluto.Engine.PLBtlUnit other = PartyUnits.Find(item => item.UnitIndex == 2);
			other.Hp -= 18;
			other.IsActive = true;
			other.IsSpawned = true;
			other.KeyChain = false;
			other.ReqChain = false;
			other.CanChain = false;
			other.transform.position = new Vector3(18.037f, 1.515f, 0f);
			other.ApplyRequestSequence(Pluto.Engine.PLBtlUnit.SkillIdle);
			_selectedUnit = SelectAnyPartyUnit(_selectedUnit.UnitIndex, false);

			// 敵のHPを削った状態にする。
			other = EnemyUnits.Find(item => item.PopId == 10);
			other.transform.position = new Vector3(19.376f, 1.515f, 0f);
			// The enemy with PopId 10 starts 251 HP below its maximum, with its life gauge shown
			// at full scale.
			other.Hp = other.HpMax - 251;
			other.LifeGauge.IsHpBarStop = false;
			other.LifeGauge.transform.localScale = Vector3.one;
		}

		// 進行度に応じて経験値アイテムを配置する
		for (;0 < getExpItemCnt; getExpItemCnt--)
		{
			// The loop counts down, so this runs exactly getExpItemCnt times: 5, 10 or 16 by
			// progress, none otherwise.
			_controller.ApplyGetExpItem();
		}

		return result;
	}

	/// <summary>
	/// Maps _tutorialPhase to the state that handles it by swapping itself out. Tens values start a
	/// lesson, values ending in 1 reuse the aiming state StateTutorial01_, and values ending in 3
	/// reuse the throw state StateTutorial03_.
	/// </summary>
	private StateStack.Result StateTutorialRoot_()
	{
		StateStack.Result result = StateStack.Result.Continue;

		if (_tutorialPhase == 0)
		{
			State.Swap(StateTutorial00_);
		}
		else if (_tutorialPhase == 1)
		{
			State.Swap(StateTutorial01_);
		}
		else if (_tutorialPhase == 3)
		{
			State.Swap(StateTutorial03_);
		}
		else if (_tutorialPhase == 10)
		{
			State.Swap(StateTutorial10_);
		}
		else if (_tutorialPhase == 11)
		{
			State.Swap(StateTutorial01_);
		}
		else if (_tutorialPhase == 13)
		{
			State.Swap(StateTutorial03_);
		}
		else if (_tutorialPhase == 20)
		{
			State.Swap(StateTutorial20_);
		}
		else if (_tutorialPhase == 21)
		{
			State.Swap(StateTutorial01_);
		}
		else if (_tutorialPhase == 23)
		{
			State.Swap(StateTutorial03_);
		}
		else if (_tutorialPhase == 30)
		{
			State.Swap(StateTutorial30_);
		}
		else if (_tutorialPhase == 31)
		{
			State.Swap(StateTutorial01_);
		}
		else if (_tutorialPhase == 33)
		{
			State.Swap(StateTutorial03_);
		}
		else if (_tutorialPhase == 40)
		{
			State.Swap(StateTutorial40_);
		}
		else
		{
			// チュートリアルを終了する
			_isTutorial = false;
			// Any value not listed lands here and ends the tutorial: the power gauge is given the
			// guide UI and normal idle play takes over.
			_powerGauge.GuideUI = _guideUI;
			State.Swap(StateIdle_);
		}

		return result;
	}

	private StateStack.Result StateTutorial00_()
	{
		StateStack.Result result = StateStack.Result.Yield;

		if (State.Begin)
		{
			MultiTouch = false;
			_camera.ApplyPullMode();
		}
		// Phase 0 shows two navigator pages in a message state pushed above this one; on the next
		// call phase 1 starts the first aiming lesson.
		if (State.Phase == 0)
		{
			List<NaviMessageBox.Page> pages = new List<NaviMessageBox.Page>();
			pages.Add(new NaviMessageBox.Page(NaviMessageBox.Styles.Type01, "TutorialBattle00"));
			pages.Add(new NaviMessageBox.Page("tutorial_battle_03", "TutorialBattle01"));
			State.Phase += 1;
			PushStateNaviMessage(pages);
		}
		else if (State.Phase == 1)
		{
			_tutorialPhase = 1;
			State.Push(StateTutorial01_);
		}
		return result;
	}

	private StateStack.Result StateTutorial01_()
	{
		StateStack.Result result = StateStack.Result.Yield;

		if (State.Begin)
		{
			SetTutorialFingerAnime_("Pull00");
			_autoTimeScale = 1f;
			_camera.ApplyScrollMode();
			_camera.EnemyBounds = CalcEnemyBounds();
			if (_tutorialPhase == 1)
			{
				// Each aiming lesson has a scripted throw vector, shown by the guide UI and later
				// used as the actual throw; any other phase keeps the previous vector.
				_tutorialForce = new Vector3(7.8f, 6.3f, 0.0f);
			}
			else if (_tutorialPhase == 11)
			{
				_tutorialForce = new Vector3(7.4f, 5.8f, 0.0f);
			}
			else if (_tutorialPhase == 21)
			{
				_tutorialForce = new Vector3(7.4f, 7.4f, 0.0f);
			}
			else if (_tutorialPhase == 31)
			{
				_tutorialForce = new Vector3(7.2f, 4.4f, 0.0f);
			}
			_guideUI.Force = _tutorialForce;
			_powerGauge.ApplyModeIdle();
			_guideUI.SetActive(true);
			// Party icons are selectable only while the camera is on the party side.
			if (_camera.IsPartySide == true)
			{
				SetPartyIconState("Select", "Home", true);
			}
			else
			{
				SetPartyIconState("Stay", "Stay", false);
			}
			if (_nowWeakPoint != null)
			{
				_nowWeakPoint.SetActive(true);
			}
			// The tap button stays off until the ball is thrown.
			_tapButton.CanAccept = false;
			_tapButton.SetActive(false);
			_goUIBall.SetActive(true);
		}

		// タッチ解放された場合
		if (IsMouseHold == false)
		{
			State.Phase = 1;
		}

		// A press that begins on the power gauge starts the pull: the state is replaced by
		// StateTutorial02_ and returns Continue.
		if (IsMouseHold)
		{
			Vector2 pos = MousePosition;
			if (_powerGauge.QueryTouchBegin(pos))
			{
				SetTutorialFingerAnime_("Idle");
				_powerGauge.ApplyTouchBegin(pos);
				_camera.GoodsBounds = CalcGoodsBounds();
			
				State.Swap(StateTutorial02_);
				return StateStack.Result.Continue;
			}
		}

		return result;
	}

	/// <summary>
	/// Tracks the pull on the power gauge. Phase 0 waits for the pull to become enabled, phase 1
	/// follows it until release, and phase 91 cancels back to StateTutorial01_ after a 0.25 s wait.
	/// </summary>
	private StateStack.Result StateTutorial02_()
	{
		StateStack.Result result = StateStack.Result.Yield;

		if (State.Begin)
		{
			_camera.ApplyPullMode();
		}

		if (State.Phase == 0)
		{
			// Letting go before the pull is enabled cancels the attempt.
			if (_isPressing == false)
			{
				State.Phase = 91;
				return result;
			}

			Vector2 pos = MousePosition;
			if (_powerGauge.ApplyTouchMove(pos))
			{
				if (_powerGauge.PullEnabled == true)
				{
					Director.SoundManager.Play("se_throw_ready", 1.0f, 1.0f);
					_player.ApplyRequestSequence(Pluto.Engine.PLBtlUnit.SkillPull);
					SetPartyIconPullState("Select", "Stay", true);
					State.Phase = 1;
				}
			}
		}
		else if (State.Phase == 1)
		{
			if (_isPressing == true)
			{
				float length = _powerGauge.Ratio;
				// State.Count makes the maximum-power sound play once per pull, the first time the
				// ratio exceeds 0.95.
				if (State.Count == 0)
				{
					if (0.95f < length)
					{
						Director.SoundManager.Play("se_throw_maximum", 1.0f, 1.0f);
						State.Count = 1;
					}
				}
				Vector2 pos = MousePosition;
				if (_powerGauge.ApplyTouchMove(pos))
				{
					_camera.ArrowScale = _powerGauge.Ratio;
					// The player leans by a quarter of the gauge angle: a 40 degree pull tilts it
					// 10 degrees.
					Vector3 rot = new Vector3(0f, 0f, _powerGauge.Angle * 0.25f);
					_player.OffsetObject.transform.localEulerAngles = rot;
				}
				else
				{
					State.Phase = 91;
				}
			}
			else
			{
				float power = _powerGauge.Length;
				float dot = Vector3.Dot(_powerGauge.Force.normalized, _tutorialForce.normalized);
				// The release counts only with a length over 0.5 and a direction close to the
				// scripted one: an absolute dot over 0.8 means within about 37 degrees of it or of
				// its opposite.
				if (0.5f < power && 0.8f < Mathf.Abs(dot))
				{
					// The throw uses the scripted vector scaled by the ball mass, not the player's
					// pull, so each lesson's throw is the same.
					_throwForce = _tutorialForce * _controller.BallMass;
					// The lesson moves from its aiming value to its throwing value, x1 to x3.
					if (_tutorialPhase == 1)
					{
						_tutorialPhase = 3;
					}
					else if (_tutorialPhase == 11)
					{
						_tutorialPhase = 13;
					}
					else if (_tutorialPhase == 21)
					{
						_tutorialPhase = 23;
					}
					else if (_tutorialPhase == 31)
					{
						_tutorialPhase = 33;
					}
					State.Swap(StateTutorial03_);
				}
				else
				{
					State.Phase = 91;
				}
			}
		}
		else if (State.Phase == 91)
		{
			// Undoes the pull pose, gauge and camera, then restarts aiming after a short wait.
			_camera.ApplyPushMode();
			_powerGauge.ApplyModeIdle();
			_player.ApplyRequestSequence(Pluto.Engine.PLBtlUnit.SkillIdle);
			_player.OffsetObject.transform.localEulerAngles = Vector3.zero;
			SetPartyIconState("Select", "Home", true);
			State.Swap(StateTutorial01_);
			PushStateWaitForSeconds(0.25f);
		}
		return result;
	}

	/// <summary>
	/// Plays the scripted throw and landing. Phase 0 times the release, phase 1 flies the ball
	/// until it hits something, phase 2 waits for the tap that spawns the unit, phase 3 spawns it
	/// on a timeout instead, and phase 10 queues the rest of the turn.
	/// </summary>
	private StateStack.Result StateTutorial03_()
	{
		StateStack.Result result = StateStack.Result.Yield;
		// 攻撃中はロックオンしない
		_lockOnEnabled = false;

		if (State.Begin)
		{
			SetPartyIconState("Stay", "Stay", false);
			_iconSlideUI.ApplyStartSlide(_selectedUnit);
			SetPartyIconFalse();			
			_tapButton.CanAccept = true;
			_tapButton.SetActive(true);
			_landingTime = 0.0f;
			// Phase 3 spawns the unit once this 60 s countdown runs out.
			_spawnTimeOut = 60.0f;
			_locusIndex = 0;
			_locusPoint = Vector3.zero;
			_powerGauge.ApplyModeIdle();
			_camera.ApplyPushMode();
			_camera.IgnorePinch = true;
			_camera.TimeWeight = 8;
			_guideUI.SetActive(false);
			_player.ApplyRequestSequence(Pluto.Engine.PLBtlUnit.SkillAttack);
		}
		float delta = Director.DeltaTime;

		if (State.Phase == 0)
		{
			State.Timer += delta;
			if (State.Count == 0)
			{
				// The release sound plays at 0.75 s and the ball appears at 0.82 s after the
				// attack animation starts in Begin.
				if (0.75f <= State.Timer)
				{
					Director.SoundManager.Play("se_throw_release", 1.0f, 1.0f);
					State.Count = 1;
				}
			}
			else if (State.Count == 1)
			{
				if (0.82f <= State.Timer)
				{
					int elm = 0;
					if (_selectedUnit != null)
					{
						elm = _selectedUnit.Element;
					}
					MakeBall_(elm);
					_goUIBall.SetActive(false);
					_ball.MulVelocity(0.0f);
					// The velocity was zeroed just before, so when the rigidbody's mass equals
					// BallMass the ball leaves with exactly _tutorialForce, e.g. (7.8, 6.3) in
					// lesson 1.
					_ball.AddForce(_throwForce, ForceMode2D.Impulse);
					// ベクトルで速度上書きするのでImpulse
					_ball.GetComponent<Rigidbody2D>().collisionDetectionMode = CollisionDetectionMode2D.Continuous;
					_tutorialTrail = _ball.transform.position;
					if (_selectedUnit != null)
					{
						UnityEngine.Object effect = null;
						// The guide effect alias ends in the unit's tap skill type; with no
						// matching alias the ball flies without an effect.
						string tapAlias = "SEF_guide0" + _selectedUnit.MonsterData.TapSkillType;
						if (_ball.Aliases.GetTable().TryGetValue(tapAlias, out effect))
						{
							SojournSSA inst = SojournSSA.Factory(effect as GameObject);
							inst.PlayTimes = 0;
							inst.transform.parent = _ball.transform;
							inst.transform.localScale = new Vector3(_uiScale, _uiScale, 1f);
							inst.transform.localPosition = Vector3.zero;
						}
					}
					// チュートリアル用カメラ設定
					Vector3 offset = new Vector3(_camera.OrthoWidth / 3, 0.0f, 0.0f);
					_camera.ApplyThrowMode(_ball.gameObject, offset);
					bool isEnemy = true;
					int index = 1;
					float scaleY = 1f;

					// The guide collider follows the lesson band: below 10 just left of enemy 1,
					// 10 to 19 two units right of party unit 0, 20 to 29 just left of enemy 10,
					// and from 30 right of and above party unit 0.
					if (_tutorialPhase < 10)
					{
						offset = new Vector3(-0.25f, 0.0f, 0.0f);
						index = 1;
					}
					else if (_tutorialPhase < 20)
					{
						isEnemy = false;
						offset = new Vector3(2.0f, 0.0f, 0.0f);
						index = 0;
					}
					else if (_tutorialPhase < 30)
					{
						offset = new Vector3(-0.25f, 0.0f, 0.0f);
						index = 10;
					}
					else
					{
						isEnemy = false;
						offset = new Vector3(1.0f, 0.25f, 0.0f);
						index = 0;
					}
					AttachTutorialCollider_(_selectedUnit, index, scaleY, offset, isEnemy);

					State.Phase = 1;
					State.Timer = 0.0f;
					State.Count = 0;
				}
			}
		}
		else if (State.Phase == 1)
		{
			_camera.EnemyBounds = CalcEnemyBounds(_ball);
			Vector2 velocity = _ball.GetComponent<Rigidbody2D>().velocity;
			Vector3 localEulerAngles = _ball.ImageObject.transform.localEulerAngles;
			// The sprite spins against its horizontal speed, 5 degrees per call per unit of x
			// velocity.
			localEulerAngles.z -= velocity.x * 5f;
			_ball.ImageObject.transform.localEulerAngles = localEulerAngles;

			// A ray from the previous position to the current one, 0.25 further in x, catches
			// colliders the ball passed between calls.
			Vector2 rayBegin = new Vector2(_tutorialTrail.x, _tutorialTrail.y);
			Vector2 rayEnd = new Vector2(_ball.transform.position.x + 0.25f, _ball.transform.position.y);
			Vector2 normal = rayEnd - rayBegin;
			Vector2 dir = normal.normalized;
			RaycastHit2D hit = Physics2D.Raycast(rayBegin, dir, normal.magnitude, GameHelper.RaycastLayerMask);
			if (hit.collider != null || _ball.CollisionCheckCurrent(15))
			{
				if (hit.collider != null)
				{
					// On a ray hit the ball is snapped back to the hit point.
					Vector3 fix = _ball.transform.position;
					fix.x = hit.point.x;
					fix.y = hit.point.y;
					_ball.transform.position = fix;
				}
				DetachTutorialCollider_();
				_shadeUI.ApplySetEnabled(0.375f, true);
				// Time stops while the shade and tap finger show, until the player taps.
				_baseTimeScale = 0.0f;
				SetTutorialFingerAnime_("Tap00");
				State.Phase = 2;
				result = StateStack.Result.Continue;
			}
			_tutorialTrail = _ball.transform.position;
		}
		else if (State.Phase == 2)
		{
			if (_isTapShot == true)
			{
				SetTutorialFingerAnime_("Idle");
				LocusSwap_();
				_selectedUnit.IsFlipped = false;
				_selectedUnit.IsActive = true;
				_selectedUnit.IsSpawned = true;
				_selectedUnit.KeyChain = false;
				_selectedUnit.ReqChain = false;
				_selectedUnit.CanChain = false;
				_selectedUnit.transform.position = _ball.transform.position;
				// The selected unit appears where the ball stopped, using its tap skill; then the
				// ball is removed and time resumes.
				_selectedUnit.ApplyRequestSequence(Pluto.Engine.PLBtlUnit.SkillTap);
				_selectedUnit = SelectAnyPartyUnit(_selectedUnit.UnitIndex, false);
				KillBall_();
				_camera.ApplyBattleMode(0.5f);
				_shadeUI.ApplySetDisabled();
				_baseTimeScale = 1.0f;
				State.Phase = 10;
				State.Push(StateWaitForIdling_);	// 待ち
			}
		}
		else if (State.Phase == 3)
		{
			_spawnTimeOut -= delta;
			if (_spawnTimeOut < 0.0f)
			{
				_selectedUnit.IsFlipped = false;
				_selectedUnit.IsActive = true;
				_selectedUnit.IsSpawned = true;
				_selectedUnit.KeyChain = false;
				_selectedUnit.ReqChain = false;
				_selectedUnit.CanChain = false;
				// In phase 3 the unit appears with its entry sequence instead of the tap skill.
				_selectedUnit.transform.position = _ball.transform.position;
				_selectedUnit.ApplyRequestSequence(Pluto.Engine.PLBtlUnit.SkillEnter);
				_selectedUnit = SelectAnyPartyUnit(_selectedUnit.UnitIndex, false);
				KillBall_();
				_camera.ApplyBattleMode(0.5f);
				State.Phase = 10;
			}
		}
		else if (State.Phase == 10)
		{
			// The states are pushed onto a stack, so they run in reverse: wait for active, a 1 s
			// wait, party AI, wait for active, the lesson 3 message, boss defeat, enemy AI, and so
			// on up to StateBallNext_, before StateIdle_ resumes.
			State.Swap(StateIdle_);
			State.Push(StateBallNext_);
			State.Push(StatePartyFocus_);
			State.Push(StateTurnNext_);
			State.Push(StateTurnTerm_);
			State.Push(StateAIFlip_);
			// The defeat lesson state is queued only for phases 10 to 19, which at this point
			// means 13.
			if (10 <= _tutorialPhase && _tutorialPhase < 20)
			{
				State.Push(StateTutorialDefeat_);
			}
			State.Push(StateWaitForIdling_);
			State.Push(StateAIEnemy_);
			State.Push(StateBossDefeated_);
			if (_tutorialPhase == 3)
			{
				State.Push(StateTutorial04_);
			}
			State.Push(StateWaitForActive_);
			State.Push(StateAIParty_);
			PushStateWaitForDeltaSeconds(1f);
			State.Push(StateWaitForActive_);
			// After queuing, the throw value steps to the next lesson's start: 3 to 10, 13 to 20,
			// 23 to 30, 33 to 40.
			if (_tutorialPhase == 3)
			{
				_tutorialPhase = 10;
			}
			else if (_tutorialPhase == 13)
			{
				_tutorialPhase = 20;
			}
			else if (_tutorialPhase == 23)
			{
				_tutorialPhase = 30;
			}
			else if (_tutorialPhase == 33)
			{
				_tutorialPhase = 40;
			}
		}
		return result;
	}

	/// <summary>
	/// Removes itself and shows one navigator page; queued only after lesson 3's throw.
	/// </summary>
	private StateStack.Result StateTutorial04_()
	{
		StateStack.Result result = StateStack.Result.Yield;

		State.Pull();
		
		List<NaviMessageBox.Page> pages = new List<NaviMessageBox.Page>();
		pages.Add(new NaviMessageBox.Page("tutorial_battle_06", "TutorialBattle02"));
		PushStateNaviMessage(pages);

		return result;
	}
}
