/*
 * Builds and maintains a scrolling grid of monster icons for the sell screen, reading its data
 * from the SceneMonsterBox that Start finds. Update watches two flags on that object. When both
 * are set, it destroys and rebuilds the grid and then reapplies the selection marks. When only
 * PartyMemberUpdateFlag is set, it refreshes lock marks and tint before reapplying the selection.
 * IconCreate lays out monster icons six per row, then adds padding objects, all in
 * _monsterIconList. Each frame, Update turns the scroll position into a row number and activates
 * only the icons near the view.
 */
using UnityEngine;
using System.Collections.Generic;


namespace Pluto
{
	namespace Menu
	{
		/*
		 *	モンスター売却アイコン生成
		 *	-> 作成、生成部分
		 */
		public class SellMonsterIconCreate : MonoBehaviour 
		{   
			// ----------
			//	private 変数
			// ----------
			[SerializeField]
			private GameObject _iconObject;
			/// <summary>
			/// Prefab used for the empty grid cells that IconCreate adds after the last monster
			/// icon.
			/// </summary>
			[SerializeField]
			private GameObject _hitObject;
			/// <summary>
			/// Prefab for the trailing padding objects, stacked at x = 0 with _monsterIconYSoOfs
			/// spacing below the grid.
			/// </summary>
			[SerializeField]
			private GameObject _hitSoObject;
			
			/// <summary>
			/// Its local y position, minus _viewOrigin.y, gives the scroll distance that Update
			/// divides into rows.
			/// </summary>
			[SerializeField]
			private UIScrollView _scrollView;
	
			// 基底オブジェ
			private SceneMonsterBox _monsterData;
	
			/// <summary>
			/// Top-left cell of the grid; with six columns 120 apart, the columns sit at x = -300,
			/// -180, -60, 60, 180, 300.
			/// </summary>
			private Vector3 _monsterIconPos = new Vector3(-300, 194, 0);
			/// <summary>
			/// Assigned to the panel's parent position by IconCreate, and also the zero point for
			/// Update's scroll-row calculation.
			/// </summary>
			private Vector3 _viewOrigin = new Vector3(-61f, -80, 0);
			/// <summary>
			/// Assigned to the UIPanel clipOffset on each rebuild.
			/// </summary>
			private Vector2 _clipOffset = new Vector2( 0, -45);
			
			// グリッド列数
			private int	_monsterIconColumn = 6;
			/// <summary>
			/// Rows in the view window; Update turns 6 rows into a 36-icon block before widening it
			/// by one row each way.
			/// </summary>
			private int	_monsterIconRow = 6; 
			
			// グリッド間の距離
			private float _monsterIconXOfs = 120f;
			/// <summary>
			/// Row height; also the unit Update divides scroll distance by.
			/// </summary>
			private float _monsterIconYOfs = 128;
			/// <summary>
			/// Vertical step between the trailing padding objects.
			/// </summary>
			private float _monsterIconYSoOfs = 16; 
			
			/// <summary>
			/// Indices 0 to MonsterListNum-1 hold monster icons in placement order, followed by the
			/// padding objects.
			/// </summary>
			private List<GameObject> _monsterIconList = new List<GameObject>();
			
			// アイコン表示用
			private int _visibleRow = int.MinValue;
			/// <summary>
			/// Icons that the last scroll-row pass activated; Update compares it with the new set
			/// to decide what to hide.
			/// </summary>
			private List<GameObject> _visibleIcons = new List<GameObject>();


			
//----------------------------
//--		 function			--		
//----------------------------
			
			// ===================================================================================
			//	Name : Start
			//	Desc : 初期化処理
			// ===================================================================================
			void Start () 
			{
				if( _monsterData == null )
				{
					// Lookup by object name, done only when no reference is held yet.
					_monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
				}
			}
	
