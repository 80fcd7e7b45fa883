/*
 * Runs the batch power-up cutscene as a timed state machine driven by _timeLineId. SetStart loads
 * the stage animations from the monster bundle cache and spawns the monster model. After that,
 * Update pins the monster to the stage's pop point and runs the handler for the current step. Most
 * steps count _delayTime down by Director.DeltaTime, then load the next step's duration and do its
 * setup: material balls with their follow effects, a light effect, and a success title chosen by
 * PowerUpSuccessDegree. End waits for a stage animation frame, and EndLoop then holds until a
 * press. OnPress can also skip ahead. NextWait tears everything down and sets
 * SceneMonsterBox.root_id to POWERUP_RESULT.
 */
using System.Collections.Generic;
using UnityEngine;
using Pluto.Model;

//--------------------------------------- まとめて強化演出
namespace Pluto.Menu
{
	public class PowerUpDirectCreate : MonoBehaviour
	{
		/// <summary>
		/// The pop-point transform inside the stage animation; MonsterPosSet copies its position to
		/// the monster every frame.
		/// </summary>
		private UnityEngine.Transform _monsterTrans = null;
		/// <summary>
		/// The three lists are filled together in StageDownCheck, so the same index in _itemList,
		/// _itemEffList and _effList refers to the same material ball.
		/// </summary>
		private List<GameObject> _itemList = new List<GameObject>();
		private List<GameObject> _itemEffList = new List<GameObject>();
		private List<GameObject> _effList = new List<GameObject>();
		private SojournSSA _stageSSA = null;
		private SojournSSA _stageNearSSA = null;
		private SojournSSA _effectSSA = null;
		private SojournSSA _titleSSA = null;
		private Script_SpriteStudio_PartsRoot _stageSSPR = null;
		private Script_SpriteStudio_PartsRoot _stageNearSSPR = null;
		private Script_SpriteStudio_PartsRoot _effectSSPR = null;
		private Script_SpriteStudio_PartsRoot _titleSSPR = null;
		/// <summary>
		/// Countdown for the current step; _delayWinTime is a second countdown that runs only
		/// inside TitleEnd.
		/// </summary>
		private float _delayTime = 0.0f;
		private float _delayWinTime = 0.0f;
		/// <summary>
		/// Each duration, in seconds, is loaded into _delayTime when the step before it ends;
		/// SetStart loads this first one.
		/// </summary>
		private float _timeLineMonsterIn = 1.30334f; // HOLD 15フレーム 15/60=0.25 1.30334 + 0.25 =1.55f
		private float _timeLineStageDown = 1.0f;
		private float _timeLineItemIn = 1.0f; // 開始から60フレーム=1.0
		private float _timeLineEffectIn = 1.6666f;
		private float _timeLineTitleStart = 0.3334f;
		private float _timeLineTitleEnd = 1.6666f;
		private float _timeLineWinStart = 0.2f;
		private float _timeLineEnd = 0.0666f;


		/// <summary>
		/// Delay before NextWaitCheck tears the scene down when the user taps in EndLoop.
		/// </summary>
		private float _timeLineNext = 1.1f; // 終了待ち部分後、フェードなしで強制送りの安全対策
		/// <summary>
		/// EndCheck compares this against the stage animation's current frame number instead of
		/// using _delayTime.
		/// </summary>
		private int _timeLineEndFrame = 210; // 終了フレーム data:パーティクル停止フレーム（414/2、207から表示）

		/// <summary>
		/// Declaration order matters. OnPress treats any value numerically below EndLoop as
		/// "mid-sequence". None sits above EndLoop, so presses before SetStart or after teardown
		/// are ignored.
		/// </summary>
		public enum PowerupTimeLine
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
			None,
		};
		private PowerupTimeLine _timeLineId = PowerupTimeLine.None;
		private SceneMonsterBox _monsterData = null;
		private Pluto.Engine.AssetsController assetsControl = null;
		public GameObject _itemEffect = null;
		
