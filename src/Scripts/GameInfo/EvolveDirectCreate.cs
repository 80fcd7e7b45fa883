/*
 * Runs an evolution presentation as a state machine: SetStart builds stage sprite animations from
 * the MonsterBox bundle cache and spawns the pre-evolution monster, then each Update calls the
 * handler for the current step. Most handlers count _delayTime down by Director.DeltaTime and, at
 * zero, create the next animation or effect and advance. End waits for a stage frame number and
 * EndLoop for a press. Steps share the SceneMonsterBox found by name, whose monster object they
 * replace and move, and three index-aligned item lists. A press skips ahead, and NextWait removes
 * the stage and sets the box's root_id to the evolve result.
 */
using UnityEngine;
using System.Collections.Generic;
using Pluto.Menu;
using Pluto.Model;
using Pluto.Engine;


namespace Dalledex.Menu
{
	/// <summary>
	/// 発生演出
	/// </summary>
	public class EvolveDirectCreate : MonoBehaviour
	{
		/// <summary>
		/// タイムライン
		/// </summary>
		public enum EvolveTimeLine : int
		{
			/// <summary>
			/// Steps run in declaration order. OnPress compares these values with &lt; EndLoop and
			/// &lt; EffectIn, so inserting or reordering members changes which steps a press can
			/// skip.
			/// </summary>
			MonsterIn = 0,					// モンスターイン
			StageDown,						// コンプリート台降りてくる
			ItemIn,							// アイテム飛んでくる
			EffectIn,						// エフェクト発動
			TitleStart,						// タイトル開始
			TitleEnd,						// タイトル終了
			End,							// 終了
			EndLoop,						// ループ処理
			NextWait,						// NextWait
			None,							// 何もなし
		};

		#region - Property -
		private Transform _monsterTrans;						// モンスター位置(SS)
		private SojournSSA _stageSSA;							// コンプリートステージ手前
		private SojournSSA _stageNearSSA;						// コンプリートステージ奥
		private SojournSSA _effectSSA;							// 残ったアイテムのエフェクト
		private SojournSSA _titleSSA;							// タイトルSS

		/// <summary>
		/// Each is the SSRoot of the matching SojournSSA above, used to read the current frame
		/// number and to stop or pause playback.
		/// </summary>
		private Script_SpriteStudio_PartsRoot _stageSSPR;		// コンプリートステージ手前
		private Script_SpriteStudio_PartsRoot _stageNearSSPR;	// コンプリートステージ奥
		private Script_SpriteStudio_PartsRoot _effectSSPR;		// 残ったアイテムのエフェクト
		private Script_SpriteStudio_PartsRoot _titleSSPR;		// タイトルSS

		/// <summary>
		/// None means idle: Update runs no handler and MonsterPosSet does nothing until SetStart
		/// sets MonsterIn.
		/// </summary>
		private EvolveTimeLine _timeLineId = EvolveTimeLine.None;	// タイムラインID
		/// <summary>
		/// Seconds left in the current step. Each timed handler subtracts Director.DeltaTime and,
		/// on reaching zero, loads the next step's length, dropping any overshoot.
		/// </summary>
		private float _delayTime = 0f;						// ディフェラントイン
		/// <summary>
		/// Separate countdown inside TitleEnd. When it runs out, the monster switches to its win
		/// motion once.
		/// </summary>
		private float _delayWinTime = 0f;					// 勝利モーション

		/// <summary>
		/// Item icon objects placed under the stage's ball points. Entry i belongs to ball
		/// _effList[i] and effect _itemEffList[i], because each placed item adds one entry to all
		/// three lists.
		/// </summary>
		private List<GameObject> _itemList = new List<GameObject>();	// アイテムリスト

		private List<GameObject> _itemEffList = new List<GameObject>();	// アイテムエフェクトリスト

		/// <summary>
		/// Step lengths in seconds, consumed in order from SetStart. MonsterIn 1.30334 + StageDown
		/// 1 + ItemIn 1 + EffectIn 1.6666 + TitleStart 0.3334 shows the title about 5.30 s after
		/// start, and TitleEnd's 1.6666 reaches End at about 6.97 s, plus frame overshoot.
		/// </summary>
		private float _timeLineMonsterIn = 1.30334f;		// モンスターインまで
		private float _timeLineStageDown = 1f;				// コンプリート台のインまで
		private float _timeLineItemIn = 1f;					// アイテムのインまで
		private float _timeLineEffectIn = 1.6666f;			// 表示までの時間

