/*
 * Tracks which illustrated-book page is centred as the scroll object moves sideways. It keeps only
 * the centre page and its neighbours active and keeps the left and right arrow buttons in step.
 * _scrollX holds the scroll x of the centred page. Update compares the live scroll x against
 * _scrollX and calls SetPageDataR or SetPageDataL once the scroll has moved about one page; each
 * of these shifts _scrollX by 740, clamps it, derives the page index and refreshes visibility.
 * SetPageInit must run before the others, because it caches the IllustratedIconCreate, the
 * SceneMonsterBox and the starting _scrollX that they all read.
 */
using UnityEngine;

namespace Pluto.Menu
{
public class IllustratedSlidBtnUpdate : MonoBehaviour {

	/*
	 スライドボタンクリック時にボタンの表示を変更する処理を持っておき
	 スライドの座標値が_scrollXのプラスマイナス展開値を超えたらページ変更動作を行う。
	 */

	GameObject _centerObj;											// 現在のセンター判定オブジェクト
	[SerializeField]
	GameObject _centerChild;										// スクロール内のオブジェクト
	SceneMonsterBox _monsterData;

	private string _pageDispCenter;
	private string _pageDispLeft;
	private string _pageDispRight;
	private IllustratedIconCreate _illustratedData;

	[SerializeField]
	GameObject _scrollObj;											//スクロールオブジェクト
	/// <summary>
	/// Scroll x of the centred page. It moves in steps of 740 (one page width) and is kept between
	/// _defScroll and the last full page's position.
	/// </summary>
	float _scrollX 			= -72.0f;								//初期値はスクロール座標
	int _scrollOfs 			= -1;									//ページ加算の対象
	/// <summary>
	/// Scroll x of page 0; _scrollX is never left above this value.
	/// </summary>
	private const float _defScroll = -72.0f;						//スクロールの基準座標

	//UIPanelの設定が変更された場合この値を変更する必要がある
	public GameObject CenterObj{		//センターオブジェクトを取得
		get { return _centerObj; }
		set { _centerObj = value; }
	}
	public int ScrollOfs{								//スコロール値の取得
		get { return _scrollOfs; }
		set { _scrollOfs = value; }
	}

	// Use this for initialization
	void Start () {
		SetPageInit();
	}

	void Update () {
		// If the live x minus 8 is more than 739 to the right of _scrollX, SetPageDataR moves the
		// centre back one page; the same distance to the left makes SetPageDataL move it forward.
		// Each call shifts _scrollX by one page, so a larger jump is followed over several frames.
		if ((_scrollX + 739.0f) < (_scrollObj.transform.localPosition.x + -8.0f)) {
			SetPageDataR();
		}
		else if ((_scrollX + -739.0f) > (_scrollObj.transform.localPosition.x + -8.0f)){
			SetPageDataL();
		}
	}

	public void SetPageInit() {
		_illustratedData = _centerChild.GetComponent<IllustratedIconCreate>();
		// Captures the current scroll x as the centred-page position that Update and the page
		// methods measure against.
		_scrollX = _scrollObj.transform.localPosition.x;
		_monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
		// とりあえず消しておく
		transform.FindChild("LeftBtnBase/LeftBtn").gameObject.SetActive(false);
		transform.FindChild("RigthBtnBase/RightBtn").gameObject.SetActive(true);
	}

