/*
 * Moves a scroll grid one page left or right when a button is pressed. It reads the current page
 * from a holder component on _slidBtn and looks up the neighbour id stored on that page. It then
 * stores the new page back on the holder, plays a sound effect and centres the grid on that page.
 * Start must run before CenterOn, since it finds the grid and sound objects by name.
 */
using UnityEngine;

namespace Pluto.Menu
{
public class IllustratedSlidBtn : MonoBehaviour {
	//UICenterOnChildスクリプト用
	UICenterOnChild _center;
	//UICenterOnChildを持つオブジェクト
	GameObject _centerChild;
	//SE再生用
	SceneMonsterBox _monsterData;

	[SerializeField]
	GameObject _slidBtn;
	[SerializeField]
	string _seName;
	/// <summary>
	/// True steps to LeftId, false steps to RightId.
	/// </summary>
	public bool _leftFlag = true;

	// Use this for initialization
	void Start () {
		_centerChild = GameObject.Find ("IllustratedScrollGrid");
		_center = _centerChild.GetComponent<UICenterOnChild> ();
		_monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
	}

	public void CenterOn () {
		GameObject centerObj;
		//現在のセンターを取得
		GameObject cObj = _slidBtn.GetComponent<IllustratedSlidBtnUpdate>().CenterObj;
		// When no page has been recorded yet, the first page is taken as the current one.
		if (cObj == null) { cObj = _centerChild.transform.FindChild("IllustratedPage0").gameObject; }
		if (cObj != null) {
			//現在のセンターから左右を取得
			IllustratedSlidParam core = cObj.GetComponent<IllustratedSlidParam>();
			if (core != null) {
				if (_leftFlag == true) {
					// A null neighbour id means there is no page on that side, so nothing moves
					// and no sound plays.
					if (core.LeftId != null) {
						//移動先のページを取得
						centerObj = _centerChild.transform.FindChild(core.LeftId).gameObject;
						//親のスクリプトのパラメータに設定する
						_slidBtn.GetComponent<IllustratedSlidBtnUpdate>().CenterObj = centerObj;
						core = centerObj.GetComponent<IllustratedSlidParam>();
						//SE再生
						_monsterData.SePlay(_seName);
						//センターに持ってくる
						_center.CenterOn(centerObj.transform);		// パネルをセンターに
					}
				}
				else {
					if (core.RightId != null) {
						//移動先のページを取得
						centerObj = _centerChild.transform.FindChild(core.RightId).gameObject;
						//親のスクリプトのパラメータに設定する
						_slidBtn.GetComponent<IllustratedSlidBtnUpdate>().CenterObj = centerObj;
						core = centerObj.GetComponent<IllustratedSlidParam>();
						//SE再生
						_monsterData.SePlay(_seName);
						//センターに持ってくる
						_center.CenterOn(centerObj.transform);		// パネルをセンターに
					}
				}
			}
		}
	}
}
}
