/*
 * Builds the base-selection grid of evolvable monsters and pages it as the list scrolls. When both
 * PartyMemberUpdateFlag and MonsterBaseIconResetFlag are raised, Update destroys the grid and
 * IconCreate rebuilds it from SortMonsterList with every icon inactive. Otherwise Update clears
 * the party flag and refreshes the lock marks. Each frame Update also turns the scroll position
 * into a row and, when the row changes, switches on only the icons near it. Filler hit objects
 * placed after the icons pad the scroll area.
 */
using UnityEngine;

namespace Pluto.Menu
{
	public class EvolveSelIconCreate : MonoBehaviour
	{
        // ベース選択用アイコンデータ格納ここから
        [SerializeField] private GameObject _iconObject;
        [SerializeField] private GameObject _hitObject;
        [SerializeField] private GameObject _hitSoObject;
		[SerializeField] private UIScrollView _scrollView;

		private SceneMonsterBox _monsterData = null;
		
		// ベース選択用モンスターアイコン表示開始座標
		private Vector3 _monsterIconPos = new Vector3( -300, 194 ,0 );
		/// <summary>
		/// These values reset the scroll panel to its start on each rebuild. _viewOrigin.y is also
		/// the zero point of the row calculation in Update.
		/// </summary>
		private Vector3 _viewOrigin = new Vector3( -80, -92, 0 );
        private Vector2 _clipOffset = new Vector2( 0, -34 );
		
		// ベース選択用モンスターアイコン最大表示列数
		private int _monsterIconColumn = 6;
		// ベース選択用モンスターアイコン最大表示行数
		private int _monsterIconRow = 6;
		// ベース選択用モンスターアイコン表示座標オフセット(x)
		private float _monsterIconXOfs = 120.0f;
		// ベース選択用モンスターアイコン表示座標オフセット(y)
		private float _monsterIconYOfs = 128.0f;
		
		// ベース選択用モンスターアイコン表示座標オフセット特殊(s)
		private float _monsterIconYSoOfs = 16.0f;
		
		// ベース選択用モンスターアイコンリスト
		private System.Collections.Generic.List<GameObject> _monsterIconList = new System.Collections.Generic.List<GameObject>();

		// ベース選択用モンスターアイコン表示値(ソート後更新判定用)
		private int _visibleRow = int.MinValue;
		/// <summary>
		/// This holds the icons currently switched on. _visibleRow starts at int.MinValue, which
		/// never matches a real row, so the first check after start or after DelMonsterIcon always
		/// recomputes this list.
		/// </summary>
		private System.Collections.Generic.List<GameObject> _visibleIcons = new System.Collections.Generic.List<GameObject>();
        // ベース選択用アイコンデータ格納ここまで

		private void Start()
		{
			// モンスターのデータ取得用
			if ( _monsterData == null )
			{
				_monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
			}
		}