		private List<GameObject> _effList = new List<GameObject>();
		private float _timeLineTitleStart = 0.3334f;			// タイトル開始区切り
		private float _timeLineTitleEnd = 1.6666f;			// タイトル終了区切り
		private float _timeLineWinStart = 0.2f;				// 勝利終了区切り
		private float _timeLineEnd = 0.06666f;				// 終了区切り
		private float _timeLineNext = 1.1f;					// 終了後の待ち時間

		/// <summary>
		/// A frame number of _stageSSPR, not seconds. EndCheck pauses both stage animations once
		/// the stage reaches it.
		/// </summary>
		private int _timeLineEndFrame = 210;				// ステージエンド開始

		private SceneMonsterBox _monsterData;				// 親のデータ
		private Pluto.Engine.AssetsController assetsControl;

		private string _seMboxCompStart = "se_mbox_compstart";
		private string _seMboxCompNow = "se_mbox_compnow";
		/// <summary>
		/// One sound per ball, indexed by the item's position in _itemEffList. The six entries
		/// match the six evolution item checks, so at most six items are placed.
		/// </summary>
		private string[] _seMboxBall = {
			"se_mbox_ball_1", 
			"se_mbox_ball_2", 
			"se_mbox_ball_3", 
			"se_mbox_ball_4", 
			"se_mbox_ball_5", 
			"se_mbox_ball_6"
		};
		private string _seMboxEvolve = "se_mbox_evolve";

		/// <summary>
		/// Index of the next ball whose sound may play. Ball i sounds only after balls 0 to i-1
		/// have sounded, so each ball plays at most once and in list order.
		/// </summary>
		private int _ballSeSetCnt;	// SEの同時鳴りが恥ずかしいので1つ1つ数える

		#endregion

		#region - Const -

		#endregion

		#region - MonoBehaviour -
		/// <summary>
		/// SetStart looks up the same box again before using it, so the sequence does not depend on
		/// Start having run first.
		/// </summary>
		void Start ()
		{
			_monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
		}

		/// <summary>
		/// The step handler runs before MonsterPosSet, so a monster spawned during a step change is
		/// placed on the stage point in the same frame.
		/// </summary>
		void Update ()
		{
			// タイムラインごとに処理を実行
			switch(_timeLineId)
			{
				case EvolveTimeLine.MonsterIn:
					MonsterInCheck();
					break;
				case EvolveTimeLine.StageDown:
					StageDownCheck();
					break;
				case EvolveTimeLine.ItemIn:
					ItemInCheck();
					break;
				case EvolveTimeLine.EffectIn:
					EffectInCheck();
					break;
				case EvolveTimeLine.TitleStart:
					TitleStartCheck();
					break;
				case EvolveTimeLine.TitleEnd:
					TitleEndCheck();
					break;
				case EvolveTimeLine.End:
					EndCheck();
					break;
				case EvolveTimeLine.EndLoop:
					EndLoopCheck();
					break;
				case EvolveTimeLine.NextWait:
					NextWaitCheck();
					break;
			}

			// モンスター位置
			MonsterPosSet();
		}

		/// <summary>
		/// モンスター位置
		/// </summary>
		void MonsterPosSet()
		{
			// NONE以外ずっと
			if (_timeLineId != EvolveTimeLine.None) {
				// データがない場合考えられない
				if (_monsterData != null) {
					// InstanceされたObjが無効
					if (_monsterData.DetaileMonsterObj != null) {
						// フレーム再生開始後
						if (_stageSSPR.FrameNoNow > 1) {
							// Copies the stage's animated monster_poppoint position with x and y
							// scaled by 0.01 and z kept. For example, a point at (120, -80) puts
							// the monster at (1.2, -0.8). Until the stage passes frame 1, the
							// monster keeps its spawn position.
							Vector3 v3 = _monsterTrans.localPosition;
							v3.x *= 0.01f;
							v3.y *= 0.01f;
							// Reapplied every frame in every step except None, so any other
							// position set on the monster is overwritten. NextWaitCheck's final
							// position stays only because it sets None first.
							_monsterData.DetaileMonsterObj.transform.localPosition = v3;
						}
					}
				}
			}
		}
		#endregion
		
