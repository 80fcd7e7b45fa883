/*
 * Builds an NGUI grid of monster icons inside a scroll view, then keeps active only the icons near
 * the current scroll position. Start finds the SceneMonsterBox that supplies the sorted monster
 * list, the flags and MonsterListNum. Update acts on two of its flags: with both set it destroys
 * and rebuilds the grid through DelMonsterIcon and IconCreate, and with only the party flag set it
 * refreshes the lock marks of the existing icons. IconCreate puts the monster icons at the front
 * of _monsterIconList, followed by filler cells and bottom strips, and records the monster icon
 * count in MonsterListNum. Update uses that count and the scroll view's y position to decide which
 * monster icons are active.
 */
using UnityEngine;
using System.Collections.Generic;
using Pluto.Model;

namespace Pluto.Menu {
public class MonsterListIconCreate : MonoBehaviour {
    /// <summary>
    /// Prefab cloned for each monster icon; its clones must carry MonsterIconData, since IconCreate
    /// reads it without a null check.
    /// </summary>
    [SerializeField] GameObject _iconObject;
    /// <summary>
    /// Prefab cloned as filler cells that pad the grid after the monster icons.
    /// </summary>
    [SerializeField] GameObject _hitObject;
    /// <summary>
    /// Prefab cloned as the horizontal strips placed below the last grid row.
    /// </summary>
    [SerializeField] GameObject _hitSoObject;
    /// <summary>
    /// Only its local y position is read, to work out which grid row is at the top of the view.
    /// </summary>
    [SerializeField] UIScrollView _scrollView;

    /// <summary>
    /// Found in Start by the object name "MonsterBox" if not already set; the flag checks in Update
    /// are skipped while it is null.
    /// </summary>
    private SceneMonsterBox _monsterData;
    // バーチャル表示するモンスターアイコンの座標
    private Vector3         _monsterIconPos   = new Vector3(-300f, 186f, 0);
    // scroll view の位置
    private Vector3         _viewOrigin       = new Vector3(-74f, -84f, 0);
    // クリッピング用
    private Vector2         _clipOffset       = new Vector2(0, -42);
    // バーチャル表示するモンスターアイコンの列数
    private int             _monsterIconColumn  = 6;
    // バーチャル表示するモンスターアイコンの行数
    private int             _monsterIconRow     = 6;
    // 横方向のモンスターアイコンの間隔（座標）
    private float           _monsterIconXOfs  = 120f;
    // 縦方向のモンスターアイコン間隔（座標）
    private float           _monsterIconYOfs  = 128f;
    // 縦方向のモンスターアイコン間隔（座標）
    private float           _monsterIconYSoOfs = 16f;
    // モンスターアイコンリスト
    private List<GameObject> _monsterIconList = new List<GameObject>();
    // 表示しているモンスターアイコンの行
    private int _visibleRow = int.MinValue;
    // 表示されているモンスターアイコンリスト
    private List<GameObject> _visibleIcons = new List<GameObject>();


    void Start()
    {
        if (_monsterData == null)
        {
            _monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
        }
	}