        private void IconCreate()
        {
            MonsterBoxCommon monsterCommon = _monsterData.GetComponent<MonsterBoxCommon>();
			GameObject parentObj = this.gameObject;
			
			parentObj.transform.parent.localPosition = _viewOrigin;
			UIPanel Panel = parentObj.transform.parent.GetComponent<UIPanel>();
			Panel.clipOffset = _clipOffset;
			
            // ベース選択メイン処理ここから
			long sortListNum = _monsterData.SortMonsterList.Count;
			long idx = 0;
			int iconXNum = 0;
			Vector3 iconPos = this._monsterIconPos;
			// MonsterListNum is recounted from zero and ends as the number of real icons. These
			// are the first entries of _monsterIconList, and Update indexes them on that basis.
			_monsterData.MonsterListNum = 0;
			
			idx = 0;
			for(;idx < sortListNum; idx++)
			{
	 	        Pluto.Model.Monster baseMonster = _monsterData.SortMonsterList[(int)idx];
				// 素材に存在するモンスターだったらアイコンを表示しない
				if ( _monsterData.PowerUpUseMonster( baseMonster.Id ) ) {
					continue;
				}
				// モンスター以外は表示しない
				if ((long)baseMonster.Type > 4)
				{
					continue;
				}
				// 進化魔法石が必要ないものは表示しない
				if (baseMonster.EvolutionCoin == 0)
				{
					continue;
				}
				
				// ベース選択用アイコン表示
				GameObject monsterIconObj = NGUITools.AddChild( parentObj, this._iconObject );
				monsterIconObj.transform.localPosition = iconPos;
				monsterIconObj.SetActive( false );
				MonsterIconData monsterIconData = monsterIconObj.GetComponent<MonsterIconData>();
				monsterIconData.MonsterData = _monsterData;
	            monsterIconData.BaseMonster = baseMonster;
				// This is the index in SortMonsterList, not the grid position, because skipped
				// monsters leave gaps.
				monsterIconData.BaseMonsterId = (int)idx;
				
				monsterCommon.MonsterIconSetSprite(monsterIconData.GoBase, baseMonster, 400);
				monsterCommon.MonsterIconLeftSetSprite(_monsterData, monsterIconData.GoTapeMark, baseMonster, 0.0f, 0.0f, 401);
				monsterCommon.MonsterIconLevelSet(_monsterData, monsterIconData.GoLvMark, monsterIconData.GoLvNumber, baseMonster, 0.0f, 0.0f, 403);
				monsterCommon.MonsterIconRightSetSprite(monsterIconData.GoBadgeMark, baseMonster );
				monsterCommon.MonsterIconLockedSetSprite(monsterIconData.GoLockMark, baseMonster );
				this._monsterIconList.Add( monsterIconObj );
				
				// X grows by 120 per icon. After 6 icons x returns to −300 and y drops by 128, so
				// the 7th icon sits at (−300, 66).
				iconPos.x += this._monsterIconXOfs;
				iconXNum++;
				if( iconXNum >= _monsterIconColumn )
				{
					iconXNum = 0;
					iconPos.x = this._monsterIconPos.x;
					iconPos.y -= this._monsterIconYOfs;
				}
				
				_monsterData.MonsterListNum ++;
			}
			
			// 素材にあるものを後ろにするため２周目
			idx = 0;
			for(;idx < sortListNum; idx++)
			{
	 	        Pluto.Model.Monster baseMonster = _monsterData.SortMonsterList[(int)idx];
				// 素材に存在しないモンスターは２周目では表示しない
				if ( !_monsterData.PowerUpUseMonster( baseMonster.Id ) ) {
					continue;
				}
				// モンスター以外は表示しない
				if ((long)baseMonster.Type > 4)
				{
					continue;
				}
				// 進化魔法石が必要ないものは表示しない
				if (baseMonster.EvolutionCoin == 0)
				{
					continue;
				}
				
				// ベース選択用アイコン表示
				GameObject monsterIconObj = NGUITools.AddChild( parentObj, this._iconObject );
				monsterIconObj.transform.localPosition = iconPos;
				monsterIconObj.SetActive( false );
				MonsterIconData monsterIconData = monsterIconObj.GetComponent<MonsterIconData>();
				monsterIconData.MonsterData = _monsterData;
	            monsterIconData.BaseMonster = baseMonster;
				monsterIconData.BaseMonsterId = (int)idx;
				
				monsterCommon.MonsterIconSetSprite(monsterIconData.GoBase, baseMonster, 400);
				monsterCommon.MonsterIconLeftSetSprite(_monsterData, monsterIconData.GoTapeMark, baseMonster, 0.0f, 0.0f, 401);
				monsterCommon.MonsterIconLevelSet(_monsterData, monsterIconData.GoLvMark, monsterIconData.GoLvNumber, baseMonster, 0.0f, 0.0f, 403);
				monsterCommon.MonsterIconRightSetSprite(monsterIconData.GoBadgeMark, baseMonster );
				monsterCommon.MonsterIconLockedSetSprite(monsterIconData.GoLockMark, baseMonster );
				this._monsterIconList.Add( monsterIconObj );
				
				iconPos.x += this._monsterIconXOfs;
				iconXNum++;
				if( iconXNum >= _monsterIconColumn )
				{
					iconXNum = 0;
					iconPos.x = this._monsterIconPos.x;
					iconPos.y -= this._monsterIconYOfs;
				}
				
				_monsterData.MonsterListNum ++;
			}
			
			// The icon count is rounded up to a full row and to at least 4 rows. With 8 icons, 8 %
			// 6 = 2 gives 12, then 12 < 24 gives 24, so 16 hit objects are added and flag records
			// that the minimum applied.
			sortListNum = _monsterData.MonsterListNum;
 			long remainderNum = sortListNum % _monsterIconColumn;											// 次行１列目以降に表示させた際の残余
			if( remainderNum > 0 ) {
				sortListNum += _monsterIconColumn - remainderNum;
			}
			
			bool flag = false;
			if( sortListNum < _monsterIconColumn * 4 )
			{
				sortListNum = _monsterIconColumn * 4;											// 最大表示行数に適用
				flag = true;
			}

			// 余りのヒットエリアを生成してスクロール時の表示バグを抑える 
			idx = _monsterData.MonsterListNum;
			for(;idx < sortListNum; idx++)
			{
				GameObject hiTObj = NGUITools.AddChild( parentObj, this._hitObject );
				this._monsterIconList.Add( hiTObj );
				
				Vector3 pos = hiTObj.transform.localPosition;
				pos.x = iconPos.x;
				pos.y = iconPos.y;
				hiTObj.transform.localPosition = pos;
					
				iconPos.x += this._monsterIconXOfs;
				iconXNum++;
				if( iconXNum >= _monsterIconColumn )
				{
					iconXNum = 0;
					iconPos.x = this._monsterIconPos.x;
					iconPos.y -= this._monsterIconYOfs;
				}
			}

            // 余りのヒットエリアをより細かくして呼び出し遅れのバグを抑える
			iconPos.y += this._monsterIconYOfs * 0.5f;
			iconPos.y -= this._monsterIconYSoOfs * 0.5f;
			if(flag) {
				sortListNum += 4;
			}
			else {
				sortListNum += 6;
			}
			for(;idx < sortListNum; idx++)
			{
				GameObject hiTObj = NGUITools.AddChild( parentObj, this._hitSoObject );
				this._monsterIconList.Add( hiTObj );
				
				Vector3 pos = hiTObj.transform.localPosition;
				pos.x = 0.0f;
				pos.y = iconPos.y;
				hiTObj.transform.localPosition = pos;
					
				iconPos.y -= this._monsterIconYSoOfs;
			}
			// ベース選択メイン処理ここまで
		}
		