			// ===================================================================================
			//	Name : IconCreate
			//	Desc : アイコン生成(とりあえず現状では必要分だけ経験値じゃなくてプレイヤーリストで回してる)
			// ===================================================================================
			private void IconCreate()
			{	  
				// base
				MonsterBoxCommon monsterBoxCommon = _monsterData.GetComponent<MonsterBoxCommon>();
				// Icons are parented here; the parent object carries the UIPanel that clips them.
				GameObject baseObj = this.gameObject;
				
				// ビューのオフセット変更
				baseObj.transform.parent.localPosition = _viewOrigin;
				
				//パネル範囲をアイコンのスクロール範囲制限
				UIPanel panel = baseObj.transform.parent.gameObject.GetComponent<UIPanel>();
				panel.clipOffset = _clipOffset;
				
				//プレイヤーのモンスターの数
				long listNum = _monsterData.SortMonsterList.Count;
				
				// モンスターのアイコンリストクリア
				_monsterIconList.Clear();
				
				// ループ中のプレイヤーのモンスターリストの番号
				long pListNum = 0;
				// 入てるボックスのモンスターの数と縦横列のモンスターアイコンによって処理を抜けるのに利用
				int  column = 0;
				
				// アイコンが表示される基準座標
				Vector3 currentPos = _monsterIconPos;
				
				// 所持モンスターリストの番号初期化
				_monsterData.MonsterListNum = 0;
				
				// 使用していないモンスターから表示
				for(pListNum = 0;pListNum < listNum;pListNum++)
				{
					// ユーザーモンスター
					Pluto.Model.Monster baseMonster = _monsterData.SortMonsterList[(int)pListNum];
					
					// カーソルモンスターが強化合成に利用出来るモンスターか判断
					if(_monsterData.PowerUpUseMonster(baseMonster.Id))
					{
						// The first pass places only monsters for which PowerUpUseMonster is
						// false; the second pass places the rest, so those come later in the grid.
						continue;
					}
					
					// アイコン生成	
					GameObject obj = NGUITools.AddChild(baseObj , _iconObject);
					// MonsterIconUpdate finds icons by this exact name, so the two must stay in
					// step.
					obj.name = "SellMonsterIcon" + baseMonster.Id;
					
					// 座標
					obj.transform.localPosition = currentPos;
					
					// 非表示で生成
					obj.SetActive(false);
					
					// データ設定
					MonsterIconData iconData = obj.GetComponent<MonsterIconData>();
					
					monsterBoxCommon.MonsterIconSetSprite(iconData.GoBase,baseMonster,400);
					
					iconData.BaseMonster = baseMonster;
					// Holds the position in SortMonsterList, not the monster's Id.
					iconData.BaseMonsterId = (int)pListNum;
					
					// 合成に利用出来ない場合は暗く表示
					if(!_monsterData.PowerUpUseMonster(baseMonster.Id) ||  baseMonster.Locked)
					{
						// Same dim grey used elsewhere for icons that cannot be sold.
						monsterBoxCommon.IconSetColor(iconData.GoBase,new Color(0.3f ,0.3f ,0.3f));
					}
					
					// レベルと属性の設定
					monsterBoxCommon.MonsterIconLevelSet(_monsterData,iconData.GoLvMark,iconData.GoLvNumber,baseMonster,0,0,403);			
					monsterBoxCommon.MonsterIconLeftSetSprite(_monsterData,iconData.GoTapeMark,baseMonster,0,0,401);
					monsterBoxCommon.MonsterIconRightSetSprite(iconData.GoBadgeMark,baseMonster);
					monsterBoxCommon.MonsterIconLockedSetSprite(iconData.GoLockMark,baseMonster);
					
					// リストに登録
					_monsterIconList.Add(obj);
					// グリッド分座標変更
					currentPos.x += _monsterIconXOfs;
	
					// グリッド縦文カウント変更
					column ++;
					
					// グリッド縦文表示済み
					if(column >= _monsterIconColumn)
					{
						// 追加分は破棄
						column = 0;
						//横位置初期化
						currentPos.x = _monsterIconPos.x;
						// グリッド分縦位置変更
						currentPos.y -= _monsterIconYOfs;
					}
					
					// 使用していないモンスター数をカウント
					_monsterData.MonsterListNum +=1;
				}
				
				// 使用しているモンスターから表示
				for( pListNum = 0; pListNum < listNum; pListNum++)
				{
					// プレイヤーのモンスターリスト取得
					Pluto.Model.Monster baseMonster = _monsterData.SortMonsterList[(int)pListNum];
					
					// カーソルモンスターが合成で使用しているモンスターか判断
					if(!_monsterData.PowerUpUseMonster(baseMonster.Id))
					{
						// Skips the monsters already placed by the first pass.
						continue;
					}
					
					// アイコン生成
					GameObject obj = NGUITools.AddChild(baseObj , _iconObject);
					obj.name = "SellMonsterIcon" + baseMonster.Id;
					
					// 座標
					obj.transform.localPosition = currentPos;
					// 非表示で生成
					obj.SetActive(false);
					
					// データ設定
					MonsterIconData iconData = obj.GetComponent<MonsterIconData>();
					
					iconData.MonsterData = _monsterData;
					
					iconData.BaseMonster = baseMonster;
					iconData.BaseMonsterId = (int)pListNum;
					
					monsterBoxCommon.MonsterIconSetSprite(iconData.GoBase,baseMonster,400);
					
					// 合成に利用出来ない場合は暗く表示
					if(!_monsterData.PowerUpUseMonster(baseMonster.Id) ||  baseMonster.Locked)
					{
						monsterBoxCommon.IconSetColor(iconData.GoBase,new Color(0.3f,0.3f,0.3f));
					}
					// 属性とレベル設定
					monsterBoxCommon.MonsterIconLeftSetSprite(_monsterData,iconData.GoTapeMark,baseMonster,0,0,401);
					monsterBoxCommon.MonsterIconLevelSet(_monsterData,iconData.GoLvMark,iconData.GoLvNumber,baseMonster,0,0,403);
					monsterBoxCommon.MonsterIconRightSetSprite(iconData.GoBadgeMark,baseMonster);
					monsterBoxCommon.MonsterIconLockedSetSprite(iconData.GoLockMark,baseMonster);
	
					// リストに登録
					_monsterIconList.Add(obj);
					// グリッド分座標変更
					currentPos.x += _monsterIconXOfs;
	
					// グリッド横分カウント変更
					column ++;
					// グリッド横文表示済み
					if(column >= _monsterIconColumn)
					{
						// 追加分は破棄
						column = 0;
						// 横位置初期化
						currentPos.x = _monsterIconPos.x;
						// グリッド分縦位置変更
						currentPos.y -= _monsterIconYOfs;
					}
					
					// 使用しているモンスター数をカウント
					_monsterData.MonsterListNum +=1;
				}
				
				// From here on, listNum counts placed icons rather than list entries.
				listNum = _monsterData.MonsterListNum;
				
				//下側の空きが規定分ちゃんと入るように
				//使用してない所持モンスターがグリッド(6*X)の端数分は空きを追加
				long cha = listNum % _monsterIconColumn;
				//余れば追加
				if(cha > 0)
				{
					// Rounds up to a full row, e.g. 40 icons: 40 % 6 = 4, so 2 cells are added to
					// reach 42.
					listNum += _monsterIconColumn - cha;
				}
				
				bool sFlag = false;
				
				//モンスター数が4列に満たない場合は、最低でも4列(24)はダミーを入れる.
				if(listNum < _monsterIconColumn*4)
				{
					// With 10 icons: rounded to 12, then raised to 24 here, and sFlag records that
					// the minimum was applied.
					listNum = _monsterIconColumn * 4;
					sFlag = true;
				}
				
				// モンスター数下限(下半分と上半分に空き手作ったので2列分追加)
				listNum += _monsterIconColumn * 2;
				
				
				// 余白
				for(;pListNum < listNum;pListNum++)
				{
					// 生成ヒットオブジェ
					GameObject hitObj = NGUITools.AddChild(baseObj , _hitObject);
					// pListNum continues from the sorted list's count. With 40 icons the target is
					// 42 + 12 = 54, so 14 cells are made: 2 finish the last row and 12 fill two
					// more rows.
					_monsterIconList.Add(hitObj);
					
					// 座標
					Vector3 pos = hitObj.transform.localPosition;
					// Only x and y are taken from the grid cursor, keeping the prefab's own z.
					pos.x = currentPos.x;
					pos.y = currentPos.y;
	
					// These cells are not hidden on creation and lie outside the index range that
					// Update toggles.
					hitObj.transform.localPosition = pos;
	
					// グリッド分座標変更
					currentPos.x += _monsterIconXOfs;
	
					// グリッド横分カウント変更
					column++;
					// グリッド横文表示済み
					if(column >= _monsterIconColumn)
					{
						// 追加分は破棄
						column = 0;
						//横位置初期化
						currentPos.x = _monsterIconPos.x;
						// グリッド分縦位置変更
						currentPos.y -= _monsterIconYOfs;
					}
				}
				
				// 空き分を調整して生成
				currentPos.y += _monsterIconYOfs * 0.5f;
				// The cursor sits at the start of the next empty row. This moves it up by 64 and
				// then down by 8, a net rise of 56, before the trailing objects are stacked.
				currentPos.y -=_monsterIconYSoOfs * 0.5f;
				
				// Adds 4 trailing objects when the 24-cell minimum applied, otherwise 6.
				if(sFlag)listNum += 4;
				else listNum += 6;
				
				// pListNum already equals the previous target, so this loop creates exactly those
				// 4 or 6 objects.
				for(;pListNum < listNum;pListNum++)
				{
					// 生成ヒットオブジェ
					GameObject hitSoObj = NGUITools.AddChild(baseObj , _hitSoObject);
					_monsterIconList.Add(hitSoObj);
					
					// 座標
					Vector3 pos = hitSoObj.transform.localPosition;
					// Centred horizontally instead of following the column layout.
					pos.x = 0;
					pos.y = currentPos.y;
					
					
					// Each following object is placed _monsterIconYSoOfs (16) lower.
					hitSoObj.transform.localPosition = pos;
					
					// グリッド分座標変更
					currentPos.y -=_monsterIconYSoOfs;
				}
			}
			