		#region - Method -
		/// <summary>
		/// 開始
		/// </summary>
		public void SetStart()
		{
			// From here Update drives the sequence; the first step waits _timeLineMonsterIn
			// seconds.
			_timeLineId = EvolveTimeLine.MonsterIn;
			_delayTime = _timeLineMonsterIn;

			_monsterData = GameObject.Find ("MonsterBox").GetComponent<SceneMonsterBox>();

			// Without a cache nothing is built, but the step is still MonsterIn. The monster point
			// lookup below reads _stageSSA, so it needs SEF_comp_stage to have been created.
			if(_monsterData.MonsterBundle.GetCache() != null)
			{
				// コンプリートステージ手前
				GameObject res = _monsterData.MonsterBundle.GetCache().GetResource("SEF_comp_stage",typeof(GameObject)) as GameObject;
				if(res != null)
				{
					// The stage is parented to this object with its scale and the UI layer, and
					// drawn one queue step up. Only the root object's layer is changed here.
					_stageSSA = SojournSSA.Factory(res, null, true);
					
					if(_stageSSA != null) 
					{
						_stageSSA.transform.parent = gameObject.transform;
						_stageSSA.gameObject.layer = LayerMask.NameToLayer("UI");
						_stageSSA.transform.localScale = gameObject.transform.localScale;
						_stageSSPR = _stageSSA.SSRoot;
						_stageSSA.SSView.OffsetDrawQueue = 1;
						
					}
				}
				// コンプリートステージ奥
				res = _monsterData.MonsterBundle.GetCache().GetResource("SEF_comp_stage_nearside",typeof(GameObject)) as GameObject;
				if(res != null)
				{
					_stageNearSSA = SojournSSA.Factory(res, null, true);
					
					if(_stageNearSSA != null) 
					{
						// The nearside stage is not parented here. It is sized 0.01, pushed to z
						// -100 directly, and moved with its direct children to the Enemy layer;
						// deeper descendants keep their layers.
						_stageNearSSA.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
						_stageNearSSA.transform.localPosition = new Vector3(0,0,-100);
						_stageNearSSPR = _stageNearSSA.SSRoot;

						_stageNearSSA.gameObject.layer = LayerMask.NameToLayer("Enemy");
						foreach (Transform child in _stageNearSSA.gameObject.transform) {
							child.gameObject.layer = LayerMask.NameToLayer("Enemy");
						}
					}
				}

				assetsControl = AssetsController.Instance;

				// モンスター検出あるならモンスター位置取得
				_monsterTrans = _stageSSA.gameObject.transform.FindChild("SEF_comp_stage/[[ all ]]/monster_poppoint");
				GameObject prefab = assetsControl.GetMonsterPrefab(_monsterData.OldMonster.MonsterModelId);

				// Spawn position: x from the pop point scaled by 0.01, y fixed at -10 so the
				// monster starts away from the point until MonsterPosSet takes over after frame 1,
				// z from the pop point.
				Vector3 v3 = _monsterTrans.localPosition;
				v3.x *= 0.01f;
				v3.y = -10f;

				if(prefab != null) 
				{
					// OldMonster is shown as a standalone kinematic unit in its idle sequence at
					// the box's scale. The object is stored on the box, and later steps destroy or
					// replace it.
					_monsterData.DetaileMonsterObj = GameObject.Instantiate(prefab, v3, Quaternion.Euler(0.0f, 0.0f, 0.0f)) as GameObject;
					PLBtlUnit prop = _monsterData.DetaileMonsterObj.GetComponent<PLBtlUnit>();
					prop.rigidbody2D.isKinematic = true;
					prop.IsStandalone = true;
					prop.ApplyAttachSequence(PLObjUnit.SkillIdle, true);
					prop.Scale = _monsterData.MonsterScale;
					_monsterData.DetaileMonsterObj.transform.localPosition = v3;
				} 
				else
				{
					// With no monster object, MonsterPosSet and the later steps skip moving or
					// animating it.
					_monsterData.DetaileMonsterObj = null;
				}
			}
		}