		// SE
		private string _seMboxCompStart = "se_mbox_compstart";
		private string _seMboxCompNow = "se_mbox_compnow";
		/// <summary>
		/// Indexed by the position of a follow effect in _itemEffList, one sound per ball.
		/// </summary>
		private string[] _seMboxBall = {
			"se_mbox_ball_1",
			"se_mbox_ball_2",
			"se_mbox_ball_3",
			"se_mbox_ball_4",
			"se_mbox_ball_5",
			"se_mbox_ball_6"
		};

		private string _seMboxSuccess01 = "se_mbox_success01";
		private string _seMboxSuccess02 = "se_mbox_success02";
		private string _seMboxSuccess03 = "se_mbox_success03";

		/// <summary>
		/// Index of the next ball whose sound has not played yet, so the ball sounds play once
		/// each, in list order.
		/// </summary>
		private int _ballSeSetCnt = 0;
		/// <summary>
		/// Item templates indexed by monster.Element - 1, so Element 1 uses the first entry.
		/// </summary>
		public List<GameObject> _itemObjList = new List<GameObject>();

		void Start ()
		{
			_monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
		}

		void Update ()
		{
			// Runs before the state switch on every frame, including when the state is None; its
			// own guard decides whether it acts.
			MonsterPosSet();
			switch (_timeLineId)
			{
				case PowerupTimeLine.MonsterIn:
					MonsterInCheck();
					break;
				case PowerupTimeLine.StageDown:
					StageDownCheck();
					break;
				case PowerupTimeLine.ItemIn: // 06 アイテム下へ移動・エフェクト 1秒
					ItemInCheck();
					break;
				case PowerupTimeLine.EffectIn:
					EffectInCheck();
					break;
				case PowerupTimeLine.TitleStart:
					TitleStartCheck();
					break;
				case PowerupTimeLine.TitleEnd:
					TitleEndCheck();
					break;
				case PowerupTimeLine.End: // 08 終了 1秒まで
					EndCheck();
					break;
				case PowerupTimeLine.EndLoop:
					EndLoopCheck();
					break;
				case PowerupTimeLine.NextWait:
					NextWaitCheck();
					break;
			}
		}
		
		// モンスターの座標を飛ばし 移動をScene座標に変更
		private void MonsterPosSet()
		{
			// Acts only once the stage animation is past frame 1. The pop point's x and y are
			// scaled by 0.01 into the monster's space and z is kept, so a pop point at (150, -80)
			// puts the monster at (1.5, -0.8).
			if( _timeLineId != PowerupTimeLine.None &&
				_monsterData != null &&
				_monsterData.DetaileMonsterObj != null &&
				_stageSSPR.FrameNoNow > 1)
			{
				Vector3 moveVec = _monsterTrans.localPosition;
				moveVec.x *= 0.01f;
				moveVec.y *= 0.01f;
				
				_monsterData.DetaileMonsterObj.transform.localPosition = moveVec;
			}
		}