			// ===============================================================================
			// Name : MakeMonsterIconUpdate
			// Desc : モンスター選択履歴反映したモンスターアイコン表示更新
			// ===============================================================================
			private void MakeMonsterIconUpdate()
			{
				// 基底箱
				MonsterBoxCommon monster = _monsterData.GetComponent<MonsterBoxCommon>();
				
				// 全モンスターアイコン取得
				foreach(GameObject obj in _monsterIconList)
				{
					// データ
					MonsterIconData data = obj.GetComponent<MonsterIconData>();
					
					// Entries without a MonsterIconData component are skipped.
					if(data == null)
					{
						continue;
					}
					// ロックマーク設定の存在するところは
					// ロックマーク等の更新が必要なので再設定する
					if(data.GoLockMark != null)
					{
						// Only entries that have a lock mark are re-evaluated, because lock state
						// can change without a rebuild.
						Pluto.Model.Monster baseMonster = data.BaseMonster;
						
						// ロックマークの再取得
						monster.MonsterIconLockedSetSprite(data.GoLockMark,baseMonster);
						
						// 売却できないモンスターだった場合は暗くして売却リストから外す
						if(!_monsterData.PowerUpUseMonster(baseMonster.Id) || baseMonster.Locked)
						{
							// Clears this icon's sell selection before dimming it; a bright icon
							// is reset to white.
							data.BhvSellIcon.ResetIcon();
							monster.IconSetColor(data.GoBase,new Color(0.3f ,0.3f ,0.3f));
						}
						else 
						{
							monster.IconSetColor(data.GoBase,Color.white);
						}
					}
				}
			}
			