		/// <summary>
		/// アイテムObjリスト
		/// </summary>
		public List<GameObject> _itemObjList = new List<GameObject>();

		/// <summary>
		/// EffTemp
		/// </summary>
		public GameObject _itemEffect;

		/// <summary>
		/// Diffuse effects spawned at the end of ItemInCheck; destroyed in EffectInCheck or on a
		/// skipping press.
		/// </summary>
		private List<GameObject> _deffEffList = new List<GameObject>();	// 到達後エフェクトリスト

		/// <summary>
		/// EffTemp
		/// </summary>
		public GameObject _diffuseEffect;

		#region - Timeline -
		/// <summary>
		/// モンスターインの時
		/// </summary>
		private void MonsterInCheck()
		{
			// Timer only; the stage is already playing from SetStart.
			_delayTime -= Director.DeltaTime;
			if(_delayTime <= 0)
			{
				_delayTime = _timeLineStageDown;
				_timeLineId = EvolveTimeLine.StageDown;
				// SE
				Director.SoundManager.Play(_seMboxCompStart, 1f, 1f);
			}
		}
		
		/// <summary>
		/// ステージダウンの時
		/// </summary>
		private void StageDownCheck()
		{
			_delayTime -= Director.DeltaTime;
			if(_delayTime <= 0)
			{
				_delayTime = _timeLineItemIn;
				_timeLineId = EvolveTimeLine.ItemIn;

				// _effList is cleared here. _itemList and _itemEffList start empty only because
				// EffectInCheck or OnPress clears them after each run.
				_effList.Clear();

				// どのボールに当たるか
				int cnt = 1;

				// Restarts the ball sound order for this run.
				_ballSeSetCnt = 0;

				// 手持ちに素材モンスターがいるか
				if(_monsterData.ItemMaterialIdCheck(_monsterData.OldMonster.EvolutionItemId1) == true)
				{
					// Ball slots are packed: only items that pass the material check take a slot,
					// numbered from 1 in item order. For example, if only items 2 and 5 pass, they
					// get ball_poppoint_01 and ball_poppoint_02.
					StageDownCheckSetItemObj(
						id: _monsterData.GetItemMaterialId(_monsterData.OldMonster.EvolutionItemId1), 
						it: _monsterData.OldMonster.EvolutionItemId1, 
						cnt: cnt
					);
					cnt++;
				}
				// 手持ちに素材モンスターがいるか
				if(_monsterData.ItemMaterialIdCheck(_monsterData.OldMonster.EvolutionItemId2) == true)
				{
					StageDownCheckSetItemObj(
						id: _monsterData.GetItemMaterialId(_monsterData.OldMonster.EvolutionItemId2), 
						it: _monsterData.OldMonster.EvolutionItemId2, 
						cnt: cnt
					);
					cnt++;
				}
				// 手持ちに素材モンスターがいるか
				if(_monsterData.ItemMaterialIdCheck(_monsterData.OldMonster.EvolutionItemId3) == true)
				{
					StageDownCheckSetItemObj(
						id: _monsterData.GetItemMaterialId(_monsterData.OldMonster.EvolutionItemId3), 
						it: _monsterData.OldMonster.EvolutionItemId3, 
						cnt: cnt
					);
					cnt++;
				}
				// 手持ちに素材モンスターがいるか
				if(_monsterData.ItemMaterialIdCheck(_monsterData.OldMonster.EvolutionItemId4) == true)
				{
					StageDownCheckSetItemObj(
						id: _monsterData.GetItemMaterialId(_monsterData.OldMonster.EvolutionItemId4), 
						it: _monsterData.OldMonster.EvolutionItemId4, 
						cnt: cnt
					);
					cnt++;
				}
				// 手持ちに素材モンスターがいるか
				if(_monsterData.ItemMaterialIdCheck(_monsterData.OldMonster.EvolutionItemId5) == true)
				{
					StageDownCheckSetItemObj(
						id: _monsterData.GetItemMaterialId(_monsterData.OldMonster.EvolutionItemId5), 
						it: _monsterData.OldMonster.EvolutionItemId5, 
						cnt: cnt
					);
					cnt++;
				}
				// 手持ちに素材モンスターがいるか
				if(_monsterData.ItemMaterialIdCheck(_monsterData.OldMonster.EvolutionItemId6) == true)
				{
					StageDownCheckSetItemObj(
						id: _monsterData.GetItemMaterialId(_monsterData.OldMonster.EvolutionItemId6), 
						it: _monsterData.OldMonster.EvolutionItemId6, 
						cnt: cnt
					);
					cnt++;
				}

				// レイヤーの変更
				foreach(GameObject go in _itemEffList) {
					// Runs after all items are placed; each effect instance and its direct
					// children move to the Party layer.
					go.layer = LayerMask.NameToLayer("Party");
					foreach (Transform child in go.transform) {
						child.gameObject.layer = LayerMask.NameToLayer("Party");
					}
				}
			}
		}

