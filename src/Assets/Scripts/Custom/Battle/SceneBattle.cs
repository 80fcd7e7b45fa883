/*
 * Drives the wave and turn stages of a battle as handlers on a stack of states. Each handler
 * returns a StateStack.Result and leaves its state through State.Pull, Swap, Clear or Push. Yield
 * is returned while a handler waits over several frames, and Continue after it has moved to
 * another state. Wave setup rebuilds the field from marker objects named by a letter and two
 * digits. Wave enter and leave animate the floor, trap room and baton over 0.75 seconds, with the
 * player and units parented to the collider below them so they move along. The turn handlers then
 * pick the music, set boss weak points, spawn items, keep units inside the wave rectangle and
 * check for game over.
 */
#define ENABLE_SSA_WORKAROUND
#define ENABLE_LAYER_TEST
#define ENABLE_BATTLE_LOG
#define ENABLE_AUTO_DROP
#define USE_SERVER_BATTLE
#define ENABLE_SMART_AUTO

using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

using Stopwatch = System.Diagnostics.Stopwatch;

using static gv;
using Pluto.Battle;
using Pluto.Engine;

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
	/// Rebuilds the field for _controller.WaveNo in a single call. The steps are: reset party
	/// units, carry over a living treasure monster, drop every other enemy, then place the player,
	/// coins, enemies, the treasure monster and item pop points from the wave asset's markers. It
	/// returns Continue after pulling, so the next state runs in the same frame.
	/// </summary>
	private StateStack.Result StateWaveSetup_()
	{
		var result = StateStack.Result.Yield;

		// ウェーブ遷移用シェードを表示する
		_shadeUI.ApplySetEnabled(0.375f, true);

		// 以前のウェーブから敵味方情報を掃除する
		{
			// 敵アイコンを掃除する
			_enemyIcons.Clear();

			// 味方ユニットを掃除する
			foreach (var it in PartyUnits)
			{
				// Party units are kept across waves, so their per-wave flags are reset here
				// instead of the objects being rebuilt.
				it.IsActive = false;
				it.IsSpawned = false;
				it.IsFlipped = false;
				it.IsLifeGauge = false;

				it.ApplyRequestSequence(PLObjUnit.SkillIdle);

				// Xスケールを正方向にしておく
				var scale = it.transform.localScale;
				// A flipped unit may be left with a negative X scale from the last wave. Abs makes
				// it face the positive direction again.
				scale.x = Mathf.Abs(scale.x);

				it.transform.localScale = scale;
			}

			_selectedUnit = SelectAnyPartyUnit(0, true);
		}

		// 敵ユニットを掃除する
		PLBtlUnit treasureUnit = null;

		foreach (var it in EnemyUnits)
		{
			// A treasure monster that is still alive survives the wave change: it is moved under
			// _goUnits instead of being destroyed. Every enemy, this one included, still loses its
			// life gauge and leaves Units. The treasure unit is attached and added again further
			// down.
			if (it.IsTreasure && it.IsAlive)
			{
				// お宝モンスターの場合、寄生させます
				treasureUnit = it;
				it.gameObject.transform.parent = _goUnits.transform;
			}
			else
			{
				// それ以外の場合、おあずけ
				GameObject.Destroy(it.gameObject);
				GameObject.Destroy(it.IconObject);
			}

			_controller.DetouchLifeGauge(it);
			Units.Remove(it);
		}

		_controller.ApplyEnemyClear();

		// ウェーブオブジェクトを得る
		var assets = WaveObjectWithNo_(_controller.WaveNo);

		// Without a wave object nothing below runs. No goods, enemies or pop points are placed,
		// and the state is left with Yield.
		if (assets == null)
		{
			State.Pull();
			return result;
		}

		// ステージパラメータを適用する

		var param = StageObject.GetComponent<PLStageParam>();

		if (param != null)
		{
			_camera.WaveRect = param.WaveSize;
		}


		// 生成アイテムを掃除する

		if (_goGoods != null)
		{
			GameObject.Destroy(_goGoods);
		}

		// The previous Goods container was destroyed together with its children. The new one sits
		// at z -1 and starts with an empty _goods list.
		_goGoods = new GameObject("Goods");
		_goGoods.transform.localPosition = new Vector3(0f, 0f, -1f);
		_goods.Clear();

		// アイテムを配置する（初回のみ）

		var objects = GameHelper.CollectGameObjects(assets);

		// 主人公の位置決定

		{
			// The wave asset must contain a marker named P. Find returns null otherwise, and the
			// next line would throw.
			var p = objects.Find((item) => item.name == "P");
			var f = p.transform.position;

			// The ray starts at y 100 above the marker and goes straight down, so the player lands
			// on the first field collider below. If nothing is hit, the player keeps the previous
			// position.
			var hit = Physics2D.Raycast(new Vector2(f.x, 100f), -Vector2.up, float.PositiveInfinity, GameHelper.FieldLayerMask);

			if (hit.collider != null)
			{
				_player.transform.position = hit.point;
			}
		}

		// アイテム、お宝モンスター配置

		var options = RegexOptions.None;
		// Marker names give the coin size and step. "S03" becomes a CoinS with step 3, and "B12"
		// becomes a CoinL with step 12.
		var regex = new Regex(@"^[BS]\d{2}$", options);
		var list = objects.FindAll((item) => regex.IsMatch(item.name));
		var isDraw = ! Director.GameData.MissionMaster.IsTestBattle;

		foreach (var it in list)
		{
			var name = it.name;
			var step = int.Parse(name.Substring(1, 2));
			var type = (name[0] == 'S') ? BattleGoods.Types.CoinS : BattleGoods.Types.CoinL;

			if (type == BattleGoods.Types.CoinS)
			{
				// A coin the controller no longer reports for this step is skipped. Its marker
				// then stays in objects and is not destroyed.
				if (! _controller.SmallCoinExists(step)) continue;
			}
			else
			{
				if (! _controller.BigCoinExists(step)) continue;
			}

			// In a test battle no coin objects are made, but the marker is still removed and
			// destroyed.
			if (isDraw)
			{
				var ga = GameObject.Instantiate(_scenePrefabs[1]) as GameObject;
				var bg = ga.GetComponent<BattleGoods>();

				ga.name = it.name;
				ga.transform.parent = _goGoods.transform;
				ga.transform.position = it.transform.position;
				bg.SpawnIndex = step;
				bg.Type = type;
				bg.AssetsPool = _assetsPool;

				_goods.Add(ga);
			}

			objects.Remove(it);
			GameObject.Destroy(it);
		}

		list.Clear();

		// アイテムをアタッチ
		foreach (var it in _goods)
		{
			// Each coin is dropped onto the collider below and parented to it, so it moves with
			// the floor while waves switch. When that collider sits below zero, the coin is
			// shifted by the same amount: a coin at y 3 over a collider at y -2 ends at y 1.
			var hit = Physics2D.Raycast(it.transform.position, -Vector2.up, float.PositiveInfinity, GameHelper.FieldLayerMask);

			if (hit.collider != null)
			{
				var collider = hit.collider.transform;

				it.transform.parent = collider;

				if (collider.position.y < 0.0f)
				{
					var p = it.transform.position;

					p.y += collider.position.y;
					it.transform.position = p;
				}
			}
		}

		// モンスター配置

		regex = new Regex(@"^E\d{2}$", options);
		// Enemy markers E00 to E99 are spawned for the current wave. A marker is removed only when
		// PopEnemyAt_ returns a unit, but list keeps every E marker for the treasure lookup below.
		list = objects.FindAll((item) => regex.IsMatch(item.name));
		{
			foreach (var it in list)
			{
				var unit = PopEnemyAt_(_controller.WaveAt, it);

				if (unit != null)
				{
					objects.Remove(it);
					GameObject.Destroy(it);
				}
			}
		}

		// お宝モンスター・バトルレコード決定

		if (treasureUnit == null && ! _controller.IsTreasureDrop)
		{
			// This runs on resume from a saved turn with no carried treasure monster and no
			// treasure drop. If the saved enemies include one with PopId 11, the saved turn has no
			// treasure drop, and an E11 marker exists, that enemy is spawned there with index 0.
			if (InterruptRecordEnabled)
			{
				if (InterruptRecord.IsInterrupt)
				{
					var data = InterruptRecord.CurrentTurnData;

					if (data != null)
					{
						var what = data.EnemyUnits.Find((item) => item.PopId == 11);
						var t = objects.Find((item) => item.name == "E11");

						if (! data.IsTreasureDrop && what != null && t != null)
						{
							var eu = PopEnemyAt_(0, t);

							if (eu != null)
							{
								objects.Remove(t);
								GameObject.Destroy(t);
							}
						}
					}
				}
			}
		}

		// お宝モンスター降臨

		if (treasureUnit != null)
		{
			// The treasure monster returns at the marker matching its PopId, so PopId 7 looks for
			// "E07". If that marker is missing, the unit stays detached and inactive.
			var popNo = treasureUnit.PopId;
			var popId = string.Format("E{0:00}", popNo);
			var popPoint = list.Find((item) => item.name == popId);

			if (popPoint != null)
			{
				var goUnitsRoot = _goLayoutRT.transform.Find("EnemyIconRoot").gameObject;
				var ga = GameObject.Instantiate(_scenePrefabs[0]) as GameObject;

				ga.transform.parent = goUnitsRoot.transform;
				_enemyIcons.Add(ga);

				// アイコンを割り振ります
				treasureUnit.transform.position = popPoint.transform.position;
				treasureUnit.IconObject = ga;
				treasureUnit.IsFlipped = true;
				treasureUnit.IsActive = true;
				treasureUnit.IsAlive = true;
				treasureUnit.IsSpawned = true;

				// 地面に着地させます
				var hit = Physics2D.Raycast(treasureUnit.transform.position, -Vector2.up, float.PositiveInfinity, GameHelper.FieldLayerMask);

				if (hit.collider != null)
				{
					treasureUnit.transform.position = hit.point;
				}

				treasureUnit.ApplyRequestSequence(PLObjUnit.SkillIdle);
				_controller.AttachLifeGauge(treasureUnit);
				_controller.ApplyEnemyAdd(treasureUnit);

				// 目印オブジェクトを無効にしておきます
				objects.Remove(popPoint);
				GameObject.Destroy(popPoint);
			}
		}

		list.Clear();

		// アイテムポップ情報を得る

		regex = new Regex(@"^I\d{2}$", RegexOptions.None);
		// Item pop markers I00 to I99 are kept in _popPoints and moved under _goGoods with z set
		// to 0. StateTurnInit_ fills them by name.
		_popPoints = objects.FindAll((item) => regex.IsMatch(item.name));

		foreach (var it in _popPoints)
		{
			it.transform.parent = _goGoods.transform;

			var pos = it.transform.localPosition;
			pos.z = 0f;
			it.transform.localPosition = pos;
		}

		// Turn 0 items are requested here. StateTurnTerm_ requests those for WaveTurn + 1.
		ItemPop_(_controller.WaveAt, 0);

		State.Pull();

		return StateStack.Result.Continue;
	}

	/// <summary>
	/// Takes several frames. On the first frame it parents the player and units to the collider
	/// under each, so they ride the moving ground. Each frame it sets the offsets of the floor,
	/// trap room and baton. When the 0.75 second timer is done, it unparents the player and units
	/// and pulls.
	/// </summary>
	private StateStack.Result StateWaveEnter_()
	{
		var result = StateStack.Result.Yield;

		if (State.Begin)
		{
			// 地面の中腹もスイッチングに使用する
			_waveFloor = StageObject.transform.Find("Base/FloorMiddle");

			_waveTrapRoom = null;
			_waveBaton = null;

			var assets = WaveObjectWithNo_(_controller.WaveNo);

			if (assets != null)
			{
				// 現在ウェーブの罠部屋
				_waveTrapRoom = assets.transform.Find("ActingArea/TrapRoom");

				// 現在ウェーブの突破口（タスキ）
				_waveBaton = assets.transform.Find("ActingArea/Baton");

				var objects = GameHelper.CollectGameObjects(assets);
				foreach (var it in objects)
				{
					// Marked static while the wave is in play. StateWaveLeave_ clears the flag
					// again before the pieces move.
					it.isStatic = true;
				}
			}

			// 主人公とユニットの親子関係を確立する

			var hit = Physics2D.Raycast(_player.transform.position, -Vector2.up, float.PositiveInfinity, GameHelper.FieldLayerMask);

			if (hit.collider != null)
			{
				var collider = hit.collider.gameObject;

				_player.transform.parent = collider.transform;

				var pos = _player.transform.localPosition;
				pos.z = 0f;
				_player.transform.localPosition = pos;
			}

			foreach (var it in Units)
			{
				hit = Physics2D.Raycast(it.transform.position, -Vector2.up, float.PositiveInfinity, GameHelper.FieldLayerMask);

				if (hit.collider != null)
				{
					var collider = hit.collider.gameObject;

					it.transform.parent = collider.transform;

					var pos = it.transform.localPosition;
					pos.z = 0f;
					it.transform.localPosition = pos;
				}
			}

			// 瓦礫とアイテムを配置する
			WavesPartsEnter_(_controller.WaveNo);

			// ウェーブ繋ぎから次のウェーブに飛び込んだ時の砂塵エフェクト
			{
				// A smoke effect is placed at the wave centre's X and destroyed after one second.
				// A missing prefab just skips it.
				var prefab = _assetsPool.GetParticlePrefab("PEF_smoke_0_t02");

				if (prefab != null)
				{
					float cx = _camera.WaveRect.center.x;
					var go = GameObject.Instantiate(prefab) as GameObject;

					if (go != null)
					{
						go.transform.position = new Vector3(cx, 0f, 0f);
						GameObject.Destroy(go, 1f);
					}
				}
			}
		}

		// フェーズ処理
		// ステータスのデフォルトが開始状態なので変化するまで一緒

		float a = Mathf.Clamp01(State.Timer / 0.75f);
		// a is read before the timer advances, so the first frame uses a = 0 and a reaches 1 one
		// frame after the timer passes 0.75. The curve is sampled from 1 down to 0, the reverse of
		// StateWaveLeave_. The floor and trap room move by -y and the baton by +y, all times 20.
		State.Timer += Director.DeltaTime;

		float y = 20f * _switchingCurve.Evaluate(1f - a);

		if (_waveFloor != null)
		{
			// 地面の中腹もスイッチングに使用する
			var pos = _waveFloor.localPosition;
			pos.y = -y;
			_waveFloor.localPosition = pos;
		}

		if (_waveTrapRoom != null)
		{
			var pos = _waveTrapRoom.localPosition;
			pos.y = -y;
			_waveTrapRoom.localPosition = pos;
		}

		if (_waveBaton != null)
		{
			var pos = _waveBaton.localPosition;
			pos.y = +y;
			_waveBaton.localPosition = pos;
		}

		// When done, the player is detached to the scene root, while the units go back under
		// _goUnits. Z is reset to 0 for both.
		if (a >= 1.0f)
		{
			// 主人公とユニットの親子関係を消す

			_player.transform.parent = null;

			{
				var pos = _player.transform.localPosition;
				pos.z = 0f;
				_player.transform.localPosition = pos;
			}

			foreach (var it in Units)
			{
				it.transform.parent = _goUnits.transform;

				var pos = it.transform.localPosition;
				pos.z = 0f;
				it.transform.localPosition = pos;
			}

			State.Pull();
		}

		return result;
	}

	/// <summary>
	/// Runs once. It shows the wave banner with the wave number, pulls at once and returns
	/// Continue. The shade set in StateWaveSetup_ is removed by the banner's exit callback, not
	/// here.
	/// </summary>
	private StateStack.Result StateWaveMovie_()
	{
		var result = StateStack.Result.Continue;

		if (State.Begin)
		{
			var ssa = OneShotSSA.Factory(_assetsPool, "sef_wave", null, true);

			if (ssa != null)
			{
				// numbers[d] is the sprite for digit d. The table has ten entries, so WaveNo must
				// stay below 100.
				var numbers = new string[]
				{
					"scene_10.png",
					"scene_01.png",
					"scene_02.png",
					"scene_03.png",
					"scene_04.png",
					"scene_05.png",
					"scene_06.png",
					"scene_07.png",
					"scene_08.png",
					"scene_09.png",
				};

				var ga = ssa.gameObject;

				ga.transform.parent = _goUIRoot.transform;
				ga.transform.localPosition = Vector3.zero;
				ga.transform.localScale = new Vector3(_uiScale, _uiScale, 1f);

				ssa.RenderMode = OneShotSSA.RenderModes.Overlay;

				var resCache = Director.EffectResource;
				var list = GameHelper.CollectGameObjects(ga);
				var parent = list.Find((item) => item.name == "font_poppoint");

				if (parent == null)
				{
					parent = ga;
				}

				{
					var pos = new Vector3(0f, 0f, -1f);
					var num = _controller.WaveNo;
					// For WaveNo 12, the tens digit 1 goes at x -20 and the ones digit 2 at x +20.
					// For WaveNo 7, only one sprite is made, at x 0.
					var degit = (num / 10);
					GameObject go;
					SpriteRenderer sr;

					go = new GameObject("number0");
					sr = go.AddComponent<SpriteRenderer>();

					if (degit != 0)
					{
						pos.x -= 20f;
						sr.sprite = resCache.GetResource<Sprite>(numbers[degit]);
						sr.sortingOrder = 1;
						sr.color = new Color(1f, 1f, 1f, 0.625f);
						go.transform.parent = parent.transform;
						go.transform.localPosition = pos;

						pos.x += 40f;
						go = new GameObject("number1");
						sr = go.AddComponent<SpriteRenderer>();
					}

					degit = (num % 10);

					sr.sprite = resCache.GetResource<Sprite>(numbers[degit]);
					sr.sortingOrder = 1;
					sr.color = new Color(1f, 1f, 1f, 0.625f);
					go.transform.parent = parent.transform;
					go.transform.localPosition = pos;
				}

				ssa.Layer = GameHelper.UILayer;
				ssa.ExitCallback = () => {_shadeUI.ApplySetDisabled(); return false;};
			}

			State.Pull();
		}

		return result;
	}

	/// <summary>
	/// Mirror of StateWaveEnter_. The curve is sampled with a rising from 0 to 1, and wave parts
	/// are cleared only when the wave asset exists. The player and units ride the colliders until
	/// the motion ends. Then the goods are moved out under _goGoods and the player object is
	/// deactivated.
	/// </summary>
	private StateStack.Result StateWaveLeave_()
	{
		var result = StateStack.Result.Yield;

		if (State.Begin)
		{
			Director.SoundManager.Play("se_wave_change", 1f, 1f);

			// 地面の中腹もスイッチングに使用する
			_waveFloor = StageObject.transform.Find("Base/FloorMiddle");

			_waveTrapRoom = null;
			_waveBaton = null;

			var assets = WaveObjectWithNo_(_controller.WaveNo);

			if (assets != null)
			{
				// 現在ウェーブの罠部屋
				_waveTrapRoom = assets.transform.Find("ActingArea/TrapRoom");

				// 現在ウェーブの突破口（タスキ）
				_waveBaton = assets.transform.Find("ActingArea/Baton");

				var objects = GameHelper.CollectGameObjects(assets);
				foreach (var it in objects)
				{
					// Static is cleared so the pieces can be moved by the offsets below.
					it.isStatic = false;
				}

				WavesPartsLeave_(_controller.WaveNo);
			}

			// 主人公とユニットの親子関係を復活させる

			var hit = Physics2D.Raycast(_player.transform.position, -Vector2.up, float.PositiveInfinity, GameHelper.FieldLayerMask);

			if (hit.collider != null)
			{
				var collider = hit.collider.gameObject;

				_player.transform.parent = collider.transform;

				var pos = _player.transform.localPosition;
				pos.z = 0f;
				_player.transform.localPosition = pos;
			}

			foreach (var it in Units)
			{
				hit = Physics2D.Raycast(it.transform.position, -Vector2.up, float.PositiveInfinity, GameHelper.FieldLayerMask);

				if (hit.collider != null)
				{
					var collider = hit.collider.gameObject;

					it.transform.parent = collider.transform;

					var pos = it.transform.localPosition;
					pos.z = 0f;
					it.transform.localPosition = pos;
				}
			}

			// ウェーブ終了 UI を実行する
			_challengeUI.ApplyWaveTerm();
			_stageEffect.ApplyWaveTerm();
		}

		// フェーズ処理
		// ステータスのデフォルトが開始状態なので変化するまで一緒

		float a = Mathf.Clamp01(State.Timer / 0.75f);
		State.Timer += Director.DeltaTime;

		float y = 20f * _switchingCurve.Evaluate(a);

		if (_waveFloor != null)
		{
			// 地面の中腹もスイッチングに使用する
			var pos = _waveFloor.localPosition;
			pos.y = -y;
			_waveFloor.localPosition = pos;
		}

		if (_waveTrapRoom != null)
		{
			var pos = _waveTrapRoom.localPosition;
			pos.y = -y;
			_waveTrapRoom.localPosition = pos;
		}

		if (_waveBaton != null)
		{
			var pos = _waveBaton.localPosition;
			pos.y = +y;
			_waveBaton.localPosition = pos;
		}

		if (a >= 1.0f)
		{
			// スイッチング終了後、アイテムの親を外部に移す

			foreach (var it in _goods)
			{
				it.transform.parent = _goGoods.transform;
			}

			_player.gameObject.SetActive(false);

			State.Pull();
		}

		return result;
	}

	/// <summary>
	/// Runs once per entry, since it pulls at the end. On State.Begin it runs GC.Collect, starts
	/// the turn in the controller, clears goods and queues music. Then it sets boss weak points and
	/// spawns this turn's pop items.
	/// </summary>
	private StateStack.Result StateTurnInit_()
	{
		var result = StateStack.Result.Yield;

		if (State.Begin)
		{
			// GC を実行して GC.Collect によるスパイクを防止する
			GC.Collect();

			_controller.ApplyTurnInit();

			// ターン開始時コンボ UI を掃除する
			_comboUI.ApplyBoot();

			// アイテムをウェーブ外におく
			if (_goods.Count != 0)
			{
				foreach (var it in _goods)
				{
					it.transform.parent = _goGoods.transform;
				}

				// The goods objects stay under _goGoods. Only the tracking list is emptied.
				_goods.Clear();
			}

			// ウェーブ BGM を再生する
			string bgmCode = _bgmTreasure;

			// Music priority is treasure first, then boss, then normal.
			if (! _controller.TreasureExists())
			{
				if (_controller.BossExists())
				{
					bgmCode = _bgmBoss;
				}
				else
				{
					bgmCode = _bgmNormal;
				}
			}

			Director.MusicManager.Enqueue(bgmCode, true);
		}

		// ボス戦の弱点を設定する
		foreach (var unit in Units)
		{
			// The lit weak point cycles with the turn. With 3 child points, turn 0 lights
			// WeakPoint01 and turn 4 lights 1 + 4 % 3 = 2, which is WeakPoint02.
			var turnCount = _controller.WaveTurn;
			var goWeakPoint = unit.WeakPointObject;

			if (goWeakPoint == null) continue;

			var weakPointCount = goWeakPoint.transform.childCount;

			// 点滅箇所が存在しない場合
			if (weakPointCount == 0)
			{
				continue;
			}

			// Non-boss units have their whole weak point object hidden. For bosses, every child is
			// hidden before one is shown.
			goWeakPoint.SetActive(unit.IsBoss);

			if (unit.IsBoss)
			{
				for (int i = 0; i < goWeakPoint.transform.childCount; i++)
				{
					goWeakPoint.transform.GetChild(i).gameObject.SetActive(false);
				}

				var goName = string.Format("WeakPoint{0:00}", 1 + turnCount % weakPointCount);
				var tfWeekPoint = goWeakPoint.transform.Find(goName);

				if (tfWeekPoint == null)
				{
					continue;
				}

				var tfWeakPointEffect = tfWeekPoint.FindChild("BattleWeakPoint");

				// The effect is made once per weak point and then reused. _nowWeakPoint ends as
				// the last boss's effect and is left inactive.
				if (tfWeakPointEffect == null)
				{
					var goWeakPionteEffect = GameObject.Instantiate(_weakPrefab) as GameObject;

					tfWeakPointEffect = goWeakPionteEffect.transform;
					tfWeakPointEffect.parent = tfWeekPoint.transform;
					tfWeakPointEffect.localPosition = new Vector3(0f, 0f, -1f);

					goWeakPionteEffect.GetComponent<BattleWeakPoint>().OwnerUnit = unit;
				}

				_nowWeakPoint = tfWeakPointEffect.gameObject;
				_nowWeakPoint.SetActive(false);
				tfWeekPoint.gameObject.SetActive(true);
			}
		}

		// アイテムポップ
		for (int i = 0; i < 10; i++)
		{
			// Slots 0 to 9 map to markers I01 to I10. A slot is skipped if its marker is missing
			// or still holds an item. Item types other than Potion, Huge and Guard spawn nothing.
			if (_controller.IsItemPopAt(i))
			{
				var itemType = _controller.ItemPopAt(i);
				var popId = string.Format("I{0:00}", 1 + i);
				var popPoint = _popPoints.Find((item) => item.name == popId);

				if (popPoint == null)
				{
					continue;
				}

				if (popPoint.transform.childCount != 0)
				{
					continue;
				}

				GameObject goItem = null;

				if (itemType == PopItem.Potion)
				{
					goItem = _scenePrefabs[2];
				}
				else if (itemType == PopItem.Huge)
				{
					goItem = _scenePrefabs[3];
				}
				else if (itemType == PopItem.Guard)
				{
					goItem = _scenePrefabs[4];
				}

				if (goItem != null)
				{
					var dropItem = (GameObject.Instantiate(goItem) as GameObject);
					var dropGoods = dropItem.GetComponent<BattleGoods>();

					dropItem.transform.parent = popPoint.transform;
					dropItem.transform.localPosition = Vector3.zero;
					dropGoods.AssetsPool = _assetsPool;
					dropGoods.SpawnIndex = i;
				}
			}
		}

		State.Pull();

		return result;
	}

	/// <summary>
	/// The pause button and lock-on are enabled on every call. On the first frame, guard and huge
	/// are cleared and units outside the wave rectangle are moved back. Phase 0 then waits one
	/// second before phase 1 pulls.
	/// </summary>
	private StateStack.Result StateTurnTerm_()
	{
		var result = StateStack.Result.Yield;

		_pauseButton.CanAccept = true;
		_lockOnEnabled = true;

		if (State.Begin)
		{
			// ターン終了演出

			foreach (var unit in Units)
			{
				unit.ApplyGuard(false);
				unit.ApplyHuge(false);

				// ウェーブ範囲外にいるか否か

				bool isOut = false;
				var pos = unit.transform.position;
				var range = _camera.WaveRect;

				// Clamping example: with xMin 0, a unit at x -3 goes to x 0. A unit below y -0.5
				// is reset to y 0, not clamped to yMin.
				if (pos.x < range.xMin)
				{
					pos.x = range.xMin;
					isOut = true;
				}
				else if (pos.x > range.xMax)
				{
					pos.x = range.xMax;
					isOut = true;
				}

				if (pos.y < -0.5f)
				{
					pos.y = 0f;
					isOut = true;
				}
				else if (pos.y > range.yMax)
				{
					pos.y = range.yMax;
					isOut = true;
				}

				// ユニットの位置補正

				if (isOut)
				{
					unit.transform.position = pos;
				}
			}

			// AI 終了の演出
			_iconSlideUI.ApplyAIEnd();

			_comboUI.ApplyHide();
			_controller.ApplyTurnTerm();

			ItemPop_(_controller.WaveAt, _controller.WaveTurn + 1);
		}

		// フェーズ別処理

		if (State.Phase == 0)
		{
			State.Timer += Director.DeltaTime;

			if (State.Timer >= 1.0f)
			{
				State.Phase += 1;
				State.Timer = 0.0f;
			}
		}
		else
		{
			State.Pull();
		}

		return result;
	}

	/// <summary>
	/// If the wave is clear, State.Clear drops every stacked state before StateWaveClear_ is
	/// pushed. Otherwise this state replaces itself with StateTurnInit_.
	/// </summary>
	private StateStack.Result StateTurnNext_()
	{
		var result = StateStack.Result.Continue;

		_controller.ApplyTurnNext();

		SetPartyIconTrue();

		if (IsWaveClear())
		{
			// ウェーブ制圧にはターン演出が無い
			_autoTimeScale = 1f;
			State.Clear();
			State.Push(StateWaveClear_);
		}
		else
		{
			SetPartyIconState("Home", "Home", false);
			State.Swap(StateTurnInit_);
		}

		return result;
	}

	/// <summary>
	/// On the first frame it starts the ball-ready animation, from the selected unit's icon or from
	/// _naviThrowPos, and hides the ball UI. Phase 0 waits until that animation finishes or a click
	/// arrives. Phase 1 destroys it and pulls with Continue, so this state takes at least three
	/// frames.
	/// </summary>
	private StateStack.Result StateBallNext_()
	{
		var result = StateStack.Result.Yield;

		if (State.Begin)
		{
			_powerGauge.ApplyModeIdle();
			Director.SoundManager.Play("SE_ballset", 1f, 1f);
			// 現在のユニットでボールを構える

			if (_selectedUnit != null)
			{
				SetPartyIconState("Select", "Home", true);

				var goIcon = _selectedUnit.IconObject;
				var script = goIcon.GetComponent<BattlePartyIcon>();

				_ballNext = script.ChangeBallThrow();
			}
			else
			{
				_ballNext = _naviThrowPos.ChangeBallThrow();
			}

			_goUIBall.SetActive(false);

			return result;
		}

		// フェーズ処理

		if (State.Phase == 0)
		{
			if ((_ballNext != null && _ballNext.IsFinished) || _isClicked)
			{
				_goUIBall.SetActive(true);
				State.Phase = 1;
			}
		}
		else
		{
			if (_ballNext != null)
			{
				GameObject.Destroy(_ballNext.gameObject);
			}

			State.Pull();
			result = StateStack.Result.Continue;
		}

		return result;
	}

	/// <summary>
	/// Applies a saved turn when interrupt records are on. If the saved wave is clear, only the
	/// treasure monster's Hp and flags are restored, matched by PopId. With no match, the treasure
	/// monster is set inactive and not alive. Otherwise the controller takes the saved monster
	/// data, and the party is reselected and both sides flipped. Boss life gauges are then forced
	/// visible.
	/// </summary>
	private StateStack.Result StateSetInterrupt_()
	{
		var result = StateStack.Result.Yield;

		if (InterruptRecordEnabled)
		{
			var data = InterruptRecord.CurrentTurnData;

			if (InterruptRecord.IsWaveClear())
			{
				var unit = EnemyUnits.Find((item) => item.IsTreasure);

				if (unit != null)
				{
					var eunit = data.EnemyUnits.Find((item) => item.PopId == unit.PopId);

					if (eunit != null)
					{
						unit.Hp = eunit.Hp;
						unit.IsActive = ! unit.IsDefeated;
						unit.IsAlive = ! unit.IsDefeated;
					}
					else
					{
						unit.IsActive = false;
						unit.IsAlive = false;
					}
				}
			}
			else
			{
				_controller.SetInterruptMonsterData(data);

				_selectedUnit = SelectAnyPartyUnit(0, true);
				FlipParty_();
				FlipEnemy_();
			}

			// ボスゲージ HPBar 固定
			foreach (var unit in EnemyUnits)
			{
				if (unit.IsBoss)
				{
					unit.LifeGauge.gameObject.SetActive(true);
					unit.LifeGauge.transform.localScale = Vector3.one;
					unit.LifeGauge.IsHpBarStop = false;
				}
			}
		}

		State.Pull();

		return result;
	}

	/// <summary>
	/// Saves the current turn once when interrupt records are on, then pulls.
	/// </summary>
	private StateStack.Result StateSaveInterruptTurn_()
	{
		var result = StateStack.Result.Yield;

		if (InterruptRecordEnabled)
		{
			InterruptRecord.SaveInterruptTurn(_controller, Director.GameData.MissionReport);
		}

		State.Pull();

		return result;
	}

	/// <summary>
	/// Boss death or stage clear pulls this state. Game over swaps to continue for a normal battle
	/// or to stage clear for a raid. With neither flag set, the state stays on the stack and the
	/// check runs again on the next call.
	/// </summary>
	private StateStack.Result StateGameOverCheck_()
	{
		var result = StateStack.Result.Continue;

		// ボス討伐を確認する
		if (_controller.IsBossDead())
		{
			State.Pull();
			return result;
		}

		// ステージクリアを確認する
		if (_controller.IsStageClear)
		{
			State.Pull();
			return result;
		}

		if (IsGameOver())
		{
			if (_controller.IsNormalBattle)
			{
				State.Swap(StateContinueIntr_);
			}
			else if (_controller.IsRaidBattle)
			{
				State.Swap(StateStageClear_);
			}
		}
		else
		{
			State.Pull();
		}

		return result;
	}
}