			// ===================================================================================
			//	Name : MonsterIconUpdate
			//	Desc : 売却リストに載っているモンスターアイコンを選択中表示にする
			// ===================================================================================
			private void MonsterIconUpdate()
			{
				// Zero-based position in SelectMonsters; the shown selection number is this plus
				// one.
				int number = 0;
				
				// 以前選んでたモンスターを完全にリセット
				_monsterData.SelectNumObj.Clear();
				
				// ベースオブジェ
				SceneMonsterBox sceneMBox = _monsterData;
				
				// Totals are rebuilt from scratch on each call, so repeated calls do not
				// double-count.
				sceneMBox.SellCoinNum = _monsterData.SellGeaNum = 0;
				
				// 売却リストのモンスターか判断
				foreach(Pluto.Model.Monster sellMonster in _monsterData.SelectMonsters)
				{
					// Finds the icon by the name given in IconCreate; every selected monster needs
					// a matching child icon.
					MonsterIconData data = transform.FindChild("SellMonsterIcon" + sellMonster.Id).GetComponent<MonsterIconData>();
					
					GameObject baseObj = data.GoBase;
					
					// 売却額を加算
					_monsterData.SellCoinNum += Rules.ComputeSellCoins(sellMonster);
					// Gear values are summed directly, while coins come from
					// Rules.ComputeSellCoins per monster.
					_monsterData.SellGeaNum+= sellMonster.Gear;
					
					// 選択中アイコン取得
					SellMonsterSetIcon sMonsterSetIcon = baseObj.GetComponent<SellMonsterSetIcon>();
					// One-based, matching the number sprite below: the third selected monster gets
					// 3 and "icon_select_3".
					sMonsterSetIcon.TargetListId = number + 1;
					sMonsterSetIcon.TargetMonster = sellMonster;
					
					// 売却リストに載って居る場合はアイコンの選択中表示をONにする
					data.GoSelectBG.SetActive(true);
					data.GoSelectNo.SetActive(true);
					
					//サイズ取得のためにアトラスが絡むので、激遅
					UISprite goSelectNo = data.GoSelectNo.GetComponent<UISprite>();
					goSelectNo.spriteName = "icon_select_" + (number+1);
					UIWidget goWidget = goSelectNo.GetComponent<UIWidget>();
					if(goWidget != null){						
						// Resizes the widget to the atlas sprite's own size so that numbers of
						// different widths are not stretched.
						UISpriteData sData = goSelectNo.atlas.GetSprite( goSelectNo.spriteName );
						goWidget.width = sData.width;
						goWidget.height= sData.height;
					}
					
					// アイコン色
					UIButtonColor buttonColor = baseObj.GetComponent<UIButtonColor>();
					// Locks every button state to the dim colour so that hover and press do not
					// brighten a selected icon.
					buttonColor.defaultColor = buttonColor.hover = buttonColor.pressed = new Color(0.3f ,0.3f ,0.3f);
					
					// トゥイーン色
					TweenColor tweenColor = baseObj.GetComponent<TweenColor>();
					// Setting both ends of the tween to the same colour keeps any running tween
					// from changing the tint.
					tweenColor.to = tweenColor.from = new Color(0.3f ,0.3f ,0.3f);
					
					goSelectNo =  baseObj.GetComponent<UISprite>();
					goWidget = goSelectNo.GetComponent<UIWidget>();
					goWidget.color = new Color(0.3f ,0.3f ,0.3f);
					
					// 選択中オブジェを登録
					_monsterData.SelectNumObj.Add(baseObj);
					// Advances the number given to the next selected monster.
					number ++;
				}
				
				//確定売却数と合計売却金額が変わったので更新フラグをたてる
				_monsterData.SellInfoUpdateFlag = true;
			}
			
