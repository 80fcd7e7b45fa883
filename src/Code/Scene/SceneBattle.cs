/*
 * Sets up a battle scene and hands it to a sequence of state handlers. Awake runs first: it reads
 * login, session, fast-mode and tutorial state, shares the tutorial flag with _controller and the
 * mission master, and places the UI layout anchors and their tweens from the camera's orthographic
 * height and the screen aspect. Start then reads the mission's stage info from Director.GameData
 * and chooses asset names, music and the starting wave. It initialises the controller's wave and
 * turn, and either restores a stopped battle from the interrupt record or saves a new one. Last it
 * pushes the handlers that load assets and run the battle flow, while the implemented listener
 * interfaces take mission, raid, continue, test monster, tutorial and item replies.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Pluto.Battle;
using Pluto.Engine;
using Pluto.Model;
using Pluto.Network.DB;
using Pluto.Gatsha;

public partial class SceneBattle: SceneStageLoaderBase, Pluto.Network.ContinueMissionListener.IEventListener, Pluto.Network.EndMissionListener.IEventListener, Pluto.Network.EndRaidListener.IEventListener, Pluto.Network.GetTestMonsterListener.IEventListener, Pluto.Network.TutorialListener.IEventListener, Pluto.Network.DB.IGetItemListener
{
	private const float BOUNCE_MUL  = 4f;

	/// <summary>
	/// Scale factor of 0.01 that Awake multiplies into the UI normalisation, so a UIHeight of 640
	/// gives a scale of exactly 0.01.
	/// </summary>
	private const float _uiScale = 1f * 0.01f;

	/// <summary>
	/// PlayerPrefs key holding _autoTimeIndex; Awake reads it with a default of 1 when the key has
	/// never been written.
	/// </summary>
	private const string _fastModePref = "Battle.FastMode";

	[SerializeField] private bool _isEditorMode;
	[SerializeField] private bool _isDebug;
	/// <summary>
	/// Copy of Director.IsLoggedIn taken at the start of Awake; when true, debug mode is switched
	/// off and the controller gets a session id.
	/// </summary>
	private bool _isLoggedIn; // ä¸è¦
	/// <summary>
	/// The inspector value can force tutorial mode on; Awake only ever raises it from game data,
	/// never clears it, then copies it to the controller and the mission master.
	/// </summary>
	[SerializeField] private bool _isTutorial; // è¦æ¤è¨
	private int _tutorialPhase; // ä¸è¦
	private bool _treasureExists; // ä¸è¦

	// ä»¥ä¸ãã¨ãã-debugãªãã·ã§ã³-å½±é¿ç¯å²ã¯å¤§ããç¡ãå¯èã æ±ç¨æ§ã¯ãªãã®ã§ãã«ã¹ã¿ã ããã«å·¥å¤«
	[SerializeField] private string _debugAreaId = "1"; // ã¨ãªã¢ID
	[SerializeField] private string _debugStageId = "1"; // ã¹ãã¼ã¸ID
	[SerializeField] private int    _debugDifficulty = 1; // é£æåº¦
	[SerializeField] private string _bgmNormal = "bgm_battle_01_normal"; // éåBGM
	[SerializeField] private string _bgmTreasure = "bgm_battle_01_bonus"; // å®ç®BGM
	[SerializeField] private string _bgmBoss = "bgm_battle_01_boss"; // ãã¹BGM
	/// <summary>
	/// Index of the first wave to play; Start resets it to 0 and then moves it from tutorial
	/// progress or from a resumed interrupt record.
	/// </summary>
	[SerializeField] private			int  _startWaveAt;											// ã¦ã§ã¼ã–
	[SerializeField] private List<string> _debugParams = new List<string>(); // [emu|å¦ç¿|å®ç®|ãã¹ãã³ã¹ã¿ã¼][ãµãã¼ãã¨ã£ã¯ãªãã¯ãªãæå ±]
	// ä»¥ä¸ãã¨ãã-debugãªãã·ã§ã³-å½±é¿ç¯å²ã¯å¤§ããç¡ãå¯èã æ±ç¨æ§ã¯ãªãã®ã§ãã«ã¹ã¿ã ããã«å·¥å¤«
	[SerializeField] private bool ______________________________sceneBattleDebugClose = false;

	private UnityEngine.GameObject _goUnits;
	private UnityEngine.GameObject _goGoods;

	[SerializeField] private GameObject _goUIRoot;
	[SerializeField] private GameObject _goUIBall;
	[SerializeField] private GameObject _goLayoutLT;
	[SerializeField] private GameObject _goLayoutRT;
	[SerializeField] private GameObject _goLayoutLB;
	[SerializeField] private GameObject _goLayoutCB;
	[SerializeField] private GameObject _goLayoutRB;
	[SerializeField] private GameObject _goLayoutPause;
	[SerializeField] private GameObject _goUITips;

	[SerializeField] private GameObject _weakPrefab;
	/// <summary>
	/// Holds the units, wave and turn counters and the lock-on target; the unit, count and lock-on
	/// properties below read and write straight through to it.
	/// </summary>
	[SerializeField] private BattleController _controller;
	[SerializeField] private AssetsController _assetsPool;
	[SerializeField] private BattleCamera _camera;
	[SerializeField] private BattleShadeUI _shadeUI;
	private PLBtlUnit _player;
	private PLBtlUnit _ball;
	private PLBtlUnit _autoCollider;
	private BattleChangeBall _ballNext;
	[SerializeField] private BattlePowerGauge _powerGauge;
	[SerializeField] private BattleGuideUI _guideUI;
	[SerializeField] private BattleTurnUI _turnUI;
	[SerializeField] private BattleComboUI _comboUI;
	[SerializeField] private BattleChallengeUI _challengeUI;
	[SerializeField] private BattleStageEffect _stageEffect;


	[SerializeField] private BattleFastModeUI _fastModeUI;
	[SerializeField] private BattleAutoModeUI _autoModeUI;
	[SerializeField] private BattleButton _pauseButton; // "Pause"
	[SerializeField] private BattleButton _closeButton; // "Close"
	[SerializeField] private BattleButton _retireButton; // "Retire"
	[SerializeField] private BattleButton _tapButton;   // ã¿ãã·ã§ããã¿ã³
	[SerializeField] private BattleLockOnUI _lockOnUI;
	[SerializeField] private BattleLeaderSkillUI _leaderSkillUI;

	[SerializeField] private BattleSelectInfo _selectInfo;
	[SerializeField] private BattleIconSlideUI _iconSlideUI;
	[SerializeField] private BattlePartyIcon _naviThrowPos;
	[SerializeField] private BattleOpaqueNumber _coinNumber;		// ã³ã¤ã³æ°å¤UI
	[SerializeField] private BattleOpaqueNumber _exprNumber;		// çµéª¸æ°å¤UI
	[SerializeField] private BattleOpaqueNumber _dropNumber;		// ã¢ã¤ãã æ°å¤UI

	// ã¡ã¿ã«ã©ã¤ãã­ãç¨ã®èñãããè¡¨ç¤º
	[SerializeField] private GemShopCommon _gemShop;
	private SojournSSA _curtainOp;
	private SojournSSA _curtainEd;

	[SerializeField] private List<GameObject> _scenePrefabs = new List<GameObject>();
	[SerializeField] private float _baseTimeScale = 1f;
	private float _backTimeScale = 1f;
	/// <summary>
	/// Fast-mode step read from PlayerPrefs in Awake and exposed through AutoTimeIndex.
	/// </summary>
	private int _autoTimeIndex = 1;
	private float _autoTimeScale = 1f;
	[SerializeField] private UnityEngine.Vector3 _cameraMargin = UnityEngine.Vector3.zero;

	// ã¤ã³ããã¥ã¼
	private bool _isPaused = false;
	private bool _isPauseClicked;
	private bool _isRetireClicked = false;
	private bool _isTapShot = false;
	/// <summary>
	/// Starts as Ended, so no touch counts as in progress before the first input arrives.
	/// </summary>
	private UnityEngine.TouchPhase _touchPhase = TouchPhase.Ended;
	private UnityEngine.Vector2 _touchPoint = UnityEngine.Vector2.zero;
	private bool _canDrag = true;
	private bool _isDragging = false;
	private bool _isDragged = false;
	private bool _isPressing = false;
	private bool _isClicked = false;
	private bool _isPinched = false;
	private bool _isTapped = false;
	private UnityEngine.Vector3 _dragBegin = UnityEngine.Vector3.zero;
	private UnityEngine.Vector3 _dragPoint = UnityEngine.Vector3.zero;
	private UnityEngine.Vector3 _dragDelta = UnityEngine.Vector3.zero;
	private float _pinchScale = 0f;
	private UnityEngine.Touch _pinch0 = new UnityEngine.Touch();
	private UnityEngine.Touch _pinch1 = new UnityEngine.Touch();
	private BattleButton _pressedButton = null;
	private PLBtlUnit _selectedUnit = null;
	private GameObject _nowWeakPoint;
	private bool _lockOnEnabled;

	private List<GameObject> _waveObjects = new List<GameObject>();
	private List<GameObject> _popPoints = new List<GameObject>();
	private List<GameObject> _stageParts = new List<GameObject>();
	private List<GameObject> _wavesParts = new List<GameObject>();
	private List<GameObject> _enemyIcons = new List<GameObject>();
    private Transform _waveFloor = null;
    private Transform _waveTrapRoom = null;
    private Transform _waveBaton = null;



	// game over


private SojournSSA _gameOverSpot;
	private int _continueItemCount;

	// æ­ã­ã¢ãã¡ã¼ã·ã§ã³
	private UnityEngine.Vector2 _pullKeepForce = UnityEngine.Vector2.zero;
	private float _pullKeepValue = 0f;

	// ãã¼ã«
	private UnityEngine.Vector2 _throwForce = UnityEngine.Vector2.zero;
	private float _landingTime = 0f;
	private float _spawnTimeOut = 0f;

	// ãã­ç¨
	private UnityEngine.Vector3 _lastPosition = UnityEngine.Vector3.zero;
	private List<UnityEngine.ContactPoint2D> _contacts = new List<UnityEngine.ContactPoint2D>();

	// AIç¨
	private PLBtlUnit _aiUnit;
	private List<PLBtlUnit> _aiParty = new List<PLBtlUnit>();
	private List<PLBtlUnit> _aiEnemy = new List<PLBtlUnit>();

	// template methodãã¿ã¼ã³ç¨
	private bool _continueDone = false;
	private bool _missionDone = false;
	private bool _getItemDone = false;
	private int _testMonsterWaves = 0;
	private int _testMonsterIndex = 0;
	private Pluto.Network.GetTestMonsterResponse _testMonster;
	/// <summary>
	/// Every UITweener under _goUIRoot, gathered once after Awake has set the layout tweens.
	/// </summary>
	private UITweener[] _tweeners;

	private GameObject _goLocusRoot;
	private int _locusIndex = 0;
	private Vector3 _locusPoint = Vector3.zero;
	private GameObjects _locusPool = new GameObjects();
	private GameObjects _locusBef = new GameObjects();
	private GameObjects _locusCur = new GameObjects();
	private ResourceCache _battleCache = new ResourceCache(); 

	// ã¢ã¤ãã 
	private List<GameObject> _goods = new List<GameObject>();

	// ã·ã§ã¼ãã¼
	[SerializeField] private List<Shader> _shaders = new List<Shader>();
	[SerializeField] private AnimationCurve _switchingCurve = new AnimationCurve(); // äºæã§ã®è¨­å®ã¯ä¸å¯è½

	[SerializeField] private bool _isAutoToggle = false;
	[SerializeField] private bool _isAutoBattle = false;
	private float searchPointTime = 0.02f;
	private float power = 10000;
	bool findBoss = false;

    public GameObject TapSkillHitCollider;

	[SerializeField] private List<string> _leaderSkillSettings = new List<string>();
	private List<BattleController.LeaderSkillResult> _leaderSkillResult;

	// ã¿ã¹ã¯APIç¨
	private enum TutorialAPIState{
		None,
		ServerErr,
		ApiErr,
		ApiOk,
		Exec_Treasure,
		Exec_Treasure43,
		Exec_TreasureOk,
		Exec_ShotA,
		Exec_ShotAOk,
		Exec_ShotB,
		Exec_ShotBOk,
		Exec_AreaClear,
		Exec_AreaClearOk,
		Exec_End,
		Exec_EndOk,
		Request,
		Success,
		Failure,
	};

	/// <summary>
	/// Starts at None before any tutorial request is made.
	/// </summary>
	private TutorialAPIState _tutorialAPIState = TutorialAPIState.None;

	// ãã¥ã¼ããªã¢ã«ç¨
	private GameObject _tutorialFinger;
	private GameObject _tutorialTap;
	private GameObject _tutorialSwipe;
	private GameObject _tutorialCollider;
	private UnityEngine.Vector3 _tutorialForce = UnityEngine.Vector3.zero;
	private UnityEngine.Vector3 _tutorialTrail = UnityEngine.Vector3.zero;

	public SceneBattle()
	{
	}

	public bool IsAutoToggle {
		get { return _isAutoToggle; }
	}

	public int AutoTimeIndex {
		get { return _autoTimeIndex; }
	}

	protected List<PLBtlUnit> Units {
		get { return _controller.Units; }
	}

	protected List<PLBtlUnit> PartyUnits {
		get { return _controller.PartyUnits; }
	}

	protected List<PLBtlUnit> EnemyUnits {
		get { return _controller.EnemyUnits; }
	}

	protected int PartyCount {
		// The counts come from the controller's lists each time they are read, so they follow
		// units added to or removed from those lists.
		get { return _controller.PartyUnits.Count; }
	}

	protected int EnemyCount {
		get { return _controller.EnemyUnits.Count; }
	}

	protected PLBtlUnit LockOnUnit {
		get { return _controller.LockOnUnit; }
		set { _controller.LockOnUnit = value; }
	}

	// ãã¥ã¼ããªã¢ã«å®ç®ç§»è¡å¤å®
	protected bool IsTreasureTutorial {
		// True only when a treasure exists in this battle and the game data has not yet flagged
		// the treasure tutorial step as done.
		get { return _treasureExists && !Director.GameData.TutorialFlagAt(gv.TutorialStep.Treasure); }
	}

	// ä¸­æ­å¼·åªæ»ç¨
	protected BattleInterruptRecord InterruptRecord {
		// Snapshot held in the game data; Awake and Start read it to resume a stopped battle, or
		// write a new one.
		get { return Director.GameData.InterruptRecord; }
	}
	private bool InterruptRecordEnabled {
		// Resume and save are both skipped in tutorial battles and in editor mode.
		get { return !_controller.IsTutorial && !_isEditorMode; }
	}

	protected override void Awake()
	{
		base.Awake();
		Director.IsServerSync = false;
		_isLoggedIn = Director.IsLoggedIn;
		if (_isLoggedIn) {
			_isDebug = false;
			// The session id comes from the gv singleton, but a pending interrupt record replaces
			// it with the id saved for that stage, so a resumed battle keeps the session it
			// started with.
			_controller.SessionId = UniqueComponent<gv>.Instance.SessionId;
			if (InterruptRecordEnabled && InterruptRecord.IsInterrupt)
			{
				_controller.SessionId = InterruptRecord.StageData.SessionId;
			}
		}

		_autoTimeIndex = UnityEngine.PlayerPrefs.GetInt(_fastModePref, 1);

		GameData data = Director.GameData;
		// The serialized flag wins when set; otherwise the game data decides whether this is a
		// tutorial battle.
		if (!_isTutorial) {
			_isTutorial = data.IsTutorialBattle;
		}
		_controller.IsTutorial = _isTutorial;
		data.MissionMaster.IsTutorial = _isTutorial;
		// Tutorial battles hide the fast, auto and pause controls and leave the power gauge
		// without a guide UI.
		if (_isTutorial) {
			_fastModeUI.SetActive(false);
			_autoModeUI.SetActive(false);
			_pauseButton.SetActive(false);
			_powerGauge.GuideUI = null;
		}
		// A "Stage" object already in the scene is destroyed at once when the stage is built at
		// runtime; otherwise its objects are gathered into _stageObjects. Find returns null when
		// there is none, and both steps are skipped.
		GameObject goStage = UnityEngine.GameObject.Find("Stage");
		if (goStage != null) {
			if (_isStageBuild) {
				UnityEngine.Object.DestroyImmediate(goStage);
			} else {
				_stageObjects = GameHelper.CollectGameObjects(goStage);
			}
		}
		_camera.ApplyScrollMode();

		// Anchors are placed from the camera half-extents: hh is the orthographic half-height and
		// hw scales it by the screen aspect. For a 1136x640 screen and hh 5, hw is 1.775 * 5 =
		// 8.875, so the top-left anchor starts at (-8.875, 6.6) and tweens to (-8.875, 5).
		GameObject   go  = _goLayoutLT;
		float    hh  = _controller.OrthoHeight;
		float    hw  = (float)Director.ScreenWidth / (float)Director.ScreenHeight * hh; 
		UnityEngine.Vector3 pos = new UnityEngine.Vector3(-hw, hh + 1.6f, 0f); 
		UnityEngine.Vector3 hdr = new UnityEngine.Vector3(-hw, hh, 0f);
		go.transform.localPosition = pos;
		UITweener[] tweeners = go.GetComponents<UITweener>();
		// Group 0 tweens carry the anchor from pos to hdr and group 9 tweens carry it back. Any
		// tweener in these groups must be a TweenPosition, since the as cast gives null otherwise
		// and the field writes would throw.
		foreach (UITweener tweener in tweeners) {
			if (tweener.tweenGroup == 0) {
				TweenPosition tween = tweener as TweenPosition;
				tween.from = pos;
				tween.to = hdr;
			} else if (tweener.tweenGroup == 9) {
				TweenPosition tween = tweener as TweenPosition;
				tween.from = hdr;
				tween.to = pos;
			}
		}
		go = _goLayoutRT;
		// Same pattern for the top-right anchor, which starts 1 unit above the top edge rather
		// than 1.6.
		pos = new UnityEngine.Vector3(hw, hh + 1f, 0f); 
		hdr = new UnityEngine.Vector3(hw, hh, 0f);
		go.transform.localPosition = pos;
		tweeners = go.GetComponents<UITweener>();
		foreach (UITweener tweener in tweeners) {
			if (tweener.tweenGroup == 0) {
				TweenPosition tween = tweener as TweenPosition;
				tween.from = pos;
				tween.to = hdr;
			} else if (tweener.tweenGroup == 9) {
				TweenPosition tween = tweener as TweenPosition;
				tween.from = hdr;
				tween.to = pos;
			}
		}
		// The bottom-left and bottom-centre anchors sit on the bottom edge with no tween setup.
		_goLayoutLB.transform.localPosition = new UnityEngine.Vector3(-hw, -hh, 0f);
		_goLayoutCB.transform.localPosition = new UnityEngine.Vector3(0f, -hh, 0f);
		go = _goLayoutRB;
		// The bottom-right anchor starts on the bottom edge and its group 0 tween lifts it 1 unit
		// to hdr, e.g. from y -5 to -4 when hh is 5.
		pos = new UnityEngine.Vector3(hw, -hh,    0f); 
		hdr = new UnityEngine.Vector3(hw, -hh+1f, 0f);
		go.transform.localPosition = pos;
		tweeners = go.GetComponents<UITweener>();
		foreach (UITweener tweener in tweeners) {
			if (tweener.tweenGroup == 0) {
				TweenPosition tween = tweener as TweenPosition;
				tween.from = pos;
				tween.to = hdr;
			} else if (tweener.tweenGroup == 9) {
				TweenPosition tween = tweener as TweenPosition;
				tween.from = hdr;
				tween.to = pos;
			}
		}

		// World positions inset from the right-hand corners at z -1; with hw 8.875 and hh 5 the
		// close button lands at (8.435, -4.44) and retire at (8.075, 4.3).
		_closeButton.transform.position = new Vector3(hw-0.44f, -hh+0.56f, -1f);
		_retireButton.transform.position = new Vector3(hw-0.80f, hh-0.70f, -1f);

		// Tips and navigation dialog are scaled so a 640-unit UI height maps to 0.01; with a
		// UIHeight of 1280 the scale halves to 0.005.
		float    normalize = 640f / Director.UIHeight * _uiScale;
		_goUITips.transform.localScale = new UnityEngine.Vector3(normalize, normalize, 1);
		_naviDialog.transform.localScale = new UnityEngine.Vector3(normalize, normalize, 1);

		_tweeners = _goUIRoot.GetComponentsInChildren<UITweener>();

		_goLayoutPause.SetActive(false); // ãã¼ãºãã¿ã³æ¼ãå¾ã«è¡¨ç¤ºãã

		// ãªã¼ããµãã¼ã
		_controller.LeaderSkillInit ( _leaderSkillSettings );
	}

	protected override void Start()
	{
		// Analyticsãã©ã°åé(ã²ã¼ã éå§)
		AnalyticsManager.LogEvent (AnalyticsManager.SCENE_BATTLE_GAME, null);

		// ã¹ãã¼ã¸æå ±ãåå¾
		GameData data = Director.GameData;
		BattleMaster m = data.MissionMaster;
		var missionSi = data.GetMissionStageInfo();
		// AreaId and StageId must be numeric strings, since int.Parse throws on anything else;
		// together with the difficulty they pick the stage prefab name.
		var areaId = int.Parse(missionSi.AreaId);
		var stageId = int.Parse(missionSi.StageId);
		var sceneName = _assetsPool.GetStagePrefabName(areaId, stageId, (int)missionSi.Difficulty);

		// ã¹ãã¼ã¸ãã¼ã¿æå ±ãè¨­å®
		if (string.IsNullOrEmpty(_stageBaseAssetName)) _stageBaseAssetName = "stagecommon";
		// The base and data asset names keep any value already set and fall back to "stagecommon"
		// and the prefab name; the area asset is always replaced by the stage background.
		_stageAreaAssetName = missionSi.Bg;
		if (string.IsNullOrEmpty(_stageDataAssetName)) _stageDataAssetName = sceneName;
        Logger.info("<color=red>_stageDataAssetName:" + _stageDataAssetName + "</color>");

		// å®ç®ãã¥ã¼ããªã¢ã«éåå®¹BGMåå¾
		_bgmNormal = missionSi.NormalBgm;
		// The stage info overwrites all three serialized BGM names.
		_bgmTreasure = missionSi.TreasureBgm;
		_bgmBoss   = missionSi.BossBgm;

		// ã¨ãã£ã¿ã¼ã¢ã¼ãæã¯ä¸çªæåã ãã
		_isEditorMode = false;
		_startWaveAt = 0;

		if (_isEditorMode) {
			// Picks the stage prefab whose name equals the data asset name; when none matches,
			// Find returns null and _stagePrefab is kept.
			GameObject scene = _assetsPool.StagePrefabs.Find(
				(item) => { return item.name == _stageDataAssetName ? true : false; }
			);
			if (scene != null) {
				_stagePrefab = scene;
			}
		}
		
		// ã¹ãã¼ã¸ãã³ä½¿ç¨ä¸èª¬æ¸ã§ã©ã¡ã¼ã¿è¨­å®
		data.MakeMissionReport();

		// ãã¯ã¹ãã¼ã¸ãã¼ã¿ã¢ãããã¼ããç»é²ç¨ã®ãã¼ã¿ãä½æããï¼ããã¼ãç¸æï¼
		_controller.Turn = (int)missionSi.TurnNum;
		// The wave count is the length of the master's wave data.
		_controller.WaveCount = m.WaveData.Length; // ã¦ã§ã¼ãæ°
		if (_isTutorial) {
			// Tutorial progress picks the starting wave: steps 1 and 2 start at wave 0, steps 3 to
			// 5 at wave 1, and any other value keeps the 0 set above.
			int pos = Director.GameData.TutorialProgress;
			if (pos == 1) {
				_startWaveAt = 0;
			} else if (pos == 2) {
				_startWaveAt = 0;
			} else if (pos == 3) {
				_startWaveAt = 1;
			} else if (pos == 4) {
				_startWaveAt = 1;
			} else if (pos == 5) {
				_startWaveAt = 1;
			}
		}
		// WaveAt and WaveNo must be set before ApplyWaveInit and ApplyTurnInit run, so both inits
		// see the chosen wave.
		_controller.WaveAt = _startWaveAt; // ã¦ã§ã¼ãçªå·
		_controller.WaveNo = WaveAtToNo_(_startWaveAt);
		_controller.ApplyWaveInit();
		_controller.ApplyTurnInit();

		// ä¸­æ­å¼·åªæ»
		if (InterruptRecordEnabled) {
			// A resumed battle restores turn data and report data from the record. If the saved
			// wave was already cleared, play moves to the next index, e.g. WaveAt 2 becomes 3, and
			// the turn advances before the new wave is initialised.
			if (InterruptRecord.IsInterrupt) {
				// ã¿ã¼ã³ãã¼ã¿ãå¾©æ§
				_controller.SetInterruptTurnData(InterruptRecord.CurrentTurnData);
				// ã¿ã¼ã³ã¬ããåã®ãã¼ã¿å¾©åãããã¸ã§ã®ãã¯æ»ã£ãå ´åã¯æåã®ãã¼ã¿ãããã
				// ã¬ãã¼ããã¼ã¿å¾©æ§
				data.MissionReport.SetInterruptData(
					InterruptRecord.CurrentTurnData
				);
				// ã¦ã§ã¼ãåæå¦ç
				if (InterruptRecord.IsWaveClear()) {
					_controller.WaveAt++;
					_startWaveAt = _controller.WaveAt;
					_controller.WaveNo = WaveAtToNo_(_startWaveAt);
					_controller.ApplyTurnNext();
					_controller.ApplyWaveInit();
				} else {
					_startWaveAt = _controller.WaveAt;
					_controller.WaveNo = WaveAtToNo_(_startWaveAt);
					// When the wave was not cleared, the turn only advances if turn data was saved
					// and the record is not a game over.
					if (InterruptRecord.CurrentTurnData != null
					 && !InterruptRecord.IsGameOver)
					{
						// ã¿ã¼ã³ãéå§ããåã®ã¿ã¼ã³ãã¼ã¿ã«æ»ã£ã
						_controller.ApplyTurnNext();
					}
				}
				
				// å®ç®åå¾å¦ç
				if (_controller.IsTreasureDrop) {
					// When the controller reports a dropped treasure, ApplyGetTreasure runs as
					// part of the restore.
					_controller.ApplyGetTreasure();
				}
			}
			else if (Director.IsLoggedIn) {
				// ãªã½ã¼ã¹æå ±ãä¿å­
				string[] resources = { _stageBaseAssetName, _stageAreaAssetName, _stageDataAssetName };

				// ã¢ã³ã¹ã¿ã¼æå ±ãä¿å­
				List<string> monsters = new List<string>();
				// A fresh logged-in battle is saved with the three asset names and the model id of
				// each party monster and of each enemy in every wave, duplicates included.
				var partyMons = m.PartyMonsters;
				foreach (var mon in partyMons) {
					monsters.Add(mon.MonsterModelId);
				}
				for (int i = 0; i < m.EnemyMonsters.Length; i++) {
					for (int j = 0; j < m.EnemyMonsters[i].Length; j++) {
						string modelId = m.EnemyMonsters[i][j].MonsterModelId;
						monsters.Add(modelId);
					}
				}

				InterruptRecord.SaveInterruptStage(
					data.GetMissionStageInfo(), resources, monsters, _controller
				);
			}
		}

		// Root objects are created new for each battle scene.
		_goUnits = new UnityEngine.GameObject("Units");
		_goLocusRoot = new GameObject("LocusRoot");

		// Handlers are pushed in a fixed order: idle first, then the loaders, with the connect
		// step last when not logged in. Changing this order changes the sequence the battle steps
		// through.
		State.Push(StateIdle_);
		State.Push(StateTutorialTreasure_);
		if (_isTutorial) {
			// Tutorials add a 1.5 second wait between the treasure tutorial and next-ball
			// handlers.
			PushStateWaitForDeltaSeconds(1.5f);
		}
		State.Push(StateBallNext_);
		State.Push(StateTurnSkill_);
		State.Push(StateTurnNotice_);

		// æ°è¦æ»ç¥éå­ç¿ãã­ãã«æç¤ºä¸­æ­æååå¤å®ç­
		if (InterruptRecord.CurrentTurnData == null) {
			// A fresh battle gets wave and once skills. A resumed one adds only what its record
			// needs: turn next, game over check and a 1 second wait after a game over, wave skill
			// after a wave clear, and stage clear when it should go to the result.
			State.Push(StateWaveSkill_);
			State.Push(StateOnceSkill_);
		} else {
			// å ´å¤æ»ç¥èãå¦ç
			if (InterruptRecord.IsGameOver) {
				State.Push(StateTurnNext_);
				State.Push(StateGameOverCheck_);
				PushStateWaitForDeltaSeconds(1.0f);
			}
			if (InterruptRecord.IsWaveClear()) {
				State.Push(StateWaveSkill_);
			}
			if (InterruptRecord.IsGoResult()) {
				State.Push(StateStageClear_);
			}
		}
		// ãã¹appearåºåº¦æ¼åº¦ä¸­ï½ï½éå§åã«å¤æ´
		if (InterruptRecord.CurrentTurnData == null && !_isTutorial) {
			// Boss appearance is pushed only for a fresh, non-tutorial battle.
			State.Push(StateBossAppeared_);
		}

		// å ´å¤å®ç®å¦ç
		if (!InterruptRecord.IsGoResult()) {
			// Player entry and party focus are skipped only when a resumed battle goes straight to
			// the result.
			State.Push(StatePlayerEntry_);
			State.Push(StatePartyFocus_);
		}
		if (InterruptRecord.CurrentTurnData == null) {
			// Both branches push the wave movie, so it is left out only when saved turn data
			// exists and the record goes to the result.
			State.Push(StateWaveMovie_);
		} else if (!InterruptRecord.IsGoResult()) {
			State.Push(StateWaveMovie_);
		}

		State.Push(StateOpening_);
		State.Push(StateTurnInit_);
		if (_isTutorial) {
			// Tutorial init takes precedence over interrupt restore when both could apply.
			State.Push(StateTutorialInit_);
		} else if (InterruptRecord.IsInterrupt) {
			State.Push(StateSetInterrupt_);
		}
		// ã·ã¼ã³ãã¼ã¿ãã­ã¼ããããªã½ã¼ã¹ãã­ã¼ããããå¾ãã¾ã§å¾æ©
		State.Push(StateWaveSetup_);
		State.Push(StateBoot_);
		State.Push(StateMonsterLoader_);
		State.Push(StateSELoader_);
		State.Push(StateBGMLoader_);
		State.Push(StatePreOpen_);
		State.Push(StateStageLoader);
		State.Push(StateBattleLoader_);
		State.Push(StateAssetsLoader);
		// ã­ã°ã¤ã³ãã¦ãªãå ´åã¯æ¥ç¶å¦çã¸
		if (!Director.IsLoggedIn) {
			// A connect step is needed only when the player is not yet logged in.
			State.Push(StateConnect);
		}
	}

	/// <summary>
	/// Empty body, so nothing runs here on each physics step.
	/// </summary>
	protected void FixedUpdate()
	{
	}
}