        private void MakeMonsterIconUpdate()
		{
			MonsterBoxCommon monsterCommon = _monsterData.GetComponent<MonsterBoxCommon>();
			// ロックの出力を更新
			foreach( GameObject monsterObj in _monsterIconList )
			{
				MonsterIconData monsterIconData = monsterObj.GetComponent<MonsterIconData>();
				// Entries without MonsterIconData are skipped. This runs on every frame that no
				// rebuild is requested.
				if ( monsterIconData != null )
				{
					monsterCommon.MonsterIconLockedSetSprite(monsterIconData.GoLockMark, monsterIconData.BaseMonster );					
				}
			}
		}
		
		private void DelMonsterIcon()
		{
			foreach( GameObject obj in _monsterIconList )
			{
				Object.DestroyImmediate( obj, true );
			}
			
			_monsterIconList.Clear();
			_visibleRow = int.MinValue;
			_visibleIcons.Clear();
		}
		
		private void Update()
		{
			if( _monsterData != null )
			{
				// アイコン作り直し
				if( _monsterData.PartyMemberUpdateFlag &&
					_monsterData.MonsterBaseIconResetFlag ) {
					
					// A rebuild needs both flags. The party flag alone only refreshes the lock
					// marks.
					_monsterData.MonsterBaseIconResetFlag = _monsterData.PartyMemberUpdateFlag = false;
					DelMonsterIcon();
					IconCreate();
				}
				else {
					_monsterData.PartyMemberUpdateFlag = false;
					MakeMonsterIconUpdate();
				}
				
				// スクロールで表示数を更新するフラグ
				int row = Mathf.FloorToInt(( this._scrollView.gameObject.transform.localPosition.y - _viewOrigin.y ) / _monsterIconYOfs);
				if( row == _visibleRow ) {
					return;
				}
				_visibleRow = row;
				
				System.Collections.Generic.List<GameObject> old = _visibleIcons;
				_visibleIcons = new System.Collections.Generic.List<GameObject>();
				
				if( _monsterData.MonsterListNum > 0 ) {
	            	_visibleIcons.Add( _monsterIconList[0] );
	            	_visibleIcons.Add( _monsterIconList[(int)_monsterData.MonsterListNum - 1] );
				}
				// The range runs from row × 6 for 36 icons, widened by one row on each side and
				// clamped to the real icons; row 2 gives indices 6 up to 54. The loop skips the
				// first and last icons because they are already added above.
				long idx = ( row ) * _monsterIconColumn;
				int ehdIdx = (int)idx + _monsterIconColumn * _monsterIconRow;
				idx -= _monsterIconColumn;
				ehdIdx += _monsterIconColumn;
				
				if( idx < 0 ) {
					idx = 0;
				}
				if( ehdIdx > _monsterData.MonsterListNum - 1 ) {
					ehdIdx = (int)_monsterData.MonsterListNum - 1;
				}

				for(;idx < ehdIdx; idx++)
				{
					if( idx > 0 && idx < _monsterData.MonsterListNum - 1 ) {
						GameObject iconObj = _monsterIconList[(int)idx];
						
						_visibleIcons.Add( iconObj );
					}
				}
				
				// Only icons that left the range are switched off, and only inactive ones are
				// switched on, so icons that stay visible are not toggled.
				foreach( GameObject obj in old )
				{
					if ( !_visibleIcons.Contains( obj ) ) {
						obj.SetActive( false );					
					}
				}
				
				foreach( GameObject obj in _visibleIcons )
				{
					if( !obj.activeSelf ) {
						obj.SetActive( true );
					}
				}
			}
		}
	}
}
