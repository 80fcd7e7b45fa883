/*
 * Plays the skill-up presentation as a timed state machine driven from Update. SetStart loads the
 * stage animations from the selected monster's bundle cache, spawns the monster model and enters
 * MonsterIn. Each per-state check then counts _delayTime down by Director.DeltaTime and, when it
 * runs out, builds or tears down that state's objects and moves to the next state. Balls and their
 * follow effects are spawned per entry of SelectMonsters, tracked through ItemIn and EffectIn, and
 * destroyed together before the title appears. Once the stage animation reaches its end frame the
 * sequence idles in EndLoop until a press, a press before that skips ahead, and NextWait destroys
 * the stages, parks the monster and switches MonsterBox to the result route.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Pluto.Menu
{
	/// <summary>
	/// Skill up direct create.
	/// </summary>
	public class SkillUpDirectCreate : MonoBehaviour
	{
		/// <summary>
		/// Declaration order matters: OnPress compares states with &lt;=, so every state up to
		/// EndLoop counts as still playing, while NextWait and None, declared after it, do not.
		/// </summary>
		public enum SkillupTimeLine
		{
			MonsterIn,
			StageDown,
			ItemIn,
			EffectIn,
			TitleStart,
			TitleEnd,
			End,
			EndLoop,
			NextWait,
			None
		}

		/// <summary>
		/// Current state; None means idle, and it also keeps MonsterPosSet from reading the stage
		/// objects.
		/// </summary>
		private SkillupTimeLine _timeLineId = SkillupTimeLine.None;
		private Transform _monsterTrans;
		private SojournSSA _stageSSA;
		private SojournSSA _stageNearSSA;
		private SojournSSA _effectSSA;
		private SojournSSA _titleSSA;
		private Script_SpriteStudio_PartsRoot _stageSSPR;
		private Script_SpriteStudio_PartsRoot _stageNearSSPR;
		private Script_SpriteStudio_PartsRoot _effectSSPR;
		private Script_SpriteStudio_PartsRoot _titleSSPR;

		/// <summary>
		/// Seconds left in the current state; each transition reloads it from the matching
		/// _timeLine* duration.
		/// </summary>
		private float _delayTime;
		/// <summary>
		/// Countdown inside TitleEnd that fires the monster's win animation once, 0.2 s after the
		/// title appears, and is left at 0 afterwards.
		/// </summary>
		private float _delayWinTime;
		/// <summary>
		/// Index of the next ball whose sound has not played yet, so each ball's sound plays once
		/// and in ball order.
		/// </summary>
		private int _ballSeSetCnt;
		private SceneMonsterBox _monsterData;
		private Pluto.Engine.AssetsController assetsControl = null;
		
		/// <summary>
		/// Duration in seconds of the state with the same name; _timeLineNext is the wait after a
		/// press in EndLoop.
		/// </summary>
		private float _timeLineMonsterIn = 1.3033400f;
		private float _timeLineStageDown = 1.0000000f;
		private float _timeLineItemIn = 1.0000000f;
		private float _timeLineEffectIn = 1.6666000f;
		private float _timeLineTitleStart = 0.3334000f;
		private float _timeLineTitleEnd = 1.6666f;
		private float _timeLineWinStart = 0.2f;
		private float _timeLineEnd = 0.0666600f;
		private float _timeLineNext = 1.1f;

		/// <summary>
		/// End waits for the stage animation to reach this frame number rather than counting time.
		/// </summary>
		private int _timeLineEndFrame = 210;
		/// <summary>
		/// _itemList holds the balls added under the stage poppoints, _itemEffList one follow
		/// effect per ball, _effList the poppoint each follow effect copies at the same index, and
		/// _deffEffList the jet and smoke effects; all are destroyed together when EffectIn ends or
		/// on a skip.
		/// </summary>
		private List<GameObject> _itemList = new List<GameObject>();
		private List<GameObject> _itemEffList = new List<GameObject>();
		private List<GameObject> _deffEffList = new List<GameObject>();
		private List<GameObject> _effList = new List<GameObject>();

		/// <summary>
		/// Ball prefabs indexed by a material monster's Element minus one, so Element 1 uses the
		/// first entry.
		/// </summary>
		public List<GameObject> _itemObjList = new List<GameObject>();
		/// <summary>
		/// These public fields are overwritten at runtime with prefabs loaded from
		/// Director.EffectResource, so inspector values are replaced.
		/// </summary>
		public GameObject _itemEffect;
		public GameObject _jet02Effect;
		public GameObject _jet03Effect;
		public GameObject _smokeEffect;

		private string _seMboxCompStart = "se_mbox_compstart";
		private string _seMboxCompNow = "se_mbox_compnow";
		/// <summary>
		/// One sound per ball spawn index, played from ItemInCheck.
		/// </summary>
		private string[] _seMboxBall = new string[6] { "se_mbox_ball_1", 
													   "se_mbox_ball_2",
													   "se_mbox_ball_3",
													   "se_mbox_ball_4",
													   "se_mbox_ball_5",
													   "se_mbox_ball_6" };
		private string _seMboxWazalv = "se_mbox_wazalvup";

		void Start()
		{
			// SetStart repeats this lookup, so it also works if called before Start has run.
			_monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
		}

		// Update is called once per frame
		void Update()
		{
			// Steps the current state; None does nothing.
			switch (_timeLineId)
			{
				case SkillupTimeLine.MonsterIn:
					MonsterInCheck();
					break;
				case SkillupTimeLine.StageDown:
					StageDownCheck();
					break;
				case SkillupTimeLine.ItemIn:
					ItemInCheck();
					break;
				case SkillupTimeLine.EffectIn:
					EffectInCheck();
					break;
				case SkillupTimeLine.TitleStart:
					TitleStartCheck();
					break;
				case SkillupTimeLine.TitleEnd:
					TitleEndCheck();
					break;
				case SkillupTimeLine.End:
					EndCheck();
					break;
				case SkillupTimeLine.EndLoop:
					EndLoopCheck();
					break;
				case SkillupTimeLine.NextWait:
					NextWaitCheck();
					break;
				default:
					break;
			}

			// Runs after the state step on every frame, so the monster keeps following the stage
			// poppoint even in states whose check does nothing.
			MonsterPosSet();
		}

		void MonsterPosSet()
		{
			// Waits until the stage animation has passed frame 1 so the poppoint has its animated
			// position; until then the monster stays where SetStart put it, at y = -10.
			if (_timeLineId != SkillupTimeLine.None && _monsterData != null && _monsterData.DetaileMonsterObj != null && _stageSSPR.FrameNoNow > 1 )
			{
				Vector3 poss = _monsterTrans.localPosition;
				// Stage-local x and y are scaled by 0.01 and z is copied; for example, a poppoint
				// at (120, -80, 5) puts the monster at (1.2, -0.8, 5).
				poss.x *= 0.01f;
				poss.y *= 0.01f;
				_monsterData.DetaileMonsterObj.transform.localPosition = poss;
			}
		}

		/// <summary>
		/// Entry point: Update does nothing until this sets MonsterIn. All assets come from the
		/// selected monster's bundle cache, and the stage must load because the monster's poppoint
		/// is looked up inside it.
		/// </summary>
		public void SetStart()
		{
			_timeLineId = SkillupTimeLine.MonsterIn;
			_delayTime = _timeLineMonsterIn;
			_monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();

			if (_monsterData.MonsterBundle.GetCache() != null)
			{
				GameObject resource = _monsterData.MonsterBundle.GetCache().GetResource("SEF_comp_stage", typeof(GameObject)) as GameObject;
				if (resource != null)
				{
					// Main stage: parented here, on the UI layer, with this object's scale.
					_stageSSA = SojournSSA.Factory(resource, null, true);
					if (_stageSSA != null)
					{
						_stageSSA.transform.parent = transform;
						_stageSSA.gameObject.layer = LayerMask.NameToLayer("UI");
						_stageSSA.transform.localScale = gameObject.transform.localScale;
						_stageSSPR = _stageSSA.SSRoot;
						_stageSSA.SSView.OffsetDrawQueue = 1;
					}
				}

				resource = _monsterData.MonsterBundle.GetCache().GetResource("SEF_comp_stage_nearside", typeof(GameObject)) as GameObject;
				if (resource != null)
				{
					// The near-side stage is not parented here; it gets a fixed 0.01 scale and z =
					// -1000, and it and its direct children go on the Enemy layer.
					_stageNearSSA = SojournSSA.Factory(resource, null, true);
					if (_stageNearSSA != null)
					{
						_stageNearSSA.transform.localScale = new Vector3(0.01f,
																	 	   0.01f,
																		   0.01f);
						_stageNearSSA.transform.localPosition = new Vector3(0.0f,
																		    0.0f,
																			-1000.0f);
						_stageNearSSPR = _stageNearSSA.SSRoot;
						_stageNearSSA.gameObject.layer = LayerMask.NameToLayer("Enemy");
						foreach (Transform child in _stageNearSSA.gameObject.transform)
						{
							child.gameObject.layer = LayerMask.NameToLayer("Enemy");
						}
					}
				}

				//ここでモンスターの生成
                assetsControl = Pluto.Engine.AssetsController.Instance;
				// MonsterPosSet reads this transform inside the stage animation on every frame.
				_monsterTrans = _stageSSA.gameObject.transform.FindChild("SEF_comp_stage/[[ all ]]/monster_poppoint");

				GameObject monsterPrefab = assetsControl.GetMonsterPrefab(_monsterData.SelectMonster.MonsterModelId);
				Vector3 poss = _monsterTrans.localPosition;
				poss.x *= 0.01f;
				// Spawns the monster at y = -10 until MonsterPosSet takes over.
				poss.y = -10.0f;

				if(monsterPrefab != null){
					_monsterData.DetaileMonsterObj = Instantiate(monsterPrefab, poss, Quaternion.Euler(0, 0, 0)) as GameObject;
					Pluto.Engine.PLBtlUnit monster = _monsterData.DetaileMonsterObj.GetComponent<Pluto.Engine.PLBtlUnit>();
					monster.rigidbody2D.isKinematic = true;					//Rigidbody2DをKinematicに設定
					monster.IsStandalone = true;							//スタンドアローンとして設定。
					monster.ApplyAttachSequence(Pluto.Engine.PLObjUnit.SkillIdle, true);
					monster.Scale = _monsterData.MonsterScale;				//モンスターの大きさ変更
					_monsterData.DetaileMonsterObj.transform.localPosition = poss;
				}else{
					// A null DetaileMonsterObj makes MonsterPosSet and the later animation calls
					// skip the monster.
					_monsterData.DetaileMonsterObj = null;
				}
			}
		}

		private void MonsterInCheck()
		{
			// The overshoot below zero is dropped, not carried into the next state's duration.
			_delayTime -= Director.DeltaTime;
			if (_delayTime <= 0.0f)
			{
				_delayTime = _timeLineStageDown;
				_timeLineId = SkillupTimeLine.StageDown;
				Director.SoundManager.Play(_seMboxCompStart, 1.0f, 1.0f);
			}
		}

		private void StageDownCheck()
		{
			_delayTime -= Director.DeltaTime;
			if (_delayTime <= 0.0f)
			{
				_delayTime = _timeLineItemIn;
				_effList.Clear();
				_timeLineId = SkillupTimeLine.ItemIn;
				// Poppoint numbers start at 01, so the third material's ball goes under
				// ball_poppoint_03.
				int effCnt = 1;
				
				_ballSeSetCnt = 0;
				GameObject[] Resources = _itemObjList.ToArray();
				foreach (Pluto.Model.Monster mons in _monsterData.SelectMonsters)
				{
					GameObject Effobj = _stageSSA.gameObject.transform.FindChild("SEF_comp_stage/[[ all ]]/[ ball ]/ball_poppoint_0" + effCnt.ToString()).gameObject;
					Effobj.layer = LayerMask.NameToLayer("UI");
					GameObject obj = NGUITools.AddChild(Effobj, Resources[mons.Element - 1]);
					_itemList.Add(obj);
					_effList.Add(Effobj);
					// Each follow effect is instantiated at the scene root, not under the
					// poppoint; ItemInCheck and EffectInCheck copy the poppoint's position into it
					// on every frame.
					_itemEffect = Director.EffectResource.GetResource("pef_follow_0_t01", typeof(GameObject)) as GameObject;
					_itemEffList.Add(Instantiate(_itemEffect) as GameObject);
					effCnt++;
				}

				foreach (GameObject effObj in _itemEffList)
				{
					// Follow effects and their direct children go on the Party layer.
					effObj.layer = LayerMask.NameToLayer("Party");
					foreach (Transform child in effObj.transform)
					{
						child.gameObject.layer = LayerMask.NameToLayer("Party");
					}
				}
			}
		}

		private void ItemInCheck()
		{
			// Follow effect i tracks poppoint i by index, with the same 0.01 scaling used for the
			// monster.
			GameObject[] Effobj = _effList.ToArray();
			int effCnt = 0;
			foreach (GameObject obj in _itemEffList)
			{
				Vector3 poss = Effobj[effCnt].transform.localPosition;
				poss.x = poss.x * 0.01f;
				poss.y = poss.y * 0.01f;
				obj.transform.localPosition = poss;
				// Once its ball drops below y = -2, the follow effect is hidden.
				if (poss.y < -2.0f)
				{
					obj.SetActive(false);
				}
				// Sound k plays on the first frame ball k is below 3.5, but only after every
				// earlier ball's sound has played. If ball 1 drops first, it waits; on the frame
				// ball 0 drops, both play in this loop.
				if (poss.y < 3.5f)
				{
					if (_ballSeSetCnt == effCnt)
					{
						Director.SoundManager.Play(_seMboxBall[effCnt], 1.0f, 1.0f);
						_ballSeSetCnt++;
					}
				}

				effCnt++;
			}

			_delayTime -= Director.DeltaTime;
			if (_delayTime <= 0.0f)
			{
				_delayTime = _timeLineEffectIn;
				_timeLineId = SkillupTimeLine.EffectIn;
				
				// On expiry: the light animation appears at z = -1, jet 02 at the origin, and jet
				// 03 and smoke at y = -3, all effects on the Party layer.
				GameObject resource = _monsterData.MonsterBundle.GetCache().GetResource("SEF_comp_skillup_light", typeof(GameObject)) as GameObject;
				if (resource != null)
				{
					_effectSSA = SojournSSA.Factory(resource, null, true);
					if (_effectSSA != null)
					{
						_effectSSA.transform.parent = transform;
						_effectSSA.gameObject.layer = LayerMask.NameToLayer("UI");
						_effectSSA.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);
						_effectSSA.transform.localScale = gameObject.transform.localScale;
						// The light gets draw queue offset 2 against the stage's 1.
						_effectSSA.SSView.OffsetDrawQueue = 2;
						_effectSSPR = _effectSSA.SSRoot;
					}
				}

				_deffEffList.Clear();
				Vector3 effPos = new Vector3(0.0f, 0.0f, 0.0f);
				_jet02Effect = Director.EffectResource.GetResource("pef_jet_0_t02", typeof(GameObject)) as GameObject;
				GameObject effobj = Instantiate(_jet02Effect) as GameObject;
				effobj.transform.localPosition = effPos;
				_deffEffList.Add(effobj);
				_jet03Effect = Director.EffectResource.GetResource("pef_jet_0_t03", typeof(GameObject)) as GameObject;
				effobj = Instantiate(_jet03Effect) as GameObject;
				effPos.y = -3.0f;
				effobj.transform.localPosition = effPos;
				_deffEffList.Add(effobj);
				_smokeEffect = Director.EffectResource.GetResource("pef_smoke_0_t01", typeof(GameObject)) as GameObject;
				effobj = Instantiate(_smokeEffect) as GameObject;
				effobj.transform.localPosition = effPos;
				_deffEffList.Add(effobj);

				foreach (GameObject effObj in _deffEffList)
				{
					effObj.layer = LayerMask.NameToLayer("Party");
					foreach (Transform child in effObj.transform)
					{
						child.gameObject.layer = LayerMask.NameToLayer("Party");
					}
				}

				Director.SoundManager.Play(_seMboxCompNow, 1.0f, 1.0f);
			}
		}

		private void EffectInCheck()
		{
			// The follow effects keep tracking their poppoints during EffectIn.
			GameObject[] Effobj = _effList.ToArray();
			int effCnt = 0;
			foreach (GameObject obj in _itemEffList)
			{
				Vector3 poss = Effobj[effCnt].transform.localPosition;
				poss.x = poss.x * 0.01f;
				poss.y = poss.y * 0.01f;
				obj.transform.localPosition = poss;
				if (poss.y < -2.0f)
				{
					obj.SetActive(false);
				}

				effCnt++;
			}
			_delayTime -= Director.DeltaTime;
			if (_delayTime <= 0.0f)
			{
				_delayTime = _timeLineTitleStart;
				_timeLineId = SkillupTimeLine.TitleStart;
				// When EffectIn ends, the light, balls, follow effects and jets are destroyed and
				// every list is cleared, so nothing from the ball stage survives into the title.
				_effectSSPR.AnimationStop();
				if (_effectSSA != null)
				{
					GameObject.DestroyImmediate(_effectSSA.gameObject, true);
					_effectSSA = null;
				}

				foreach (GameObject item in _itemList)
				{
					GameObject.DestroyImmediate(item, true);
				}
				_itemList.Clear();

				foreach (GameObject item in _itemEffList)
				{
					GameObject.DestroyImmediate(item, true);
				}
				foreach (GameObject item in _deffEffList)
				{
					GameObject.DestroyImmediate(item, true);
				}

				_itemEffList.Clear();
				_effList.Clear();
				_deffEffList.Clear();
			}
		}

		private void TitleStartCheck()
		{
			_delayTime -= Director.DeltaTime;
			if (_delayTime <= 0.0f)
			{
				_delayTime = _timeLineTitleEnd;
				_timeLineId = SkillupTimeLine.TitleEnd;
				// Shows the title animation at z = -2, plays _seMboxWazalv only if that resource
				// loaded, and starts the 0.2 s win timer.
				GameObject resource = _monsterData.MonsterBundle.GetCache().GetResource("SEF_comp_skillup", typeof(GameObject)) as GameObject;
				if (resource != null)
				{
					_titleSSA = SojournSSA.Factory(resource, null, true);
					if (_titleSSA != null)
					{
						_titleSSA.transform.parent = transform;
						_titleSSA.gameObject.layer = LayerMask.NameToLayer("UI");
						_titleSSA.transform.localPosition = new Vector3(0.0f, 0.0f, -2.0f);
						_titleSSA.transform.localScale = gameObject.transform.localScale;
						_titleSSPR = _titleSSA.SSRoot;
					}

					Director.SoundManager.Play(_seMboxWazalv, 1.0f, 1.0f);
				}

				_delayWinTime = _timeLineWinStart;
			}
		}

		private void TitleEndCheck()
		{
			// The win timer runs alongside the state timer; clamping it to 0 makes this block fire
			// only once.
			if (_delayWinTime > 0.0f)
			{
				_delayWinTime -= Director.DeltaTime;
				if (_delayWinTime <= 0.0f)
				{
					_delayWinTime = 0.0f;
					if (_monsterData.DetaileMonsterObj != null)
					{
						Pluto.Engine.PLBtlUnit monster = _monsterData.DetaileMonsterObj.GetComponent<Pluto.Engine.PLBtlUnit>();
						monster.ApplyAttachSequence(Pluto.Engine.PLBtlUnit.SkillWin, true);
					}
				}
			}

			_delayTime -= Director.DeltaTime;
			if (_delayTime <= 0.0f)
			{
				_delayTime = _timeLineEnd;
				_timeLineId = SkillupTimeLine.End;
				// Stops the title animation but keeps its object; the object is destroyed by the
				// press in EndLoop or by a skip.
				_titleSSPR.AnimationStop();
			}
		}

		private void EndCheck()
		{
			// At frame 210 both stage animations pause and the sequence idles in EndLoop.
			if (_stageSSPR.FrameNoNow >= _timeLineEndFrame)
			{
				_delayTime = _timeLineNext;
				_timeLineId = SkillupTimeLine.EndLoop;
				_stageSSPR.AnimationPause(true);
				_stageNearSSPR.AnimationPause(true);
			}
		}
		
		/// <summary>
		/// Does nothing: EndLoop is left only through OnPress.
		/// </summary>
		private void EndLoopCheck()
		{

		}

		private void NextWaitCheck()
		{
			// After a press in EndLoop this waits 1.1 s while the stage animations run again;
			// after a skip _delayTime is 0, so teardown happens on the next frame.
			_delayTime -= Director.DeltaTime;
			if (_delayTime <= 0.0f)
			{
				_delayTime = 0.0f;
				// Set before the stages are destroyed, so the MonsterPosSet call later in this
				// Update no longer reads _stageSSPR.
				_timeLineId = SkillupTimeLine.None;

				_stageSSPR.AnimationStop();
				if (_stageSSA != null)
				{
					GameObject.DestroyImmediate(_stageSSA.gameObject, true);
					_stageSSA = null;
				}

				_stageNearSSPR.AnimationStop();
				if (_stageNearSSA != null)
				{
					GameObject.DestroyImmediate(_stageNearSSA.gameObject, true);
					_stageNearSSA = null;
				}

				if (_monsterData.DetaileMonsterObj != null)
				{
					Pluto.Engine.PLBtlUnit monster = _monsterData.DetaileMonsterObj.GetComponent<Pluto.Engine.PLBtlUnit>();
					monster.ApplyAttachSequence(Pluto.Engine.PLObjUnit.SkillEnter, true);
					// Leaves the monster in its enter animation at a fixed position.
					_monsterData.DetaileMonsterObj.transform.localPosition = new Vector3(-2.4f,-1.6f,-10.0f);
				}
				
				SceneMonsterBox monsterBox = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
				// Switching MonsterBox to the skill-up result route is how the sequence hands
				// control back.
				monsterBox.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.SKILLUP_RESULT;
			}
		}

		private void OnPress(bool isDown)
		{
			// Presses during NextWait are ignored so that the pending teardown is not restarted.
			if (_timeLineId == SkillupTimeLine.NextWait)
			{
				return;
			}

			// In EndLoop a press removes the title, resumes both stage animations and waits
			// _timeLineNext before teardown.
			if (isDown && _timeLineId == SkillupTimeLine.EndLoop)
			{
				if (_titleSSA != null)
				{
					GameObject.DestroyImmediate(_titleSSA.gameObject, true);
					_titleSSA = null;
				}
				_stageSSPR.AnimationPause(false);
				_stageNearSSPR.AnimationPause(false);
				_delayTime = _timeLineNext;
				_timeLineId = SkillupTimeLine.NextWait;
			}
			else if (isDown && _timeLineId <= SkillupTimeLine.EndLoop)
			{
				// A press in any earlier state skips ahead: it destroys what the ball and title
				// states created and enters NextWait with no delay, leaving the stages for
				// NextWaitCheck. Presses while idle do nothing because None comes after EndLoop.
				if (_effectSSA != null)
				{
					GameObject.DestroyImmediate(_effectSSA.gameObject, true);
					_effectSSA = null;
				}

				foreach (GameObject item in _itemList)
				{
					GameObject.DestroyImmediate(item, true);
				}
				_itemList.Clear();

				foreach (GameObject item in _itemEffList)
				{
					GameObject.DestroyImmediate(item, true);
				}
				foreach (GameObject item in _deffEffList)
				{
					GameObject.DestroyImmediate(item, true);
				}

				_itemEffList.Clear();
				_effList.Clear();
				_deffEffList.Clear();

				if (_titleSSA != null)
				{
					GameObject.DestroyImmediate(_titleSSA.gameObject, true);
					_titleSSA = null;
				}
				_delayTime = 0.0f;
				_timeLineId = SkillupTimeLine.NextWait;
			}
		}
	}
}