	public void SetPageDataInit() {
		// The partial last page is added only when there are at least 24 entries. For example, 50
		// entries give 3 pages, but 10 entries give 0, and the check at the end then hides both
		// arrows.
		int maxPage = _monsterData.MonsterIllustratedMaxNum / 24;
		if (_monsterData.MonsterIllustratedMaxNum % 24 != 0 && _monsterData.MonsterIllustratedMaxNum >= 24) {
			maxPage += 1;
		}
		//初期位置は必ずここなので処理が増えたら作りなおす
		int page = (int)((_scrollX + 72.0f - 370.0f) / -740.0f);
		// An interior page shows both neighbours. An index at or past the last page centres on the
		// last page with only a left neighbour. Anything else centres on page 0 with only a right
		// neighbour.
		if (page < maxPage && page > 0) {
			_centerObj = _centerChild.transform.FindChild("IllustratedPage" + page.ToString()).gameObject;
			_pageDispCenter = "IllustratedPage" + page.ToString();
			_pageDispRight 	= "IllustratedPage" + (page + 1).ToString();
			_pageDispLeft 	= "IllustratedPage" + (page - 1).ToString();
		}
		else if (page >= maxPage && maxPage > 0) {
			_centerObj = _centerChild.transform.FindChild("IllustratedPage" + (maxPage - 1).ToString()).gameObject;
			_pageDispCenter = "IllustratedPage" + (maxPage - 1).ToString();
			_pageDispRight 	= null;
			_pageDispLeft 	= "IllustratedPage" + (maxPage - 2).ToString();
		}
		else {
			_centerObj = _centerChild.transform.FindChild("IllustratedPage0").gameObject;
			_pageDispCenter = "IllustratedPage0";
			_pageDispRight 	= "IllustratedPage1";
			_pageDispLeft 	= null;
		}
		PageDispObj();
		// Arrow visibility follows the LeftId and RightId that IllustratedIconCreate stored on the
		// centred page. The first page hides the left arrow, the last page hides the right, and
		// maxPage 0 hides both.
		IllustratedSlidParam core = _centerObj.GetComponent<IllustratedSlidParam>();
		if (core != null) {
			if (core.LeftId == null) {
				transform.FindChild("LeftBtnBase/LeftBtn").gameObject.SetActive(false);
			}
			else {
				transform.FindChild("LeftBtnBase/LeftBtn").gameObject.SetActive(true);
			}
			if (core.RightId == null) {
				transform.FindChild("RigthBtnBase/RightBtn").gameObject.SetActive(false);
			}
			else {
				transform.FindChild("RigthBtnBase/RightBtn").gameObject.SetActive(true);
			}
			if (maxPage == 0) {
				transform.FindChild("LeftBtnBase/LeftBtn").gameObject.SetActive(false);
				transform.FindChild("RigthBtnBase/RightBtn").gameObject.SetActive(false);
			}
		}
	}

