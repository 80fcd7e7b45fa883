/*
 * Button for searching by friend ID. A click raises FriendMenuData's detail-refresh flag, shows
 * the touch mask and plays the shared button tween. When the tween finishes, the text typed in
 * InputFriendID becomes SearchFriendCode and FriendMenuData.SearchFriend runs.
 */
using UnityEngine;

namespace Pluto.Menu
{
public class FriendIDInputBtnClick : MonoBehaviour
{
	FriendMenuData _friendmenuData = null;

	[SerializeField]
	private string _seName = "";


	void OnEnable ()
	{
	}

	void Start ()
	{
		_friendmenuData = GameObject.Find("FriendMenuData").GetComponent<FriendMenuData>();
	}

/// <summary>
/// ボタンが押された時のアニメーション処理
/// </summary>
public void BtnClickAnim()
{
		//表示情報を明示・抹消
		_friendmenuData.DetailUpdateFlag = true;
		//クリック時のマスク処理
		_friendmenuData.SetMaskDisp(true);

		//クリックアニメ
		TweenScale easeScale = _friendmenuData.SetBtnClickAnime (this.gameObject);
		//アニメ終了時の発動関数のセッティング
		EventDelegate.Add(easeScale.onFinished, this.Input_OnPress);
		
}

public void Input_OnPress()
{
	//効果音再生
	_friendmenuData.SePlay (_seName);
	//入力したキーを作る
	UIInput searchIDInput = GameObject.Find ("InputFriendID").GetComponent<UIInput>();

	_friendmenuData.SearchFriendCode = searchIDInput.value;
	_friendmenuData.SearchFriend ();	
}
}
}
