/*
 * Holds the battle state for one mission in a scene-wide singleton. It keeps the unit lists, turn
 * and wave counters, coins, item pop slots, combo and chain counts, and the per-wave defeat
 * statistics used to judge the wave challenge. Other battle code calls the Apply* methods as
 * events happen, such as a unit being added, damaged or killed, a coin or item being picked up, or
 * a turn advancing. Those methods update counters, call ChallengeCheck, and run leader skills,
 * which are parsed once by LeaderSkillInit into a table keyed by skill id. The class also pools
 * life gauges, tracks spawned effect units, and converts points between the field camera and the
 * state camera.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Pluto.Network;
using Pluto.Model;
using Pluto.Engine;


namespace Pluto.Battle
{
	/// <summary>
	/// バトル制御クラス
	/// </summary>
public class BattleController : SingletonBase<BattleController>
{
	/// <summary>
	/// Holds the combo count plus the low 16 bits of ProtectionCode, so only ComboCount gives the
	/// real value. For example, a masked code of 1234 stores a combo of 5 as 1239.
	/// </summary>
	[SerializeField]
	private	int		_comboCount;

	[SerializeField]
	private Vector3 _partyCameraOffset = new Vector3(1.5f, 1.0f, 0.0f);

	[SerializeField]
	private	float	_partyCameraScale = 1.0f;

	/// <summary>
	/// In this class these tuning values are only read back through the matching read-only
	/// properties below.
	/// </summary>
	[SerializeField]
	private	float	_pullForceMin = 3.0f;
	[SerializeField]
	private	float	_pullForceMax = 17.5f;

	[SerializeField]
	private float	_pullArrowMin = 0.15f;
	[SerializeField]
	private float	_pullArrowMax = 1.0f;

	[SerializeField]
	private Vector3	_pullStartP = new Vector3(0, 1, 0.0f);

	[SerializeField]
	private float _pullStartMinR = 0.5f;

	[SerializeField]
	private float _pullStartMaxR = 1.5f;

	[SerializeField]
	private bool _pullSwipeScaling = true;

	[SerializeField]
	private Vector3 _pullSwipeP = new Vector3(0.5f, 1.0f, 0.0f);	

	[SerializeField]
	private float _pullSwipeEndR = 1.5f;

	[SerializeField]
	private float _pullSwipeMinR = 1.75f;

	[SerializeField]
	private float _pullSwipeMaxR = 3.0f;

	[SerializeField]
	private float _pullBorderAngle = 75.0f;

	[SerializeField]
	private float _pullCancelAngle = 80.0f;

	[SerializeField]
	private float _ballMass = 0.1f;

	[SerializeField]
	private float _ballGravity = 0.85f;

	/// <summary>
	/// Prefab source searched by effect name in ApplyExplosion.
	/// </summary>
	[SerializeField]
	private	AssetsController	_assetsPool;

	[SerializeField]
	private BattleCamera _cameraController;

	[SerializeField]
	private Camera _stateCamera;

	/// <summary>
	/// Indexed by casting an ObjectIndex, so the inspector order must match that enum's values.
	/// </summary>
	[SerializeField]
	private List<GameObject> _objects = new List<GameObject>();

	/// <summary>
	/// Indexed by casting a PrefabIndex; the list order must match that enum.
	/// </summary>
	[SerializeField]
	private List<GameObject> _prefabs = new List<GameObject>();

	/// <summary>
	/// Indexed by casting a SpriteIndex.
	/// </summary>
	[SerializeField]
	private List<Sprite> _sprites = new List<Sprite>();

	[SerializeField]
	private AnimationCurve _hugeCurve = new AnimationCurve();

	[SerializeField]
	private AnimationCurve _pullCurve = new AnimationCurve();
	
	/// <summary>
	/// Temporary speed set by ApplyChangeGameSpeed; Update puts it back to 1 once _gameSpeedTimer
	/// runs below zero.
	/// </summary>
	private float _gameSpeedValue = 1.0f;

	private float _gameSpeedTimer = 0.0f;

	/// <summary>
	/// Party and enemy units added through ApplyPartyAdd and ApplyEnemyAdd; spawned units go to
	/// _spawns instead.
	/// </summary>
	private List<PLBtlUnit>		_units = new List<PLBtlUnit>();

	/// <summary>
	/// Lazy filtered copy of _units, rebuilt on the next PartyUnits read after ApplyPartyAdd clears
	/// it.
	/// </summary>
	private	List<PLBtlUnit>		_partyUnits = null;

	private	List<PLBtlUnit>		_enemyUnits = null;

	private List<PLBtlUnit>		_balls = new List<PLBtlUnit>();

	private	PLBtlUnit			_lockOnUnit = null;

	/// <summary>
	/// Spawned units keyed by Unity instance ID; Tick destroys and removes each one that no longer
	/// exists.
	/// </summary>
	private	Dictionary<int, PLBtlUnit>	_spawns = new Dictionary<int, PLBtlUnit>();

	/// <summary>
	/// Item pop slots holding gv.PopItem values as ints; 0 marks a cleared slot.
	/// </summary>
	private List<int> _popItems = new List<int>();
	
	/// <summary>
	/// Life gauge pool; a gauge whose OwnerUnit is null is free for AttachLifeGauge to reuse.
	/// </summary>
	private List<BattleLifeGauge> _gauges = new List<BattleLifeGauge>();
	
	/// <summary>
	/// Z offsets per skill sequence name, filled in Awake and read through GetZOffset.
	/// </summary>
	private Dictionary<string, float> _zOffsets = new Dictionary<string, float>();

	[SerializeField]
	private bool _leaderSkillLogging = false;

	[SerializeField]
	private List<string> _leaderSkillSettings = new List<string>();

	/// <summary>
	/// Leader skill definitions parsed by LeaderSkillInit, keyed by skill id.
	/// </summary>
	private Dictionary<gv.LeaderSkillId, LeaderSkill> _leaderSkill = new Dictionary<gv.LeaderSkillId, LeaderSkill>();

	public BattleController()
	{
		ComboMax = 0;
		ComboTotal = 0;
		ChainTotal = 0;
		DefeatBoss = false;
		RaidCoinCount = 0;
		RaidExprCount = 0;

		// Pads the pop item list to 10 slots, so indexes 0 to 9 are valid from the start.
		while (_popItems.Count < 10) {
			_popItems.Add(0);
		}
	}

public	int		ComboMax { get; private set; }
public	int		ComboTotal { get; private set; }
public	int		ChainTotal { get; private set; }

public	int		RaidCoinCount { get; private set; }
public	int		RaidExprCount { get; private set; }

public	Vector3		PartyCameraOffset	{ get { return _partyCameraOffset; } }
public	float		PartyCameraScale	{ get { return _partyCameraScale; } }

public	float		PullForceMin	{ get { return _pullForceMin; } }
public	float		PullForceMax	{ get { return _pullForceMax; } }

public	float		PullArrowMin	{ get { return _pullArrowMin; } }
public	float		PullArrowMax	{ get { return _pullArrowMax; } }

public	Vector3		PullStartP		{ get { return _pullStartP; } } 

public	float		PullStartMinR	{ get { return _pullStartMinR; } }

public	float		PullStartMaxR	{ get { return _pullStartMaxR; } }

public	bool		IsPullSwipeScaling	{ get { return _pullSwipeScaling; } }

public	Vector3		PullSwipeP		{ get { return _pullSwipeP; } } 

public	float		PullSwipeEndR	{ get { return _pullSwipeEndR; } }

public	float		PullSwipeMinR	{ get { return _pullSwipeMinR; } }

public	float		PullSwipeMaxR	{ get { return _pullSwipeMaxR; } }

public	float		PullBorderAngle	{ get { return _pullBorderAngle; } }

public	float		PullCancelAngle	{ get { return _pullCancelAngle; } }

public	float		BallMass		{ get { return _ballMass; } }

public	float		BallGravity		{ get { return _ballGravity; } }

/// <summary>
/// Upper bound on Coin; ApplyGetCoin clamps to it.
/// </summary>
private static int	CoinMax = 999999;

	private	BattleMaster	MissionMaster	{ get { return Director.GameData.MissionMaster; } }

	public	bool			IsNormalBattle	{ get { return MissionMaster.IsNormalBattle; } }

	public	bool			IsRaidBattle	{ get { return MissionMaster.IsRaidBattle; } }

	
	public	BattleCamera	CameraController
	{
		get { return _cameraController; }
	}

	public	Camera			FieldCamera
	{
		get { return _cameraController.camera; }
	}

	public	Camera			StateCamera
	{
		get { return _stateCamera; }
	}

	/// <summary>
	/// Fixed value; no camera setting is read here.
	/// </summary>
	public	float			OrthoHeight
	{
		get { return 3.2f; }
	}

	public	List<PLBtlUnit>	Units		{ get { return _units; } }

	public	List<PLBtlUnit>	Balls		{ get { return _balls; } }

public	List<PLBtlUnit>	PartyUnits
{
	get
	{
		// The filtered list is built once and reused until ApplyPartyAdd sets the cache to null.
		// It is a copy, so later changes to _units do not show until then.
		if (_partyUnits == null) {
			List<PLBtlUnit> list = _units.FindAll(delegate(PLBtlUnit item) {
				const bool q = true;
				return item.IsPartyMonster == q;
				});

			_partyUnits = new List<PLBtlUnit>(list);
		}

		return _partyUnits;
	}
}

public	List<PLBtlUnit>	EnemyUnits
{
	get
	{
		if (_enemyUnits == null) {
			List<PLBtlUnit> list = _units.FindAll(delegate(PLBtlUnit item) {
				const bool q = true;
				return item.IsEnemyMonster == q;
				});

			_enemyUnits = new List<PLBtlUnit>(list);
		}

		return _enemyUnits;
	}

	// Used only by ApplyEnemyClear to set the cache to null, which forces a rebuild on the next
	// read.
	private set
	{
		_enemyUnits = value;
	}
}

public	int		PartyCount		{ get { return PartyUnits.Count; } }

public	int		EnemyCount		{ get { return EnemyUnits.Count; } }

public	PLBtlUnit	LockOnUnit
{
	get { return _lockOnUnit; }
	set { _lockOnUnit = value; }
}


public	List<int>	PopItems	{ get { return _popItems; } }


public	string	SessionId
{
	get;
	set;
}

public	int		ProtectionCode
{
	get
	{
		// Derived from the SessionId string hash; it is 0 when there is no session. Changing
		// SessionId shifts the value that ComboCount decodes.
		if (!String.IsNullOrEmpty(SessionId)) {
			return SessionId.GetHashCode();
		}

		return 0;
	}
}

public	float		GameSpeed	{ get { return _gameSpeedValue; } }


public	bool	IsTutorial
{
	get;
	set;
}

public	bool	IsTutorialSecond
{
	get { return Director.GameData.IsTutorialBattleSecond; }
}

public	int		Turn
{
	get;
	set;
}

public	int		WaveTurn
{
	get;
	set;
}

public	int		PastTurn
{
	get;
	private set;
}

public	int		AwayTurn
{
	get;
	private set;
}

public	int		DamageInTurn
{
	get;
	private set;
}

public	int		WaveCount
{
	get;
	set;
}

public	int		WaveAt
{
	get;
	set;
}

public	int		WaveNo
{
	get;
	set;
}

public	int		ContinueCount
{
	get;
	private set;
}

public	bool	IsUserTurn
{
	get;
	set;
}

public	ulong	CoinBits
{
	get;
	private set;
}

public	int		Coin
{
	get;
	private set;
}

public	int		SmallCoinCount
{
	get;
	private set;
}

public	int		BigCoinCount
{
	get;
	private set;
}

public	int		ExpItem
{
	get;
	private set;
}

public	bool	IsTreasureDrop
{
	get;
	private set;
}

public	int		DropItem
{
	get;
	private set;
}

public	int		ComboCount
{
	// The masked hash is subtracted on read and added on write, so _comboCount never shows the
	// plain count. Example: a masked code of 100 and a stored value of 103 read back as 3.
	get { return _comboCount - (ProtectionCode & 0xFFFF); }
	private set { _comboCount = value + (ProtectionCode & 0xFFFF); }
}

public	int		ComboRatio
{
	get { return GetComboRatio(ComboCount); }
}

public	int		ChainCount
{
	get;
	private set;
}

public	bool	IsStageClear
{
	get
	{
		// Needs the current wave cleared and WaveAt no longer below WaveCount. With WaveCount 3, a
		// clear at WaveAt 3 ends the stage, while a clear at WaveAt 2 does not.
		return IsWaveClear && !(WaveAt < WaveCount);
	}
}

public	bool	IsWaveClear
{
	get
	{
		// A bonus wave ends after three wave turns or once all of its coins are collected. Any
		// other wave ends when no enemy unit still exists.
		if (IsBonusWave()) {
			if (WaveTurn >= 3 || CoinsInTheWave <= 0) {
				return true;
			}
		}
		else {
			var list = EnemyUnits.FindAll(delegate(PLBtlUnit item) {
				const bool q = true;
				return item.Exists == q; 
				});

			if (list.Count == 0) {
				return true;
			}
		}

		return false;
	}
}

public	bool	IsGameOver
{
	get
	{
		// Counts as over at one turn or fewer left, even while party units are alive. Otherwise it
		// is over only when no party unit is alive.
		if (Turn <= 1) {
			return true;
		}

		var list = PartyUnits.FindAll(delegate(PLBtlUnit item) {
			const bool q = true;
			return item.IsAlive == q;
			});

		if (list.Count == 0) {
			return true;
		}

		return false;
	}
}

public	int		BossDamage
{
	get;
	private set;
}

public	bool	IsChallengeCleared
{
	get;
	private set;
}

public	bool	IsDamaged
{
	get;
	private set;
}

public	bool	IsItemUsed
{
	get;
	private set;
}

public	int		CoinsInTheWave
{
	get;
	private set;
}

public	int		DefeatMax
{
	get;
	private set;
}

public	int		DefeatCount
{
	get;
	private set;
}

public	Dictionary<int, PLBtlUnit>	Spawns
{
	get { return _spawns; }
}

public	bool	DefeatBoss
{
	get;
	private set;
}

public	int		Defeat1st
{
	get;
	private set;
}

public	int		DefeatLast
{
	get;
	private set;
}

private	bool	DefeatTarget
{
	get;
	set;
}

private	float	DefeatTimer
{
	get;
	set;
}

public	bool	DefeatBossWithWeak
{
	get;
	private set;
}

public	bool	DefeatLastWithAttack
{
	get;
	private set;
}

public	bool	DefeatLastWithTap
{
	get;
	private set;
}

public	bool	DefeatLastWithChain
{
	get;
	private set;
}

public	int		DefeatWithAttack
{
	get;
	private set;
}

public	int		DefeatWithTap
{
	get;
	private set;
}

public	int		DefeatWithChain
{
	get;
	private set;
}

public	int		DefeatWithAssistant
{
	get;
	private set;
}

public	int		DefeatWithHuge
{
	get;
	private set;
}



public	GameObject	ObjectAt(ObjectIndex index)
{
	// A cast index outside the list throws, so ObjectIndex.Invalid must never be passed.
	return _objects[(int)index];
}

public	GameObject	PrefabAt(PrefabIndex index)
{
	return _prefabs[(int)index];
}

public	Sprite		SpriteAt(SpriteIndex index)
{
	return _sprites[(int)index];
}


public	AnimationCurve	HugeCurve		{ get { return _hugeCurve; } }

public	AnimationCurve	PullCurve		{ get { return _pullCurve; } }


protected override void Awake()
{
	// Fills the table only on the instance that CheckInstance accepts. Entries with -1 bring
	// attack-type sequences forward in z, and the boss entrance gets -11.
	if (CheckInstance()) {
		_zOffsets.Add(PLObjUnit.SkillEnter, 0.0f);
		_zOffsets.Add(PLObjUnit.SkillIdle, 0.0f);
		_zOffsets.Add(PLBtlUnit.SkillBack, -1.0f);
		_zOffsets.Add(PLBtlUnit.SkillFront, -1.0f);
		_zOffsets.Add(PLBtlUnit.SkillAttack, -1.0f);
		_zOffsets.Add(PLBtlUnit.SkillTap, -1.0f);
		_zOffsets.Add(PLBtlUnit.SkillChain, -1.0f);
		_zOffsets.Add(PLBtlUnit.SkillEscape, -1.0f);
		_zOffsets.Add(PLBtlUnit.SkillDamage, 0.0f);
		_zOffsets.Add(PLBtlUnit.SkillWin, 0.0f);
		_zOffsets.Add(PLBtlUnit.SkillDead, 0.0f);
		_zOffsets.Add(PLBtlUnit.SkillEnterBoss, -11.0f);
	}
}

private void Update()
{
	// The speed override counts down in Director.RealTime, while the defeat window below counts
	// down in Director.DeltaTime.
	_gameSpeedTimer -= Director.RealTime;
	if (_gameSpeedTimer < 0.0f) {
		_gameSpeedValue = 1.0f;
		_gameSpeedTimer = 0.0f;
	}

	// DefeatTimer rests at -1 after ApplyWaveInit, so it only counts down after ApplyEnemyDead
	// opens a one-third-second window.
	if (DefeatTimer > Single.Epsilon) {
		DefeatTimer -= Director.DeltaTime;
	}
}

public	void	Tick(float dt)
{
	// Expired keys are collected first and removed after the loop, because removing from a
	// Dictionary while enumerating it throws.
	var unusedKeys = new List<int>();

	foreach (var item in _spawns) {
		item.Value.Tick(dt);
		if (!item.Value.Exists) {
			unusedKeys.Add(item.Key);
		}
	}

	if (unusedKeys.Count > 0) {
		foreach (var key in unusedKeys) {
			Destroy(_spawns[key].gameObject);
			_spawns.Remove(key);
		}
	}
}

public	Vector3		FieldToScreenPoint(Vector3 p)
{
	return FieldCamera.WorldToScreenPoint(p);
}

public	Vector3		ScreenToFieldPoint(Vector3 p)
{
	return FieldCamera.ScreenToWorldPoint(p);
}

public	Vector3		StateToScreenPoint(Vector3 p)
{
	return StateCamera.WorldToScreenPoint(p);
}

public	Vector3		ScreenToStatePoint(Vector3 p)
{
	return StateCamera.ScreenToWorldPoint(p);
}

public	Vector3		FieldToStatePoint(Vector3 p)
{
	// Goes through screen space: the field camera projects the point, and the state camera
	// unprojects that screen point.
	p = FieldToScreenPoint(p);
	return ScreenToStatePoint(p);
}

public	Vector3		StateToFieldPoint(Vector3 p)
{
	p = StateToScreenPoint(p);
	return ScreenToFieldPoint(p);
}

public	bool	BossExists()
{
	foreach (var item in EnemyUnits) {
		if (!item.Exists) { continue; }
		
		if (item.IsBoss) {
			return true;
		}
	}

	return false;
}

public	bool	IsBossDead()
{
	// Looks only at the first boss in the list and does not check Exists, unlike BossExists.
	foreach (var item in EnemyUnits) {
		if (item.IsBoss) {
			return item.IsDefeated;
		}
	}

	return false;
}

public	bool	RaidExists()
{
	foreach (var item in EnemyUnits) {
		if (!item.Exists) { continue; }

		if (item.IsRaid) {
			return true;
		}
	}

	return false;
}
public	bool	TreasureExists()
{
	foreach (var item in EnemyUnits) {
		if (!item.Exists) { continue; }

		if (item.IsTreasure) {
			return true;
		}
	}

	return false;
}




public	GameObject	LifeGaugeFactory(PLBtlUnit unit)
{
	//ライフゲージを作成する

	int index = 0;
	if (unit.IsBoss) {
		index = (int)PrefabIndex.BossLifeGauge;
	}

	var obj = Instantiate(_prefabs[index]) as GameObject;

	return obj;
}

public	void	ReduceAllLifeGauge()
{
	// Detaching sets each owner to null. ReduceUnusedLifeGauge then drops those gauges from the
	// list without destroying their GameObjects.
	foreach (var item in _gauges) {
		DetouchLifeGauge(item.OwnerUnit);
	}

	ReduceUnusedLifeGauge();
}

public	void	ReduceUnusedLifeGauge()
{
	_gauges.RemoveAll( delegate(BattleLifeGauge item) { 
		return item.OwnerUnit == null;
		});
}

public	void	AttachLifeGauge(PLBtlUnit unit)
{	
	if (unit == null) {
		return;
	}

	BattleLifeGauge gauge = null;
	// Boss units reuse the first free boss gauge, and other units reuse the last free non-boss
	// gauge. A new one is made only when no free gauge of the right kind exists.
	if (unit.IsBoss) {	
		gauge = _gauges.Find( delegate(BattleLifeGauge item) {
			return item.OwnerUnit == null && item.IsBoss;
			});
	}
	else {
		gauge = _gauges.FindLast( delegate(BattleLifeGauge item) {
			return item.OwnerUnit == null && !item.IsBoss;
			});
	}

	if (gauge == null) {
		gauge = LifeGaugeFactory(unit).GetComponent<BattleLifeGauge>();
		_gauges.Add(gauge);
	}

	// ゲージの主を設定
	gauge.OwnerUnit = unit;
	unit.LifeGauge = gauge;

	GameObject root;

	// Boss gauges sit at the boss root's origin. The others are parked under the pool far below
	// the view (y -1000), with z spread by unit index so they stack in order.
	if (gauge.IsBoss) {
		//	ボスゲージはルートにくっつける
		root = _objects[(int)ObjectIndex.BossGaugeRoot];
		gauge.transform.parent = root.transform;

		gauge.transform.localPosition = Vector3.zero;
	}
	else {
		root = _objects[(int)ObjectIndex.LifeGaugePool];
		gauge.transform.parent = root.transform;

		//	参加モンスターゲージは一番下にまっすぐ伸ばす
		Vector3 vec = gauge.transform.localPosition;

		// Example: a party unit with UnitIndex 3 gets z -0.97, and any enemy gets z -0.5 whatever
		// its index.
		float offset = unit.UnitIndex * 0.01f;

		if (unit.IsEnemyUnit) {
			offset = 0.5f;
		}

		vec.y = -1000.0f;
		vec.z = -1.0f + offset;

		gauge.transform.localPosition = vec;
	}

	//ボスゲージ以外はPLBtlUnitから命令されて表示される
	gauge.gameObject.SetActive(unit.IsBoss);
}

/// <summary>
/// Clears both sides of the link and hides the gauge. The gauge stays in _gauges as a free entry.
/// </summary>
public	void	DetouchLifeGauge(PLBtlUnit unit)
{
	if (unit == null) {
		return;
	}
	
	BattleLifeGauge gauge = unit.LifeGauge;
	if (gauge == null) {
		return;
	}

	unit.LifeGauge = null;

	gauge.GetComponent<BattleLifeGauge>().OwnerUnit = null;
	gauge.gameObject.SetActive(false);
}




public	PLBtlUnit	FindSpawnWithId(int id)
{
	PLBtlUnit unit;

	// Returns null for an unknown id instead of throwing.
	if (!_spawns.TryGetValue(id, out unit)) {
		return null;
	}

	return unit;
}

public	void		RemoveSpawnWithId(int id)
{
	// Only forgets the unit; unlike Tick, it does not destroy its GameObject.
	_spawns.Remove(id);
}

public	void	ApplyPauseSpawns(float timer)
{
	foreach (var item in _spawns.Values) {
		item.ApplyPause(timer);
	}
}




public	gv.WaveType	GetWaveType()
{
	// Reads the wave group for the current WaveAt, which IsNormalWave, IsBossWave, IsBonusWave and
	// IsWaveClear rely on.
	GameData gameData = Director.GameData;
	WaveGroup group = gameData.GetMissionWaveAt(WaveAt);

	return group.Type;
}

public	bool		IsNormalWave()
{
	return GetWaveType() == gv.WaveType.Normal;
}

public	bool		IsBossWave()
{
	return GetWaveType() == gv.WaveType.Boss;
}

public	bool		IsBonusWave()
{
	return GetWaveType() == gv.WaveType.Bonus;
}


public	gv.ChallengeType	GetChallengeType()
{
	GameData gameData = Director.GameData;
	WaveGroup group = gameData.GetMissionWaveAt(WaveAt);

	return group.ChallengeType;
}

public	int				GetChallengeTarget()
{
	// Returns -1 once the challenge is cleared or when the wave has no target challenge. Otherwise
	// it returns the ChallengeNum of a TargetFirst or TargetLast wave as the pop id to hit.
	if (IsChallengeCleared) {
		return -1;
	}

	GameData gameData = Director.GameData;
	WaveGroup group = gameData.GetMissionWaveAt(WaveAt);

	gv.ChallengeType c = group.ChallengeType;
	long v = group.ChallengeNum;

	switch (c)
	{
	case gv.ChallengeType.TargetFirst:
	case gv.ChallengeType.TargetLast:
		return (int)v;
	}

	return -1;
}

public	bool	ChallengeCheck()
{
	// Clearing is sticky for the wave: after the first success this returns early, so
	// MissionReport.ChallengeClear runs at most once until ApplyWaveInit resets the flag.
	if (IsChallengeCleared) {
		return true;
	}

	// GameData からチャレンジ情報を取得
	GameData gameData = Director.GameData;
	WaveGroup group = gameData.GetMissionWaveAt(WaveAt);

	gv.ChallengeType c = group.ChallengeType;
	long v = group.ChallengeNum;

	switch (c)
	{
	case gv.ChallengeType.TargetFirst:
		// ChallengeNum is compared with pop ids here, and with counts or a turn limit in the later
		// cases.
		IsChallengeCleared = (this.Defeat1st == v);
		break;
	case gv.ChallengeType.TargetLast:
		IsChallengeCleared = (this.DefeatLast == v);
		break;
	case gv.ChallengeType.CoinComplete:
		IsChallengeCleared = (CoinsInTheWave <= 0);
		break;
	case gv.ChallengeType.BossWeakDefeat:
		IsChallengeCleared = (DefeatBossWithWeak);
		break;
	case gv.ChallengeType.NoDamage:
		IsChallengeCleared = (DefeatCount >= DefeatMax && !IsDamaged);
		break;
	case gv.ChallengeType.NoItem:
		IsChallengeCleared = (DefeatCount >= DefeatMax && !IsItemUsed);
		break;
	case gv.ChallengeType.TapOrChainLast:
		IsChallengeCleared = (DefeatLastWithTap || DefeatLastWithChain == true);
		break;
	case gv.ChallengeType.AttackLast:
		IsChallengeCleared = (DefeatLastWithAttack);
		break;
	case gv.ChallengeType.TurnsWithin:
		// Example: with ChallengeNum 5, defeating all enemies or the boss while WaveTurn is 4
		// clears it; at WaveTurn 5 it fails.
		IsChallengeCleared = (DefeatCount >= DefeatMax || DefeatBoss) && WaveTurn < v;
		break;

	case gv.ChallengeType.TapOrChainDefeat:
		IsChallengeCleared = (DefeatWithTap + DefeatWithChain) >= v;
		break;

	case gv.ChallengeType.AttackDefeat:
		IsChallengeCleared = (DefeatWithAttack) >= v;
		break;

	case gv.ChallengeType.FriendDefeat:
		IsChallengeCleared = (DefeatWithAssistant) >= v;
		break;

	case gv.ChallengeType.HugeDefeat:
		IsChallengeCleared = (DefeatWithHuge) >= v;
		break;
	default:
		break;
	}

	if (IsChallengeCleared) {
		gameData.MissionReport.ChallengeClear(WaveAt);
	}
	
	return IsChallengeCleared;
}

public	string	GetChallengeText()
{
	GameData gameData		= Director.GameData;
	StageInfo stageInfo		= gameData.GetMissionStageInfo();
	WaveGroup waveGroup		= gameData.GetMissionWaveAt(WaveAt);

	// Returns an empty string when the stage or wave data is missing, before any challenge lookup.
	if (stageInfo == null || waveGroup == null) {
		return String.Empty;
	}

	return GetChallengeText(waveGroup.ChallengeType, (int)waveGroup.ChallengeNum);
}

public	static string	GetChallengeText(gv.ChallengeType type, int param)
{
	// Types that carry a count or turn limit insert param into the localized text; the others use
	// fixed text, and None or an unlisted type gives an empty string.
	switch (type)
	{
	default:
		break;
	case gv.ChallengeType.None:
		return String.Empty;
	case gv.ChallengeType.TargetFirst:
		return Localized.Text("CH_01");
	case gv.ChallengeType.TargetLast:
		return Localized.Text("CH_02");
	case gv.ChallengeType.CoinComplete:
		return Localized.Text("CH_03");
	case gv.ChallengeType.BossWeakDefeat:
		return Localized.Text("CH_04");
	case gv.ChallengeType.NoDamage:
		return Localized.Text("CH_05");
	case gv.ChallengeType.NoItem:
		return Localized.Text("CH_06");
	case gv.ChallengeType.TapOrChainLast:
		return Localized.Text("CH_07");
	case gv.ChallengeType.AttackLast:
		return Localized.Text("CH_08");
	case gv.ChallengeType.TurnsWithin:
		return string.Format(Localized.Text("CH_09"), param);
	case gv.ChallengeType.TapOrChainDefeat:
		return string.Format(Localized.Text("CH_10"), param);
	case gv.ChallengeType.AttackDefeat:
		return string.Format(Localized.Text("CH_11"), param);
	case gv.ChallengeType.FriendDefeat:
		return string.Format(Localized.Text("CH_12"), param);
	case gv.ChallengeType.HugeDefeat:
		return string.Format(Localized.Text("CH_13"), param);
	}

	return String.Empty;
}



public	string	GetStageBGName()
{
	// These return an empty string in every case.
	return String.Empty;
}

public	string	GetNormalBGM()
{
	return string.Empty;
}

public	string	GetTreasureBGM()
{
	return string.Empty;
}

public	string	GetBossBGM()
{
	return string.Empty;
}




public	bool	SmallCoinExists(int index)
{
	// Valid indexes are 1 to 48. A set bit means the coin was collected, so a clear bit means it
	// still exists. Index 1 checks bit 0.
	if (index <= 0 || index > (int)CoinMap.SmallMax) {
		return false;
	}

	index -= 1;

	return (CoinBits & (1UL << ((int)CoinMap.SmallOrigin + index))) == 0;
}

public	bool	BigCoinExists(int index)
{
	// Valid indexes are 1 to 15, mapped to bits 48 to 62. Index 15 checks bit 62.
	if (index <= 0 || index > (int)CoinMap.BigMax) {
		return false;
	}

	index -= 1;

	return (CoinBits & (1UL << ((int)CoinMap.BigOrigin + index))) == 0;
}




public	void	ApplyWaveInit()
{
	GameData gameData = Director.GameData;
	StageInfo stageInfo = gameData.GetMissionStageInfo();
	WaveGroup waveGroup = gameData.GetMissionWaveAt(WaveAt);
	
	// Resets per-wave state for the current WaveAt, so WaveAt must already point at the new wave.
	WaveTurn = 0;

	AwayTurn = (int)waveGroup.GetawayTurn;

	CoinBits = 0;

	IsChallengeCleared = false;
	IsDamaged = false;
	IsItemUsed = false;

	// A big coin is worth five small coins. Example: 10 small and 2 big coins at a stage value of
	// 3 give 30 + 30 = 60.
	CoinsInTheWave = (int)(waveGroup.SmallCoin * stageInfo.Coin);
	CoinsInTheWave += (int)(waveGroup.BigCoin * stageInfo.Coin * 5);

	// DefeatMax goes back to 0 and is raised only by ApplyEnemyAdd, so the wave's enemies must be
	// added after this call.
	DefeatMax = 0;
	DefeatCount = 0;
	Defeat1st = -1;
	DefeatLast = -1;
	DefeatBossWithWeak = false;
	DefeatLastWithAttack = false;
	DefeatLastWithTap = false;
	DefeatLastWithChain = false;
	DefeatWithAttack = 0;
	DefeatWithTap = 0;
	DefeatWithChain = 0;
	DefeatWithAssistant = 0;
	DefeatWithHuge = 0;

	DefeatTarget = false;
	// -1 keeps the defeat window closed until ApplyEnemyDead opens it.
	DefeatTimer = -1.0f;

	foreach (var item in PartyUnits) {
		item.ApplyWaveInit();
	}

	for (int i = 0; i < _popItems.Count; ++i) {
		_popItems[i] = 0;
	}
}

public	void	ApplyTurnInit()
{
	// Writing through ComboCount keeps the stored combo masked.
	ComboCount = 0;
	ChainCount = 0;
	DamageInTurn = 0;

	foreach (var item in PartyUnits) {
		item.ApplyTurnInit();
	}
}

public	void	ApplyAIEnemyInit()
{
	// Resets only the combo, not the chain or damage counters.
	ComboCount = 0;	
}

public	void	ApplyTurnTerm()
{
}

public	void	ApplyTurnNext()
{
	// Tutorials do not spend turns, but WaveTurn and PastTurn still advance and Turn is held at 0
	// or more.
	if (!IsTutorial) {
		Turn--;
	}

	WaveTurn++;
	PastTurn++;

	if (Turn < 0) {
		Turn = 0;
	}

	ApplyTurnInit();
}


public	bool	RequestItemPop(int index, gv.PopItem type)
{
	// Refuses to overwrite an occupied slot. An index outside 0 to 9 passes this test as None,
	// then throws on the write.
	if (ItemPopAt(index) != gv.PopItem.None) {
		return false;
	}

	_popItems[index] = (int)type;

	return true;
}

public	void	ApplyItemPop(int index)
{
	// Out-of-range indexes are ignored.
	if (index < 0 || index >= _popItems.Count) {
		return;
	}

	_popItems[index] = 0;
}

public	gv.PopItem	ItemPopAt(int index)
{
	if (index < 0 || index >= _popItems.Count) {
		return gv.PopItem.None;
	}

	return (gv.PopItem)_popItems[index];
}

public	bool	IsItemPopAt(int index)
{
	return !(ItemPopAt(index) == gv.PopItem.None);
}

public	void	ApplyItemUse(int index)
{
	// Has no range check and also marks the wave as having used an item, which fails the NoItem
	// challenge.
	_popItems[index] = 0;
	IsItemUsed = true;
}


public	void	ApplyIncCombo()
{
	// The value after the increment is passed to the leader skill check, so the first combo of a
	// turn checks as 1.
	ComboCount++;
	ComboTotal++;

	if (ComboCount > ComboMax) {
		ComboMax = ComboCount;
	}

	CheckLeaderSkillExecCombo(LeaderSkill.ExecTimings.Combo, ComboCount);
}

public	void	ApplyIncChain()
{
	ChainCount++;
	ChainTotal++;

	var lsResults = CheckLeaderSkillExecChain(LeaderSkill.ExecTimings.Chain, ChainCount);
	if (lsResults != null) {
		// When both the leader and the assistant trigger, the values are summed only if the skill
		// ids match. The second result is dropped either way, so at most one result explodes.
		if (lsResults.Count == 2) {
			if (lsResults[0].LeaderSkillId == lsResults[1].LeaderSkillId) {
				lsResults[0].LeaderSkillEffectValue += lsResults[1].LeaderSkillEffectValue;
			}
			lsResults.RemoveAt(1);
		}

		for (int lsResultsCount = 0; lsResultsCount < lsResults.Count; lsResultsCount++) {
			foreach (var leaderUnit in lsResults[lsResultsCount].TargetUnits) {
				// Passes the raw integer effect value as the explosion ratio.
				ApplyExplosion(lsResults[lsResultsCount].ExecUnit, leaderUnit, lsResults[lsResultsCount].LeaderSkillId, lsResults[lsResultsCount].LeaderSkillEffectType, lsResults[lsResultsCount].LeaderSkillEffectValue);
			}
		}
	}
}

public	void	ApplyGetCoin(int value, PLBtlUnit target = null)
{
	// Zero or negative amounts are ignored and trigger no leader skill.
	if (value < 1) {
		return;
	}

	Coin += value;
	if (Coin > CoinMax) {
		Coin = CoinMax;
	}

	if (target != null) {
		CheckLeaderSkillExecUnit(LeaderSkill.ExecTimings.Coin, target);
	}
}

public	void	ApplyGetSmallCoin(int index, PLBtlUnit target)
{
	StageInfo stageInfo = Director.GameData.GetMissionStageInfo();
	// A small coin is worth the stage coin value. A bit is set only for indexes 1 to 48, but the
	// counters change for any index.
	int value = (int)stageInfo.Coin;

	ApplyGetCoin(value, target);

	SmallCoinCount++;

	if (index > 0 && index <= (int)CoinMap.SmallMax) {
		CoinBits |= (1UL << ((int)CoinMap.SmallOrigin + (index - 1)));
	}

	// Lowering the wave's remaining coins can complete the CoinComplete challenge or end a bonus
	// wave.
	CoinsInTheWave -= value;
	ChallengeCheck();
}

public	void	ApplyGetBigCoin(int index, PLBtlUnit target)
{
	StageInfo stageInfo = Director.GameData.GetMissionStageInfo();
	// A big coin is worth five times the stage coin value, matching the sum made in ApplyWaveInit.
	int value = (int)stageInfo.Coin * 5;

	ApplyGetCoin(value, target);

	BigCoinCount++;

	if (index > 0 && index <= (int)CoinMap.BigMax) {
		CoinBits |= (1UL << ((int)CoinMap.BigOrigin + (index - 1)));
	}

	CoinsInTheWave -= value;
	ChallengeCheck();	
}

public	void	ApplyGetExpItem()
{
	ExpItem++;
}

public	void	ApplyGetDropItem()
{
	DropItem++;
}

public	void	ApplyGetTreasure()
{
	IsTreasureDrop = true;
	// Makes the treasure icon fully visible by setting its sprite colour to white.
	_objects[(int)ObjectIndex.TreasureIcon].GetComponent<SpriteRenderer>().color = Color.white;
}

public	void	ApplyContinue()
{
	ContinueCount++;

	StageInfo stageInfo = Director.GameData.GetMissionStageInfo();
	// Sets Turn one above the stage's turn count, so a following ApplyTurnNext brings it back to
	// that count.
	Turn = (int)stageInfo.TurnNum + 1;

	foreach (var item in PartyUnits) {
		item.Respawn();
	}
}

public	void	ApplyChangeGameSpeed(float gameSpeed, float timer)
{
	// The speed applies until the timer, counted in real time by Update, runs out.
	_gameSpeedValue = gameSpeed;
	_gameSpeedTimer = timer;
}

public	void	ApplyGetRaidCoin()
{
	RaidCoinCount++;
}

public	void	ApplyGetRaidExpr()
{
	RaidExprCount++;
}





public	void	ApplyUnitAdd(PLBtlUnit unit)
{
	// Dispatches by role, checked in the order party, enemy, spawn. A unit matching none is
	// ignored.
	if (unit.IsPartyMonster) {
		ApplyPartyAdd(unit);
	}
	else if (unit.IsEnemyMonster) {
		ApplyEnemyAdd(unit);
	}
	else if(unit.IsSpawn) {
		ApplyUnitSpawn(unit);
	}
}


public	void	ApplyPartyAdd(PLBtlUnit unit)
{
	if(! unit.IsPartyMonster) {
		return;
	}

	_units.Add(unit);

	// Clears the cache so the next PartyUnits read includes the new unit.
	_partyUnits = null;	// リストキャッシュをクリア
}


public	void	ApplyUnitDamaged(PLBtlUnit damagedUnit, int value)
{
	// Any party damage fails NoDamage for this wave. Enemy damage is added to the mission report,
	// the turn total and, for a boss, BossDamage.
	if (damagedUnit.IsPartyMonster) {
		IsDamaged = true;
	}
	else if (damagedUnit.IsEnemyMonster) {
		// Treasure enemies are recorded under wave 0 in the report, whatever the current wave.
		int waveIdx = damagedUnit.IsTreasure ? 0 : WaveAt;
		EndBattleRequest.KillEnemy enemy = Director.GameData.MissionReport.EnemyAt(waveIdx, damagedUnit.PopId);
		if (enemy != null) {
			enemy.Damage += value;
		}

		DamageInTurn += value;

		if (damagedUnit.IsBoss) {
			BossDamage += value;
		}
	}
}

public	void	ApplyEnemyAdd(PLBtlUnit unit)
{

	if(! unit.IsEnemyMonster) {
		return;
	}

	// Each enemy added raises DefeatMax, the total that the challenge checks and DefeatLast
	// compare against.
	DefeatMax++;

	_units.Add(unit);

	// リストキャッシュをクリア
	ApplyEnemyClear();

}


public	void	ApplyEnemyClear()
{
	// リストキャッシュをクリア
	EnemyUnits = null;	
}

public	void	ApplyPartyDead(PLBtlUnit deadUnit, PLBtlUnit killUnit = null)
{
	if (!deadUnit.IsPartyMonster)
		return;

	// Sums or drops a second result the same way as ApplyIncChain.
	var lsResults = CheckLeaderSkillExecUnit(LeaderSkill.ExecTimings.Dead, deadUnit);
	if (lsResults != null) {
		if (lsResults.Count == 2) {
			if (lsResults[0].LeaderSkillId == lsResults[1].LeaderSkillId) {
				lsResults[0].LeaderSkillEffectValue += lsResults[1].LeaderSkillEffectValue;
			}
			lsResults.RemoveAt(1);
		}

		for (int lsResultsCount = 0; lsResultsCount < lsResults.Count; lsResultsCount++) {
			foreach (var leaderUnit in lsResults[lsResultsCount].TargetUnits) {
				ApplyExplosion(lsResults[lsResultsCount].ExecUnit, leaderUnit, lsResults[lsResultsCount].LeaderSkillId, lsResults[lsResultsCount].LeaderSkillEffectType, lsResults[lsResultsCount].LeaderSkillEffectValue);
			}
		}
	}

	// The enemy check returns an empty list, so this has no effect.
	CheckEnemyLeaderSkillExecUnit(LeaderSkill.ExecTimings.Kill, killUnit);
}

public	void	ApplyEnemyDead(PLBtlUnit deadUnit, PLCmdParam damageCommand, PLBtlUnit killUnit = null)
{
	if (!deadUnit.IsEnemyMonster)
		return;

	GameData gameData = Director.GameData;

	// As in ApplyUnitDamaged, treasure kills are reported under wave 0.
	int waveIdx = deadUnit.IsTreasure ? 0 : WaveAt;
	EndBattleRequest.KillEnemy enemy = gameData.MissionReport.EnemyAt(waveIdx, deadUnit.PopId);
	if (enemy != null) {
		enemy.Kill = gv.KillEnemy.Kill;
	}

	WaveGroup waveGroup		= gameData.GetMissionWaveAt(WaveAt);
	gv.ChallengeType cType	= waveGroup.ChallengeType;
	long cValue				= waveGroup.ChallengeNum;

	DefeatCount++;

	// A kill of the challenge's pop id is noted. For TargetLast it also opens a one-third-second
	// window that lets it count as the last kill.
	if (deadUnit.PopId == cValue) {
		DefeatTarget = true;
		if (cType == gv.ChallengeType.TargetLast) {
			DefeatTimer = 1.0f/3.0f;
		}
	}

	if (deadUnit.IsBoss) {
		DefeatBoss = true;
	}

	// For TargetFirst, the first non-treasure kill is recorded and a one-third-second window
	// opens. If the target dies inside that window, Defeat1st becomes the target, so
	// near-simultaneous kills still count.
	if (!deadUnit.IsTreasure) {
		if (cType == gv.ChallengeType.TargetFirst) {
			if (Defeat1st < 0) {
				Defeat1st = deadUnit.PopId;
				DefeatTimer = 1.0f/3.0f;
			}
			else if (DefeatTimer > Single.Epsilon && DefeatTarget) {
				Defeat1st = (int)cValue;
			}
		} else if(Defeat1st < 0) {
			Defeat1st = deadUnit.PopId;
		}
	}

	// While a treasure remains, the last non-treasure kill comes when DefeatCount reaches
	// DefeatMax - 1. Example: 4 enemies including 1 treasure give last at the third kill.
	if (DefeatLast < 0) {
		if (TreasureExists() && !deadUnit.IsTreasure) {
			if (DefeatCount >= (DefeatMax - 1)) {
				DefeatLast = deadUnit.PopId;
			}
		}
		else if (DefeatCount >= DefeatMax) {
			DefeatLast = deadUnit.PopId;
		}

		if (DefeatLast >= 0) {
			// マルチ対応
			if (cType == gv.ChallengeType.TargetLast && DefeatTarget && DefeatTimer > Single.Epsilon) {
				DefeatLast = (int)cValue;
			}
		}
	}

	if (deadUnit.IsBoss && damageCommand.IsWeakIntersect) {
		DefeatBossWithWeak = true;
	}

	// Tap, chain and attack kills are counted separately. The matching ...Last flag is set only
	// when the dead unit is a boss.
	if (damageCommand.Sequence.DamageType == PLObject.DamageTypes.Tap) {
		DefeatWithTap++;

		if (deadUnit.IsBoss) {
			DefeatLastWithTap = true;
		}
	}
	else if (damageCommand.Sequence.DamageType == PLObject.DamageTypes.Chain) {
		DefeatWithChain++;

		if (deadUnit.IsBoss) {
			DefeatLastWithChain = true;
		}
	}
	else if (damageCommand.Sequence.DamageType == PLObject.DamageTypes.Attack) {
		DefeatWithAttack++;

		if (deadUnit.IsBoss) {
			DefeatLastWithAttack = true;
		}
	}

	if (damageCommand.Spawner.IsAssistant) {
		DefeatWithAssistant++;
	}
	if (damageCommand.Spawner.IsHuge) {
		DefeatWithHuge++;
	}

	ChallengeCheck();

	// Leader skill triggers here run only when a party unit made the kill.
	if ((killUnit != null) && killUnit.IsPartyMonster) {
		CheckLeaderSkillExecUnit(LeaderSkill.ExecTimings.Kill, killUnit);

		var lsResults = CheckEnemyLeaderSkillExecUnit(LeaderSkill.ExecTimings.Dead, deadUnit);
		if (lsResults != null) {
			for (int lsResultsCount = 0; lsResultsCount < lsResults.Count; lsResultsCount++) {
				foreach (var leaderUnit in lsResults[lsResultsCount].TargetUnits) {
					ApplyExplosion(lsResults[lsResultsCount].ExecUnit, leaderUnit, lsResults[lsResultsCount].LeaderSkillId, lsResults[lsResultsCount].LeaderSkillEffectType, lsResults[lsResultsCount].LeaderSkillEffectValue);
				}
			}
		}
	}
}

public	void	ApplyDefeat(PLBtlUnit defeatedUnit)
{
	if (defeatedUnit == null) {
		return;		
	}

	if (!defeatedUnit.IsEnemyMonster) {
		return;
	}

	GameData gameData = Director.GameData;

	int waveIdx = defeatedUnit.IsTreasure ? 0 : WaveAt;
	// Non-treasure enemies get their remaining Hp added to the report's damage before the unit is
	// defeated.
	EndBattleRequest.KillEnemy enemy = gameData.MissionReport.EnemyAt(waveIdx, defeatedUnit.PopId);
	if (enemy != null && !defeatedUnit.IsTreasure) {
		enemy.Damage += defeatedUnit.Hp;
		enemy.Kill = gv.KillEnemy.Kill;
	}

	defeatedUnit.ApplyDefeat();
}

public void ApplyTreasureEscape()
{
	// An escaped treasure counts as a defeat, so DefeatCount can still reach DefeatMax.
	DefeatCount++;
	ChallengeCheck();
}

public	void	ApplyUnitSpawn(PLBtlUnit unit)
{
	if (!unit.IsSpawn)
		return;

	// Dictionary.Add throws if the same instance is added twice.
	_spawns.Add(unit.GetInstanceID(), unit);
}

public	void	ApplyDrop(PLObjUnit spawner, BattleDrops.Types type, int index, int value = 0)
{
	var instance = Instantiate(_prefabs[(int)PrefabIndex.Drop]) as GameObject;

	BattleDrops drop = instance.GetComponent<BattleDrops>();

	drop.Type = type;
	drop.Index = index;
	drop.Value = value;

	Vector3 p = spawner.transform.position;
	
	// Even indexes shift right and odd indexes shift left by up to 0.25, so neighbouring drops
	// spread apart. They also rise 0.375 to 0.875 above the spawner.
	p.x += MathHelper.GenRand(0.0f, 0.25f) * ((index & 1) == 0 ? 1.0f : -1.0f);

	const float yMin = 0.375f;
	const float yMax = 0.875f;
	p.y += MathHelper.GenRand(yMin, yMax);

	instance.transform.position = p;
}


public	BattleHpNumber	ApplyPopHpNumber(Vector3 p, BattleHpNumber.Types type, int value)
{
	GameObject obj = Instantiate(_prefabs[(int)PrefabIndex.HpNumber]) as GameObject;

	BattleHpNumber num = obj.GetComponent<BattleHpNumber>();
	num.Value = value;
	num.Type = type;

	// A fixed z keeps the number in front of units.
	p.z = -2.0f;
	obj.transform.position = p;

	return num;
}

public	BattleHpNumber	ApplyPopHpNumber(PLBtlUnit unit, BattleHpNumber.Types type, int value)
{
	// Uses the unit's overhead anchor when there is one, otherwise the unit's own position.
	GameObject obj = unit.OverheadObject;
	if (obj == null) {
		obj = unit.gameObject;
	}

	return ApplyPopHpNumber(obj.transform.position, type, value);
}

public	GameObject	ApplyPopCritical(Vector3 p)
{
	GameObject obj = Instantiate(_prefabs[(int)PrefabIndex.Critical]) as GameObject;

	// Slightly nearer than HP numbers (-2.5 against -2.0).
	p.z = -2.5f;
	obj.transform.position = p;

	return obj;
}

public	PLBtlUnit	ApplyExplosion(PLBtlUnit leader, PLBtlUnit owner, gv.LeaderSkillId lsId, string lsEffect, float ratio)
{
	string execEffectType = lsEffect;
	int execElement = owner.Element;
	// For Explo_Dead the effect name has character 6 replaced by the dead owner's element digit,
	// so the effect string needs at least 10 characters and the element must be 0 to 9. Other
	// skills use the leader's element.
	if (lsId == gv.LeaderSkillId.Explo_Dead) {
		char[] charTable = "0123456789".ToCharArray();
		execEffectType = lsEffect.Substring(0, 6) + charTable[execElement] + lsEffect.Substring(7, 3);
	}
	else {
		execElement = leader.Element;
	}

	GameObject prefab = _assetsPool.GetMonsterPrefab(execEffectType);
	if (prefab == null) {
		return null;
	}
	
	PLBtlUnit unit = owner.ApplySpawn(prefab, null, false);
	if (unit == null) {
		return null;
	}

	GameHelper.SetLayerToAllGameObjects(unit.gameObject, owner.gameObject.layer);

	unit.transform.position		= owner.transform.position;
	unit.IsStandalone			= false;
	unit.IsAlive				= true;
	unit.IsActive				= true;
	unit.IsSpawned				= true;
	// The spawned unit is its own Spawner and copies the owner's parameters, then gets the chosen
	// element.
	unit.Spawner				= unit;
	unit.Controller				= owner.Controller;
	unit.CopyParam(owner);
	unit.Element				= execElement; 

	// Every intersect command under the attack sequence takes the given ratio; null is returned
	// when no prefab or spawn was produced.
	PLSeqCtrl seqCtrl = unit.ApplyRequestSequence(PLBtlUnit.SkillAttack);
	if (seqCtrl != null) {
		PLCmdIntersect[] commands = seqCtrl.GetComponentsInChildren<PLCmdIntersect>();
		foreach (var item in commands) {
			item.Ratio = ratio;
		}
	}

	return unit;
}

public	float		GetZOffset(string key, float defaultValue = 0.0f)
{
	float value = 0.0f;
	// Unknown keys fall back to defaultValue.
	if (!_zOffsets.TryGetValue(key, out value)) {
		value = defaultValue;
	}

	return value;
}

public	int		GetComboRatio(int comboCount)
{
	int m = comboCount;

	// Counts of 0 or 1 give 100.
	if (m <= 1) {
		return 100;
	}

	// The value rises from about 1.01 toward 3 as the combo grows. Example: m = 9 gives 2 * 0.06 +
	// 1 = 1.12, and floor(112.5) = 112; m = 2 gives 101; the result stays below 301.
	float V = 2.0f * Mathf.Pow(0.06f, Mathf.Pow(0.92f, (float)m - 9.0f)) + 1.0f;
	return Mathf.FloorToInt((V + 0.005f) * 100);
}



// ----------------------------------------------------------------------------

public	void	SetInterruptTurnData(BattleInterruptRecord.InterruptTurnData turnData)
{
	// Restores turn, coin, item and defeat state from a saved record; a null record changes
	// nothing. ComboCount is not restored.
	if (turnData == null) {
		return;
	}

	Turn = turnData.Turn;
	WaveTurn = turnData.WaveTurn;
	PastTurn = turnData.PastTurn;
	AwayTurn = turnData.AwayTurn;
	WaveAt = turnData.WaveAt;

	ContinueCount = turnData.ContinueCount;

	CoinBits = turnData.CoinBits;
	Coin = turnData.Coin;
	SmallCoinCount = turnData.SmallCoinCount;
	BigCoinCount = turnData.BigCoinCount;
	ExpItem = turnData.ExpItem;
	IsTreasureDrop = turnData.IsTreasureDrop;
	DropItem = turnData.DropItem;

	ComboMax = turnData.ComboMax;
	ComboTotal = turnData.ComboTotal;
	ChainTotal = turnData.ChainTotal;

	IsChallengeCleared = turnData.IsChallengeCleared;
	IsDamaged = turnData.IsDamaged;
	IsItemUsed = turnData.IsItemUsed;

	CoinsInTheWave = turnData.CoinsInTheWave;

	// DefeatMax is not taken from the record. It starts at 0 and is raised only by later
	// ApplyEnemyAdd calls.
	DefeatMax = 0;
	DefeatCount = turnData.DefeatCount;
	DefeatBoss = turnData.DefeatBoss;
	Defeat1st = turnData.Defeat1st;
	DefeatLast = turnData.DefeatLast;
	DefeatBossWithWeak = turnData.DefeatBossWithWeak;
	DefeatLastWithAttack = turnData.DefeatLastWithAttack;
	DefeatLastWithTap = turnData.DefeatLastWithTap;
	DefeatLastWithChain = turnData.DefeatLastWithChain;
	DefeatWithAttack = turnData.DefeatWithAttack;
	DefeatWithTap = turnData.DefeatWithTap;
	DefeatWithChain = turnData.DefeatWithChain;
	DefeatWithAssistant = turnData.DefeatWithAssistant;
	DefeatWithHuge = turnData.DefeatWithHuge;

	// Replaces all slots, so the slot count follows the record rather than the 10 set in the
	// constructor.
	_popItems.Clear();
	foreach (int id in turnData.PopItems) {
		_popItems.Add(id);
	}
}

public	void	SetInterruptMonsterData(BattleInterruptRecord.InterruptTurnData data)
{
	if (data == null) {
		return;
	}

	// Party records are matched by position, so data.PartyUnits must hold at least as many
	// entries, in the same order as PartyUnits.
	int i = 0;
	foreach (var item in PartyUnits) {
		var rec = data.PartyUnits[i];

		item.RawParam.HpRatio = rec.HpRatio;
		item.RawParam.Hp = rec.Hp;
		item.RawParam.OffenceRatioBase = rec.OffenceRatioBase;
		item.RawParam.OffenceRatioWave = rec.OffenceRatioWave;
		item.RawParam.OffenceRatioTurn = rec.OffenceRatioTurn;
		item.RawParam.TapRatio = rec.TapRatio;
		item.RawParam.ChainRatio = rec.ChainRatio;

		item.IsSpawned = rec.IsSpawned;
		item.IsActive = rec.IsActive;
		item.IsFlipped = rec.IsFlipped;
		item.AIBrink = rec.AIBrink;
		
		item.transform.position = rec.PartyTrans;

		item.IsAlive = !item.IsDefeated;

		i++;
	}

	foreach (var item in EnemyUnits) {
		var unit = item;

		// Enemies are matched by PopId; an enemy with no record keeps its current state.
		var rec = data.EnemyUnits.Find( delegate(BattleInterruptRecord.EnemyUnitData find) { 
			return find.PopId == unit.PopId;
		});
		if (rec == null) {
			continue;
		}

		unit.Hp = rec.Hp;
		unit.transform.position = rec.EnemyTrans;
		unit.IsFlipped = rec.IsFlipped;
		unit.AIBrink = rec.AIBrink;
		unit.IsActive = !rec.IsEscaped;

		// IsAlive is derived last, from the defeat state.
		unit.IsAlive = !unit.IsDefeated;
	}
}

/// <summary>
/// One parsed leader skill definition: its effect, when it fires, when it resets, and its target
/// list.
/// </summary>
public class LeaderSkill
{
	public enum ExecTimings
	{
		None,
		Stage,
		Wave,
		Turn,
		Dead,
		Coin,
		Combo,
		Chain,
		Kill,
	}

	public enum ResetTimings
	{
		None,
		Stage,
		Wave,
		Turn,
	}

	/// <summary>
	/// Some effects read these by their offset from a base member, so reordering members changes
	/// which element, type or tap skill they select.
	/// </summary>
	public enum Targets
	{
		None,
		PartyAll,
		EnemyAll,
		EF,
		EW,
		ET,
		EL,
		ED,
		TyA,
		TyP,
		TyCo,
		TyCh,
		T1,
		T2,
		T3,
		T4,
		T5,
		T6,
		T7,
		T8,
		T9,
		Com3T,
		Com5T,
		Com10T,
		Com10O,
		Com20O,
		Com30O,
	}

	public enum Effects
	{
		None,
		AtkUpE,
		AtkUpE2,
		HpUpE,
		HpUpE2,
		AtkUpTy,
		HpUpTy,
		AtkUpT2,
		AtkUpT3,
		AtkUpUpTo4,
		HpUpUpTo4,
		AtkUpTurnAll,
		HpRecTurnAll,
		AtkHpTurnAll,
		ExploDead,
		HpRecCoin,
		AtkUpComboTimes,
		HpRecComboOver,
		ExploChain2E,
		ExploChain3E,
		ExploChain4E,
		AtkUpKill,
		HpRecKill,
	}

	public Effects Effect;

	public ExecTimings ExecTiming;

	public ResetTimings ResetTiming;

	public List<Targets> TargetList = new List<Targets>();

}

/// <summary>
/// One leader skill activation: the unit that ran it, the effect data copied from its monster data,
/// and the units it affected.
/// </summary>
public class LeaderSkillResult
{
	public gv.LeaderSkillId LeaderSkillId;

	public string LeaderSkillName;
	public string LeaderSkillDescription;
	public string LeaderSkillEffectType;
	public string LeaderSkillEffectType2;
	public string LeaderSkillEffectType3;
	public int LeaderSkillEffectValue;

	public PLBtlUnit ExecUnit;

	public List<PLBtlUnit> TargetUnits;
}


/// <summary>
/// Bit layout of CoinBits: 48 small-coin bits from bit 0, then 15 big-coin bits from bit 48.
/// </summary>
public enum CoinMap
{
	SmallOrigin		= 0,
	SmallMax		= 48,
	BigOrigin		= 48,
	BigMax			= 15,
	Max				= SmallMax + BigMax,
}

/// <summary>
/// Each value is a position in _objects.
/// </summary>
public enum ObjectIndex
{
	CoinIcon		= 0,
	ExprIcon		= 1,
	DropIcon		= 2,
	TreasureIcon	= 3,
	LifeGaugePool	= 4,
	BossGaugeRoot	= 5,
	ChallengeStar	= 6,
	Invalid			= -1,
}

/// <summary>
/// Each value is a position in _prefabs; LifeGaugeFactory depends on UnitLifeGauge being 0.
/// </summary>
public enum PrefabIndex
{
	UnitLifeGauge	= 0,
	BossLifeGauge	= 1,
	HpNumber		= 2,
	Critical		= 3,
	Drop			= 4,
	Max				= 5,
}

public enum SpriteIndex
{
	EnemyIconEnable,
	EnemyIconDisable,
}



//==============================================================================
// Leader Skill

public List<string> LeaderSkillSettings
{
	get { return _leaderSkillSettings; }
}

/// <summary>
/// Writes only when _leaderSkillLogging is on; ForceLog_ always writes.
/// </summary>
private void Log_(string text)
{
	if (_leaderSkillLogging) {
		ForceLog_(text);
	}
}

private void ForceLog_(string text)
{
	GameHelper.Log(text);
}

private PLBtlUnit FindPartyAt_(int index)
{
	// Finds by UnitIndex, not by list position, and returns null when no unit has that index.
	return PartyUnits.Find(delegate(PLBtlUnit item) {
		return item.UnitIndex == index;
	});
}

public void LeaderSkillInit(List<string> settings)
{
	_leaderSkillSettings = settings;

	foreach (var items in _leaderSkillSettings)
	{
		// Each entry holds space-separated tokens: skill id, effect, exec timing, reset timing,
		// and a comma-separated target list. Each name must match an enum member, or Enum.Parse
		// throws.
		string[] tokens = items.Split(' ');
		for (int i = 0; i < tokens.Length; i++) {
			tokens[i] = tokens[i].Trim();
		}

		gv.LeaderSkillId lsId = (gv.LeaderSkillId)Enum.Parse(typeof(gv.LeaderSkillId), tokens[0]);

		LeaderSkill lsData = new LeaderSkill();

		lsData.Effect = (LeaderSkill.Effects)Enum.Parse(typeof(LeaderSkill.Effects), tokens[1]);
		lsData.ExecTiming = (LeaderSkill.ExecTimings)Enum.Parse(typeof(LeaderSkill.ExecTimings), tokens[2]);
		lsData.ResetTiming = (LeaderSkill.ResetTimings)Enum.Parse(typeof(LeaderSkill.ResetTimings), tokens[3]);

		// Targets must be separated by commas with no spaces, since the whole list is one token.
		string[] targets = tokens[4].Split(',');
		for (int i = 0; i < targets.Length; i++) {
			lsData.TargetList.Add((LeaderSkill.Targets)Enum.Parse(typeof(LeaderSkill.Targets), targets[i]));
		}

		// Dictionary.Add throws on a repeated id, including when this method runs a second time.
		_leaderSkill.Add(lsId, lsData);
	}

	foreach (KeyValuePair<gv.LeaderSkillId, LeaderSkill> items in _leaderSkill) {
		Log_(items.Key.ToString());
		Log_(items.Value.Effect.ToString());
		Log_(items.Value.ExecTiming.ToString());
		Log_(items.Value.ResetTiming.ToString());
		Log_("TargetList:" + items.Value.TargetList.Count);
		for (int i = 0; i < items.Value.TargetList.Count; i++) {
			Log_("  " + items.Value.TargetList[i]);
		}
	}
}

/// <summary>
/// These wrappers pass a target unit, combo count or chain count through to the shared check; the
/// values they leave out default to null or 0.
/// </summary>
public List<LeaderSkillResult> CheckLeaderSkillExec(LeaderSkill.ExecTimings exect)
{
	return CheckLeaderSkillExecParam(exect);
}

public List<LeaderSkillResult> CheckLeaderSkillExecUnit(LeaderSkill.ExecTimings exect, PLBtlUnit tagunit)
{
	return CheckLeaderSkillExecParam(exect, tagunit);
}

public List<LeaderSkillResult> CheckLeaderSkillExecCombo(LeaderSkill.ExecTimings exect, int combonum)
{
	int cnum = combonum;//処理系に当たるので、外部で処理しないようにここで使用(0 が初回)
	return CheckLeaderSkillExecParam(exect, null, cnum);
}

public List<LeaderSkillResult> CheckLeaderSkillExecChain(LeaderSkill.ExecTimings exect, int chainnum)
{
	int chinnum = chainnum;//処理系に当たるので、外部で処理しないようにここで使用
	return CheckLeaderSkillExecParam(exect, null, 0, chinnum);
}

public List<LeaderSkillResult> CheckLeaderSkillExecParam(LeaderSkill.ExecTimings exect, PLBtlUnit tagunit = null, int combonum = 0, int chainnum = 0)
{
	// Returns null when neither the leader nor the assistant has a skill for this timing, so
	// callers must handle null.
	List<PLBtlUnit> execunits = LeaderSkillGetExecUnit(exect);

	if (execunits == null) {
		return null;
	}

	return LeaderSkillExec(execunits, tagunit, combonum, chainnum);
}

private List<PLBtlUnit> LeaderSkillGetExecUnit(LeaderSkill.ExecTimings exect)
{
	int leaderNumber = -1;//リーダー存在無しを-1にする
	int friendNumber = -1;//フレンドリーダー存在無しを-1にする

	// The leader is the party unit with UnitIndex 0. It must exist, since IsLeaderSkillExecUnit
	// reads it without a null check.
	PLBtlUnit partyunit = FindPartyAt_(0);
	if (IsLeaderSkillExecUnit(partyunit, exect)) {
		leaderNumber = 0;
	}

	partyunit = PartyUnits.Find(delegate(PLBtlUnit item) {
		const bool q = true;
		return item.IsAssistant == q;
	});

	if (partyunit != null) {
		if (IsLeaderSkillExecUnit(partyunit, exect)) {
			friendNumber = partyunit.UnitIndex;
		}
	}

	// Collects the leader and the assistant when they qualify. An unqualified slot stays -1 and
	// matches no unit.
	List<PLBtlUnit> execunits = 
		PartyUnits.FindAll(
			delegate(PLBtlUnit item) { return (item.UnitIndex == leaderNumber || item.UnitIndex == friendNumber); }
			);

	if (execunits.Count == 0) {
		return null;
	}

	return execunits;
}

private LeaderSkill GetLeaderSkill(string leaderSkillId, bool isEnemy)
{
	LeaderSkill lsData = null;
	// The monster's id string is parsed as an integer and cast to the enum. An id missing from the
	// table leaves lsData null.
	_leaderSkill.TryGetValue( (gv.LeaderSkillId)Int32.Parse(leaderSkillId), out lsData);

	// For enemies, the shared stored definition is changed in place: PartyAll and EnemyAll swap
	// and Stage becomes Wave. The change stays for later lookups.
	if (lsData != null && isEnemy) {
		if (lsData.TargetList.Count > 0) {
			for (int i = 0; i < lsData.TargetList.Count; i++) {
				switch (lsData.TargetList[i]) {
				case LeaderSkill.Targets.PartyAll:
					lsData.TargetList[i] = LeaderSkill.Targets.EnemyAll;
					break;
				case LeaderSkill.Targets.EnemyAll:
					lsData.TargetList[i] = LeaderSkill.Targets.PartyAll;
					break;
				}
			}

		}
		if (lsData.ExecTiming == LeaderSkill.ExecTimings.Stage) {
			lsData.ExecTiming = LeaderSkill.ExecTimings.Wave;
		}
	}

	return lsData;
}

private bool IsLeaderSkillExecUnit(PLBtlUnit unit, LeaderSkill.ExecTimings exect)
{
	// A unit without a leader skill id never triggers; its index is logged.
	if (unit.MonsterData.LeaderSkillId == null) {
		Log_("unit:" + unit.UnitIndex + " LeaderSkillId == NULL");
		return false;
	}

	LeaderSkill lsData = GetLeaderSkill(unit.MonsterData.LeaderSkillId, false);
	if (lsData == null) {
		return false;
	}

	if (lsData.ExecTiming == exect) {
		return true;
	}

	return false;
}

/// <summary>
/// Applies each unit's leader skill to the matching party units and records one result per unit
/// that affected anyone. Returns null when no result has targets.
/// </summary>
public List<LeaderSkillResult> LeaderSkillExec(List<PLBtlUnit> units, PLBtlUnit compultarget, int combonum, int chainnum)
{
	List<LeaderSkillResult> lsResult = new List<LeaderSkillResult>();

	foreach (var item in units) {
		LeaderSkill lsData = GetLeaderSkill(item.MonsterData.LeaderSkillId, false);
		if (lsData == null) {
			continue;
		}

		if (item.MonsterData.LeaderSkillEffectValue == null) {
			continue;
		}

		// The same text gives a fraction for stat growth ("50" gives 0.5) and an integer for the
		// result's effect value, so it must be an integer string.
		float lsValue = float.Parse(item.MonsterData.LeaderSkillEffectValue) / 100.0f;

		LeaderSkillResult s = new LeaderSkillResult();

		s.ExecUnit = item;
		s.LeaderSkillId = (gv.LeaderSkillId)Int32.Parse(item.MonsterData.LeaderSkillId);

		s.LeaderSkillName = item.MonsterData.LeaderSkillName;
		s.LeaderSkillDescription = item.MonsterData.LeaderSkillEffectName;
		s.LeaderSkillEffectType = item.MonsterData.LeaderSkillEffectType;
		s.LeaderSkillEffectType2 = item.MonsterData.LeaderSkillEffectType2;
		s.LeaderSkillEffectType3 = item.MonsterData.LeaderSkillEffectType3;
		s.LeaderSkillEffectValue = Int32.Parse(item.MonsterData.LeaderSkillEffectValue);

		s.TargetUnits = new List<PLBtlUnit>();


		if (lsData.Effect == LeaderSkill.Effects.AtkUpE || lsData.Effect == LeaderSkill.Effects.AtkUpE2) {
			//マルチ対応不要
			//e-1  ターゲット級未使用
			foreach (LeaderSkill.Targets ts in lsData.TargetList) {
				// Element targets map by offset from EF: EF gives 1, EW 2, ET 3, EL 4, ED 5,
				// compared with each unit's Element.
				int eleType = (int)ts - (int)LeaderSkill.Targets.EF + 1;

				var targets = PartyUnits.FindAll( delegate(PLBtlUnit i) {
							return (i.Element == eleType);
						});
				foreach (PLBtlUnit t in targets) {
					//攻撃力（基礎）
					t.ApplyGrowOffenceBase(lsValue);
					s.TargetUnits.Add(t);

					Log_("LeaderSkill " + item.MonsterData.LeaderSkillId + 
						" target:P" + t.UnitIndex + 
						" exec:" + item.UnitIndex +
						" +Ratio:" + lsValue +
						" TotalRatio:" + t.OffenceRatio +
						" Offence:" + t.Offence
					);
				}
			}
		}
		else if (lsData.Effect == LeaderSkill.Effects.HpUpE || lsData.Effect == LeaderSkill.Effects.HpUpE2) {
//			マルチ対応不要
//			e-2
			foreach (LeaderSkill.Targets ts in lsData.TargetList) {
				int eleType = (int)ts - (int)LeaderSkill.Targets.EF + 1;

				var targets = PartyUnits.FindAll( delegate(PLBtlUnit i) {
							return (i.Element == eleType);
						});
				foreach (PLBtlUnit t in targets) {
					//体力
					t.ApplyGrowHp(lsValue);
					s.TargetUnits.Add(t);

					Log_("LeaderSkill " + item.MonsterData.LeaderSkillId + 
						" target:P" + t.UnitIndex + 
						" exec:" + item.UnitIndex +
						" +Ratio:" + lsValue +
						" TotalRatio:" + t.HpRatio +
						" HpMax:" + t.HpMax
					);
				}
			}
		}
		else if (lsData.Effect == LeaderSkill.Effects.AtkUpTy) {
			//マルチ対応不要
			//ty-1 //モンスタータイプ指定
			foreach (LeaderSkill.Targets ts in lsData.TargetList) {
				// Type targets map by offset from TyA, TyA gives 1, and are compared with
				// gv.MonsterType.
				int monsType = (int)ts - (int)LeaderSkill.Targets.TyA + 1;

				var targets = PartyUnits.FindAll( delegate(PLBtlUnit i) {
							return (i.MonsterData.Type == (gv.MonsterType)monsType);
						});
				foreach (PLBtlUnit t in targets) {
					//攻撃力（基礎）
					t.ApplyGrowOffenceBase(lsValue);
					s.TargetUnits.Add(t);

					Log_("LeaderSkill " + item.MonsterData.LeaderSkillId + 
						" target:P" + t.UnitIndex + 
						" exec:" + item.UnitIndex +
						" +Ratio:" + lsValue +
						" TotalRatio:" + t.OffenceRatio +
						" Offence:" + t.Offence
					);
				}
			}
		}
		else if (lsData.Effect == LeaderSkill.Effects.HpUpTy) {
//			マルチ対応不要
//			ty-2 //モンスタータイプ指定
			foreach (LeaderSkill.Targets ts in lsData.TargetList) {
				int monsType = (int)ts - (int)LeaderSkill.Targets.TyA + 1;

				var targets = PartyUnits.FindAll( delegate(PLBtlUnit i) {
							return (i.MonsterData.Type == (gv.MonsterType)monsType);
						});
				foreach (PLBtlUnit t in targets) {
					//体力
					t.ApplyGrowHp(lsValue);
					s.TargetUnits.Add(t);

					Log_("LeaderSkill " + item.MonsterData.LeaderSkillId + 
						" target:P" + t.UnitIndex + 
						" exec:" + item.UnitIndex +
						" +Ratio:" + lsValue +
						" TotalRatio:" + t.HpRatio +
						" HpMax:" + t.HpMax
					);
				}
			}
		}
		else if (lsData.Effect == LeaderSkill.Effects.AtkUpT2 || lsData.Effect == LeaderSkill.Effects.AtkUpT3) {
			//マルチ対応不要
			//t2-1 //Tapアビリティ2
			//t2-2 //Tapアビリティ3
			foreach (LeaderSkill.Targets ts in lsData.TargetList) {
				// T1 to T9 map to tap skill ids 1 to 9. Each party unit's TapSkillId must parse as
				// an integer.
				int tapAbilityType = (int)ts - (int)LeaderSkill.Targets.T1 + 1;

				var targets = PartyUnits.FindAll( delegate(PLBtlUnit i) {
							return (Int32.Parse(i.MonsterData.TapSkillId) == tapAbilityType);
						});
				foreach (PLBtlUnit t in targets) {
					//Tap
					t.ApplyGrowTapRatio(lsValue);
					//チェイン
					t.ApplyGrowChainRatio(lsValue);
					s.TargetUnits.Add(t);

					Log_("LeaderSkill " + item.MonsterData.LeaderSkillId + 
						" target:P" + t.UnitIndex + 
						" exec:" + item.UnitIndex +
						" +Ratio:" + lsValue +
						" TotalTapRatio:" + t.TapRatio +
						" TotalChainRatio:" + t.ChainRatio
					);
				}
			}
		}
		else if (lsData.Effect == LeaderSkill.Effects.AtkUpUpTo4) {
//			マルチ対応 //人数対応
//			4人以下の時、4人に有効
			if (PartyUnits.Count <= 4) {
				// Applies only while the party has four or fewer units, and then to every party
				// unit, including ones that no longer exist.
				foreach (var t in PartyUnits) {
					//攻撃力（基礎）
					t.ApplyGrowOffenceBase(lsValue);
					s.TargetUnits.Add(t);

					Log_("LeaderSkill " + item.MonsterData.LeaderSkillId + 
						" target:P" + t.UnitIndex + 
						" exec:" + item.UnitIndex +
						" +Ratio:" + lsValue +
						" TotalRatio:" + t.OffenceRatio +
						" Offence:" + t.Offence
					);
				}
			}

		}
		else if (lsData.Effect == LeaderSkill.Effects.HpUpUpTo4) {
//			マルチ対応 //人数対応
//			4人以下の時、4人に有効
			if (PartyUnits.Count <= 4) {
				foreach (var t in PartyUnits) {
					t.ApplyGrowHp(lsValue);
					s.TargetUnits.Add(t);

					Log_("LeaderSkill " + item.MonsterData.LeaderSkillId + 
						" target:P" + t.UnitIndex + 
						" exec:" + item.UnitIndex +
						" +Ratio:" + lsValue +
						" TotalRatio:" + t.HpRatio +
						" HpMax:" + t.HpMax
					);
				}
			}
			
		}
		else if (lsData.Effect == LeaderSkill.Effects.AtkUpTurnAll) {
//			マルチ対応
//			ターン効果・・・wave開始時にリフレッシュとする
			foreach (var t in PartyUnits) {
				// Turn-all effects skip units that no longer exist and raise the per-wave offence
				// part.
				if (!t.Exists) {
					continue;
				}
				//攻撃力（ターン）
				t.ApplyGrowOffenceWave(lsValue);
				s.TargetUnits.Add(t);

				Log_("LeaderSkill " + item.MonsterData.LeaderSkillId + 
					" target:P" + t.UnitIndex + 
					" exec:" + item.UnitIndex +
					" +Ratio:" + lsValue +
					" TotalRatio:" + t.OffenceRatio +
					" Offence:" + t.Offence
				);
			}
		}
		else if (lsData.Effect == LeaderSkill.Effects.HpRecTurnAll) {
//			マルチ対応
//			ターン効果・・・wave開始時に回復

			foreach (var t in PartyUnits) {
				if (!t.Exists) {
					continue;
				}
				// The healed amount returned is shown as a recover number over the unit.
				int recover = t.ApplyRecoveryWithRatio(lsValue);

				ApplyPopHpNumber(t, BattleHpNumber.Types.Recover, recover);

				s.TargetUnits.Add(t);

				Log_("LeaderSkill " + item.MonsterData.LeaderSkillId + 
					" target:P" + t.UnitIndex + 
					" exec:" + item.UnitIndex +
					" +Ratio:" + lsValue +
					" RecoverHp:" + t.HpMax * lsValue +
					" Hp:" + t.Hp
				);
			}
		}
		else if (lsData.Effect == LeaderSkill.Effects.AtkHpTurnAll) {
//			マルチ対応
//			ターン効果・・・wave開始時に回復

			foreach (var t in PartyUnits) {
				if (!t.Exists) {
					continue;
				}
				//攻撃力（ターン）
				t.ApplyGrowOffenceWave(lsValue);
				int recover = t.ApplyRecoveryWithRatio(lsValue);

				ApplyPopHpNumber(t, BattleHpNumber.Types.Recover, recover);

				s.TargetUnits.Add(t);

				Log_("LeaderSkill " + item.MonsterData.LeaderSkillId + 
					" target:P" + t.UnitIndex + 
					" exec:" + item.UnitIndex +
					" +Ratio:" + lsValue +
					" TotalOffenceRatio:" + t.OffenceRatio +
					" Offence:" + t.Offence +
					" RecoverHp:" + t.HpMax * lsValue +
					" Hp:" + t.Hp
				);
			}
		}
		else if (lsData.Effect == LeaderSkill.Effects.ExploDead) {
//			ターゲットいない場合にクラッシュするので対応する
			if (compultarget == null) {
				// The explosion itself is left to the caller, which spawns it over each recorded
				// target through ApplyExplosion.
				Log_("***LeaderSkill " + item.MonsterData.LeaderSkillId + " NoTarget");		
			}
			else {
				s.TargetUnits.Add(compultarget);

				Log_("LeaderSkill " + item.MonsterData.LeaderSkillId + 
					" target:P" + compultarget.UnitIndex + 
					" exec:" + item.UnitIndex
				);
			}
		}
		else if (lsData.Effect == LeaderSkill.Effects.HpRecCoin || lsData.Effect == LeaderSkill.Effects.HpRecKill) {
//			ターゲットいない場合にエラーが出るので対応する
			if (compultarget == null) {
				Log_("***LeaderSkill " + item.MonsterData.LeaderSkillId + " NoTarget");		
			}
			else {
				// Coin and kill heals act only on the unit passed in; with no unit nothing happens
				// and only a log line is written.
				int recover = compultarget.ApplyRecoveryWithRatio(lsValue);

				ApplyPopHpNumber(compultarget, BattleHpNumber.Types.Recover, recover);

				s.TargetUnits.Add(compultarget);

				Log_("LeaderSkill " + item.MonsterData.LeaderSkillId + 
					" target:P" + compultarget.UnitIndex + 
					" exec:" + item.UnitIndex +
					" +Ratio:" + lsValue +
					" RecoverHp:" + compultarget.HpMax * lsValue +
					" Hp:" + compultarget.Hp
				);
			}
		}
		else if (lsData.Effect == LeaderSkill.Effects.AtkUpComboTimes) {
//			マルチ対応
//			combo系スキル
			int comboBorder = -1;
			foreach (LeaderSkill.Targets ts in lsData.TargetList) {
				switch (ts) {
				case LeaderSkill.Targets.Com3T:
					comboBorder = 3;
					break;
				case LeaderSkill.Targets.Com5T:
					comboBorder = 5;
					break;
				case LeaderSkill.Targets.Com10T:
					comboBorder = 10;
					break;
					default:
						continue;
				}

				// Fires on every multiple of the border. With Com3T, combo 6 fires and combo 7
				// does not; a combo of 0 would also pass.
				if ((combonum % comboBorder) != 0) {
					continue;
				}

				foreach (var t in PartyUnits) {
					if (!t.Exists) {
						continue;
					}
					//攻撃力（ターン） 一時効果
					t.ApplyGrowOffenceTurn(lsValue);
					s.TargetUnits.Add(t);

					Log_("LeaderSkill " + item.MonsterData.LeaderSkillId + 
						" target:P" + t.UnitIndex + 
						" exec:" + item.UnitIndex +
						" +Ratio:" + lsValue +
						" TotalRatio:" + t.OffenceRatio +
						" Offence:" + t.Offence
					);
				}
			}
		}
		else if (lsData.Effect == LeaderSkill.Effects.HpRecComboOver) {
//			マルチ対応
//			combo系スキル
			int comboBorder = -1;
			foreach (LeaderSkill.Targets ts in lsData.TargetList) {
				switch (ts) {
				case LeaderSkill.Targets.Com10O:
					comboBorder = 10;
					break;
				case LeaderSkill.Targets.Com20O:
					comboBorder = 20;
					break;
				case LeaderSkill.Targets.Com30O:
					comboBorder = 30;
					break;
					default:
						continue;
				}

				// Fires only at exactly the border count, so combo 10 triggers Com10O once, and 11
				// does not.
				if (combonum != comboBorder) {
					continue;
				}

				foreach (var t in PartyUnits) {
					if (!t.Exists) {
						continue;
					}
					//体力、ダメージの回復
					int recover = t.ApplyRecoveryWithRatio(lsValue);

					ApplyPopHpNumber(t, BattleHpNumber.Types.Recover, recover);

					s.TargetUnits.Add(t);

					Log_("LeaderSkill " + item.MonsterData.LeaderSkillId + 
						" target:P" + t.UnitIndex + 
						" exec:" + item.UnitIndex +
						" +Ratio:" + lsValue +
						" RecoverHp:" + t.HpMax * lsValue +
						" Hp:" + t.Hp
					);
				}
			}
		}
		else if (lsData.Effect == LeaderSkill.Effects.ExploChain2E ||
				 lsData.Effect == LeaderSkill.Effects.ExploChain3E ||
				 lsData.Effect == LeaderSkill.Effects.ExploChain4E) {
//			チェインアビリティ式
			int chainBorder = -1;
			switch (lsData.Effect) {
			case LeaderSkill.Effects.ExploChain2E:
				chainBorder = 2;
				break;
			case LeaderSkill.Effects.ExploChain3E:
				chainBorder = 3;
				break;
			case LeaderSkill.Effects.ExploChain4E:
				chainBorder = 4;
				break;
			default:
				continue;
			}
			// Fires only when the chain count equals the effect's number. All existing party units
			// become targets for the caller's explosion.
			if (chainnum == chainBorder) {
				//爆発する、全body地点ダメージ
				foreach (var t in PartyUnits) {
					if (!t.Exists) {
						continue;
					}
					s.TargetUnits.Add(t);

					Log_("LeaderSkill " + item.MonsterData.LeaderSkillId + 
						" target:P" + t.UnitIndex + 
						" exec:" + item.UnitIndex
					);
				}
			}
		}
		else if (lsData.Effect == LeaderSkill.Effects.AtkUpKill) {
//			ターゲットいない場合にクラッシュするので対応する
			if (compultarget == null) {
				Log_("***LeaderSkill " + item.MonsterData.LeaderSkillId + " NoTarget");		
			}
			else {
//			マルチ対応
//			敵をkillしたら攻撃力変化式
				//攻撃力（基礎）
				compultarget.ApplyGrowOffenceBase(lsValue);
				// Raises base offence of only the killing unit.
				s.TargetUnits.Add(compultarget);

				Log_("LeaderSkill " + item.MonsterData.LeaderSkillId + 
					" target:P" + compultarget.UnitIndex + 
					" exec:" + item.UnitIndex +
					" +Ratio:" + lsValue +
					" TotalRatio:" + compultarget.OffenceRatio +
					" Offence:" + compultarget.Offence
				);
			}
		}
		// Units whose skill affected no one add no result.
		if (s.TargetUnits.Count > 0) {
			lsResult.Add(s);
		}
	}

	if (lsResult.Count > 0) {
		return lsResult;
	}

	return null;
}



public List<LeaderSkillResult> CheckEnemyLeaderSkillExecParam(LeaderSkill.ExecTimings exect)
{
	return EnemyLeaderSkillExec(exect);
}

public List<LeaderSkillResult> CheckEnemyLeaderSkillExecUnit(LeaderSkill.ExecTimings exect, PLBtlUnit tagunit)
{
	return EnemyLeaderSkillExec(exect, tagunit);
}

public List<LeaderSkillResult> CheckEnemyLeaderSkillExecCombo(LeaderSkill.ExecTimings exect, int combonum)
{
	int cnum = combonum;//処理系に当たるので、外部で処理しないようにここで使用(0 が初回)
	return EnemyLeaderSkillExec(exect, null, cnum);
}

public List<LeaderSkillResult> CheckEnemyLeaderSkillExecChain(LeaderSkill.ExecTimings exect, int chainnum)
{
	int chinnum = chainnum;//処理系に当たるので、外部で処理しないようにここで使用
	return EnemyLeaderSkillExec(exect, null, 0, chinnum);
}

public List<LeaderSkillResult> EnemyLeaderSkillExec(LeaderSkill.ExecTimings exect, PLBtlUnit compultarget = null, int combonum = 0, int chainnum = 0)
{
	// Returns a fresh empty list for every timing, so loops over enemy results run zero times and
	// never get null.
	return new List<LeaderSkillResult>();//敵ではLeaderSkill False、今回はダミー返し
}


}
}
