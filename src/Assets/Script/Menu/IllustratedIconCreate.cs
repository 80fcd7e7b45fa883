/*
 * Builds the illustrated-book grid from SceneMonsterBox.SortMonsterList. It creates one page
 * object per 24 entries, placed side by side by the UIGrid cell width, and each page holds a
 * 6-by-4 grid of icon prefabs. Each page stores its neighbours' names in IllustratedSlidParam;
 * IllustratedSlidBtnUpdate reads these to toggle the arrow buttons, and it uses MonsterPageList to
 * hide and show pages. A rebuild is DelMonsterIcon followed by IconCreate, started either by
 * UpdateIconCreate or by Update when PartyMemberUpdateFlag is set; both paths clear the flag and
 * then refresh the slide buttons.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Pluto.Menu
{
public class IllustratedIconCreate : MonoBehaviour {

	private SceneMonsterBox _monsterData;											//モンスターのデータ
	private MonsterBoxCommon _monsterCommon;										//共通パーツ用

	/// <summary>
	/// Local position of the first slot on every page; each later slot steps right by
	/// _monsterIconXOfs, and each new row steps down by _monsterIconYOfs.
	/// </summary>
	Vector3 _monsterIconPos 	= new Vector3(-290.0f,177.0f,0.0f);					//設置座標左上
	int _monsterIconLineNum 	=  6;												//一行に並べる数
	float _monsterIconXOfs 		=  116.0f;											//アイコンの横のオフセット
	float _monsterIconYOfs 		=  118.0f;											//アイコンの縦のオフセット
	[SerializeField]
	private GameObject _pageObject;													//ページ生成用 オブジェクト
	[SerializeField]
	private GameObject _iconObject;													//アイコン生成用 オブジェクト
	[SerializeField]
	private GameObject _hitObject;													//ヒットチェック生成用 オブジェクト
	[SerializeField]
	private GameObject _slidBtnObject;												//スライドボタンオブジェクト

	List<GameObject> _monsterPageList = new List<GameObject>();						//ページのリスト
	public List<GameObject> MonsterPageList	{										//ページのリスト
		get { return _monsterPageList; }
	}

	/// <summary>
	/// Holds every icon and hit-check object made across all pages, so DelMonsterIcon can destroy
	/// them together with the pages.
	/// </summary>
	List<GameObject> _monsterIconList = new List<GameObject>();						//アイコンのリスト

	// Use this for initialization
	void Start () {
		_monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
		_monsterCommon = _monsterData.GetComponent<MonsterBoxCommon>();
	}

	void IconCreate() {
		// Sets the parent x to -72, the value IllustratedSlidBtnUpdate uses as _defScroll for page
		// 0, and clears the panel clip offset.
		transform.parent.localPosition = new Vector3(-72.0f,-74.0f,0.0f);
		UIPanel panel = transform.parent.gameObject.GetComponent<UIPanel>();
		GameObject go = this.gameObject;
		UIGrid grid = go.GetComponent<UIGrid>();
		panel.clipOffset = new Vector2(0.0f,0.0f);
		// The total includes entries whose Id is "0"; the loop below counts only the other entries
		// into MonsterIllustratedNum.
		_monsterData.MonsterIllustratedMaxNum = _monsterData.SortMonsterList.Count;
		_monsterData.MonsterIllustratedNum = 0;
		foreach (Pluto.Model.Monster item in _monsterData.SortMonsterList) {
			if (item.Id != "0") { _monsterData.MonsterIllustratedNum += 1; }
		}

		// Ceiling of count / 24. For example, 50 entries give 2 full pages and a remainder of 2,
		// so 3 pages. An empty list gives 0 pages, and nothing is created.
		int maxPage = _monsterData.SortMonsterList.Count / 24;
		int ofsPage = _monsterData.SortMonsterList.Count % 24;
		if (ofsPage != 0) { maxPage += 1; }

		_monsterData.IllustratedMaxPage = maxPage;
		GameObject objPage = _pageObject;
		GameObject objIcon = _iconObject;

		// absX is the running index into SortMonsterList across all pages, so the second page
		// starts at 24; j counts slots in the current row.
		int i = 0;
		int j = 0;
		int absX = 0;
		float pageX = 0.0f;
		float iconX = 0.0f;
		float iconY = 0.0f;
		float swX = 0.0f;
		Vector3 pos = Vector3.zero;

		// ページ分繰り返し
		for (int pageCnt = 0; pageCnt < maxPage; ++pageCnt) {
			GameObject pageObj = NGUITools.AddChild(go,objPage);
			IllustratedSlidParam param = pageObj.GetComponent<IllustratedSlidParam>();
			pageObj.name = "IllustratedPage" + pageCnt.ToString();
			_monsterPageList.Add(pageObj);
			// These names must match the page names set above, because IllustratedSlidBtnUpdate
			// finds pages by these strings. When there is only one page, both ids are null.
			if (pageCnt == 0) {
				param.RightId = (maxPage > 1) ? "IllustratedPage" + (pageCnt + 1).ToString() : null;
				param.LeftId = null;
			}
			else if (pageCnt == maxPage - 1) {
				param.RightId = null;
				param.LeftId = "IllustratedPage" + (pageCnt - 1).ToString();
			}
			else {
				param.LeftId = "IllustratedPage" + (pageCnt - 1).ToString();
				param.RightId = "IllustratedPage" + (pageCnt + 1).ToString();
			}
			swX = pageX;
			pos = pageObj.transform.localPosition;
			pos.x = swX;
			pageObj.transform.localPosition = pos;
			pageX += grid.cellWidth;
			iconX = _monsterIconPos.x;
			iconY = _monsterIconPos.y;
			j = 0;

			//最終ページで表示が端数の場合
			if (pageCnt == maxPage -1 && ofsPage > 0) {
				int hitCnt = 0;
				//情報があるページ
				for (hitCnt = 0; hitCnt < ofsPage; ++hitCnt) {
					IllustratedIconSet(pageObj,objIcon,iconX,iconY,absX);
					iconX	+= _monsterIconXOfs;
					absX	+= 1;
					j		+= 1;
					// After 6 slots the row wraps: x goes back to the left edge and y drops by one
					// row height.
					if(j >= _monsterIconLineNum) {
						iconX	= _monsterIconPos.x;
						iconY	-= _monsterIconYOfs;
						j		= 0;
					}
				}
				//情報がなく、判定だけ作る場合
				for (;hitCnt < 24;++hitCnt) {
					//アイコン判定取得
					GameObject hitObj	= NGUITools.AddChild(pageObj,_hitObject);
					Vector3 hitPos 	= Vector3.zero;
					hitPos = hitObj.transform.localPosition;
					hitPos.x = iconX;
					hitPos.y = iconY;
					hitObj.transform.localPosition = hitPos;
					//リストに格納
					_monsterIconList.Add(hitObj);
					iconX	+= _monsterIconXOfs;
					j		+= 1;
					if(j >= _monsterIconLineNum) {
						iconX	= _monsterIconPos.x;
						iconY	-= _monsterIconYOfs;
						j = 0;
					}
				}
			}
			else {
				for (i = 0; i < 24; ++i) {
					IllustratedIconSet(pageObj,objIcon,iconX,iconY,absX);
					iconX	+= _monsterIconXOfs;
					absX	+= 1;
					j		+= 1;
					if(j >= _monsterIconLineNum) {
						iconX	= _monsterIconPos.x;
						iconY	-= _monsterIconYOfs;
						j = 0;
					}
				}
			}
		}
	}

	//破棄処理
	void DelMonsterIcon() {
		// Both lists are emptied afterwards, so the next IconCreate starts from an empty state.
		foreach (var item in _monsterPageList) { GameObject.DestroyImmediate(item, true); }
		foreach (var item in _monsterIconList) { GameObject.DestroyImmediate(item, true); }
		_monsterPageList.Clear();
		_monsterIconList.Clear();
	}

	//図鑑アイコンの設定
	void IllustratedIconSet(GameObject obj, GameObject pre, float x, float y, int cnt) {
		// cnt is both the name suffix and the SortMonsterList index. An index outside the list
		// gives a null monster, so the prefab keeps its default look but is still tracked.
		Vector3 pos = Vector3.zero;
		GameObject mObj	= NGUITools.AddChild(obj,pre);
		mObj.name = "IllustratedIcon" + cnt.ToString();
		pos = mObj.transform.localPosition;
		pos.x = x;
		pos.y = y;
		mObj.transform.localPosition = pos;

		//モンスターを取得
		Pluto.Model.Monster monster = GetMonsterIdCheck(cnt);
		//NULLチェック
		if (_monsterData.SortMonsterList.Count > 0 && monster != null) {
			// There are three display states. A real entry without IsLook shows the monster icon
			// in full white. An IsLook entry shows it dimmed to 0.3 grey. An entry with Id "0" and
			// no IsLook keeps the placeholder Icon and gets only its library number.
			if (monster.Id != "0" && monster.IsLook == false) {
				//モンスターデータ登録
				mObj.transform.FindChild("Icon").gameObject.SetActive(false);
				GameObject iObj = mObj.transform.FindChild("MonsterIcon").gameObject;
				iObj.SetActive(true);
				iObj.GetComponent<MonsterIconData>().BaseMonster = monster;
				//アイコン情報設定
				_monsterCommon.MonsterIconSetSprite(iObj,monster);
				_monsterCommon.IconSetColor(iObj,new Color(1.0f,1.0f,1.0f));
				//番号設定
				iObj = mObj.transform.FindChild("MonsterIcon/NoNum/NguiNumberPrefab").gameObject;
				NguiSimpleNumber nNo = iObj.GetComponent<NguiSimpleNumber>();
				nNo.Value = (int)monster.LibraryIndex;
				nNo.UpdateNum();
			}
			else if (monster.IsLook == true) {
				//モンスターデータ登録
				mObj.transform.FindChild("Icon").gameObject.SetActive(false);
				GameObject iObj = mObj.transform.FindChild("MonsterIcon").gameObject;
				iObj.SetActive(true);
				iObj.GetComponent<MonsterIconData>().BaseMonster = monster;
				//アイコン情報設定
				_monsterCommon.MonsterIconSetSprite(iObj,monster);
				_monsterCommon.IconSetColor(iObj,new Color(0.3f,0.3f,0.3f));
				//番号設定
				iObj = mObj.transform.FindChild("MonsterIcon/NoNum/NguiNumberPrefab").gameObject;
				NguiSimpleNumber nNo = iObj.GetComponent<NguiSimpleNumber>();
				nNo.Value = (int)monster.LibraryIndex;
				nNo.UpdateNum();
			}
			else {
				//番号設定
				GameObject nObj = mObj.transform.FindChild("Icon/NoNum/NguiNumberPrefab").gameObject;
				NguiSimpleNumber nNo = nObj.GetComponent<NguiSimpleNumber>();
				nNo.Value = (int)monster.LibraryIndex;
				nNo.UpdateNum();
			}
		}
		_monsterIconList.Add(mObj);
 	}

	/// <summary>
	/// Bounds-checked lookup: a negative or past-the-end index returns null instead of throwing.
	/// </summary>
	Pluto.Model.Monster GetMonsterIdCheck(int id) {
		if (id >= 0 && id < _monsterData.SortMonsterList.Count) { return _monsterData.SortMonsterList[id]; }
		return null;
	}

	// Update is called once per frame
	void Update () {
		if (_monsterData != null) {
			// The flag is cleared before the rebuild, so each raised flag causes exactly one
			// rebuild; SetPageData then recomputes the visible pages.
			if (_monsterData.PartyMemberUpdateFlag == true) {
				_monsterData.PartyMemberUpdateFlag = false;
				DelMonsterIcon();
				IconCreate();
				_slidBtnObject.GetComponent<IllustratedSlidBtnUpdate>().SetPageData();
			}
		}
	}

	public void ForceUpdate() { Update(); }
	/// <summary>
	/// Full reset: re-fetches both MonsterBox components and rebuilds. SetPageInit must run before
	/// SetPageDataInit, because the latter reads the references and _scrollX that SetPageInit
	/// captures.
	/// </summary>
	public void UpdateIconCreate () {
		//フィールド座標の最大数更新
		_monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
		_monsterCommon = GameObject.Find("MonsterBox").GetComponent<MonsterBoxCommon>();
		DelMonsterIcon();
		IconCreate();
		//スライドボタン設定
		_slidBtnObject.GetComponent<IllustratedSlidBtnUpdate>().SetPageInit();
		_slidBtnObject.GetComponent<IllustratedSlidBtnUpdate>().SetPageDataInit();
		_monsterData.PartyMemberUpdateFlag = false;
	}
}
}