	public void SetPageData() {
		// Steps _scrollX one page toward the live scroll x. If either the live x or the new
		// _scrollX is above _defScroll or below the last full page's position, _scrollX is pinned
		// to that limit and the method returns without changing the shown pages.
		if (_scrollObj.transform.localPosition.x < _scrollX) {
			_scrollX += (370.0f*2.0f*-1.0f);
		}
		else {
			_scrollX += (370.0f*2.0f);
		}
		if (_scrollObj.transform.localPosition.x > _defScroll || _scrollX > _defScroll) {
			_scrollX = _defScroll;
			return;
		}
		// The limit counts whole pages only. With 50 entries maxPage is 2, so the limit is 2 *
		// -740 - 72 = -1552, which the index formula maps to page 2, the partial last page.
		int maxPage = _monsterData.MonsterIllustratedMaxNum / 24;
		if (_scrollObj.transform.localPosition.x < (maxPage * -(740.0f) + _defScroll) || _scrollX < (maxPage * -(740.0f) + _defScroll)) {
			_scrollX = maxPage * -(740.0f) + _defScroll;
			return;
		}
		if (_monsterData.MonsterIllustratedMaxNum % 24 != 0 && _monsterData.MonsterIllustratedMaxNum >= 24) {
			maxPage += 1;
		}
		int page = (int)((_scrollX + 72.0f - 370.0f) / -740.0f);
		if (page < maxPage && page > 0) {
			_centerObj = _centerChild.transform.FindChild("IllustratedPage" + page.ToString()).gameObject;
			_pageDispCenter = "IllustratedPage" + page.ToString();
			_pageDispRight 	= "IllustratedPage" + (page + 1).ToString();
			_pageDispLeft 	= "IllustratedPage" + (page - 1).ToString();
		}
		else if (page >= maxPage) {
			_centerObj = _centerChild.transform.FindChild("IllustratedPage" + (maxPage - 1).ToString()).gameObject;
			_pageDispCenter = "IllustratedPage" + (maxPage - 1).ToString();
			_pageDispRight 	= null;
			_pageDispLeft 	= "IllustratedPage" + (maxPage - 2).ToString();
		}
		else {
			_centerObj = _centerChild.transform.FindChild("IllustratedPage0").gameObject;
			_pageDispCenter = "IllustratedPage0";
			_pageDispRight 	= "IllustratedPage1";
			_pageDispLeft 	= null;
		}
		PageDispObj();
		IllustratedSlidParam core = _centerObj.GetComponent<IllustratedSlidParam>();
		if (core != null) {
			if (core.LeftId == null) {
				transform.FindChild("LeftBtnBase/LeftBtn").gameObject.SetActive(false);
			}
			else {
				transform.FindChild("LeftBtnBase/LeftBtn").gameObject.SetActive(true);
			}
			if (core.RightId == null) {
				transform.FindChild("RigthBtnBase/RightBtn").gameObject.SetActive(false);
			}
			else {
				transform.FindChild("RigthBtnBase/RightBtn").gameObject.SetActive(true);
			}
			if (maxPage == 0) {
				transform.FindChild("LeftBtnBase/LeftBtn").gameObject.SetActive(false);
				transform.FindChild("RigthBtnBase/RightBtn").gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Moves the centre one page back toward page 0 by adding 740. A result above _defScroll or
	/// below maxScroll is clamped, and the method returns early, leaving the displayed pages
	/// unchanged.
	/// </summary>
	public void SetPageDataR() {//740だけ動かす
		int maxPage = _monsterData.MonsterIllustratedMaxNum / 24;
		float maxScroll = maxPage * -(740.0f) + _defScroll;
		_scrollX += (740.0f*1.0f);
		if (_scrollX > _defScroll) {
			_scrollX = _defScroll;
			return;
		}
		if (_scrollX < maxScroll) {
			_scrollX = maxScroll;
			return;
		}
		if (_monsterData.MonsterIllustratedMaxNum % 24 != 0 && _monsterData.MonsterIllustratedMaxNum >= 24) {
			maxPage += 1;
		}
		int page = (int)((_scrollX + 72.0f - 370.0f) / -740.0f);
		if (page < maxPage && page > 0) {
			_centerObj = _centerChild.transform.FindChild("IllustratedPage" + page.ToString()).gameObject;
			_pageDispCenter = "IllustratedPage" + page.ToString();
			_pageDispRight 	= "IllustratedPage" + (page + 1).ToString();
			_pageDispLeft 	= "IllustratedPage" + (page - 1).ToString();
		}
		else if (page >= maxPage) {
			_centerObj = _centerChild.transform.FindChild("IllustratedPage" + (maxPage - 1).ToString()).gameObject;
			_pageDispCenter = "IllustratedPage" + (maxPage - 1).ToString();
			_pageDispRight 	= null;
			_pageDispLeft 	= "IllustratedPage" + (maxPage - 2).ToString();
		}
		else {
			_centerObj = _centerChild.transform.FindChild("IllustratedPage0").gameObject;
			_pageDispCenter = "IllustratedPage0";
			_pageDispRight 	= "IllustratedPage1";
			_pageDispLeft 	= null;
		}
		PageDispObj();
		IllustratedSlidParam core = _centerObj.GetComponent<IllustratedSlidParam>();
		if (core != null) {
			if (core.LeftId == null) {
				transform.FindChild("LeftBtnBase/LeftBtn").gameObject.SetActive(false);
			}
			else {
				transform.FindChild("LeftBtnBase/LeftBtn").gameObject.SetActive(true);
			}
			if (core.RightId == null) {
				transform.FindChild("RigthBtnBase/RightBtn").gameObject.SetActive(false);
			}
			else {
				transform.FindChild("RigthBtnBase/RightBtn").gameObject.SetActive(true);
			}
			if (maxPage == 0) {
				transform.FindChild("LeftBtnBase/LeftBtn").gameObject.SetActive(false);
				transform.FindChild("RigthBtnBase/RightBtn").gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Mirror of SetPageDataR: subtracts 740 to advance one page, with the same clamping and page
	/// selection.
	/// </summary>
	public void SetPageDataL() {//-740だけ動かす
		int maxPage = _monsterData.MonsterIllustratedMaxNum / 24;
		float maxScroll = maxPage * -(740.0f) + _defScroll;
		_scrollX += (740.0f*-1.0f);
		if (_scrollX > _defScroll) {
			_scrollX = _defScroll;
			return;
		}
		if (_scrollX < maxScroll) {
			_scrollX = maxScroll;
			return;
		}
		if (_monsterData.MonsterIllustratedMaxNum % 24 != 0 && _monsterData.MonsterIllustratedMaxNum >= 24) {
			maxPage += 1;
		}
		int page = (int)((_scrollX + 72.0f - 370.0f) / -740.0f);
		if (page < maxPage && page > 0) {
			_centerObj = _centerChild.transform.FindChild("IllustratedPage" + page.ToString()).gameObject;
			_pageDispCenter = "IllustratedPage" + page.ToString();
			_pageDispRight 	= "IllustratedPage" + (page + 1).ToString();
			_pageDispLeft 	= "IllustratedPage" + (page - 1).ToString();
		}
		else if (page >= maxPage) {
			_centerObj = _centerChild.transform.FindChild("IllustratedPage" + (maxPage - 1).ToString()).gameObject;
			_pageDispCenter = "IllustratedPage" + (maxPage - 1).ToString();
			_pageDispRight 	= null;
			_pageDispLeft 	= "IllustratedPage" + (maxPage - 2).ToString();
		}
		else {
			_centerObj = _centerChild.transform.FindChild("IllustratedPage0").gameObject;
			_pageDispCenter = "IllustratedPage0";
			_pageDispRight 	= "IllustratedPage1";
			_pageDispLeft 	= null;
		}
		PageDispObj();
		IllustratedSlidParam core = _centerObj.GetComponent<IllustratedSlidParam>();
		if (core != null) {
			if (core.LeftId == null) {
				transform.FindChild("LeftBtnBase/LeftBtn").gameObject.SetActive(false);
			}
			else {
				transform.FindChild("LeftBtnBase/LeftBtn").gameObject.SetActive(true);
			}
			if (core.RightId == null) {
				transform.FindChild("RigthBtnBase/RightBtn").gameObject.SetActive(false);
			}
			else {
				transform.FindChild("RigthBtnBase/RightBtn").gameObject.SetActive(true);
			}
			if (maxPage == 0) {
				transform.FindChild("LeftBtnBase/LeftBtn").gameObject.SetActive(false);
				transform.FindChild("RigthBtnBase/RightBtn").gameObject.SetActive(false);
			}
		}
	}

	//ページ表示を指定した3つ以外非表示にする
	private void PageDispObj() {
		// 全非表示
		foreach (var item in _illustratedData.MonsterPageList) {
			// Hides every page that IllustratedIconCreate built, then reactivates only the pages
			// named by the three display fields, so at most three stay active. Names that are null
			// or not found under _centerChild are skipped.
			item.SetActive(false);
		}
		// 使用しているものを表示
		if(_pageDispCenter != null) {
			Transform pObj = _centerChild.transform.FindChild(_pageDispCenter);
			if (pObj != null) { pObj.gameObject.SetActive(true); }
		}
		if(_pageDispRight != null) {
			Transform pObj = _centerChild.transform.FindChild(_pageDispRight);
			if (pObj != null) { pObj.gameObject.SetActive(true); }
		}
		if(_pageDispLeft != null) {
			Transform pObj = _centerChild.transform.FindChild(_pageDispLeft);
			if (pObj != null) { pObj.gameObject.SetActive(true); }
		}
	}
}
}