		/// <summary>
		/// アイテムを設置する（関数）
		/// </summary>
		private void StageDownCheckSetItemObj(int id, string it ,int cnt)
		{
			// 個数をObjListから取得
			GameObject[] obj = _itemObjList.ToArray();

			// アイテム個数表示位置
			GameObject ball = _stageSSA.gameObject.transform.FindChild("SEF_comp_stage/[[ all ]]/[ ball ]/ball_poppoint_0" + cnt).gameObject;
			// The ball goes on the UI layer, then the template _itemObjList[id] is cloned under it
			// with NGUITools.AddChild, so the icon follows the ball's animation.
			ball.layer = LayerMask.NameToLayer("UI");

			// アイテムを配置
			GameObject _item = NGUITools.AddChild(ball, obj[id]);

			// アイテム情報
			Item item = Director.GameData.GetEvolveItemId(it);

			// ｱｲﾃﾑｵﾌﾞｼﾞｪｸﾄに沿ったｱﾄﾗｽ
			var icon = _item.GetComponent<UISprite>();
			// The atlas is replaced only when one is found for the item model. The sprite name is
			// then set only if the icon has an atlas at all, which may be the template's own.
			var iconAtlas = GameHelper.GetItemIconAtlas(item.ItemModel);
			if (iconAtlas != null)
			{
				icon.atlas = iconAtlas.GetComponent<UIAtlas>();
			}
			
			if (icon.atlas != null)
			{
				icon.spriteName = GameHelper.GenerateItemIconName (item.ItemModel, true);
			}

			// アイテムリストに配置
			_effList.Add(ball);
			// Together with the effect added below, this keeps the three lists index-aligned.
			_itemList.Add(_item);

			// アイテムのエフェクト
			_itemEffect = Director.EffectResource.GetResource("pef_follow_0_t01",typeof(GameObject)) as GameObject;
			// A new follow effect is instantiated per item and not parented to the ball.
			// ItemInCheck positions it each frame from the ball's coordinates.
			_itemEffList.Add(GameObject.Instantiate(_itemEffect) as GameObject);
		}

