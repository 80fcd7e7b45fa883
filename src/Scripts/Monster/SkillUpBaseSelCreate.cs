/*
 * Builds the scrollable grid of monsters offered as the skill-up base, and keeps only the rows
 * near the scroll position active. IconCreate filters the sorted list held by the shared
 * SceneMonsterBox into _monsterIconList, appends filler hit areas, and stores the real icon count
 * in SkillUpBaseMonsterConut. Update reads that count to decide which icons to turn on as the view
 * scrolls. When the party-update and base-reset flags are both set, Update rebuilds the grid with
 * IconDel then IconCreate; when only the party flag is set, it just refreshes lock marks. Icons
 * are created inactive, so they appear only after a culling pass in Update turns them on.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Pluto.Model;

namespace Pluto.Menu
{
	/// <summary>
	/// Needs a parent that carries a UIPanel, because IconCreate moves the parent and sets that
	/// panel's clip offset.
	/// </summary>
	public class SkillUpBaseSelCreate : MonoBehaviour
	{
		/// <summary>
		/// Prefabs that IconCreate instantiates: _iconObject for each listed monster, _hitObject
		/// for filler grid slots, _hitSoObject for the thin strips after the grid, and _arrowObject
		/// for the tutorial arrow.
		/// </summary>
		[SerializeField] private GameObject _iconObject    = null;
		[SerializeField] private GameObject _hitObject     = null;
		[SerializeField] private GameObject _hitSoObject   = null;
		[SerializeField] private GameObject _arrowObject   = null;

		/// <summary>
		/// Its local y is read every frame to work out which grid row is at the top of the view.
		/// </summary>
		[SerializeField]
		UIScrollView _scrollView = null;

		/// <summary>
		/// Shared scene state holding the sorted list, the selection, the tutorial flag and the
		/// update flags that this component reads and clears.
		/// </summary>
		private SceneMonsterBox _monsterData;

		/// <summary>
		/// Local position of the first grid slot; each new row starts again at this x.
		/// </summary>
		private Vector3     _monsterIconPos       = new Vector3(-300f, 186f, 0f);
		/// <summary>
		/// Assigned to the parent's position in IconCreate and subtracted from the scroll view's y
		/// in Update, so row 0 matches the unscrolled view.
		/// </summary>
		private Vector3     _viewOrigin           = new Vector3(-78f, -80f, 0f);
		private Vector2     _clipOffset           = new Vector2(0f, -46f);
		/// <summary>
		/// Number of real monster icons made by the last IconCreate; they fill the first indices of
		/// _monsterIconList.
		/// </summary>
		private int         _monsterIconNum       = 0;

		private Vector3     _tutorialArrowPos     = new Vector3(20f, -100f, 0f);
		/// <summary>
		/// Model id a monster must have to be listed while the tutorial flag is set.
		/// </summary>
		private string      _skillUpTuMonsterID   = "M0010_5_r2";

		/// <summary>
		/// Grid width; also the step used to pad the grid to whole rows and to widen the culling
		/// window by one row on each side.
		/// </summary>
		private int         _monsterIconColumn    = 6;
		/// <summary>
		/// Rows in the culling window; with 6 columns, Update keeps 36 slots active plus one extra
		/// row before and one after.
		/// </summary>
		private int         _monsterIconRow       = 6;
		private float       _monsterIconXOfs      = 120.0f;
		private float       _monsterIconYOfs      = 128.0f;
		/// <summary>
		/// Vertical gap between the thin hit strips placed below the grid.
		/// </summary>
		private float       _monsterIconYSoOfs    = 16.0f;
		/// <summary>
		/// Holds the real icons first, then the filler hit areas, then the thin strips; Update
		/// relies on this order when it culls by index.
		/// </summary>
		private List<GameObject> _monsterIconList = new List<GameObject>();

		/// <summary>
		/// Last row handled by Update; int.MinValue makes the first pass after start-up or after
		/// IconDel always run.
		/// </summary>
		int _visibleRow = int.MinValue;
		/// <summary>
		/// Icons turned on by the last culling pass; the next pass hides any that fall out of the
		/// window.
		/// </summary>
		List<GameObject> _visibleIcons = new List<GameObject>();

		/// <summary>
		/// Looks up MonsterBox only if no reference has been set yet.
		/// </summary>
		void Start()
		{
			if(_monsterData == null){
				_monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
			}
		}
		
		/// <summary>
		/// Lays icons out left to right and wraps after _monsterIconColumn. tblPos is the next free
		/// slot and carries over from the icon passes into the filler and strip passes.
		/// </summary>
		private void IconCreate()
		{
			MonsterBoxCommon sceneMonsterCommon = _monsterData.GetComponent<MonsterBoxCommon>();
			GameObject thisObj = this.gameObject;
			// Moves the parent to _viewOrigin and sets the panel's clip offset, so each rebuild
			// starts from the same view.
			thisObj.transform.parent.localPosition = _viewOrigin;
			UIPanel uiPanel = thisObj.transform.parent.GetComponent<UIPanel>();
			uiPanel.clipOffset = _clipOffset;
			
			Vector3 tblPos;
			int iNum;
			int rowColumn;
			
			long monsterNum = (long)_monsterData.SortMonsterList.Count;
			long loopCount = 0;
			GameObject monIconObj;
			Monster checkMonster;
			int col = 0;
			tblPos = _monsterIconPos;
			_monsterIconList.Clear();

			checkMonster = null;

			// チュートリアルチェック
			_monsterIconNum = 0;
			// Tutorial mode lists at most two monsters, and each must have the tutorial model id,
			// no skill-ups and a Type of 4 or less.
			if( _monsterData.TutorialFlag )
			{
				// 通常のモンスターアイコン
				loopCount = 0;
				for(loopCount = 0; loopCount < monsterNum; loopCount++)
				{
					// 最大表示可能数確認
					if( _monsterIconNum >= 2 )
					{
						break;
					}
					
					// リストの取得
					checkMonster = _monsterData.SortMonsterList[(int)loopCount];

					// チュートリアルで指定しているモンスターかチェック
					if( _skillUpTuMonsterID != checkMonster.MonsterModelId )
					{
						continue;
					}
					
					// スキルアップ回数チェック
					if(checkMonster.SkillUpCount > 0)
					{
						continue;
					}
					
					// レアリティチェック
					if( (long)checkMonster.Type > 4 )
					{
						continue;
					}
					
					// アイコン
					monIconObj                   = NGUITools.AddChild(thisObj, _iconObject);
					monIconObj.name              = "SkillUpBaseSelIcon" + checkMonster.Id;
					monIconObj.transform.localPosition = tblPos;
					monIconObj.SetActive(false);
					
					MonsterIconData monIconData       = monIconObj.GetComponent<MonsterIconData>();
					monIconData.MonsterData           = _monsterData;
					monIconData.BaseMonster           = checkMonster;
					// BaseMonsterId is the index into SortMonsterList, not the monster's Id.
					monIconData.BaseMonsterId         = (int)loopCount;
					
					// モンスターベースアイコン
					sceneMonsterCommon.MonsterIconSetSprite(monIconData.GoBase, checkMonster, 400);
					
					// 1体目の素材
					if( _monsterIconNum == 1)
					{
						// The second matching monster gets the tutorial arrow as a child of its
						// base sprite. The arrow is stored hidden on the shared box.
						GameObject arrowObj = NGUITools.AddChild(monIconData.GoBase, _arrowObject);
						arrowObj.transform.localPosition = _tutorialArrowPos;

						_monsterData.ArrowTuObj = arrowObj;
						_monsterData.ArrowTuObj.SetActive(false);
					}
					else
					{
						// The first matching monster is added to SelectMonsters straight away, and
						// its base object is set as NoTapSignalObj on its tap reaction.
						TapReaction tapr = monIconData.BhvTapReaction;
						tapr.NoTapSignalObj = monIconData.GoBase;

						_monsterData.SelectMonsters.Add( checkMonster );
					}
					
					// タップアイコン
					sceneMonsterCommon.MonsterIconLeftSetSprite(_monsterData, monIconData.GoTapeMark, checkMonster, 0,0, 401);
					
					// レベル
					sceneMonsterCommon.MonsterIconLevelSet(_monsterData, monIconData.GoLvMark, monIconData.GoLvNumber, checkMonster, 0f, 0f, 403);
					
					// レアリティ
					sceneMonsterCommon.MonsterIconRightSetSprite(monIconData.GoBadgeMark, checkMonster);
					
					// ロックアイコンの設定
					sceneMonsterCommon.MonsterIconLockedSetSprite(monIconData.GoLockMark, checkMonster );

					// Moves to the next slot. After the sixth column, x returns to the left edge
					// and y drops one row (128).
					_monsterIconList.Add(monIconObj);
					tblPos.x += _monsterIconXOfs;
					col++;
					if( col >= _monsterIconColumn )
					{
						col = 0;
						tblPos.x  = _monsterIconPos.x;
						tblPos.y -= _monsterIconYOfs;
					}
					_monsterIconNum++;
				}
			}
			else
			{
				// 通常のモンスターアイコン
				for(loopCount = 0; loopCount < monsterNum; loopCount++)
				{
					// The normal mode makes two passes over the same list. Monsters not in use as
					// power-up material come first and those in use follow; both passes keep only
					// Type up to 4 that pass SkillUpBaseMonsterCheck.
					checkMonster = _monsterData.SortMonsterList[(int)loopCount];
					// 素材モンスターチェック
					if(_monsterData.PowerUpUseMonster(checkMonster.Id))
					{
						continue;
					}
					
					// レアリティチェック
					if( (long)checkMonster.Type > 4 )
					{
						continue;
					}
					
					// ベース可否チェック
					if( !_monsterData.SkillUpBaseMonsterCheck(checkMonster))
					{
						continue;
					}

					// アイコン
					monIconObj                         = NGUITools.AddChild(thisObj, _iconObject);
					monIconObj.name                    = "SkillUpBaseSelIcon" + checkMonster.Id;
					monIconObj.transform.localPosition = tblPos;
					monIconObj.SetActive(false);
					
					MonsterIconData monIconData        = monIconObj.GetComponent<MonsterIconData>();
					monIconData.MonsterData            = _monsterData;
					monIconData.BaseMonster            = checkMonster;
					monIconData.BaseMonsterId          = (int)loopCount;

					// モンスターベースアイコン
					sceneMonsterCommon.MonsterIconSetSprite(monIconData.GoBase, checkMonster, 400);
					
					// タップアイコン
					sceneMonsterCommon.MonsterIconLeftSetSprite(_monsterData, monIconData.GoTapeMark, checkMonster, 0f, 0f, 401);
					
					// レベル
					sceneMonsterCommon.MonsterIconLevelSet(_monsterData, monIconData.GoLvMark, monIconData.GoLvNumber, checkMonster, 0f, 0f, 403);
					
					// レアリティ
					sceneMonsterCommon.MonsterIconRightSetSprite(monIconData.GoBadgeMark, checkMonster);
					
					// ロックアイコンの設定
					sceneMonsterCommon.MonsterIconLockedSetSprite(monIconData.GoLockMark, checkMonster );
					
					_monsterIconList.Add(monIconObj);
					tblPos.x += _monsterIconXOfs;
					col++;
					if( col >= _monsterIconColumn )
					{
						col = 0;
						tblPos.x  = _monsterIconPos.x;
						tblPos.y -= _monsterIconYOfs;
					}
					_monsterIconNum++;
				}
				// 素材使用中のモンスターアイコン
				for(loopCount = 0; loopCount < monsterNum; loopCount++)
				{
					// This second pass takes only the monsters PowerUpUseMonster reports as in
					// use, so they end up after all the others.
					checkMonster = _monsterData.SortMonsterList[(int)loopCount];
					// 素材モンスター
					if(!_monsterData.PowerUpUseMonster(checkMonster.Id))
					{
						continue;
					}
					
					// レアリティチェック
					if( (long)checkMonster.Type > 4 )
					{
						continue;
					}

					// ベース可否チェック
					if( !_monsterData.SkillUpBaseMonsterCheck(checkMonster))
					{
						continue;
					}
					
					// アイコン
					monIconObj                         = NGUITools.AddChild(thisObj, _iconObject);
					monIconObj.name                    = "SkillUpBaseSelIcon" + checkMonster.Id;
					monIconObj.transform.localPosition = tblPos;
					monIconObj.SetActive(false);
					
					MonsterIconData monIconData        = monIconObj.GetComponent<MonsterIconData>();
					monIconData.MonsterData            = _monsterData;
					monIconData.BaseMonster            = checkMonster;
					monIconData.BaseMonsterId          = (int)loopCount;
					
					// モンスターベースアイコン
					sceneMonsterCommon.MonsterIconSetSprite(monIconData.GoBase, checkMonster, 400);
					
					// タップアイコン
					sceneMonsterCommon.MonsterIconLeftSetSprite(_monsterData, monIconData.GoTapeMark, checkMonster, 0f, 0f, 401);
					
					// レベル
					sceneMonsterCommon.MonsterIconLevelSet(_monsterData, monIconData.GoLvMark, monIconData.GoLvNumber, checkMonster, 0f, 0f, 403);
					
					// レアリティ
					sceneMonsterCommon.MonsterIconRightSetSprite(monIconData.GoBadgeMark, checkMonster);
					
					// ロックアイコンの設定
					sceneMonsterCommon.MonsterIconLockedSetSprite(monIconData.GoLockMark, checkMonster );
					
					_monsterIconList.Add(monIconObj);
					tblPos.x += _monsterIconXOfs;
					col++;
					if( col >= _monsterIconColumn )
					{
						col = 0;
						tblPos.x  = _monsterIconPos.x;
						tblPos.y -= _monsterIconYOfs;
					}
					_monsterIconNum++;
				}
			}

			iNum = _monsterIconNum;
			// Stored on the shared box; Update reads it to find where the real icons end in
			// _monsterIconList.
			_monsterData.SkillUpBaseMonsterConut = _monsterIconNum;

			rowColumn  = (int)iNum;
			// Pads to a whole row. With 8 icons, 8 % 6 = 2, so 4 slots are added and iNum becomes
			// 12.
			rowColumn %= _monsterIconColumn;

			if(rowColumn > 0)
			{
				rowColumn = _monsterIconColumn - rowColumn;
				iNum += rowColumn;
			}

			bool makeF = false;
			// Makes sure at least four full rows are shown: 12 is raised to 24, and makeF records
			// that this padding took place.
			if(iNum < (_monsterIconColumn * 4))
			{
				iNum = _monsterIconColumn * 4;
				makeF = true;
			}
			loopCount = _monsterIconNum;

			// 空き枠のヒット領域
			for(loopCount = _monsterIconNum; loopCount < iNum; loopCount++)
			{
				// アイコン
				GameObject hitObj      = NGUITools.AddChild(thisObj, _hitObject);
				// Filler hit areas fill the slots from the last icon up to iNum and advance tblPos
				// the same way icons do; with 8 icons that makes 16 fillers.
				_monsterIconList.Add(hitObj);
				Vector3 tblWork        = hitObj.transform.localPosition;
				tblWork.x              = tblPos.x;
				tblWork.y              = tblPos.y;
				hitObj.transform.localPosition = tblWork;

				tblPos.x += _monsterIconXOfs;
				col++;
				if( col >= _monsterIconColumn )
				{
					col = 0;
					tblPos.x  = _monsterIconPos.x;
					tblPos.y -= _monsterIconYOfs;
				}
			}

			// iNum is a multiple of 6, so tblPos now sits at the start of the row below the grid.
			// Raising y by 64 and lowering it by 8 puts the first strip 72 below the last grid
			// row.
			tblPos.y += (_monsterIconYOfs * 0.5f);
			tblPos.y -= (_monsterIconYSoOfs * 0.5f);

			// Adds four strips after padding and six otherwise. loopCount carries on from iNum, so
			// exactly this many strips are made.
			if(makeF)
			{
				iNum += 4;
			}
			else
			{
				iNum += 6;
			}
			
			// 末尾の細いヒット領域
			for(; loopCount < iNum; loopCount++)
			{
				// アイコン
				GameObject hitObj      = NGUITools.AddChild(thisObj, _hitSoObject);
				_monsterIconList.Add(hitObj);

				Vector3 tblWork        = hitObj.transform.localPosition;
				// Strips are centred at x = 0 and stacked 16 apart.
				tblWork.x              = 0;
				tblWork.y              = tblPos.y;
				hitObj.transform.localPosition = tblWork;

				tblPos.y -= _monsterIconYSoOfs;
			}
		}
		
		/// <summary>
		/// Reapplies only the lock mark on each icon, for when party data changed but the list did
		/// not; entries with no MonsterIconData are skipped.
		/// </summary>
		private void MakeMonsterIconUpdate()
		{
			MonsterBoxCommon sceneMonsterCommon = _monsterData.GetComponent<MonsterBoxCommon>();
			
			foreach( var monIconObj in _monsterIconList )
			{
				var monIconData = monIconObj.GetComponent<MonsterIconData>();
				if( monIconData != null )
				{
					// ロックアイコンの設定
					sceneMonsterCommon.MonsterIconLockedSetSprite(monIconData.GoLockMark, monIconData.BaseMonster );

				}
			}
		}
		
		private void IconDel()
		{
			// 既存のモンスターアイコンを全削除
			foreach (var del_obj in _monsterIconList)
			{
				// Destroys every entry, icons and hit areas alike, at once rather than at frame
				// end, before IconCreate adds new children in the same frame.
				DestroyImmediate(del_obj, true);
			}
			_monsterIconList.Clear();

			// 画面外のオブジェクトを自動で破棄するための変数初期化
			_visibleRow = int.MinValue;
			// Resetting the row makes the next Update run a full culling pass over the new list.
			_visibleIcons.Clear();
		}

		// Update is called once per frame
		void Update()
		{
			// モンスターベース情報再表示
			if(_monsterData != null && _monsterData.PartyMemberUpdateFlag && _monsterData.MonsterBaseIconResetFlag )
			{
				// フラグOFF
				_monsterData.MonsterBaseIconResetFlag = _monsterData.PartyMemberUpdateFlag = false;
				
				// 再表示
				IconDel();
				// Both flags are cleared before the rebuild. The party flag on its own only
				// refreshes lock marks in the branch below.
				IconCreate();
			}
			else if(_monsterData != null && _monsterData.PartyMemberUpdateFlag)
			{
				// フラグOFF
				_monsterData.PartyMemberUpdateFlag = false;

				// 再表示(アイコンの照会)
				MakeMonsterIconUpdate();
			}
			
			
			// 現在の段を計算
			int visibleRow = Mathf.FloorToInt((_scrollView.transform.localPosition.y - _viewOrigin.y)/_monsterIconYOfs);
			
			// 段が変わっていなければ抜ける
			if( visibleRow == _visibleRow ){
				// Culling runs only when the top row changes. For example, with the scroll view at
				// y = 176, (176 + 80) / 128 floors to row 2.
				return;
			}
			_visibleRow = visibleRow;
			
			// 前回ループ時の画面内表示対象を保持
			List<GameObject> hideTargets = _visibleIcons;
			// The previous list is kept as hideTargets and replaced rather than cleared, so the
			// two lists can be compared below.
			_visibleIcons = new List<GameObject>();

			// この２つは描画
			_visibleIcons.Add(_monsterIconList[0]);

			// The first icon and the last real icon stay active whatever the row.
			int visibleCount = _monsterData.SkillUpBaseMonsterConut;
			if(visibleCount > 0){
				_visibleIcons.Add(_monsterIconList[visibleCount - 1]);
			}

			// 表示可能数
			int iStart = visibleRow * _monsterIconColumn;
			// The window is 36 slots from the top row, widened by one row on each side. At row 2,
			// slots 12 to 48 become 6 to 54.
			int iEnd = iStart + ( _monsterIconColumn * _monsterIconRow);

			// 行数増減あるのでその分を足して引く 最後は上限オーバーに成らないように制御入れる
			iStart -= _monsterIconColumn;
			iEnd   += _monsterIconColumn;

			if(iStart < 0)
			{
				iStart = 0;
			}
			if(iEnd > (_monsterData.SkillUpBaseMonsterConut - 1))
			{
				// Clamped to the last real icon, so fillers and strips are never toggled here.
				// With 20 icons, iEnd becomes 19 and indices 6 to 18 are added.
				iEnd = _monsterData.SkillUpBaseMonsterConut - 1;
			}

			for(int idx = iStart; idx < iEnd; idx++)
			{
				// Indices 0 and count - 1 were already added above, so they are skipped here.
				if(idx > 0 && idx < (_monsterData.SkillUpBaseMonsterConut - 1))
				{
					GameObject obj = _monsterIconList[idx];
					_visibleIcons.Add(obj);
				}
			}

			// 今回表示対象外の対象を瞬時に非表示
			foreach(var go in hideTargets)
			{
				if(!_visibleIcons.Contains(go))
				{
					// Only icons that left the window are turned off; icons still in view are left
					// alone.
					go.SetActive(false);
				}
			}
			
			// 今回表示対象で非表示状態のオブジェクトを瞬時に表示
			foreach(var go in _visibleIcons)
			{
				if(!go.activeSelf)
				{
					go.SetActive(true);
				}
			}
		}
	}
}