		/// <summary>
		/// Entry point for the sequence. It sets the state to MonsterIn and the first delay before
		/// any loading, then builds the stage, the near-side particles and the monster.
		/// </summary>
		public void SetStart()
		{
			_timeLineId = PowerupTimeLine.MonsterIn;
			_delayTime = _timeLineMonsterIn;
			_monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
			// ステージ合成演出ロード
			if(_monsterData.MonsterBundle.GetCache() != null)
			{
				GameObject obj = _monsterData.MonsterBundle.GetCache().GetResource("SEF_comp_stage", typeof(GameObject)) as GameObject;
				if(obj != null)
				{
					_stageSSA = SojournSSA.Factory(obj, null, true );
					if(_stageSSA != null)
					{
						_stageSSA.transform.parent = this.transform;
						_stageSSA.gameObject.layer = LayerMask.NameToLayer("UI");
						_stageSSA.transform.localScale = this.gameObject.transform.localScale;
						_stageSSPR = _stageSSA.SSRoot;
						_stageSSA.SSView.OffsetDrawQueue = 1; // 前回のアニメーションウイスピーを消す為
					}
				}
				
				// ステージ合成演出 手前パーティクル
				obj = _monsterData.MonsterBundle.GetCache().GetResource("SEF_comp_stage_nearside", typeof(GameObject)) as GameObject;
				if(obj != null)
				{
					_stageNearSSA = SojournSSA.Factory(obj, null, true );
					if(_stageNearSSA != null)
					{
						// The near-side particles are not parented to this object. They get a
						// fixed 0.01 scale, z = -100 and the Enemy layer on the root and its
						// direct children only.
						_stageNearSSA.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
						_stageNearSSA.transform.localPosition = new Vector3(0.0f, 0.0f, -100.0f);
						_stageNearSSPR = _stageNearSSA.SSRoot;
						_stageNearSSA.gameObject.layer = LayerMask.NameToLayer("Enemy");
						foreach (Transform tr in _stageNearSSA.gameObject.transform)
						{
							tr.gameObject.layer = LayerMask.NameToLayer("Enemy");
						}
					}
				}
			
				// モンスター配置場所取得
				assetsControl = SingletonBase<Pluto.Engine.AssetsController>.Instance;
				_monsterTrans = _stageSSA.gameObject.transform.FindChild("SEF_comp_stage/[[ all ]]/monster_poppoint");
				
				// モンスター
				GameObject monsterPrefab = assetsControl.GetMonsterPrefab( _monsterData.SelectMonster.MonsterModelId );
				// Initial spawn position: x comes from the pop point and y is fixed at -10.
				// MonsterPosSet replaces it once the stage animation passes frame 1.
				Vector3 moveVec = _monsterTrans.localPosition;
				moveVec.x *= 0.01f;
				moveVec.y = -10.0f;
				if( monsterPrefab != null )
				{
					// The monster is put in a display-only state: kinematic body, standalone, idle
					// sequence, and the scale from the monster box.
					_monsterData.DetaileMonsterObj = Instantiate(monsterPrefab, moveVec, Quaternion.Euler(0.0f, 0.0f, 0.0f)) as UnityEngine.GameObject;
					
	                Pluto.Engine.PLBtlUnit monsterBtlUnit = _monsterData.DetaileMonsterObj.GetComponent<Pluto.Engine.PLBtlUnit>();
	                monsterBtlUnit.rigidbody2D.isKinematic = true;
	                monsterBtlUnit.IsStandalone = true;
	                monsterBtlUnit.ApplyAttachSequence(Pluto.Engine.PLObjUnit.SkillIdle, true);
	                monsterBtlUnit.Scale = _monsterData.MonsterScale;
					_monsterData.DetaileMonsterObj.transform.localPosition = moveVec;
				}
				else
				{
				    // プレハブが無かったらNULL
    				_monsterData.DetaileMonsterObj = null;
               	}
              
            }
		}

		private void MonsterInCheck()
		{
			// ステージ合成演出開始後から
			_delayTime -= Director.DeltaTime;
			if (_delayTime <= 0.0f)
			{
				_delayTime = _timeLineStageDown;
				_timeLineId = PowerupTimeLine.StageDown;
				Director.SoundManager.Play(_seMboxCompStart, 1.0f, 1.0f);
			}
		}

		/// <summary>
		/// When the delay ends, one ball per selected material is attached to ball_poppoint_01, _02
		/// and so on; the third material uses ball_poppoint_03.
		/// </summary>
		private void StageDownCheck()
		{
			_delayTime -= Director.DeltaTime;
			if (_delayTime <= 0.0f)
			{
				_delayTime = _timeLineItemIn;
				_effList.Clear();
				_timeLineId = PowerupTimeLine.ItemIn;

				int ballCnt = 1;
				_ballSeSetCnt = 0;
				GameObject[] itemCopyList = _itemObjList.ToArray();
				foreach (Monster monster in _monsterData.SelectMonsters)
				{
					GameObject ui = _stageSSA.transform.FindChild("SEF_comp_stage/[[ all ]]/[ ball ]/ball_poppoint_0" + ballCnt.ToString()).gameObject;
					ui.layer = LayerMask.NameToLayer("UI");
					
					// Clones the template chosen by the material's Element under the pop point, so
					// the item follows the stage animation.
					GameObject cloneObj = NGUITools.AddChild(ui, itemCopyList[ monster.Element - 1 ]);
					_itemList.Add(cloneObj);
					
					// アイテムにエフェクトを追加
					_effList.Add(ui);
					_itemEffect = Director.EffectResource.GetResource("pef_follow_0_t01", typeof(GameObject)) as GameObject;
					_itemEffList.Add(Instantiate( _itemEffect ) as GameObject);
					ballCnt++;
				}
				// Moves the follow effects and their direct children to the Party layer.
				foreach(GameObject obj in _itemEffList)
				{
					obj.layer = LayerMask.NameToLayer("Party");
					foreach (Transform tr in obj.transform)
					{
						tr.gameObject.layer = LayerMask.NameToLayer("Party");
					}
				}
			}
		}