		/// <summary>
		/// アイテムインの時
		/// </summary>
		private void ItemInCheck()
		{
			// 個数をObjListから取得
			GameObject[] obj = _effList.ToArray();
			// obc walks _itemEffList and reads the ball at the same index in _effList.
			int obc = 0;

			// LocaltoScreen制作
			foreach (GameObject go in _itemEffList) {
				// The ball's local position is scaled by 0.01 into the effect's position. For
				// example, a ball at (50, 300) puts its effect at (0.5, 3.0).
				Vector3 vec = obj[obc].transform.localPosition;
				vec.x = vec.x * 0.01f;;
				vec.y = vec.y * 0.01f;;
				go.transform.localPosition = vec;

				// Below y -2 the effect is hidden, and nothing in these steps shows it again.
				if (vec.y < -2) {
					go.SetActive(false);
				}
				// In the example above, y 3.0 is under 3.5, so ball 0 sounds if the counter is 0.
				// Several balls can sound in one frame when each earlier one has just played.
				if (vec.y < 3.5f && _ballSeSetCnt == obc)
				{
					Director.SoundManager.Play(_seMboxBall[obc], 1f, 1f);
					_ballSeSetCnt += 1;
				}
				obc++;
			}

			_delayTime -= Director.DeltaTime;
			if(_delayTime <= 0)
			{
				_delayTime = _timeLineEffectIn;
				// On timeout, the evolve light animation, one diffuse effect and the evolved
				// monster appear together with the completion sound.
				_timeLineId = EvolveTimeLine.EffectIn;

				// エフェクト表示
				GameObject res = _monsterData.MonsterBundle.GetCache().GetResource("SEF_comp_evolve_light",typeof(GameObject)) as GameObject;
				if(res != null)
				{
					_effectSSA = SojournSSA.Factory(res, null, true);
					
					if(_effectSSA != null) 
					{
						_effectSSA.transform.parent = gameObject.transform;
						_effectSSA.gameObject.layer = LayerMask.NameToLayer("UI");
						_effectSSA.transform.localPosition = new Vector3(0, 0, -1);
						_effectSSA.transform.localScale = gameObject.transform.localScale;
						_effectSSA.SSView.OffsetDrawQueue = 2;
						_effectSSPR = _effectSSA.SSRoot;
						
					}
				}

				// 到達後エフェクト表示
				_deffEffList.Clear();
				// _diffuseEffect is reloaded from the effect resources each time, so any value set
				// on the public field beforehand is replaced.
				_diffuseEffect = Director.EffectResource.GetResource("pef_diffuse_0_t02",typeof(GameObject)) as GameObject;
				_deffEffList.Add(GameObject.Instantiate(_diffuseEffect) as GameObject);

				// 元のmodelの縮小版削除
				if(_monsterData.DetaileMonsterObj != null)
				{
					// 母体削除
					GameObject.DestroyImmediate(_monsterData.DetaileMonsterObj, true);
					_monsterData.DetaileMonsterObj = null;
				}

				// 新しい進化モンスターをだす
				GameObject prefab = assetsControl.GetMonsterPrefab(_monsterData.SelectMonster.MonsterModelId);
				// The old monster is destroyed before the SelectMonster prefab is created. The new
				// one gets no spawn position and is moved by MonsterPosSet, which applies only
				// after stage frame 1.
				if(prefab != null) 
				{
					_monsterData.DetaileMonsterObj = GameObject.Instantiate(prefab) as GameObject;
					PLBtlUnit prop = _monsterData.DetaileMonsterObj.GetComponent<PLBtlUnit>();
					prop.rigidbody2D.isKinematic = true;
					prop.IsStandalone = true;
					prop.ApplyAttachSequence(PLObjUnit.SkillIdle, true);
					prop.Scale = _monsterData.MonsterScale;

					MonsterPosSet();
				} 
				else
				{
					_monsterData.DetaileMonsterObj = null;
				}

				Director.SoundManager.Play(_seMboxCompNow, 1f, 1f);
			}
		}

		/// <summary>
		/// エフェクトインの時
		/// </summary>
		private void EffectInCheck()
		{
			// Same per-frame tracking as ItemInCheck, but without ball sounds.
			GameObject[] obj = _effList.ToArray();
			// エフェクト残り具合チェック
			int obc = 0;
			foreach (GameObject go in _itemEffList) {
				Vector3 vec = obj[obc].transform.localPosition;
				vec.x = vec.x * 0.01f;;
				vec.y = vec.y * 0.01f;;
				go.transform.localPosition = vec;

				if (vec.y < -2) {
					go.SetActive(false);
				}
				obc++;
			}

			_delayTime -= Director.DeltaTime;
			if(_delayTime <= 0)
			{
				_delayTime = _timeLineTitleStart;
				_timeLineId = EvolveTimeLine.TitleStart;

				// 再生終了
				_effectSSPR.AnimationStop();
				if(_effectSSA != null) {
					GameObject.DestroyImmediate(_effectSSA.gameObject, true);
					_effectSSA = null;
				}

				foreach (GameObject go in _itemList) {
					GameObject.DestroyImmediate(go, true);
				}
				_itemList.Clear();

				foreach (GameObject go in _itemEffList) {
					GameObject.DestroyImmediate(go, true);
				}
				_itemEffList.Clear();
				_effList.Clear();

				foreach(GameObject go in _deffEffList) {
					GameObject.DestroyImmediate(go, true);
				}
				_deffEffList.Clear();
			}
		}