    /// <summary>
    /// モンスターアイコンの生成
    /// </summary>
    void IconCreate()
    {
        MonsterBoxCommon mbCommonScript = _monsterData.GetComponent<MonsterBoxCommon>();
        
        // 親画面の座標指定
        GameObject parent = gameObject;
        // Moves this object's parent to _viewOrigin. Update measures the scroll offset against
        // _viewOrigin.y, so the two must stay in step.
        parent.transform.parent.localPosition = _viewOrigin;
        
        // クリッピング設定
        UIPanel panel = parent.transform.parent.GetComponent<UIPanel>();
        panel.clipOffset = _clipOffset;
        
        // モンスターのアイコンを動的に生成する
        long monsterNum         = _monsterData.SortMonsterList.Count;
        long i                  = 0;
        // 列のカウント用
        int columnCount         = 0;
        
        // 初期座標位置取得
        Vector3 newIconPos      = _monsterIconPos;

        // Reset here because both passes increment it. It ends as the number of monster icons,
        // which are also the first entries of _monsterIconList.
        _monsterData.MonsterListNum = 0;
        // 編成中以外を先にリストアップする
        for( i=0; i < monsterNum; i++ ) {
            Pluto.Model.Monster eachMonster = _monsterData.SortMonsterList[(int)i];
            // The first pass takes only monsters for which PowerUpUseMonster is false, and the
            // second pass takes the rest. Those monsters therefore come after all others, and each
            // group keeps the SortMonsterList order.
            if( _monsterData.PowerUpUseMonster(eachMonster.Id) )
                continue;

            // モンスターアイコンを生成
            GameObject newMonsterIcon   = NGUITools.AddChild( parent, _iconObject );
            newMonsterIcon.name         = "MonsterListIcon"+ eachMonster.Id;
            
            // アイコンの座標位置指示
            newMonsterIcon.transform.localPosition = newIconPos;
            // Icons start inactive; Update activates only those near the visible rows.
            newMonsterIcon.SetActive(false);
            
            // アイコンに必要情報を入力
            MonsterIconData mid = newMonsterIcon.GetComponent<MonsterIconData>();
            mid.MonsterData = _monsterData;
            mid.BaseMonster = eachMonster;
            // Holds the index into SortMonsterList, not the icon's position in the grid, which
            // differs once the two passes reorder the monsters.
            mid.BaseMonsterId = (int)i;
            
            // アイコンにモンスター画像をセットする
            mbCommonScript.MonsterIconSetSprite( mid.GoBase, eachMonster, 400 );
            // アイコンにタイプをセットする
            mbCommonScript.MonsterIconLeftSetSprite( _monsterData, mid.GoTapeMark, eachMonster, 0, 0, 401 );
            // アイコンにレベルをセットする
            mbCommonScript.MonsterIconLevelSet( _monsterData, mid.GoLvMark, mid.GoLvNumber, eachMonster, 0, 0, 403 );
            // アイコンにスキルランクをセットする
            mbCommonScript.MonsterIconRightSetSprite( mid.GoBadgeMark, eachMonster);
            // アイコンにロック中メダルをセットする
            mbCommonScript.MonsterIconLockedSetSprite( mid.GoLockMark, eachMonster);
            
            // 生成したアイコンをリストに格納する
            _monsterIconList.Add(newMonsterIcon);

            // 座標位置更新
            newIconPos.x += _monsterIconXOfs;
            columnCount++;
            
            // The grid wraps after _monsterIconColumn cells. With 6 columns starting at x -300, x
            // runs -300, -180, …, 300, then resets while y drops by 128.
            if( columnCount >= _monsterIconColumn )
            {
                // 列が指定数に達したので初期化
                columnCount = 0;
                newIconPos.x = _monsterIconPos.x;

                // 行を減らしていく
                newIconPos.y -= _monsterIconYOfs;
            }

            _monsterData.MonsterListNum++;
        }
        // 編成中のモンスターを後からリストアップする
        for( i=0; i < monsterNum; i++ ) {
            Pluto.Model.Monster eachMonster = _monsterData.SortMonsterList[(int)i];
            // Second pass, the reverse of the first filter, continuing from the column and
            // position the first pass left.
            if( !_monsterData.PowerUpUseMonster(eachMonster.Id) )
                continue;
            
            // モンスターアイコンを生成
            GameObject newMonsterIcon   = NGUITools.AddChild( parent, _iconObject );
            newMonsterIcon.name         = "MonsterListIcon"+ eachMonster.Id;
            
            // アイコンの座標位置指示
            newMonsterIcon.transform.localPosition = newIconPos;
            newMonsterIcon.SetActive(false);
            
            // アイコンに必要情報を入力
            MonsterIconData mid = newMonsterIcon.GetComponent<MonsterIconData>();
            mid.MonsterData = _monsterData;
            mid.BaseMonster = eachMonster;
            mid.BaseMonsterId = (int)i;
            
            // アイコンにモンスター画像をセットする
            mbCommonScript.MonsterIconSetSprite( mid.GoBase, eachMonster, 400 );
            // アイコンにタイプをセットする
            mbCommonScript.MonsterIconLeftSetSprite( _monsterData, mid.GoTapeMark, eachMonster, 0, 0, 401 );
            // アイコンにレベルをセットする
            mbCommonScript.MonsterIconLevelSet( _monsterData, mid.GoLvMark, mid.GoLvNumber, eachMonster, 0, 0, 403 );
            // アイコンにスキルランクをセットする
            mbCommonScript.MonsterIconRightSetSprite( mid.GoBadgeMark, eachMonster);
            // アイコンにロック中メダルをセットする
            mbCommonScript.MonsterIconLockedSetSprite( mid.GoLockMark, eachMonster);
            
            // 生成したアイコンをリストに格納する
            _monsterIconList.Add(newMonsterIcon);

            // 座標位置更新
            newIconPos.x += _monsterIconXOfs;
            columnCount++;
            
            if( columnCount >= _monsterIconColumn )
            {
                // 列が指定数に達したので初期化
                columnCount = 0;
                newIconPos.x = _monsterIconPos.x;
                
                // 行を減らしていく
                newIconPos.y -= _monsterIconYOfs;
            }
            
            _monsterData.MonsterListNum++;
        }
        
        monsterNum = _monsterData.MonsterListNum;
        // Rounds the cell count up to whole rows, with a floor of 4 rows. Example: 10 icons → 12 →
        // below 24 so 24, with sideHitFlg set and 14 filler cells; 30 icons → 30 with no filler.
        long hitCount = monsterNum % _monsterIconColumn;
        if( hitCount > 0 ) {
            monsterNum += _monsterIconColumn - hitCount;
        }
        bool sideHitFlg = false;
        if( monsterNum < _monsterIconColumn* 4 ) {
            monsterNum = _monsterIconColumn * 4;
            sideHitFlg = true;
        }
        
        // Filler cells continue the grid from the monster loops' last position. Update never
        // toggles them, since it only touches indices below MonsterListNum.
        for( i=_monsterData.MonsterListNum; i < monsterNum; i++ ) {
            GameObject newHitObj = NGUITools.AddChild( parent, _hitObject );
            _monsterIconList.Add(newHitObj);
            
            Vector3 hitIconPos = newHitObj.transform.localPosition;
            hitIconPos.x = newIconPos.x;
            hitIconPos.y = newIconPos.y;
            newHitObj.transform.localPosition = hitIconPos;
            
            // 座標位置更新
            newIconPos.x += _monsterIconXOfs;
            columnCount++;
            
            if( columnCount >= _monsterIconColumn )
            {
                // 列が指定数に達したので初期化
                columnCount = 0;
                newIconPos.x = _monsterIconPos.x;
                
                // 行を減らしていく
                newIconPos.y -= _monsterIconYOfs;
            }
        }
        
        // 最後の行にあるアイコンはスクロールビューの末端になるので行ごと当たり判定をつける
        newIconPos.y += _monsterIconYOfs * 0.5f;
        // After the filler loop the cell total is a multiple of the column count, so newIconPos
        // sits at the start of the next empty row. These two steps raise it by half a row (64) and
        // lower it by 8, leaving it 56 above that row.
        newIconPos.y -= _monsterIconYSoOfs * 0.5f;
        // Adds 4 strips when the grid was padded to the 4-row floor and 6 otherwise; with 10
        // icons, i runs from 24 to 28.
        if( sideHitFlg ) {
            monsterNum += 4;
        }
        else {
            monsterNum += 6;
        }
        // i continues from where the filler loop stopped; each strip is centred at x 0 and placed
        // 16 below the one before.
        for( ; i < monsterNum; i++ ) {
            GameObject newHitObj = NGUITools.AddChild( parent, _hitSoObject );
            _monsterIconList.Add(newHitObj);
            
            Vector3 hitIconPos = newHitObj.transform.localPosition;
            hitIconPos.x = 0;
            hitIconPos.y = newIconPos.y;
            newHitObj.transform.localPosition = hitIconPos;
            
            // 座標位置更新
            newIconPos.y -= _monsterIconYSoOfs;
        }
    }
    