			// ===============================================================================
			// Name : DelMonsterIcon
			// Desc : モンスターアイコン全削除
			// ===============================================================================
			private void DelMonsterIcon()
			{
				foreach(GameObject obj in _monsterIconList)
				{
					// The second argument allows destroying assets; objects are removed at once,
					// so the rebuild that follows starts with no old children.
					DestroyImmediate(obj , true);
				}
				
				_monsterIconList.Clear();
				// Resetting the cached row ensures the next Update recomputes visibility instead
				// of returning early.
				_visibleRow = int.MinValue;
				_visibleIcons.Clear();
			}
	
	
			// ===============================================================================
			// Name : Update
			// Desc : 現在発動しているモンスター売却アイコンの表示設定を更新
			// ===============================================================================
			void Update () 
			{
				// ベースオブジェ取得
				if( _monsterData != null &&
					_monsterData.PartyMemberUpdateFlag &&
					_monsterData.MonsterBaseIconResetFlag
				)
				{
					// Both flags are cleared before the rebuild, so it runs once per request.
					_monsterData.MonsterBaseIconResetFlag = _monsterData.PartyMemberUpdateFlag = false;
					
					// リセットかかったので全部削除して再生成
					DelMonsterIcon(); 
	
					// ソートとかが入ったアイコンリストに変換
					IconCreate();
					//売却選択リストを元にアイコンの表示選択を現状に合わせる
					MonsterIconUpdate();
				}
				else if( _monsterData != null && _monsterData.PartyMemberUpdateFlag )
				{
					// Lighter path that re-tints existing icons without recreating them.
					_monsterData.PartyMemberUpdateFlag = false;
					//アイコン表示更新
					this.MakeMonsterIconUpdate();
					//売却選択リストを元にアイコンの表示選択を現状に合わせる
					MonsterIconUpdate();
				}
	
				//スクロールするとこを特定
	
				// アイコンのスクロール量取得
				int currentOfs = Mathf.FloorToInt((_scrollView.transform.localPosition.y - _viewOrigin.y) / _monsterIconYOfs);
	
				// Scroll row example: a scroll y of 176 gives (176 - (-80)) / 128 = 2, so the view
				// shows from row 2.
				int start;
				int end;
				// Visibility is recomputed only when the row changes, not every frame.
				if (currentOfs == _visibleRow){
					return;
				}else{
					_visibleRow = currentOfs;
				}
	
				// Keeps the old set so that icons leaving the view can be deactivated.
				List<GameObject> preIcons = _visibleIcons;
	
				_visibleIcons = new List<GameObject>();
	
				//最上段と最下段は物理位置が変わらないので、生成完了時に作る
				_visibleIcons.Add(_monsterIconList[0]);
				// The first and last monster icons are added here and kept active regardless of
				// the scroll row.
				if( _monsterData.MonsterListNum > 0 )
				{
					_visibleIcons.Add(_monsterIconList[(int)_monsterData.MonsterListNum-1]);
				}
	
				//描画ブロックを要素番号に変換
				start = currentOfs * _monsterIconColumn;
				// Row 2 gives start 12 and end 48, and widening by one row each way gives 6 to 54.
				end = start + (_monsterIconColumn * _monsterIconRow);
	
				//ブロック表示を１段階上下拡張して、枠外に出歩したときの描画対象にする
				start -= _monsterIconColumn;
				end += _monsterIconColumn;
	
				//最上部下部の固定枠を定義して除外する
				if(start < 0)start = 0;
				// With 40 icons, end is clamped to 39; index 39 is not reached by the loop and is
				// covered by the fixed entry above.
				if(end > _monsterData.MonsterListNum-1)end = (int)_monsterData.MonsterListNum-1;
	
				//表示対象を可視リストに登録していく
				for(int i = start; i < end ; i++)
				{
					//固定枠
					if(i > 0 && i < _monsterData.MonsterListNum-1)
					{
						// Indices 0 and MonsterListNum-1 are skipped here because they were
						// already added.
						GameObject icon = _monsterIconList[i];
	
						_visibleIcons.Add(icon);
					}
				}
	
				//以前の表示リストに対して、消す必要のあるゲームオブジェクトを非アクティブにする
				foreach(GameObject icon in preIcons)
				{
					if(!_visibleIcons.Contains(icon))
					{
						// Hides icons that were visible for the previous row but are outside the
						// new range.
						icon.SetActive(false);
					}
				}
	
				//新しい表示リストに対して、アクティブにする必要のあるゲームオブジェクトをアクティブにする
				foreach(GameObject icon in _visibleIcons)
				{
					// Activates only icons that are currently inactive.
					if(!icon.activeSelf)
					{
						icon.SetActive(true);
					}
				}
			}
		}
	}
}