		/// <summary>
		/// タイトルスタートの時
		/// </summary>
		private void TitleStartCheck()
		{
			_delayTime -= Director.DeltaTime;
			if(_delayTime <= 0)
			{
				_delayTime = _timeLineTitleEnd;
				_timeLineId = EvolveTimeLine.TitleEnd;

				// 発生タイトルの再生
				GameObject res = _monsterData.MonsterBundle.GetCache().GetResource("SEF_comp_evolve",typeof(GameObject)) as GameObject;
				if(res != null)
				{
					// The title sits at z -2, in front of the light effect's -1. It is kept after
					// TitleEnd and destroyed only in OnPress.
					_titleSSA = SojournSSA.Factory(res, null, true);
					
					if(_titleSSA != null) 
					{
						_titleSSA.transform.parent = gameObject.transform;
						_titleSSA.gameObject.layer = LayerMask.NameToLayer("UI");
						_titleSSA.transform.localPosition = new Vector3(0, 0, -2);
						_titleSSA.transform.localScale = gameObject.transform.localScale;
						_titleSSPR = _titleSSA.SSRoot;
					}
				}

				// Starts the 0.2 s win-motion countdown that TitleEndCheck runs alongside the
				// title.
				_delayWinTime = _timeLineWinStart;

				// SE
				Director.SoundManager.Play(_seMboxEvolve, 1f, 1f);
			}
		}

		/// <summary>
		/// タイトルエンドの時
		/// </summary>
		private void TitleEndCheck()
		{
			// Setting the timer to 0 after it expires stops this block from repeating, so SkillWin
			// is applied once.
			if(_delayWinTime > 0)
			{
				_delayWinTime -= Director.DeltaTime;
				if(_delayWinTime <= 0)
				{
					_delayWinTime = 0f;

					// 再生終了
					if(_monsterData.DetaileMonsterObj != null) {
						PLBtlUnit prop = _monsterData.DetaileMonsterObj.GetComponent<PLBtlUnit>();
						prop.ApplyAttachSequence(PLBtlUnit.SkillWin, true);
					}
				}
			}

			_delayTime -= Director.DeltaTime;
			if(_delayTime <= 0)
			{
				// The title animation is stopped, but its object stays until a press in EndLoop.
				_delayTime = _timeLineEnd;
				_timeLineId = EvolveTimeLine.End;

				// 再生終了
				_titleSSPR.AnimationStop();
			}
		}

		/// <summary>
		/// 終了の時
		/// </summary>
		private void EndCheck()
		{
			// This step does not read _delayTime. It waits until the stage animation reaches frame
			// 210, then pauses both stage animations and loads the NextWait length.
			if(_stageSSPR.FrameNoNow >= _timeLineEndFrame)
			{
				_delayTime = _timeLineNext;
				// EndLoop has no timer; only a press in OnPress leaves it.
				_timeLineId = EvolveTimeLine.EndLoop;
				_stageSSPR.AnimationPause(true);
				_stageNearSSPR.AnimationPause(true);
			}
		}

		/// <summary>
		/// 終了の後
		/// </summary>
		private void EndLoopCheck()
		{
		}

		/// <summary>
		/// ネクスト待ち時間
		/// </summary>
		private void NextWaitCheck()
		{
			_delayTime -= Director.DeltaTime;
			if(_delayTime <= 0)
			{
				_delayTime = 0f;
				_timeLineId = EvolveTimeLine.None;

				// Both stage animations are stopped and destroyed. The evolved monster stays on
				// the box and plays its enter sequence at a fixed spot.
				_stageSSPR.AnimationStop();
				if(_stageSSA != null)
				{
					// 母体削除
					GameObject.DestroyImmediate(_stageSSA.gameObject, true);
					_stageSSA = null;
				}

				_stageNearSSPR.AnimationStop();
				if(_stageNearSSA != null)
				{
					// 母体削除
					GameObject.DestroyImmediate(_stageNearSSA.gameObject, true);
					_stageNearSSA = null;
				}

				// モンスターの挙動を変更
				if(_monsterData.DetaileMonsterObj != null) {
					PLBtlUnit prop = _monsterData.DetaileMonsterObj.GetComponent<PLBtlUnit>();
					prop.ApplyAttachSequence(PLObjUnit.SkillEnter, true);
					_monsterData.DetaileMonsterObj.transform.localPosition = new Vector3(-2.4f, -1.6f, -10f);
				}

				// root_id is set to EVOLVE_RESULT on the box, found by name again, after the step
				// has returned to None.
				SceneMonsterBox data = GameObject.Find ("MonsterBox").GetComponent<SceneMonsterBox>();
				data.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.EVOLVE_RESULT;
			}
		}
		#endregion
		