    /// <summary>
    /// モンスターアイコンの更新
    /// </summary>
    void MakeMonsterIconUpdate()
    {
        MonsterBoxCommon mbCommonScript = _monsterData.GetComponent<MonsterBoxCommon>();

        foreach(GameObject eachIconObj in _monsterIconList) 
		{
            MonsterIconData mid = eachIconObj.GetComponent<MonsterIconData>();
            // Entries without MonsterIconData are skipped. Only the lock medal is refreshed; the
            // other marks keep what IconCreate set.
            if( mid != null ) {

                // アイコンにロック中メダルをセットする
                mbCommonScript.MonsterIconLockedSetSprite( mid.GoLockMark, mid.BaseMonster );

            }
        }
    }

    
       
    /// <summary>
    /// モンスターアイコン削除
    /// </summary>
    void DelMonsterIcon() 
	{
        foreach(GameObject monsterIcon in _monsterIconList) 
		{
            // DestroyImmediate removes the objects at once, before IconCreate adds replacements in
            // the same frame.
            DestroyImmediate( monsterIcon, true );
        }

        _monsterIconList.Clear();
        // Resetting to int.MinValue makes the next row check always differ, so the new icons get
        // activated on the same Update.
        _visibleRow = int.MinValue;
        _visibleIcons.Clear();
    }