		/// <summary>
		/// Each frame, every follow effect is moved to its ball's pop point at 0.01 scale. An
		/// effect is hidden once its y drops below -2. Ball sounds play in order: effect 0 playing
		/// "se_mbox_ball_1" at y &lt; 3.5 raises _ballSeSetCnt to 1, which makes effect 1 eligible
		/// in the same loop.
		/// </summary>
		private void ItemInCheck()
		{
			// エフェクト描画位置合わせ
			GameObject[] effListCopy = _effList.ToArray();
			int effCnt = 0;
			foreach (GameObject obj in _itemEffList)
			{
				Vector3 pos = effListCopy[ effCnt ].transform.localPosition;
				pos.x = pos.x * 0.01f; // サイズ調整
				pos.y = pos.y * 0.01f; // サイズ調整
				obj.transform.localPosition = pos;
				if (pos.y < -2.0f)
				{
					obj.SetActive(false);
				}
				if (pos.y < 3.5f && _ballSeSetCnt == effCnt)
				{
					Director.SoundManager.Play(_seMboxBall[effCnt], 1.0f, 1.0f);
					_ballSeSetCnt ++;
				}
				effCnt++;
			}

			_delayTime -= Director.DeltaTime;
			if (_delayTime <= 0.0f)
			{
				// When the delay ends, the light effect is created. It is drawn with
				// OffsetDrawQueue 2, above the stage's 1.
				_delayTime = _timeLineEffectIn;
				_timeLineId = PowerupTimeLine.EffectIn;

				// 演出開始
				GameObject effObj = _monsterData.MonsterBundle.GetCache().GetResource("SEF_comp_powerup_light", typeof(GameObject)) as GameObject;
				if( effObj != null )
				{
					_effectSSA = SojournSSA.Factory( effObj, null, true );
					if(_effectSSA != null)
					{
						_effectSSA.transform.parent = this.transform;
						_effectSSA.gameObject.layer = LayerMask.NameToLayer("UI");
						_effectSSA.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);
						_effectSSA.transform.localScale = this.gameObject.transform.localScale;
						_effectSSPR = _effectSSA.SSRoot;
						_effectSSA.SSView.OffsetDrawQueue = 2; // 前回のアニメーションウイスピーを消す為
					}
					Director.SoundManager.Play(_seMboxCompNow, 1.0f, 1.0f);
				}
			}
		}

		/// <summary>
		/// Keeps the follow effects tracking, without sounds. When the delay ends, it destroys the
		/// light effect, every item clone and every follow effect, and empties all three lists.
		/// </summary>
		private void EffectInCheck()
		{
			// エフェクト描画位置合わせ
			var effListCopy = _effList.ToArray();
			int effCnt = 0;
			foreach (GameObject obj in _itemEffList)
			{
				Vector3 pos = effListCopy[ effCnt ].transform.localPosition;
				pos.x = pos.x * 0.01f; // サイズ調整
				pos.y = pos.y * 0.01f; // サイズ調整
				obj.transform.localPosition = pos;
				if (pos.y < -2.0f)
				{
					obj.SetActive(false);
				}
				effCnt++;
			}

			_delayTime -= Director.DeltaTime;
			if (_delayTime <= 0.0f)
			{
				_delayTime = _timeLineTitleStart;
				_timeLineId = PowerupTimeLine.TitleStart;
				// エフェクト削除
				_effectSSPR.AnimationStop();
				if(_effectSSA != null)
				{
                	DestroyImmediate(_effectSSA.gameObject, true);
                	_effectSSA = null;
				}
				// アイテム削除
				foreach(GameObject obj in _itemList)
				{
					DestroyImmediate(obj, true);
				}
				_itemList.Clear();
				// アイテムエフェクト削除
				foreach(GameObject obj in _itemEffList)
				{
					DestroyImmediate(obj, true);
				}
				_itemEffList.Clear();

				_effList.Clear();
			}
		}

		/// <summary>
		/// When the delay ends, PowerUpSuccessDegree 3, 2 or 1 picks the sound and the title
		/// animation; any other value shows no title. The title is parented to the monster box and
		/// stored in PowerUpResultTitle, so NextWaitCheck's teardown does not destroy it.
		/// </summary>
		private void TitleStartCheck()
		{
			_delayTime -= Director.DeltaTime;
			if (_delayTime <= 0.0f)
			{
				_delayTime = _timeLineTitleEnd;
				_timeLineId = PowerupTimeLine.TitleEnd;

				// タイトル表示
				GameObject titleObj = null;
				if(_monsterData.PowerUpSuccessDegree == 3)
				{
					Director.SoundManager.Play(_seMboxSuccess03, 1.0f, 1.0f);
					titleObj = _monsterData.MonsterBundle.GetCache().GetResource("SEF_comp_success_us", typeof(GameObject)) as GameObject;
				}
				else if(_monsterData.PowerUpSuccessDegree == 2)
				{
					Director.SoundManager.Play(_seMboxSuccess02, 1.0f, 1.0f);
					titleObj = _monsterData.MonsterBundle.GetCache().GetResource("SEF_comp_success_gs", typeof(GameObject)) as GameObject;
				}
				else if(_monsterData.PowerUpSuccessDegree == 1)
				{
					Director.SoundManager.Play(_seMboxSuccess01, 1.0f, 1.0f);
					titleObj = _monsterData.MonsterBundle.GetCache().GetResource("SEF_comp_success_s", typeof(GameObject)) as GameObject;
				}
				if( titleObj != null )
				{
					_titleSSA = SojournSSA.Factory( titleObj, null, true );
					if(_titleSSA != null)
					{
						_titleSSA.transform.parent = _monsterData.transform;
						_titleSSA.gameObject.layer = LayerMask.NameToLayer("UI");
						_titleSSA.transform.localPosition = new Vector3(0.0f, 0.0f, -2.0f);
						_titleSSA.transform.localScale = this.gameObject.transform.localScale;
						_titleSSPR = _titleSSA.SSRoot;
						_monsterData.PowerUpResultTitle = _titleSSA.gameObject;
					}
				}
				
				// タイトル表示後から勝利演出を開始する為
				_delayWinTime = _timeLineWinStart;
			}
		}

		/// <summary>
		/// Runs two countdowns at once. The win sequence fires once, because _delayWinTime is
		/// clamped to 0 and checked for &gt; 0. The main countdown then stops the title animation
		/// and moves to End.
		/// </summary>
		private void TitleEndCheck()
		{
			// タイトル表示後から勝利演出を開始する為
			if(_delayWinTime > 0.0f)
			{
				_delayWinTime -= Director.DeltaTime;
				if (_delayWinTime <= 0.0f)
				{
					_delayWinTime = 0.0f;
				
					if(_monsterData.DetaileMonsterObj != null)
					{
			            Pluto.Engine.PLBtlUnit monsterBtlUnit = _monsterData.DetaileMonsterObj.GetComponent<Pluto.Engine.PLBtlUnit>();
						monsterBtlUnit.ApplyAttachSequence(Pluto.Engine.PLBtlUnit.SkillWin, true);
					}
				}
			}

			_delayTime -= Director.DeltaTime;
			if (_delayTime <= 0.0f)
			{
				_delayTime = _timeLineEnd;
				_timeLineId = PowerupTimeLine.End;
				// タイトル表示終了後アニメーションを停止
				_titleSSPR.AnimationStop();
			}
		}

		/// <summary>
		/// Waits for the stage animation to reach _timeLineEndFrame. It then pauses both stage
		/// animations and preloads _timeLineNext for a later NextWait.
		/// </summary>
		private void EndCheck()
		{
			// 終了フレームに達した
			if(_stageSSPR.FrameNoNow >= _timeLineEndFrame)
			{
				_delayTime = _timeLineNext;
				_timeLineId = PowerupTimeLine.EndLoop;
				// ステージ演出アニメーションを停止
				_stageSSPR.AnimationPause(true);
				_stageNearSSPR.AnimationPause(true);
			}

		}

		/// <summary>
		/// Nothing advances the sequence from EndLoop except a press handled in OnPress.
		/// </summary>
		private void EndLoopCheck()
		{
		}

		/// <summary>
		/// When the delay ends, it stops and destroys both stage animations and returns the monster
		/// to its Enter sequence at a fixed position. Setting root_id then hands control to the
		/// result screen.
		/// </summary>
		private void NextWaitCheck()
		{
			_delayTime -= Director.DeltaTime;
			if(_delayTime <= 0.0f)
			{
				_delayTime = 0.0f;
				_timeLineId = PowerupTimeLine.None;
				// ステージ演出アニメーションを停止
				_stageSSPR.AnimationStop();
				if(_stageSSA != null)
				{
                	DestroyImmediate(_stageSSA.gameObject, true);
                	_stageSSA = null;
				}
				_stageNearSSPR.AnimationStop();
				if(_stageNearSSA != null)
				{
                	DestroyImmediate(_stageNearSSA.gameObject, true);
                	_stageNearSSA = null;
				}
				
				if(_monsterData.DetaileMonsterObj != null)
				{
                    Pluto.Engine.PLBtlUnit monsterBtlUnit = _monsterData.DetaileMonsterObj.GetComponent<Pluto.Engine.PLBtlUnit>();
				    monsterBtlUnit.ApplyAttachSequence(Pluto.Engine.PLObjUnit.SkillEnter, true);
                    _monsterData.DetaileMonsterObj.transform.localPosition = new Vector3(-2.4f, -1.6f, -10.0f);
				}
			
				// ここから次シーンへ進める
		        SceneMonsterBox boxData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
		        boxData.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.POWERUP_RESULT;
			}
		}

		/// <summary>
		/// NGUI sends OnPress to this object's collider. Presses during NextWait are ignored, so a
		/// second tap cannot restart the teardown delay.
		/// </summary>
		private void OnPress(bool isDown)
		{
			if(_timeLineId == PowerupTimeLine.NextWait)
			{
				// 何もしないエンド努力
				return;
			}
			// 通常演出はここまで EndLoopで演出終了
			if (isDown && _timeLineId == PowerupTimeLine.EndLoop)
			{
				// ストップしてるアニメーションを再開
				if(_titleSSA == null)
				{
					_delayTime = 0.0f;
					// 勝利演出が終わってない場合
					TitleStartCheck();
				}
				_stageSSPR.AnimationPause(false);
				_stageNearSSPR.AnimationPause(false);
				_delayTime = _timeLineNext;
				_timeLineId = PowerupTimeLine.NextWait;
			}
			// 演出の途中で押されたら
			else if(isDown && (int)_timeLineId < (int)PowerupTimeLine.EndLoop)
			{
                if(_effectSSA != null)
                {
                	DestroyImmediate(_effectSSA.gameObject, true);
                	_effectSSA = null;
				}
				foreach(GameObject obj in _itemList)
				{
					DestroyImmediate(obj, true);
				}
				_itemList.Clear();
				// アイテムエフェクト削除
				foreach(GameObject obj in _itemEffList)
				{
					DestroyImmediate(obj, true);
				}
				_itemEffList.Clear();

				_effList.Clear();
				if(_titleSSA == null)
				{
					_delayTime = 0.0f;
					// 勝利演出が終わってない場合
					TitleStartCheck();
				}

				_delayTime = 0.0f;
				_timeLineId = PowerupTimeLine.NextWait;
			}
		}
	}
}