		#endregion
		
		#region - Callback -
		/// <summary>
		/// NGUI press callback on this object. Only the press-down edge acts, and presses during
		/// NextWait or None do nothing.
		/// </summary>
		private void OnPress (bool isDown)
		{
			// 次へ画面ならスルー
			if(_timeLineId == EvolveTimeLine.NextWait) return;

			// エンドループ中
			if(isDown == true)
			{
				// From EndLoop, the title is removed and the paused stages resume, then NextWait
				// waits the full 1.1 s before teardown.
				if(_timeLineId == EvolveTimeLine.EndLoop)
				{
					// タイトル削除
					if(_titleSSA != null)
					{
						// 母体削除
						GameObject.DestroyImmediate(_titleSSA.gameObject, true);
						_titleSSA = null;
					}

					_stageSSPR.AnimationPause(false);
					_stageNearSSPR.AnimationPause(false);
					_delayTime = _timeLineNext;
					_timeLineId = EvolveTimeLine.NextWait;
				}
				else if(_timeLineId < EvolveTimeLine.EndLoop)
				{
					// エフェクト削除
					if(_effectSSA != null)
					{
						// 母体削除
						GameObject.DestroyImmediate(_effectSSA.gameObject, true);
						_effectSSA = null;
					}

					// Any step before EndLoop skips ahead: every effect, item and title object
					// that may exist is destroyed, whichever step created it.
					foreach (GameObject go in _itemList) {
						GameObject.DestroyImmediate(go, true);
					}
					_itemList.Clear();
					
					foreach (GameObject go in _itemEffList) {
						GameObject.DestroyImmediate(go, true);
					}
					_itemEffList.Clear();
					_effList.Clear();

					foreach(GameObject go in _deffEffList) {
						GameObject.DestroyImmediate(go, true);
					}
					_deffEffList.Clear();

					// タイトル削除
					if(_titleSSA != null)
					{
						// 母体削除
						GameObject.DestroyImmediate(_titleSSA.gameObject, true);
						_titleSSA = null;
					}

					// エフェクトインよりも前
					if(_timeLineId < EvolveTimeLine.EffectIn)
					{
						// 元のmodelの縮小版削除
						if(_monsterData.DetaileMonsterObj != null)
						{
							// 母体削除
							GameObject.DestroyImmediate(_monsterData.DetaileMonsterObj, true);
							// Before EffectIn the old monster may still be shown, so it is swapped
							// for the evolved one as ItemInCheck would have done. From EffectIn
							// on, the evolved monster already exists.
							_monsterData.DetaileMonsterObj = null;
						}

						// 新しい進化モンスターをだす
						GameObject prefab = assetsControl.GetMonsterPrefab(_monsterData.SelectMonster.MonsterModelId);
						if(prefab != null) 
						{
							_monsterData.DetaileMonsterObj = GameObject.Instantiate(prefab) as GameObject;
							PLBtlUnit prop = _monsterData.DetaileMonsterObj.GetComponent<PLBtlUnit>();
							prop.rigidbody2D.isKinematic = true;
							prop.IsStandalone = true;
							prop.ApplyAttachSequence(PLObjUnit.SkillIdle, true);
							prop.Scale = _monsterData.MonsterScale;
							MonsterPosSet();
						} 
						else
						{
							_monsterData.DetaileMonsterObj = null;
						}
					}

					// With zero delay, NextWaitCheck tears the stage down on the next Update. The
					// stage animations are neither paused nor resumed on this path.
					_delayTime = 0;
					_timeLineId = EvolveTimeLine.NextWait;
				}
			}
		}
		#endregion
	}
}
