/*
 * Runs the clear-reward window shown after a battle as a state machine that advances one step per
 * frame. Update first waits for ResultMenuData to supply a BattleResult. It then fills the
 * experience, coin, challenge and drop widgets once, and from then on steps through Mode values,
 * each split into SubStart, SubMain and SubEnd. Timed pauses go through setInterval, which parks
 * the machine in Mode.Interval and jumps to a stored mode when the wait ends or a tap sets
 * _isSkip. Tween onFinished callbacks, effect coroutines and effect exit callbacks also write
 * mode, subMode or flags, so many steps move forward from outside Update. Dialogs owned by
 * SceneResultMenu are polled each frame, and isEnd turns true once the window has scaled out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pluto.Model;
using Pluto.Battle;
using Pluto.Menu;

namespace Pluto.Menu
{
	public class ResultMenuClearRewerd : MonoBehaviour 
	{
		/// <summary>
		/// Supplies StageObject, the rank-up, navigation and first-monster dialogs, and the flags
		/// polled to learn when those dialogs close.
		/// </summary>
		[SerializeField]
		private SceneResultMenu sceneResultMenu;
		/// <summary>
		/// When true, Update replaces the loaded result with setDummyData's fixed values right
		/// after it is read.
		/// </summary>
		[SerializeField]
		private bool isDummy = false;
		/// <summary>
		/// When true, only GetMonster is replaced, through SetDummyMons.
		/// </summary>
		[SerializeField]
		private bool isDummyMons;

		/// <summary>
		/// The RMCR_INT_ values are wait times in seconds handed to setInterval before particular
		/// modes begin; a zero wait still costs the Interval mode a few frames.
		/// </summary>
		[SerializeField]
		private float RMCR_INT_StartWindow;
		[SerializeField]
		private float RMCR_INT_ExpAdd;
		[SerializeField]
		private float RMCR_INT_Bonus;
		[SerializeField]
		private float RMCR_INT_ChallengeIn;
		[SerializeField]
		private float RMCR_INT_BonusCoinAdd;
		[SerializeField]
		private float RMCR_INT_ChallengePerfect;
		[SerializeField]
		private float RMCR_INT_DropSet;
		[SerializeField]
		private float RMCR_INT_OkButton;
		[SerializeField]
		private float RMCR_INT_FirstMonster;
		[SerializeField]
		private float RMCR_INT_LvUpDialog;

		/// <summary>
		/// Copied into twTime.expBarSpeed and multiplied by the bar fraction to fill, so a half-bar
		/// move at 2 seconds takes 1 second.
		/// </summary>
		[SerializeField]
		private float RMCR_ExpBarSpeed;//レベル1上げる時間(秒)
		[SerializeField]
		private float RMCR_WindowScaleTime;//表示・非表示時間
		[SerializeField]
		private float RMCR_ChallengeInInterval;//挑戦情報表示間隔
		[SerializeField]
		private float RMCR_ChallengeInTime;//挑戦情報一つの表示時間
		[SerializeField]
		private float RMCR_AddBonusCoinUpTime;//獲得ボーナスコイン表示時間
		[SerializeField]
		private float RMCR_AddBonusCoinInterval;//獲得ボーナスコイン表示間隔
		[SerializeField]
		private float RMCR_DropSetTime;//OKボタンを押せるようになるまでの時間
		[SerializeField]
		private float RMCR_OkButtonOnTime;//OKボタンの表示時間
		/// <summary>
		/// Used as the duration of the bounce tween on the reward coin label once the bonus effect
		/// reaches its set frame.
		/// </summary>
		[SerializeField]
		private float RMCR_RewerdBonusTTime;//報酬の合計
		/// <summary>
		/// Used as the duration of the bounce tween on the bonus coin label after the perfect
		/// effect exits.
		/// </summary>
		[SerializeField]
		private float RMCR_ChallengePerfectTTime;//挑戦成功報酬の合計

		/// <summary>
		/// ChallengeX and ChallengeY give the final local position of the first challenge row;
		/// later rows sit one row height lower each.
		/// </summary>
		[SerializeField]
		private int ChallengeX;
		[SerializeField]
		private int ChallengeY;
		/// <summary>
		/// Instantiated once per shown challenge; the code expects a UISprite and children named
		/// ChallengeTxt, AddNum and ChallengeStar.
		/// </summary>
		[SerializeField]
		private GameObject ChallengePr;
		/// <summary>
		/// Placeholder added to each monster drop slot; its sprite is set to an element icon and it
		/// is hidden once the real monster icon is shown.
		/// </summary>
		[SerializeField]
		private GameObject dummyDropMons;

		/// <summary>
		/// Orthographic size reached at the end of the SEF step; StartCameraSize is read from the
		/// camera in Start so the step can interpolate between them.
		/// </summary>
		[SerializeField]
		private float EndCameraSize;
		private float StartCameraSize;

		/// <summary>
		/// Stage local Y reached at the end of the SEF step, interpolated from StartStagePosY in
		/// the same way as the camera size.
		/// </summary>
		[SerializeField]
		private float EndStagePosY;
		private float StartStagePosY;

		/// <summary>
		/// Polled every frame until its battleResult is non-null; nothing else in the machine runs
		/// before that.
		/// </summary>
		private ResultMenuData resultMenuData;

		private Pluto.Engine.AssetsController assetsController;

		private UILabel rank;

		private GameObject expBaseObj;
		private GameObject expBarObj;
		private GameObject expBarYObj;

		private GameObject expRankMaxObj;

		private GameObject fewExpText;

		private UILabel rewerdExp;
		private UILabel breakDownExp;
		private UILabel fewExp;

		private GameObject rewerdCoinObj;
		private UILabel rewerdCoin;

		private GameObject bonusCoinObj;
		private UILabel bonusCoin;

		private GameObject challengeArea;
		/// <summary>
		/// One row per entry in clearChallenge, at the same index, so both lists must keep equal
		/// length.
		/// </summary>
		private List<GameObject> challengeObj = new List<GameObject>();

		private GameObject dropArea;
		/// <summary>
		/// Placeholder per monster slot, indexed like battleResult.GetMonster; it stays empty in
		/// raid battles.
		/// </summary>
		private List<GameObject> dropObj = new List<GameObject>();
		/// <summary>
		/// getMonsterInit stops once the count exceeds this value, so at most dropMaxNum + 1
		/// placeholders are made (7 with the value 6).
		/// </summary>
		private int dropMaxNum = 6;//レイドのレイド情報バーを表示しなければ7

		private GameObject raidTicketBase;
		private UILabel raidTicketTitleLabel;
		private GameObject raidTicketIcon;
		private UILabel raidTicketNumLabel;

		/// <summary>
		/// Width and height come from the first challenge row's sprite and are reused to place
		/// every row.
		/// </summary>
		private int challengeObjHeight;
		private int challengeObjWidth;
		/// <summary>
		/// Row cursor shared by ChallengeIn and AddBonusCoin; ChallengeIn's SubEnd resets it to 0
		/// so AddBonusCoin scans from the first row.
		/// </summary>
		private int challengeWaitNo;
		/// <summary>
		/// Running bonus shown while challenge coins are added one cleared row at a time.
		/// </summary>
		private long bonusCoinNum;
		/// <summary>
		/// Index of the next monster to reveal in DropSet; the skip path sets it to
		/// GetMonster.Length so normal reveals stop.
		/// </summary>
		private int dropSetNum;

		/// <summary>
		/// Effect taken from SceneResultMenu; the SEF step reads its frame to drive the camera and
		/// stage motion.
		/// </summary>
		private SojournSSA sefEnd;

		private Camera fieldCamera;

		private Pluto.Battle.BattleResult battleResult;

		/// <summary>
		/// While true, the end of Update plays the count-up sound on every frame that the sound
		/// manager reports ready.
		/// </summary>
		private bool isSeCountUp = false;

		/// <summary>
		/// Becomes true only when the machine reaches Mode.ModeNum, after the window has scaled
		/// out.
		/// </summary>
		public bool isEnd
		{
			get;
			set;
		}
		/// <summary>
		/// Set true only at the end of PerfectBonus, which runs only when the result carries a
		/// BonusItem.
		/// </summary>
		public bool isPerfect 
		{
			get;
			set;
		}

		/// <summary>
		/// Holds a Mode value as int; callbacks and coroutines write it as well as Update.
		/// </summary>
		int mode = 0;
		int subMode = 0;

		/// <summary>
		/// Start passes 0 (SEF) and the SEF step passes 1 (InClearRewerd) to setInterval as plain
		/// numbers, so reordering or inserting members changes those jumps.
		/// </summary>
		private enum Mode : int
		{
			SEF = 0,
			InClearRewerd,
			ExpAdd,
			LvUpDialogWait,
			LvUpDialog,
			MaxLevelNavi,
			BonusCheck,
			Bonus,
			ChallengeIn,
			AddBonusCoin,
			ChallengePerfectCheck,
			ChallengePerfect,
			PerfectBonus,
			DropSet,
			DropSetWait,
			DropSetEnd,
			GetFirstMonster,
			RaidBossDrop,
			RaidBossDropGet,
			RaidCoin,
			OkButtonOn,
			OkButtonWait,
			OutClearRewerd,
			Interval,
			ModeNum,
		};
		private enum SubMode : int
		{
			SubStart = 0,
			SubMain,
			SubEnd,
		};

		/// <summary>
		/// Target and wait used by the Interval mode; each setInterval call overwrites both.
		/// </summary>
		private struct IntervalTime
		{
			public float		waitTime;
			public int			nextMode;
		}
		private IntervalTime intervalTime;

		/// <summary>
		/// Copies of the inspector durations taken in Start; the machine reads these copies rather
		/// than the serialized fields.
		/// </summary>
		private struct TwTime
		{
			public float windowScaleTime;
			public float expBarSpeed;
			public float challengeInInterval;
			public float challengeInTime;
			public float addBonusCoinUpTime;
			public float addBonusCoinInterval;
			public float dropSetTime;
			public float okButtonOnTime;
		}
		private TwTime twTime;

		/// <summary>
		/// Stopwatch based on Time.realtimeSinceStartup, so its timing ignores Time.timeScale;
		/// SetStart must be called before Check or GetProg give a useful result.
		/// </summary>
		private class CheckTime
		{
			public CheckTime()
			{
			}

			private float startTime{ get; set;}

			public void SetStart()
			{
				startTime = Time.realtimeSinceStartup;
			}

			/// <summary>
			/// True once at least ct seconds have passed since SetStart; e.g. a start at 10.0 with
			/// ct 0.5 returns true from 10.5 on.
			/// </summary>
			public bool Check(float ct)
			{
				if (Time.realtimeSinceStartup - startTime >= ct)
				{
					return true;
				}
				else
				{
					return false;
				}
			}

			public float GetProg(){
				return Time.realtimeSinceStartup - startTime;
			}
		}

		//レベルを上げるための情報
		private struct ExpAddData
		{
			/// <summary>
			/// upLevel is the number of levels gained; nowUpLevel counts the level-ups animated so
			/// far and rises in expBarUpEnd.
			/// </summary>
			public long upLevel;
			public long nowUpLevel;
			/// <summary>
			/// Bar fill fractions, normally from 0 to 1, set as the x scale of the gauge objects.
			/// </summary>
			public float beforeRate;
			public float afterRate;
			/// <summary>
			/// Experience values measured within the current level, from that level's base in
			/// LevelExperiences; nextExp is the span of that level.
			/// </summary>
			public long startExp;
			public long nextExp;
			public long endExp;
			/// <summary>
			/// Tween duration in seconds; ExpAdd's SubMain divides elapsed time by it to count the
			/// label up.
			/// </summary>
			public float upTime;

			/// <summary>
			/// Set once every level-up pass has finished; ExpAdd's SubMain waits for it.
			/// </summary>
			public bool isEnd;
		}
		private ExpAddData expAddData;

		/// <summary>
		/// False until the first frame that finds a BattleResult; Update returns early on every
		/// frame before that.
		/// </summary>
		private bool isDataLoad = false;

		/// <summary>
		/// True from SefRankUpStart until the effect's exit callback runs; LvUpDialogWait waits for
		/// it to clear.
		/// </summary>
		private bool _isRankUpSSA;

		/// <summary>
		/// Drop effect from the latest SefDropStart; while it still exists, taps are not turned
		/// into skips.
		/// </summary>
		private SojournSSA dropSef;
		private Script_SpriteStudio_PartsRoot dropSsa;

		private SojournSSA bonusSef;
		/// <summary>
		/// Set by SefBonusCoroutine_ when the bonus effect reaches its set frame; the Bonus step
		/// waits for it.
		/// </summary>
		private bool _isBonusSet = false;

		/// <summary>
		/// Set by the perfect effect's exit callback; the ChallengePerfect step waits for it.
		/// </summary>
		private bool _isChallengePerfectSet = false;

		/// <summary>
		/// Challenges from the result whose ChallengeType is not 0, in their original order.
		/// </summary>
		List<ClearChallengeInfo> clearChallenge = new List<ClearChallengeInfo>();
		CheckTime checkTime = new CheckTime();

		/// <summary>
		/// Set by a tap at the end of Update and read by the next frame's step; many steps clear it
		/// when they begin.
		/// </summary>
		private bool _isSkip;

		/// <summary>
		/// These tweens are kept so a skip can Destroy them before they finish and snap the widgets
		/// to their final state.
		/// </summary>
		private TweenScale _rcoinTws;
		private TweenScale _cperfectTws;
		private TweenScale _expTws;
		private TweenPosition _clgTwp;
		/// <summary>
		/// First monster index covered by the skip path in DropSet; SetNewMonsterOn and
		/// SetNewMonsterOff start from it.
		/// </summary>
		private int _startDrop;

		/// <summary>
		/// Progress of the raid effects: the coroutine sets Loop, a tap during Loop sets ToEnd, and
		/// the exit callbacks set End.
		/// </summary>
		private enum SefMode
		{
			Start,
			Loop,
			ToEnd,
			End
		}
		private SefMode _sefMode;

		/// <summary>
		/// Parent objects created for each raid effect and destroyed in their end callbacks.
		/// </summary>
		private GameObject _raidCoinBaseObj;
		[SerializeField]
		private GameObject _raidCoinLabelBasePr;
		private GameObject _raidBossDropBaseObj;

		void Awake(){
		}

		/// <summary>
		/// Caches widgets by hierarchy path, so every path below must exist under this object or
		/// the lookups throw.
		/// </summary>
		void Start () 
		{
			isEnd = false;
			isPerfect = false;

			// Enters the Interval mode, which opens SEF (Mode 0) after RMCR_INT_StartWindow
			// seconds.
			setInterval (0, RMCR_INT_StartWindow);

			twTime.windowScaleTime = RMCR_WindowScaleTime;
			twTime.expBarSpeed = RMCR_ExpBarSpeed;
			twTime.challengeInInterval = RMCR_ChallengeInInterval;
			twTime.challengeInTime = RMCR_ChallengeInTime;
			twTime.addBonusCoinUpTime = RMCR_AddBonusCoinUpTime;
			twTime.addBonusCoinInterval = RMCR_AddBonusCoinInterval;
			twTime.dropSetTime = RMCR_DropSetTime;
			twTime.okButtonOnTime = RMCR_OkButtonOnTime;

			// Found by object name, so a scene must contain ResultMenu with a ResultMenuData
			// child.
			resultMenuData = GameObject.Find ("ResultMenu").transform.Find("ResultMenuData").GetComponent<ResultMenuData>();

			// The parent object must carry a SceneResultMenu, which also provides sefEnd and the
			// field camera below.
			assetsController = base.gameObject.transform.parent.GetComponent<SceneResultMenu> ().assetsController;

			rank = base.gameObject.transform.Find("MainWindow/RewerdArea/RankBase/RankNum").GetComponent<UILabel>();
			expRankMaxObj = base.gameObject.transform.Find("MainWindow/RewerdArea/RankBase/RankMax").gameObject;

			expBaseObj = base.gameObject.transform.Find("MainWindow/RewerdArea/ExpGauge/ExpBase").gameObject;
			expBarObj = base.gameObject.transform.Find("MainWindow/RewerdArea/ExpGauge/ExpBar").gameObject;
			expBarYObj = base.gameObject.transform.Find ("MainWindow/RewerdArea/ExpGauge/ExpBarY").gameObject;

			rewerdExp = base.gameObject.transform.Find("MainWindow/RewerdArea/RewerdExpNum").GetComponent<UILabel>();
			breakDownExp = base.gameObject.transform.Find("MainWindow/RewerdArea/ExpGauge/ExpBreakeDownNum").GetComponent<UILabel>();
			fewExp = base.gameObject.transform.Find("MainWindow/RewerdArea/ExpGauge/ExpFewNum").GetComponent<UILabel>();

			fewExpText = base.gameObject.transform.Find ("MainWindow/RewerdArea/ExpGauge/ExpFewText").gameObject;

			rewerdCoinObj = base.gameObject.transform.Find("MainWindow/RewerdArea/GetCoin/GetCoinNum").gameObject;
			rewerdCoin = base.gameObject.transform.Find("MainWindow/RewerdArea/GetCoin/GetCoinNum").GetComponent<UILabel>();

			bonusCoinObj = base.gameObject.transform.Find("MainWindow/RewerdArea/BonusCoin/BonusCoinNum").gameObject;
			bonusCoin = base.gameObject.transform.Find("MainWindow/RewerdArea/BonusCoin/BonusCoinNum").GetComponent<UILabel>();

			challengeArea = base.gameObject.transform.Find("MainWindow/RewerdArea/ChallengeArea").gameObject;
			dropArea = base.gameObject.transform.Find("MainWindow/DropArea").gameObject;

			raidTicketBase = base.gameObject.transform.Find ("MainWindow/DropArea/RaidBag").gameObject;
			raidTicketTitleLabel = raidTicketBase.transform.Find ("RaidLabel").GetComponent<UILabel> ();
			raidTicketIcon = base.gameObject.transform.Find ("MainWindow/DropArea/RaidBag/RaidIconBase/RaidIcon").gameObject;
			raidTicketNumLabel = base.gameObject.transform.Find ("MainWindow/DropArea/RaidBag/RaidNum").GetComponent<UILabel> ();

			sefEnd = base.gameObject.transform.parent.GetComponent<SceneResultMenu> ().sef_end;
			fieldCamera = base.gameObject.transform.parent.GetComponent<SceneResultMenu> ().FieldCamera;

			// Starting values captured here are the from-points for the SEF step's interpolation.
			StartCameraSize = fieldCamera.orthographicSize;

			StartStagePosY = sceneResultMenu.StageObject.transform.localPosition.y;
		}

		/// <summary>
		/// Called after battleResult is assigned and writes into that object. It also sets the
		/// player's global NextExperience to 0, so with a single LevelExperiences entry of 0 both
		/// nextExp and the rates resolve to 0 and 1.
		/// </summary>
		private void setDummyData()
		{
			ResultInfo resultinfo = new ResultInfo ();
			resultinfo.BeforeLevel = 5;
			resultinfo.AfterLevel = 5;
			resultinfo.BeforeExperience = 120;
			resultinfo.AfterExperience = 120;
			battleResult.Result = resultinfo;

			long[] le = new long[1];
			le [0] = 0;
			battleResult.LevelExperiences = le;
			UniqueComponent<gv>.Instance.My.NextExperience = 0;

			ClearChallengeInfo[] ccis = new ClearChallengeInfo[5];
			for(int i = 0; i < ccis.Length; i++)
			{
				ccis [i] = new ClearChallengeInfo ();
			}
			// Of the five dummy challenges, the first two are uncleared and the last three
			// cleared, so AddBonusCoin adds coins three times.
			ccis[0].ClearChallenge = false;
			ccis[1].ClearChallenge = false;
			ccis[2].ClearChallenge = true;
			ccis[3].ClearChallenge = true;
			ccis[4].ClearChallenge = true;
			ccis[0].ChallengeType = 1;
			ccis[1].ChallengeType = 2;
			ccis[2].ChallengeType = 3;
			ccis[3].ChallengeType = 4;
			ccis[4].ChallengeType = 5;
			ccis[4].ChallengeNum = 10;

			battleResult.ClearChallenge = ccis;

			Item[] items = new Item[2];
			for(int i = 0; i < items.Length; i ++)
			{
				items [i] = new Item ();
				items [i].Name = "Item";
			}
			battleResult.GetItem = items;

			SetDummyMons ();
		}

		/// <summary>
		/// Leaves IsFirst false, so the dummy monster is revealed without the first-monster
		/// presentation.
		/// </summary>
		private void SetDummyMons ()
		{
			Monster[] mons = new Monster[1];
			for (int i = 0; i < mons.Length; i++) {
				mons [i] = new Monster ();
				mons [i].MonsterModelId = "M0001_1_r4";
				mons [i].Element = 0;
			}
			mons [0].Name = "M0012_5_r2";
			mons [0].MonsterModelId = "M0012_5_r2";
			mons [0].MonsterId = 1.ToString ();
			mons [0].IsFirst = false;

			battleResult.GetMonster = mons;
		}

		/// <summary>
		/// Needs battleResult.GetMonster to be non-null; Update replaces null with an empty array
		/// before calling this.
		/// </summary>
		private void getMonsterInit(){
			for (int i = 0; i < battleResult.GetMonster.Length; i++) {
				// Each monster index needs a slot named DropIcon plus that index under dropArea;
				// its static icon is hidden until the monster is revealed.
				GameObject parent = dropArea.transform.Find ("DropIcon" + i).gameObject;
				parent.transform.Find ("DropIcon").gameObject.SetActive (false);
				dropObj.Add (NGUITools.AddChild (parent, dummyDropMons));
				long setElm = battleResult.GetMonster [i].Element;
				// Element values outside the FIRE to DARK range keep the placeholder prefab's own
				// sprite.
				if (setElm >= (long)EnumElementType.FIRE && setElm <= (long)EnumElementType.DARK) {
					switch ((EnumElementType)setElm) {
					case EnumElementType.FIRE:
						dropObj [i].GetComponent<UISprite> ().spriteName = "icon_fire";
						break;
					case EnumElementType.WATER:
						dropObj [i].GetComponent<UISprite> ().spriteName = "icon_water";
						break;
					case EnumElementType.WOOD:
						dropObj [i].GetComponent<UISprite> ().spriteName = "icon_wood";
						break;
					case EnumElementType.LIGHT:
						dropObj [i].GetComponent<UISprite> ().spriteName = "icon_light";
						break;
					case EnumElementType.DARK:
						dropObj [i].GetComponent<UISprite> ().spriteName = "icon_dark";
						break;
					}
				}
				// The check comes after the Add, so the loop stops only once the count passes
				// dropMaxNum.
				if (dropObj.Count > dropMaxNum) break;
			}

			// Clears IsFirst on every later duplicate of a MonsterId, so only the earliest copy
			// keeps it; with ids 5, 7, 5 all marked first, index 2 is cleared. Ids are parsed as
			// int, so a non-numeric id throws.
			for (int i = 0; i < battleResult.GetMonster.Length; i++) {
				Monster monster1 = battleResult.GetMonster [i];
				for (int j = i + 1; j < battleResult.GetMonster.Length; j++) {
					Monster monster2 = battleResult.GetMonster [j];
					if (int.Parse (monster1.MonsterId) == int.Parse (monster2.MonsterId)) {
						monster2.IsFirst = false;
					}
				}
			}
		}

		/// <summary>
		/// Resets subMode so the Interval mode starts its timer on the next frame rather than
		/// reusing a stale one.
		/// </summary>
		private void setInterval(int _nextMode,float _waitTime)
		{
			mode = (int)Mode.Interval;
			subMode = (int)SubMode.SubStart;

			intervalTime.waitTime = _waitTime;

			intervalTime.nextMode = _nextMode;
		}

		void Update () 
		{
			if(!isDataLoad)
			{
				if(resultMenuData.battleResult != null)
				{
					battleResult = resultMenuData.battleResult;

					if(isDummy)
					{
						setDummyData ();
					}

					if(isDummyMons)
					{
						SetDummyMons ();
					}

					ResultInfo resultInfo = battleResult.Result;

					expAddData.isEnd = false;
					expAddData.nowUpLevel = 0;
					// A positive value takes the level-up path, where the first pass fills the bar
					// to the top.
					expAddData.upLevel = resultInfo.AfterLevel - resultInfo.BeforeLevel;
					// Experience is measured from LevelExperiences[0]; e.g. BeforeExperience 120
					// with a base of 100 gives startExp 20.
					expAddData.startExp = resultInfo.BeforeExperience - battleResult.LevelExperiences [0];

					// With no level gain the span is the player's NextExperience minus the base;
					// otherwise it is the gap to LevelExperiences[1], and endExp is the full span
					// so the bar fills completely first.
					if(expAddData.upLevel == 0)
					{
						expAddData.nextExp = UniqueComponent<gv>.Instance.My.NextExperience - battleResult.LevelExperiences [0];
						expAddData.endExp = resultInfo.AfterExperience - battleResult.LevelExperiences [0];
					}
					else
					{
						expAddData.nextExp = battleResult.LevelExperiences [1] - battleResult.LevelExperiences [0];
						expAddData.endExp = expAddData.nextExp;
					}

					expAddData.beforeRate = 0;
					// A span of 0 or less shows a full bar instead of dividing by zero; e.g.
					// startExp 20 over nextExp 100 gives 0.2.
					if(expAddData.nextExp > 0)
					{
						expAddData.beforeRate = (float)expAddData.startExp / (float)expAddData.nextExp;
					}
					else
					{
						expAddData.beforeRate = 1;
					}
					// Both gauge layers start at the pre-battle fill; only expBarYObj is tweened
					// later.
					expBarObj.transform.localScale = new Vector3(expAddData.beforeRate, 1, 1);
					expBarYObj.transform.localScale = new Vector3(expAddData.beforeRate, 1, 1);

					expAddData.afterRate = 0;
					if(expAddData.nextExp > 0)
					{
						expAddData.afterRate = (float)expAddData.endExp / (float)expAddData.nextExp;
					}
					else
					{
						expAddData.afterRate = 1;
					}

					rank.text = battleResult.Result.BeforeLevel.ToString ();
					// At max level before the battle, the breakdown and remaining-exp labels are
					// hidden and the max marker shown.
					if(battleResult.Result.BeforeLevel >= UniqueComponent<gv>.Instance.My.MaxLevel)
					{
						expRankMaxObj.SetActive (true);
						fewExp.gameObject.SetActive (false);
						breakDownExp.gameObject.SetActive (false);
						fewExpText.SetActive (false);
					}

					rewerdExp.text = "+" + (battleResult.Result.AfterExperience - battleResult.Result.BeforeExperience);

					breakDownExp.text = expAddData.startExp + "/" + expAddData.nextExp;
					fewExp.text = "" +　(expAddData.nextExp - expAddData.startExp);

					// Starts with the stage drop coin; the Bonus step replaces it with EventCoin
					// when that is higher.
					rewerdCoin.text = "+" + battleResult.Stage.DropCoin;

					bonusCoin.text = "+0";
					GameHelper.Log ("Stage.DropCoin:" + battleResult.Stage.DropCoin);
					GameHelper.Log ("EventCoin:" + battleResult.Result.EventCoin);
					GameHelper.Log ("BeforeChallengeCoin:" + battleResult.Result.BeforeChallengeCoin);
					GameHelper.Log ("AfterChallengeCoin:" + battleResult.Result.AfterChallengeCoin);
					GameHelper.Log ("Stage.ChallengeCoin:" + battleResult.Stage.ChallengeCoin);

					// Null arrays are replaced with empty ones so later Length reads and loops do
					// not throw.
					if(battleResult.ClearChallenge == null)
						battleResult.ClearChallenge = new ClearChallengeInfo[]{};
					
					for(int i = 0; i < battleResult.ClearChallenge.Length; i++)
					{
						if(battleResult.ClearChallenge [i].ChallengeType == 0)
							continue;
						
						clearChallenge.Add(battleResult.ClearChallenge [i]);
					}

					for(int i = 0; i < clearChallenge.Count; i++)
					{
						challengeObj.Add (NGUITools.AddChild(challengeArea, ChallengePr));

						// Only the first row is measured, so all rows are assumed to share its
						// size.
						if(i == 0)
						{
							UISprite sprite = challengeObj [i].GetComponent<UISprite> ();
							challengeObjHeight = sprite.height;
							challengeObjWidth = sprite.width;
						}
						// Rows start to the left of their target by their width plus 120; e.g.
						// ChallengeX 300 and width 400 start at -220 and later tween to 300.
						challengeObj [i].transform.localPosition = new Vector3 (ChallengeX - challengeObjWidth - 120, ChallengeY - (challengeObjHeight * i), 0);

						ClearChallengeInfo cci = clearChallenge[i];

						string result = BattleController.GetChallengeText ((gv.ChallengeType)cci.ChallengeType, (int)cci.ChallengeNum);

						challengeObj [i].transform.Find ("ChallengeTxt").GetComponent<UILabel> ().text = result;
					}
						
					if(battleResult.GetMonster == null)
					{
						battleResult.GetMonster = new Monster[]{};
					}

					// Raid battles create no placeholders, so dropObj stays empty and the raid
					// path goes through RaidBossDrop rather than DropSet.
					if (battleResult.IsRaidBattle) {
					} else {
						getMonsterInit ();
					}

					if(battleResult.GetItem == null)
						battleResult.GetItem = new Item[]{};

					GameHelper.Log ("GetMonster:"+battleResult.GetMonster.Length);
					for(int i = 0; i < battleResult.GetMonster.Length; i++)
						GameHelper.Log (" MonsterName:"+battleResult.GetMonster[i].Name);
					
					GameHelper.Log ("GetItem:"+battleResult.GetItem.Length);
					for(int i = 0; i < battleResult.GetItem.Length; i++)
						GameHelper.Log (" ItemName:"+battleResult.GetItem[i].Name);

					// Items take the slots after the monsters; with 2 monsters the first item uses
					// DropIcon2. These icons are shown at once, not animated.
					for(int i = 0; i < battleResult.GetItem.Length; i++)
					{
						GameObject icon = dropArea.transform.Find ("DropIcon" + (battleResult.GetMonster.Length + i)  + "/DropIcon").gameObject;
						setItemIcon (icon.GetComponent<UISprite> (), battleResult.GetItem [i].ItemModel);
						icon.SetActive(true);
					}

					// Ticket counts are summed, but the label uses only the first ticket's name
					// and icon.
					long coinNum = 0;
					if (battleResult.GetTicket != null && battleResult.GetTicket.Length > 0) {
						foreach (Item i in battleResult.GetTicket)
							coinNum += i.Count;
					}

					if (coinNum > 0) {
						raidTicketBase.SetActive (true);
						raidTicketTitleLabel.text = Localized.Text (battleResult.GetTicket [0].Name);
						setItemIcon (raidTicketIcon.GetComponent<UISprite> (), battleResult.GetTicket [0].ItemModel);
						raidTicketNumLabel.text = "x" + coinNum;
					}

					// Set only after every widget is filled, so the state machine starts on the
					// next frame.
					isDataLoad = true;
				}
				return;
			}

			switch((Mode)mode)
			{
			// SubStart arms the timer, SubMain waits, and SubEnd jumps to the stored mode. A skip
			// jumps straight from SubMain and leaves _isSkip set, so the next mode sees it.
			case Mode.Interval:
				switch((SubMode)subMode)
				{
				case SubMode.SubStart:
					checkTime.SetStart ();
					subMode = (int)SubMode.SubMain;
					break;
				case SubMode.SubMain:
					if(_isSkip){
						mode = intervalTime.nextMode;
						subMode = (int)SubMode.SubStart;
					}else{
						if (checkTime.Check (intervalTime.waitTime)) {
							subMode = (int)SubMode.SubEnd;
						}
					}
					break;
				case SubMode.SubEnd:
					mode = intervalTime.nextMode;
					subMode = (int)SubMode.SubStart;
					break;
				}
				break;

			// Clearing _isSkip here keeps a tap made during the opening wait from skipping later
			// steps.
			case Mode.SEF:
				_isSkip = false;
				switch((SubMode)subMode)
				{
				case SubMode.SubStart:
					if(sefEnd != null)
					{
						sefEnd.SetActive(true);
					}
					subMode = (int)SubMode.SubMain;
					break;
				case SubMode.SubMain:
					Script_SpriteStudio_PartsRoot ssa = null;
					if(sefEnd != null)
						ssa = sefEnd.SSRoot;
					
					// Without an effect, the camera snaps to its end size, the stage position is
					// left unchanged, and the step ends.
					if(ssa == null){
						fieldCamera.orthographicSize = EndCameraSize;
						subMode = (int)SubMode.SubEnd;
						break;
					} else {
						// The effect's frame drives a linear blend; at frame 13.5 the camera and
						// stage are halfway between their start and end values.
						float progress = ssa.FrameNoNow / 27f;

						fieldCamera.orthographicSize = progress * (EndCameraSize - StartCameraSize) + StartCameraSize;

						Vector3 pos = sceneResultMenu.StageObject.transform.localPosition;
						pos.y = progress * (EndStagePosY - StartStagePosY) + StartStagePosY;
						sceneResultMenu.StageObject.transform.localPosition = pos;

						// At the final frame the camera is snapped exactly and the effect paused
						// so it holds its last pose.
						if(ssa.FrameNoNow >= 27)
						{
							fieldCamera.orthographicSize = EndCameraSize;
							ssa.AnimationPause (true);
							subMode = (int)SubMode.SubEnd;
						}
						break;
					}
				case SubMode.SubEnd:
					setInterval (1, RMCR_INT_ExpAdd);
					break;
				}
				break;
			case Mode.InClearRewerd:
				_isSkip = false;
				switch ((SubMode)subMode) 
				{
				case SubMode.SubStart:
					// SubMain does nothing; windowScaleInEnd moves this step to SubEnd when the
					// bounce-in tween finishes.
					TweenScale tweenScale = TweenScale.Begin(base.gameObject, twTime.windowScaleTime, Vector3.one);

					tweenScale.method = UITweener.Method.BounceIn;

					EventDelegate.Set (tweenScale.onFinished, new EventDelegate.Callback (windowScaleInEnd));

					subMode = (int)SubMode.SubMain;
					break;
				case SubMode.SubMain:
					break;
				case SubMode.SubEnd:
					if(this.battleResult.IsRaidBattle) {
						setInterval ((int)Mode.RaidBossDrop, 0);
					}else{
						setInterval ((int)Mode.ExpAdd, RMCR_INT_ExpAdd);
					}

					setInterval ((int)Mode.ExpAdd, RMCR_INT_ExpAdd);
					break;
				}
				break;
			// A skip jumps to the final level state, destroys the running tween so its callback no
			// longer fires expBarUpEnd, and falls through to SubEnd in the same frame.
			case Mode.ExpAdd:
				if(_isSkip) {
					subMode = (int)SubMode.SubEnd;
					Destroy(this._expTws);
					expAddData.nowUpLevel = expAddData.upLevel;
					// With levels gained this reads LevelExperiences at upLevel + 1, so the array
					// must hold at least upLevel + 2 entries.
					expAddData.nextExp = expAddData.upLevel == 0 ? UniqueComponent<gv>.Instance.My.NextExperience - battleResult.LevelExperiences [0] : battleResult.LevelExperiences [expAddData.upLevel + 1] - battleResult.LevelExperiences [expAddData.nowUpLevel];
					expAddData.endExp = battleResult.Result.AfterExperience - battleResult.LevelExperiences [expAddData.upLevel];

					if(expAddData.nextExp > 0) {
						expAddData.afterRate = (float)expAddData.endExp / (float)expAddData.nextExp;
					} else {
						expAddData.afterRate = 0;
					}

					float endLevelRate = expAddData.afterRate;
					if(endLevelRate > 0) {
						expBarYObj.transform.localScale = new Vector3(expAddData.afterRate, 1, 1);
					}else{
						expBarYObj.transform.localScale = new Vector3(0, 1, 1);
					}

					// The rank-up jingle, label and effect are applied once for the whole jump
					// instead of once per level.
					if(expAddData.nowUpLevel > 0){
						Director.SoundManager.Play("JINGLE_rankup");
						expBarObj.SetActive(false);

						rank.text = (battleResult.Result.BeforeLevel + expAddData.nowUpLevel).ToString();

						SefRankUpStart();

						_isSkip = false;
					}
				}
				switch ((SubMode)subMode) 
				{
				case SubMode.SubStart:
					// level is the bar fraction still to fill; e.g. from 0.2 to 0.7 at 2 seconds
					// per bar gives a 1 second tween.
					float level = 0;
					_expTws = null;
					if(expAddData.upLevel == 0)
					{
						level = expAddData.afterRate - expAddData.beforeRate;
						if(level > 0) {
							expAddData.upTime = level * twTime.expBarSpeed;
							_expTws = TweenScale.Begin (expBarYObj, expAddData.upTime, new Vector3 (expAddData.afterRate, 1, 1));
							isSeCountUp = true;
						}
					}
					else
					{
						level = 1 - expAddData.beforeRate;
						if(level > 0) {
							expAddData.upTime = level * twTime.expBarSpeed;
							_expTws = TweenScale.Begin (expBarYObj, expAddData.upTime, Vector3.one);
							isSeCountUp = true;
						}
					}

					// With nothing to fill, a no-level-up result ends at once, while a level-up
					// result calls expBarUpEnd directly to start the next level.
					if(level <= 0) {
						if(expAddData.upLevel == 0)
						{
							expAddData.isEnd = true;

						}
						else
						{
							expBarUpEnd ();
						}
					}else{
						// expBarUpEnd runs when the tween ends and chains the following levels;
						// the timer restarts so SubMain's counter follows this tween.
						EventDelegate.Set (_expTws.onFinished, new EventDelegate.Callback (expBarUpEnd));
						checkTime.SetStart();
					}

					subMode = (int)SubMode.SubMain;
					break;
				case SubMode.SubMain:
					if(expAddData.isEnd)
					{
						subMode = (int)SubMode.SubEnd;
					}else{
						// Counts the label up with elapsed time; e.g. 0.5 s of a 1 s tween from 20
						// to 70 shows 45. The fraction is not clamped, so it can pass the end
						// value briefly before the callback fires.
						float t = checkTime.GetProg();
						float v = t/expAddData.upTime;
						long text = (long)(v * (expAddData.endExp - expAddData.startExp) + expAddData.startExp);
						breakDownExp.text = text + "/" + expAddData.nextExp;
						fewExp.text = "" +　(expAddData.nextExp - text);
					}
					break;
				case SubMode.SubEnd:
					isSeCountUp = false;
					breakDownExp.text = expAddData.endExp + "/" + expAddData.nextExp;
					fewExp.text = "" +　(expAddData.nextExp - expAddData.endExp);

					// The rank-up dialog is reached only when levels were gained.
					if(expAddData.upLevel == 0)
					{
						mode = (int)Mode.BonusCheck;
						subMode = (int)SubMode.SubStart;
					}
					else
					{
						setInterval ((int)Mode.LvUpDialogWait, 0);
					}

					break;
				}
				break;
			case Mode.LvUpDialogWait:
				_isSkip = false;
				// Waits until the rank-up effect's exit callback clears _isRankUpSSA before
				// scheduling the dialog.
				if(!_isRankUpSSA)
				{
					setInterval ((int)Mode.LvUpDialog, RMCR_INT_LvUpDialog);
				}
				break;
			case Mode.LvUpDialog:
				_isSkip = false;
				switch((SubMode)subMode)
				{
				case SubMode.SubStart:
					ResultInfo rInfo = battleResult.Result;
					if(expAddData.upLevel == 0)
					{
						subMode = (int)SubMode.SubEnd;
					}
					else
					{
						ResultMenuRankDialog.WordsData wData = new ResultMenuRankDialog.WordsData();
						wData.rankOld = (int)rInfo.BeforeLevel;
						wData.rankNew = (int)rInfo.AfterLevel;
						long[] levelCost = battleResult.LevelCost;
						// Cost and stamina are added to the dialog only when they differ between
						// the old level and the new one, each read at index 0 and index upLevel.
						if(levelCost [expAddData.upLevel] - levelCost [0] != 0)
						{
							wData.CostOld = (int)levelCost [0];
							wData.CostNew = (int)levelCost [expAddData.upLevel];
						}
						long[] kaifuku = battleResult.LevelStamina;
						if(kaifuku [expAddData.upLevel] - kaifuku [0] != 0)
						{
							wData.StaminaOld = (int)kaifuku [0];
							wData.StaminaNew = (int)kaifuku [expAddData.upLevel];
						}

						subMode = (int)SubMode.SubMain;
						sceneResultMenu.setRankUpDialog(true,wData);
					}
					break;
				case SubMode.SubMain:
					// Polls the scene flag until the rank-up dialog has closed.
					if(!sceneResultMenu.IsDialogNow)
					{
						subMode = (int)SubMode.SubEnd;
					}
					break;
				case SubMode.SubEnd:
					// Reaching max level inserts the navigation dialog before the bonus steps.
					if(battleResult.Result.AfterLevel >= UniqueComponent<gv>.Instance.My.MaxLevel)
					{
						mode = (int)Mode.MaxLevelNavi;
					}
					else
					{
						mode = (int)Mode.BonusCheck;
					}

					subMode = (int)SubMode.SubStart;
					break;
				}
				break;
			case Mode.MaxLevelNavi:
				switch((SubMode)subMode)
				{
				case SubMode.SubStart:
					string text = "ResultMaxLevel";
					sceneResultMenu.setNaviDialog(text);
					subMode = (int)SubMode.SubMain;
					break;
				case SubMode.SubMain:
					if(!sceneResultMenu.IsNaviDialogNow)
					{
						subMode = (int)SubMode.SubEnd;
					}
					break;
				case SubMode.SubEnd:
					mode = (int)Mode.BonusCheck;
					subMode = (int)SubMode.SubStart;
					break;
				}
				break;
			// A bonus plays only when EventCoin is higher than the stage drop coin; e.g. 150
			// against 100 enters Bonus. With no challenge rows the wait before ChallengeIn is 0.
			case Mode.BonusCheck:
				if(_isSkip){
					rewerdCoin.text = "+" + battleResult.Result.EventCoin;
					if (challengeObj.Count == 0) {
						setInterval ((int)Mode.ChallengeIn, 0);
					} else {
						setInterval ((int)Mode.ChallengeIn, RMCR_INT_ChallengeIn);
					}
				}else{
					if(battleResult.Stage.DropCoin < battleResult.Result.EventCoin)
					{
						setInterval ((int)Mode.Bonus, RMCR_INT_Bonus);
					}
					else
					{
						if (challengeObj.Count == 0) {
							setInterval ((int)Mode.ChallengeIn, 0);
						} else {
							setInterval ((int)Mode.ChallengeIn, RMCR_INT_ChallengeIn);
						}
					}
				}
				break;
			case Mode.Bonus:
				// A skip writes the final coin text, removes the tween and effect, restores the
				// label scale and moves on.
				if(_isSkip){
					rewerdCoin.text = "+" + battleResult.Result.EventCoin;
					Destroy(_rcoinTws);
					rewerdCoinObj.transform.localScale = Vector3.one;
					Destroy(bonusSef);
					if(challengeObj.Count == 0)
					{
						setInterval((int)Mode.ChallengeIn, 0);
					}
					else
					{
						setInterval((int)Mode.ChallengeIn, RMCR_INT_ChallengeIn);
					}
				}else{
					switch((SubMode)subMode)
					{
					case SubMode.SubStart:
						SefBonusStart();
						subMode = (int)SubMode.SubMain;
						break;
					case SubMode.SubMain:
						// Waits for SefBonusCoroutine_; once the flag is set the label bounces
						// down from 1.2 scale and setInterval leaves this mode, so this runs once.
						if(_isBonusSet)
						{
							rewerdCoin.text = "+" + battleResult.Result.EventCoin;
							_rcoinTws = TweenScale.Begin (rewerdCoinObj, RMCR_RewerdBonusTTime,Vector3.one);
							_rcoinTws.from = new Vector3(1.2f, 1.2f, 1.2f);
							_rcoinTws.method = UITweener.Method.BounceOut;
							if(challengeObj.Count == 0)
							{
								setInterval((int)Mode.ChallengeIn, 0);
							}
							else
							{
								setInterval((int)Mode.ChallengeIn, RMCR_INT_ChallengeIn);
							}
						}
						break;
					}
				}
				break;
			case Mode.ChallengeIn:
				// Raid battles skip the challenge rows and coin steps and go straight to the raid
				// drop effects.
				if (battleResult.IsRaidBattle)
				{
					setInterval ((int)Mode.RaidBossDrop, 0f);
				}
				else
				{
				// A skip destroys only the latest row tween and snaps every row to its final slot,
				// then ends in the same frame.
				if(_isSkip){
					subMode = (int)SubMode.SubEnd;
					Destroy(_clgTwp);
					for(int i = 0; i < challengeObj.Count; i++)
					{
						challengeObj [i].transform.localPosition = new Vector3 (ChallengeX, ChallengeY - (challengeObjHeight * i), 0);
					}
				}
				switch((SubMode)subMode)
				{
				case SubMode.SubStart:
					//挑戦表示。
					if(challengeWaitNo < challengeObj.Count)
					{
						// Rows start one after another, spaced by challengeInInterval, so they
						// overlap whenever that interval is shorter than challengeInTime.
						_clgTwp = TweenPosition.Begin (challengeObj [challengeWaitNo], twTime.challengeInTime, new Vector3 (ChallengeX, ChallengeY - (challengeObjHeight * challengeWaitNo), 0));
						checkTime.SetStart ();
						challengeWaitNo ++;
						subMode = (int)SubMode.SubMain;
					}
					else
					{
						subMode = (int)SubMode.SubEnd;
					}
					break;
				case SubMode.SubMain:
					if(checkTime.Check(twTime.challengeInInterval))
					{
						subMode = (int)SubMode.SubStart;
					}
					break;
				case SubMode.SubEnd:
					// The cursor is reset so AddBonusCoin scans the rows again from the first one.
					challengeWaitNo = 0;
					if(_isSkip){
						setInterval ((int)Mode.AddBonusCoin, 0);
					}else{
						if (challengeObj.Count == 0) {
							setInterval ((int)Mode.AddBonusCoin, 0);
						} else {
							setInterval ((int)Mode.AddBonusCoin, RMCR_INT_BonusCoinAdd);
						}
					}

					break;
				}
				}
				break;

            case Mode.AddBonusCoin:
                // The skip path hides the floating labels, marks cleared stars, removes running
                // star effects, and shows BeforeChallengeCoin as the total.
                if (_isSkip)
                {
                    if (challengeObj != null)
                    {
                        for (int i = 0; i < challengeObj.Count; i++)
                        {
                            GameObject addNum = challengeObj[i].transform.Find("AddNum").gameObject;
                            addNum.SetActive(false);
                        }
                    }

                    if (challengeObj != null)
                    {
                        for (int i = 0; i < challengeObj.Count; i++)
                        {
                            GameObject challeStar = challengeObj[i].transform.Find("ChallengeStar").gameObject;
                            if (clearChallenge[i].ClearChallenge)
                            {
                                challeStar.GetComponent<UISprite>().spriteName = "icon_challange";
                            }

                            Transform ssa = challeStar.transform.Find("sef_challenge");
                            if (ssa != null)
                            {
                                Destroy(ssa.gameObject);
                            }
                        }
                    }

                    bonusCoin.GetComponent<UILabel>().text = "+" + battleResult.Result.BeforeChallengeCoin;
                    mode = (int)Mode.ChallengePerfectCheck;
                }
                else
                {
                    switch ((SubMode)subMode)
                    {
                        case SubMode.SubStart:
                            // Uncleared rows are passed over in the same frame; the first cleared
                            // row starts its effect and floating label and then returns from
                            // Update, which also skips this frame's sound and tap checks.
                            while (challengeWaitNo < challengeObj.Count)
                            {
                                if (clearChallenge[challengeWaitNo].ClearChallenge)
                                {
                                    SefChallengeStart(challengeWaitNo);

                                    // Each cleared row adds the same stage ChallengeCoin; three
                                    // cleared rows at 10 show +10, +20 and then +30.
                                    long add = battleResult.Stage.ChallengeCoin;

                                    GameObject addNum = challengeObj[challengeWaitNo].transform.Find("AddNum").gameObject;

                                    addNum.SetActive(true);
                                    addNum.GetComponent<UILabel>().text = "+" + add;
                                    TweenPosition.Begin(addNum, twTime.addBonusCoinUpTime, addNum.transform.localPosition + (Vector3.up * 60f));
                                    TweenAlpha.Begin(addNum, twTime.addBonusCoinUpTime, 0f);
                                    bonusCoinNum += add;
                                    bonusCoin.GetComponent<UILabel>().text = "+" + bonusCoinNum;
                                    checkTime.SetStart();
                                    challengeWaitNo++;
                                    subMode = (int)SubMode.SubMain;
				                    Director.SoundManager.Play("SE_bonuscoin");
                                    return;
                                }

                                challengeWaitNo++;
                            }
                            subMode = (int)SubMode.SubEnd;
                            break;
                        case SubMode.SubMain:
                            if (checkTime.Check(twTime.addBonusCoinInterval))
                            {
                                subMode = (int)SubMode.SubStart;
                            }
                            break;
                        case SubMode.SubEnd:
                            mode = (int)Mode.ChallengePerfectCheck;
                            break;
                    }
                }
				break;
			case Mode.ChallengePerfectCheck:
				// A perfect clear is detected from the challenge coin changing between before and
				// after; otherwise the drops follow, with no wait when nothing dropped.
				if(battleResult.Result.BeforeChallengeCoin != battleResult.Result.AfterChallengeCoin)
				{
					setInterval ((int)Mode.ChallengePerfect, RMCR_INT_ChallengePerfect);
				}
				else
				{
					if(battleResult.GetMonster.Length + battleResult.GetItem.Length == 0)
					{
						setInterval ((int)Mode.DropSet, 0);
					}
					else
					{
						setInterval ((int)Mode.DropSet, RMCR_INT_DropSet);
					}
				}
				break;
			case Mode.ChallengePerfect:
				switch((SubMode)subMode)
				{
				case SubMode.SubStart:
					_isSkip = false;
					SefChallengePerfectStart();
					subMode = (int)SubMode.SubMain;
					break;
				// Runs after the perfect effect's exit callback; this step has no SubEnd because
				// setInterval moves on directly from here.
				case SubMode.SubMain:
					if(_isChallengePerfectSet)
					{
						bonusCoin.GetComponent<UILabel>().text = "+" + battleResult.Result.AfterChallengeCoin;
						_cperfectTws = TweenScale.Begin (bonusCoinObj, RMCR_ChallengePerfectTTime,Vector3.one);
						_cperfectTws.from = new Vector3(1.2f, 1.2f, 1.2f);
						_cperfectTws.method = UITweener.Method.BounceOut;

						long add = battleResult.Stage.ChallengeCoin;

						// The floating +ChallengeCoin label runs on every row here, cleared or
						// not.
						for(int i = 0; i < challengeObj.Count; i++)
						{
							Transform transform = challengeObj [i].transform.Find ("AddNum");
							GameObject addNum = transform.gameObject;

							addNum.SetActive(true);
							addNum.GetComponent<UILabel>().text = "+" + add;
							TweenPosition.Begin(addNum, twTime.addBonusCoinUpTime, addNum.transform.localPosition + (Vector3.up * 60f));
							TweenAlpha.Begin(addNum, twTime.addBonusCoinUpTime, 0f);
						}

						// A bonus item inserts PerfectBonus, which is the only place isPerfect is
						// set.
						if(battleResult.BonusItem != null)
						{
							setInterval ((int)Mode.PerfectBonus, RMCR_INT_DropSet);
						}
						else
						{
							if(battleResult.GetMonster.Length + battleResult.GetItem.Length == 0)
							{
								setInterval ((int)Mode.DropSet, 0);
							}
							else
							{
								setInterval ((int)Mode.DropSet, RMCR_INT_DropSet);
							}
						}
					}
					break;
				}
				break;
			// Just waits dropSetTime, or ends at once on a skip, and then continues to the drops.
			case Mode.PerfectBonus:
				//プリフェクトボーナス処理
				if(_isSkip){
					subMode = (int)SubMode.SubEnd;
				}
				switch((SubMode)subMode)
				{
				case SubMode.SubStart:
					checkTime.SetStart ();
					subMode = (int)SubMode.SubMain;
					break;
				case SubMode.SubMain:
					if(checkTime.Check(twTime.dropSetTime))
					{
						subMode = (int)SubMode.SubEnd;
					}
					break;
				case SubMode.SubEnd:
					isPerfect = true;
					if(battleResult.GetMonster.Length + battleResult.GetItem.Length == 0)
					{
						setInterval ((int)Mode.DropSet, 0);
					}
					else
					{
						setInterval ((int)Mode.DropSet, RMCR_INT_DropSet);
					}
					break;
				}
				break;
			case Mode.DropSet:
				if (_isSkip) {
					// Reveals every remaining monster at once. Monsters still marked first get
					// drop effects and a reservation; a copy that shares its MonsterId with an
					// earlier first-time monster is promoted and reserved too; the rest get their
					// icons directly.
					_startDrop = dropSetNum;
					reserveFirstMonsters.Clear ();
					for (int i = _startDrop; i < battleResult.GetMonster.Length; i++) {
						if(battleResult.GetMonster [i].IsFirst){
							reserveFirstMonsters.Add (battleResult.GetMonster [i]);
							SefDropStart (i);
						}
					}
					for (int i = _startDrop; i < battleResult.GetMonster.Length; i++) {
						if(!battleResult.GetMonster [i].IsFirst)
						{
							bool isNext = false;
							// This search runs over every earlier index, including those revealed
							// before the skip; e.g. ids A, B, A with only index 0 marked first
							// makes index 2 first again.
							for(int j = 0; j < i; j ++)
							{
								if(battleResult.GetMonster [j].MonsterId == battleResult.GetMonster [i].MonsterId
									&& battleResult.GetMonster [j].IsFirst){
									battleResult.GetMonster [i].IsFirst = true;
									reserveFirstMonsters.Add (battleResult.GetMonster [i]);
									isNext = true;
									SefDropStart (i);
									break;
								}
							}
							if(isNext) continue;

							GameObject icon = dropArea.transform.Find ("DropIcon" + i + "/DropIcon").gameObject;
							if (icon != null) {
								setCharIcon (icon.GetComponent<UISprite> (), battleResult.GetMonster [i].MonsterModelId);
								icon.SetActive (true);
							}
							dropObj [i].SetActive (false);
						}
					}
					// Setting the cursor to the end stops normal reveals; GetFirstMonster's later
					// increment leaves it past the end, which DropSet treats as done.
					dropSetNum = battleResult.GetMonster.Length;
					if(reserveFirstMonsters.Count > 0) {
						setInterval ((int)Mode.GetFirstMonster, 0);
					}else{
						setInterval ((int)Mode.OkButtonOn, 0);
					}
				} else {
					switch ((SubMode)subMode) {
					case SubMode.SubStart:
						checkTime.SetStart ();
						subMode = (int)SubMode.SubMain;
						break;
					case SubMode.SubMain:
						// Reveals one monster per dropSetTime wait; the drop effect's coroutine
						// moves the machine from DropSetWait to DropSetEnd.
						if (checkTime.Check (twTime.dropSetTime)) {
							if (dropSetNum < battleResult.GetMonster.Length) {
								SefDropStart (dropSetNum);
								Director.SoundManager.Play ("SE_monsterget");
								mode = (int)Mode.DropSetWait;
								subMode = (int)SubMode.SubStart;
							} else {
								subMode = (int)SubMode.SubEnd;
							}
						}
						break;
					case SubMode.SubEnd:
						if (_isSkip) {
							setInterval ((int)Mode.OkButtonOn, 0);
						} else {
							setInterval ((int)Mode.OkButtonOn, RMCR_INT_OkButton);
						}
						break;
					}
				}
				break;
			// Idle; SefDropEnd leaves this mode once the drop effect reaches its frame, and taps
			// are ignored while here.
			case Mode.DropSetWait:
				//ドロップのエフェクト再生終了待ち
				
				break;
			case Mode.DropSetEnd:
				// dropSetNum is still the monster just revealed; it advances here for a normal
				// drop or in GetFirstMonster for a first-time one.
				Monster mon = battleResult.GetMonster [dropSetNum];

				// A first-time monster pauses its drop effect and is queued alone for the scene's
				// first-monster presentation.
				if(mon.IsFirst) {
					reserveFirstMonsters.Clear();
					reserveFirstMonsters.Add(mon);

					setInterval ((int)Mode.GetFirstMonster, RMCR_INT_FirstMonster);
					dropSsa.AnimationPause(true);
				}else{
					GameObject icon = dropArea.transform.Find ("DropIcon" + dropSetNum + "/DropIcon").gameObject;
					if (icon != null) {
						setCharIcon (icon.GetComponent<UISprite> (), mon.MonsterModelId);
						icon.SetActive (true);
					}
					dropObj [dropSetNum].SetActive (false);
					mode = (int)Mode.DropSet;
					subMode = (int)SubMode.SubStart;

					dropSetNum ++;
				}

				break;
			case Mode.GetFirstMonster:
				switch((SubMode)subMode)
				{
				case SubMode.SubStart:
					// Hands the reserved list to the scene and waits for IsFirstMonsterDirect to
					// clear before returning to DropSet.
					sceneResultMenu.setFirstMonster(reserveFirstMonsters);

					subMode = (int)SubMode.SubMain;

					break;
				case SubMode.SubMain:
					if(!sceneResultMenu.IsFirstMonsterDirect)
					{
						mode = (int)Mode.DropSet;
						subMode = (int)SubMode.SubStart;

						dropSetNum++;
					}
					break;
				}
				break;
			case Mode.RaidBossDrop:
				switch((SubMode)subMode) {
				case SubMode.SubStart:
					{
						// With no monsters, the boss drop effect is skipped and the coin effect
						// follows.
						if(battleResult.GetMonster != null && battleResult.GetMonster.Length > 0) {
							SefRaidBossDropStart ();
							subMode = (int)SubMode.SubMain;
						}else{
							mode = (int)Mode.RaidCoin;
							subMode = (int)SubMode.SubStart;
						}
						break;
					}
				case SubMode.SubMain:
					// SefRaidBossDropCoroutine_ never sets Loop, so this wait ends when the
					// effect's exit callback sets End.
					if (this._sefMode == SefMode.Loop) {
						if(Input.GetMouseButtonDown(0) || Input.touchCount > 0) {
							_sefMode = SefMode.ToEnd;
						}
					}

					if(this._sefMode == SefMode.End) {
						subMode = (int)SubMode.SubEnd;
					}
					break;
				case SubMode.SubEnd:
					mode = (int)Mode.RaidBossDropGet;
					subMode = (int)SubMode.SubStart;
					break;
				}
				break;
			case Mode.RaidBossDropGet:
				switch((SubMode)subMode) {
				case SubMode.SubStart:
					// Every raid drop is presented as new, whatever its IsFirst value.
					reserveFirstMonsters.Clear ();
					for(int i = 0; i < battleResult.GetMonster.Length; i ++) {
						reserveFirstMonsters.Add(battleResult.GetMonster [i]);
					}
					sceneResultMenu.setFirstMonster(reserveFirstMonsters);
					subMode = (int)SubMode.SubMain;
					break;
				case SubMode.SubMain:
					if(!sceneResultMenu.IsFirstMonsterDirect) {
						subMode = (int)SubMode.SubEnd;
					}
					break;
				case SubMode.SubEnd:
					mode = (int)Mode.RaidCoin;
					subMode = (int)SubMode.SubStart;
					break;
				}
				break;
			case Mode.RaidCoin:
				switch((SubMode)subMode) {
				case SubMode.SubStart:
					{
						// Without treasure, the coin effect is skipped and the OK button is
						// scheduled.
						if(battleResult.Treasure != null && battleResult.Treasure.Length > 0) {
							SefRaidCoinStart ();
							subMode = (int)SubMode.SubMain;
						}else{
							subMode = (int)SubMode.SubEnd;
						}
						break;
					}
				case SubMode.SubMain:
					if(this._sefMode == SefMode.Loop) {
						// A tap while the coin effect loops sets ToEnd, which makes its coroutine
						// jump to the closing frames.
						if(Input.GetMouseButtonDown(0) || Input.touchCount > 0) {
							_sefMode = SefMode.ToEnd;
						}
					}

					if(this._sefMode == SefMode.End) {
						subMode = (int)SubMode.SubEnd;
					}
					break;
				case SubMode.SubEnd:
					setInterval ((int)Mode.OkButtonOn, RMCR_INT_OkButton);
					subMode = (int)SubMode.SubStart;
					break;
				}
				break;
			case Mode.OkButtonOn:
				switch((SubMode)subMode)
				{
				case SubMode.SubStart:
					// The OK button is activated only in this step and bounces in from zero scale;
					// okButtonPush sets SubEnd to leave it.
					GameObject okButton = dropArea.transform.Find ("OKButton").gameObject;
					okButton.SetActive (true);
					TweenScale ts = TweenScale.Begin (okButton, twTime.okButtonOnTime, Vector3.one);
					ts.from = Vector3.zero;
					ts.method = UITweener.Method.BounceIn;

					subMode = (int)SubMode.SubMain;
					break;
				case SubMode.SubMain:
					break;
				case SubMode.SubEnd:
					mode = (int)Mode.OutClearRewerd;
					subMode = (int)SubMode.SubStart;
					break;
				}
				break;
			case Mode.OkButtonWait:
				switch ((SubMode)subMode) 
				{
				case SubMode.SubStart:
					break;
				case SubMode.SubMain:
					break;
				case SubMode.SubEnd:
					mode = (int)Mode.OutClearRewerd;
					subMode = (int)SubMode.SubStart;
					break;
				}
				break;
			case Mode.OutClearRewerd:
				switch((SubMode)subMode)
				{
				case SubMode.SubStart:
					// The fade uses half the scale duration, so the window turns transparent
					// before it finishes shrinking; windowScaleOutEnd sets SubEnd.
					TweenScale tweenScale = TweenScale.Begin(base.gameObject, twTime.windowScaleTime, Vector3.zero);
					TweenAlpha.Begin(base.gameObject, twTime.windowScaleTime / 2f, 0);
					EventDelegate.Set (tweenScale.onFinished, new EventDelegate.Callback (windowScaleOutEnd));

					subMode = (int)SubMode.SubMain;
					break;
				case SubMode.SubMain:
					break;
				case SubMode.SubEnd:
					mode = (int)Mode.ModeNum;
					subMode = (int)SubMode.SubStart;
					break;
				}
				break;
			case Mode.ModeNum:
				// Stays in this mode, setting isEnd again each frame.
				isEnd = true;
				break;
			}
			if(isSeCountUp && Director.SoundManager.IsReady) Director.SoundManager.Play ("SE_countup");
			// Taps are ignored in dialog, effect and drop-wait modes and while a drop effect
			// exists. Elsewhere any held touch or a mouse press sets _isSkip, which the next
			// frame's step reads.
			if(mode == (int)Mode.DropSetWait || mode == (int)Mode.GetFirstMonster || mode == (int)Mode.DropSetEnd
				|| mode == (int)Mode.ChallengePerfect || mode == (int)Mode.MaxLevelNavi || mode == (int)Mode.RaidBossDrop
				|| mode == (int)Mode.RaidBossDropGet || mode == (int)Mode.RaidCoin 
				|| dropSef != null){
			}else{
				if (Input.GetMouseButtonDown (0) || Input.touchCount > 0)
					_isSkip =true;
			}
		}

		/// <summary>
		/// Looks up the monster's icon atlas; if it is missing, an error is logged and the sprite
		/// is left unchanged.
		/// </summary>
		void setCharIcon(UISprite _ciSpr, string _mId){
			GameObject prefab = GameHelper.GetMonsetrIconAtlas(_mId);
			if(prefab == null){
				GameHelper.Error(_mId + " not found");
				return;
			}
			_ciSpr.atlas = prefab.GetComponent<UIAtlas>();
			_ciSpr.spriteName = GameHelper.GenerateMonsterIconName(_mId, true);
		}

		void setItemIcon(UISprite _iiSpr, string _mId){
			GameObject prefab = GameHelper.GetItemIconAtlas(_mId);
			if(prefab == null){
				GameHelper.Error(_mId + " not found");
				return;
			}
			_iiSpr.atlas = prefab.GetComponent<UIAtlas>();
			_iiSpr.spriteName = GameHelper.GenerateItemIconName(_mId, true);
		}

		/// <summary>
		/// Each call finishes one bar pass. Example: upLevel 2, base levels 100, 200, 350, 500 and
		/// final exp 400. The second call fills a full 150 span, and the third sets endExp 50 over
		/// 150, about 0.33. The fourth sees nowUpLevel equal to upLevel and marks the end.
		/// </summary>
		private void expBarUpEnd()
		{
			if(expAddData.nowUpLevel >= expAddData.upLevel)
			{
				expAddData.isEnd = true;
				isSeCountUp = false;
			}
			else
			{
				expAddData.nowUpLevel ++;

				Director.SoundManager.Play("JINGLE_rankup");

				rank.text = (battleResult.Result.BeforeLevel + expAddData.nowUpLevel).ToString();

				// Reaching max level ends the animation at once, shows the max marker and hides
				// the exp figures.
				if(expAddData.nowUpLevel + battleResult.Result.BeforeLevel >= UniqueComponent<gv>.Instance.My.MaxLevel)
				{
					expRankMaxObj.SetActive (true);
					fewExp.gameObject.SetActive (false);
					breakDownExp.gameObject.SetActive (false);
					fewExpText.SetActive (false);

					expAddData.isEnd = true;
					isSeCountUp = false;
					return;
				}
				else
				{
					expBarObj.SetActive (false);
					SefRankUpStart();
				}

				// Later passes count from 0 because each new level's bar starts empty.
				expAddData.startExp = 0;

				TweenScale tw = null;
				float level = 0;

				// The last level stops at the final fraction and reads LevelExperiences at upLevel
				// + 1; middle levels fill the whole span.
				if(expAddData.nowUpLevel >= expAddData.upLevel) {
					expAddData.nextExp = battleResult.LevelExperiences [expAddData.upLevel + 1] - battleResult.LevelExperiences [expAddData.upLevel];
					expAddData.endExp = battleResult.Result.AfterExperience - battleResult.LevelExperiences [expAddData.upLevel];

					if(expAddData.nextExp > 0) {
						expAddData.afterRate = (float)expAddData.endExp / (float)expAddData.nextExp;
					} else {
						expAddData.afterRate = 0;
					}

					level = expAddData.afterRate;

					if(level > 0) {
						expAddData.upTime = level * twTime.expBarSpeed;
						tw = TweenScale.Begin (expBarYObj, expAddData.upTime, new Vector3 (expAddData.afterRate, 1,1));
						tw.from = new Vector3(0, 1 ,1);

					}else{
						expBarYObj.transform.localScale = new Vector3(0, 1, 1);
					}
				}else{
					expAddData.nextExp = battleResult.LevelExperiences [expAddData.nowUpLevel + 1] - battleResult.LevelExperiences [expAddData.nowUpLevel];
					expAddData.endExp = expAddData.nextExp;

					level = 1;

					if(level> 0) {
						expAddData.upTime = level * twTime.expBarSpeed;
						tw = TweenScale.Begin (expBarYObj, expAddData.upTime, Vector3.one);
						tw.from = new Vector3(0, 1 ,1);
					}
				}

				breakDownExp.text = expAddData.startExp + "/" + expAddData.nextExp;
				fewExp.text = "" +　(expAddData.nextExp - expAddData.startExp);

				// With nothing to fill on the last level the animation ends; otherwise this method
				// is hooked to the new tween and the counter timer restarts.
				if(level <= 0) {
					if(expAddData.nowUpLevel >= expAddData.upLevel)
					{
						expAddData.isEnd = true;
					}
					else
					{
						expBarUpEnd ();
					}
				}else{
					EventDelegate.Set (tw.onFinished, new EventDelegate.Callback (expBarUpEnd));
					checkTime.SetStart();
					isSeCountUp = true;
				}
			}
		}

		void windowScaleInEnd()
		{
			// Assumes mode is still InClearRewerd; it only moves that step to SubEnd.
			subMode = (int)SubMode.SubEnd;
		}

		void windowScaleOutEnd()
		{
			subMode = (int)SubMode.SubEnd;
		}

		/// <summary>
		/// Writes subMode whatever the mode, so it ends the OkButtonOn step, the only step where
		/// the button is activated.
		/// </summary>
		public void okButtonPush()
		{
			subMode = (int)SubMode.SubEnd;

			Director.SoundManager.Play("SE_button_select");
		}

		/// <summary>
		/// The flag is set before the effect lookup, and only the effect's exit callback clears it.
		/// </summary>
		private void SefRankUpStart()
		{
			_isRankUpSSA = true;
			string name = "sef_br_rankup";
			OneShotSSA sef = OneShotSSA.Factory(assetsController, name);
			if(sef == null) {
				GameHelper.Error(name + " not found");
				return;
			}
			sef.transform.parent = expBaseObj.transform;
			sef.Layer = GameHelper.UILayer;
			sef.transform.localScale = Vector3.one;
			sef.transform.localPosition = Vector3.up * 35;

			sef.SSView.OffsetDrawQueue = 200;
			sef.ExitCallback = SefRankUpEnd;
		}
	
		private bool SefRankUpEnd()
		{
			_isRankUpSSA = false;
			return false;
		}

		private void SefChallengeStart(int no)
		{
			StartCoroutine(SefChallengeCoroutine_(no));
		}

		IEnumerator SefChallengeCoroutine_(int no)
		{
			// The effect is parented to the row's star; at frame 13 the star sprite switches to
			// the cleared icon and the clear sound plays.
			GameObject star = challengeObj [no].transform.Find ("ChallengeStar").gameObject;

			string sefstr = "sef_challenge";
			SojournSSA sef = SojournSSA.Factory(assetsController, sefstr);
			if(sef == null) {
				GameHelper.Error(sefstr + " not found");
				yield break;
			}
			sef.PlayTimes = 1;
			sef.transform.parent = star.transform;
			sef.Layer = GameHelper.UILayer;
			sef.transform.localScale = Vector3.one;
			sef.transform.localPosition = Vector3.zero;
			var ssa = sef.SSRoot;

			sef.SSView.OffsetDrawQueue = 200;

			if( ssa == null ) {
				GameHelper.Error(sefstr + ".SSRoot not found");
				yield break;
			}
			while(ssa.FrameNoNow < 13) {
				yield return null;
			}
			star.GetComponent<UISprite>().spriteName = "icon_challange";
			Director.SoundManager.Play("SE_challenge_clear");
			yield return null;
		}
		/// <summary>
		/// List handed to SceneResultMenu.setFirstMonster; filled by the DropSet skip, DropSetEnd
		/// and RaidBossDropGet, and read by SetNewMonsterOff.
		/// </summary>
		List<Monster> reserveFirstMonsters = new List<Monster> ();

		private void SefDropStart(int dno)
		{
			StartCoroutine(SefDropCoroutine_(dno));
		}

		IEnumerator SefDropCoroutine_(int dno)
		{
			// The effect is parented to the slot DropIcon plus dno, so that slot must exist.
			GameObject baseObj = dropArea.transform.Find ("DropIcon" + dno).gameObject;

			// dropSef is shared: each start overwrites it, and Update's tap check and
			// SetNewMonsterOn use the latest one.
			dropSef = null;
			string sefstr = "sef_drop";
			dropSef = SojournSSA.Factory(assetsController, sefstr);
			if(dropSef == null) {
				GameHelper.Error(sefstr + " not found");
				yield break;
			}
			dropSef.PlayTimes = 1;
			dropSef.transform.parent = baseObj.transform;
            
			dropSef.Layer = GameHelper.UILayer;
			dropSef.transform.localScale = Vector3.one;
			dropSef.transform.localPosition = Vector3.zero;

			dropSef.SSView.OffsetDrawQueue = 200;

			this.dropSsa = dropSef.SSRoot;

			if( dropSsa == null ) {
				GameHelper.Error(sefstr + ".SSRoot not found");
				yield break;
			}
			// Frame 10 is where the drop hands control back to the state machine.
			while(dropSsa.FrameNoNow < 10) {
				yield return null;
			}
			SefDropEnd ();
			yield return null;
		}

        private bool SefDropEnd()
        {
			// During a skip the DropSet skip path has already chosen the next mode, so the
			// callback leaves mode alone.
			if (!_isSkip) {
				mode = (int)Mode.DropSetEnd;
				subMode = (int)SubMode.SubStart;
			}

            return true;
        }

		private void SefBonusStart()
		{
			StartCoroutine(SefBonusCoroutine_());
		}

		/// <summary>
		/// Places the effect beside the reward coin label, and sets _isBonusSet at frame 20 so the
		/// Bonus step can update the label.
		/// </summary>
		IEnumerator SefBonusCoroutine_()
		{
			_isBonusSet = false;
			
			string sefstr = "sef_br_bonus";
			bonusSef = SojournSSA.Factory(assetsController, sefstr);
			if(bonusSef == null) {
				GameHelper.Error(sefstr + "not found");
				yield break;
			}
			bonusSef.PlayTimes = 1;
			bonusSef.transform.parent = rewerdCoinObj.transform;
			bonusSef.Layer = GameHelper.UILayer;
			bonusSef.transform.localScale = Vector3.one;
			bonusSef.transform.localPosition = new Vector3(-180f, 5f, 0f);

			bonusSef.SSView.OffsetDrawQueue = 200;
			Director.SoundManager.Play("SE_ballset", 1f, 1.8f);

			Script_SpriteStudio_PartsRoot ssa = bonusSef.SSRoot;

			if( ssa == null ) {
				GameHelper.Error(sefstr + ".SSRoot not found");
				yield break;
			}
			while(ssa.FrameNoNow < 20) {
				yield return null;
			}
			_isBonusSet = true;
			yield return null;
		}

		private void SefChallengePerfectStart()
		{
			_isChallengePerfectSet = false;
			
			string name = "sef_br_perfect";
			OneShotSSA sef = OneShotSSA.Factory(assetsController, name);
			if(sef == null) {
				GameHelper.Error(name + "not found");
				return;
			}
			sef.transform.parent = bonusCoinObj.transform;
			sef.Layer = GameHelper.UILayer;
			sef.transform.localScale = Vector3.one;
			sef.transform.localPosition = new Vector3(-200, 0, 0);

			sef.SSView.OffsetDrawQueue = 200;
			// Calls StopCallback at frame 8 to play the clear sound; the ChallengePerfect step
			// continues only after ExitCallback sets its flag.
			sef.StopFrame = 8;
			sef.StopCallback = () => {
				Director.SoundManager.Play("SE_challenge_clear", 1f, 1.15f);
				sef.ApplyReplaySSA(1);
			};
			sef.ExitCallback = SefChallengePerfectEnd;
		}

		private bool SefChallengePerfectEnd()
		{
			_isChallengePerfectSet = true;
			return true;
		}

		private void SefRaidBossDropStart() {
			_sefMode = SefMode.Start;
			StartCoroutine(SefRaidBossDropCoroutine_());
		}

		/// <summary>
		/// If the effect or its root is missing, the end callback runs at once so the RaidBossDrop
		/// step still reaches End.
		/// </summary>
		IEnumerator SefRaidBossDropCoroutine_()
		{
			string sefstr = "sef_rr_monsterdrop";
			SojournSSA raidBossDropSef = SojournSSA.Factory(assetsController, sefstr);
			if(raidBossDropSef == null) {
				GameHelper.Error(sefstr + "not found");
				SefRaidBossDropEnd ();
				yield break;
			}

			_raidBossDropBaseObj = new GameObject();
			_raidBossDropBaseObj.name = "RaidBossDropBase";
			_raidBossDropBaseObj.layer = GameHelper.UILayer;
			_raidBossDropBaseObj.transform.localScale   = new Vector3(0.003125f, 0.003125f, 1);
			_raidBossDropBaseObj.transform.localPosition = Vector3.zero;

			raidBossDropSef.PlayTimes = 1;
			raidBossDropSef.transform.parent = _raidBossDropBaseObj.transform;
			raidBossDropSef.Layer = GameHelper.UILayer;
			raidBossDropSef.transform.localScale = Vector3.one;
			raidBossDropSef.transform.localPosition = Vector3.zero;
			raidBossDropSef.ExitCallback = SefRaidBossDropEnd;

			Director.SoundManager.Play("SE_bingo_complete", 1.2f);

			raidBossDropSef.SSView.OffsetDrawQueue = 201;

			Script_SpriteStudio_PartsRoot ssa = raidBossDropSef.SSRoot;

			if( ssa == null ) {
				GameHelper.Error(sefstr + ".SSRoot not found");
				SefRaidBossDropEnd ();
				yield break;
			}
			while(ssa.FrameNoNow < 41) {
				yield return null;
			}
			// At frame 41 the scene's shade object is turned on; the effect's exit callback later
			// sets End and destroys the base object.
			sceneResultMenu.SetShadeObjIsActive(true);
			yield return null;
		}

		private bool SefRaidBossDropEnd() {
			_sefMode = SefMode.End;
			Destroy (_raidBossDropBaseObj);
			return true;
		}


		private void SefRaidCoinStart() {
			_sefMode = SefMode.Start;
			StartCoroutine(SefRaidCoinCoroutine_());
		}

		IEnumerator SefRaidCoinCoroutine_()
		{
			string sefstr;
			// IsAwaked picks between two variants of the coin effect, and the matching poppoint
			// path below is used to place the caption.
			if (!battleResult.IsAwaked) {
				sefstr = "sef_rr_coindrop_normal";
			} else {
				sefstr = "sef_rr_coindrop_awake";
			}
			SojournSSA raidCoinSef = SojournSSA.Factory(assetsController, sefstr);
			if(raidCoinSef == null) {
				GameHelper.Error(sefstr + "not found");
				SefRaidCoinEnd ();
				yield break;
			}

			_raidCoinBaseObj = new GameObject();
			_raidCoinBaseObj.name = "RaidCoinBase";
			_raidCoinBaseObj.layer = GameHelper.UILayer;
			_raidCoinBaseObj.transform.localScale   = new Vector3(0.003125f, 0.003125f, 1);
			_raidCoinBaseObj.transform.localPosition = Vector3.zero;

			raidCoinSef.PlayTimes = 1;
			raidCoinSef.transform.parent = _raidCoinBaseObj.transform;
			raidCoinSef.Layer = GameHelper.UILayer;
			raidCoinSef.transform.localScale = Vector3.one;
			raidCoinSef.transform.localPosition = Vector3.zero;
			raidCoinSef.ExitCallback = SefRaidCoinEnd;

			Director.SoundManager.Play("SE_bingo_complete", 1.2f);

			Library_SpriteStudio.DrawManager.KindDrawQueue configColor = Library_SpriteStudio.DrawManager.KindDrawQueue.TRANSPARENT;
			raidCoinSef.SSView.KindRenderQueueBase = configColor;
			raidCoinSef.SSView.OffsetDrawQueue = 100;

			GameObject popp;
			if (!battleResult.IsAwaked) {
				popp = raidCoinSef.transform.Find ("sef_rr_coindrop_normal/[poppoint]/text_poppoint").gameObject;
			} else {
				popp = raidCoinSef.transform.Find ("sef_rr_coindrop_awake/[poppoint]/text_poppoint").gameObject;
			}

			GameObject raidCoinLabelBase = (GameObject)Instantiate (_raidCoinLabelBasePr);
			raidCoinLabelBase.SetActive (false);
			raidCoinLabelBase.transform.localScale   = new Vector3(0.003125f, 0.003125f, 1);
			raidCoinLabelBase.transform.localPosition = popp.transform.localPosition;
			UILabel raidCoinLabel = raidCoinLabelBase.transform.Find ("RaidCoinSefLabel").GetComponent<UILabel> ();
			// The caption uses only the first treasure entry's name and count.
			raidCoinLabel.text = Localized.Text (battleResult.Treasure [0].Name) + "x" + battleResult.Treasure [0].Count + " " + Localized.Text ("BI_04");

			Script_SpriteStudio_PartsRoot ssa = raidCoinSef.SSRoot;

			if( ssa == null ) {
				GameHelper.Error(sefstr + ".SSRoot not found");
				SefRaidCoinEnd ();
				yield break;
			}
			// Until frame 30 the state stays Start; then the caption appears and Loop begins,
			// resetting FrameNoInitial to 28 whenever frame 68 is reached, for as long as _sefMode
			// stays Loop.
			while(ssa.FrameNoNow < 30) {
				yield return null;
			}
			_sefMode = SefMode.Loop;
			raidCoinLabelBase.SetActive (true);
			while(this._sefMode == SefMode.Loop) {
				if (ssa.FrameNoNow >= 68) {
					ssa.FrameNoInitial = 28;
				}
				yield return null;
			}
			// After a tap sets ToEnd, FrameNoInitial is set to 70 and the caption is destroyed;
			// the exit callback sets End.
			ssa.FrameNoInitial = 70;
			Destroy (raidCoinLabelBase);
			yield return null;
		}

		private bool SefRaidCoinEnd() {
			_sefMode = SefMode.End;
			Destroy (_raidCoinBaseObj);
			return true;
		}

		/// <summary>
		/// During a skip, placeholders are hidden for every first-time monster from _startDrop on;
		/// otherwise only the one at dropSetNum is hidden. Both paths destroy the latest drop
		/// effect.
		/// </summary>
		public void SetNewMonsterOn(){
			//２体以上同じものが貰われるとき
			if (_isSkip) {
				for (int i = _startDrop; i < battleResult.GetMonster.Length; i++) {
					if (battleResult.GetMonster [i].IsFirst) {
						dropObj [i].SetActive (false);
					}
				}
				Destroy (dropSef.gameObject);
			} else {
				dropObj [dropSetNum].SetActive (false);
				Destroy (dropSef.gameObject);
			}
		}
		/// <summary>
		/// During a skip the first-time slots are gathered in index order and the i-th slot gets
		/// reserveFirstMonsters[i]'s icon; otherwise slot dropSetNum gets the single reserved
		/// monster's icon.
		/// </summary>
		public void SetNewMonsterOff(){
			if (_isSkip) {
				List<int> icon = new List<int> ();
				for (int i = _startDrop; i < battleResult.GetMonster.Length; i++) {
					if (battleResult.GetMonster [i].IsFirst) {
						icon.Add (i);
					}
				}
				for (int i = 0; i < icon.Count; i++) {
					GameObject iconObj = dropArea.transform.Find ("DropIcon" + icon[i] + "/DropIcon").gameObject;
					if (iconObj != null) {
						setCharIcon (iconObj.GetComponent<UISprite> (), reserveFirstMonsters[i].MonsterModelId);
						iconObj.SetActive (true);
					}
				}
			} else {
				GameObject iconObj = dropArea.transform.Find ("DropIcon" + dropSetNum + "/DropIcon").gameObject;
				if (iconObj != null) {
					setCharIcon (iconObj.GetComponent<UISprite> (), reserveFirstMonsters [0].MonsterModelId);
					iconObj.SetActive (true);
				}
			}
		}
	}
}