    void Update()
    {
        // アイコンを動的に生成する
        if(_monsterData != null && _monsterData.PartyMemberUpdateFlag && _monsterData.MonsterBaseIconResetFlag)
        {
            // フラグを元に戻して Icon を作成しなおす
            _monsterData.MonsterBaseIconResetFlag = _monsterData.PartyMemberUpdateFlag = false;
            DelMonsterIcon();
            IconCreate();
        }
        else if( _monsterData != null && _monsterData.PartyMemberUpdateFlag ) 
		{
            // フラグを元に戻して Icon を作成しなおす
            _monsterData.PartyMemberUpdateFlag = false;
            MakeMonsterIconUpdate();	        
        }
        
        // Converts the scroll offset to a row index. Example: y 300 gives (300 + 84) / 128 = 3.
        int visibleRow = Mathf.FloorToInt((_scrollView.transform.localPosition.y - _viewOrigin.y) / _monsterIconYOfs);
        if( visibleRow == _visibleRow ) 
		{
            return;  // 表示アイコンの更新不要
        }
        _visibleRow = visibleRow;
        
        // 表示されているモンスターアイコンを更新
        List<GameObject> oldIcons = _visibleIcons;
        _visibleIcons = new List<GameObject>();
        // The first and last monster icons are always kept active, and the guard avoids indexing
        // an empty or short list.
        if( _monsterData.MonsterListNum > 0 && _monsterIconList.Count >= _monsterData.MonsterListNum ) {
            _visibleIcons.Add( _monsterIconList[0] );
            _visibleIcons.Add( _monsterIconList[ (int)_monsterData.MonsterListNum-1 ] );
        }

        // The window is 6 rows of 6 icons from the visible row, widened by one row above and
        // below. For row 3 this gives 18..54, widened to 12..60, then clamped to MonsterListNum-1.
        int firstIcon = visibleRow * _monsterIconColumn;
        int lastIcon = firstIcon + _monsterIconColumn * _monsterIconRow;
        // 表示領域を上下にバッファを追加
        firstIcon -= _monsterIconColumn;
        lastIcon += _monsterIconColumn;
        if( firstIcon < 0 ) {
            firstIcon = 0;
        }
        if( lastIcon > _monsterData.MonsterListNum-1 ) {
            lastIcon = (int)_monsterData.MonsterListNum-1;
        }
        
        for(int i=firstIcon; i<lastIcon; i++) {
            // Indices 0 and MonsterListNum-1 were already added above, so they are skipped here.
            if(i>0 && i<_monsterData.MonsterListNum-1) {
                GameObject visibleIcon = _monsterIconList[i];
                _visibleIcons.Add(visibleIcon);
            }
        }
        
        // Only icons that left the window are deactivated, and only inactive ones are activated,
        // so icons that stay in view are not toggled.
        foreach(GameObject oldIcon in oldIcons) {
            if(!_visibleIcons.Contains(oldIcon)) {
                oldIcon.SetActive(false);
            }
        }
        
        foreach(GameObject newIcon in _visibleIcons) {
            if(!newIcon.activeSelf) {
                newIcon.SetActive(true);
            }
        }
    }
}

}
