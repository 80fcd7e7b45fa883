/*
 * Navigation buttons of the friend menu, each built as a pair of methods. An Anim method restarts
 * the shared click tween from FriendMenuData and queues its handler for the end of the tween. The
 * handler clears the touch mask, plays the click sound and then acts. HomeBtnClick calls
 * ExitFriend2Mypage, while the three list handlers set SceneFriendMenu.root_id to 1, 3 or 5.
 */
using UnityEngine;

namespace Pluto.Menu
{
public class FriendMenuBackBtn : MonoBehaviour
{
	[SerializeField]
	private string _seName = "";

	FriendMenuData _friendmenuData = null;

	void Start()
	{
		_friendmenuData = GameObject.Find("FriendMenuData").GetComponent<FriendMenuData>();
	}

	
/// <summary>
/// ボタンが押された時のアニメーション処理
/// </summary>
public void BtnClickAnim()
{
	TweenScale easeScale = _friendmenuData.SetBtnClickAnime (this.gameObject);
	
	// Calling ResetToBeginning before PlayForward makes the tween replay from its start on every
	// click, instead of resuming from its end.
	easeScale.ResetToBeginning();
	easeScale.PlayForward();
	//アニメ終了時の発動関数のセッティング
	EventDelegate.Add(easeScale.onFinished, this.HomeBtnClick);
}

/// <summary>
/// 実際にボタンが反応した時の処理
/// </summary>
public void HomeBtnClick()
{
	//クリック時のマスク解除処理
	_friendmenuData.SetMaskDisp(false);
	_friendmenuData.SePlay (_seName);
	
	_friendmenuData.ExitFriend2Mypage ();
}

/// <summary>
/// ボタンアニメを回してから実行
/// </summary>
public void FriendListClickAnim()
{
	TweenScale easeScale = _friendmenuData.SetBtnClickAnime (this.gameObject);
	
	easeScale.ResetToBeginning();
	easeScale.PlayForward();
	//アニメ終了時の発動関数のセッティング
	EventDelegate.Add(easeScale.onFinished, this.FriendListClick);
}

/// <summary>
/// 押したら
/// </summary>
public void FriendListClick()
{
	//マスク消去
	_friendmenuData.SetMaskDisp(false);
	_friendmenuData.SePlay (_seName);
	// Only the friend-list path raises NoResetPositionFlg, and it does so before changing root_id.
	_friendmenuData.NoResetPositionFlg = true;
	
	// SceneFriendMenu is found by object name on every click rather than being cached.
	SceneFriendMenu _scenefriendmenu = GameObject.Find("FriendMenu").GetComponent<SceneFriendMenu>();
	_scenefriendmenu.root_id = 1;
}

/// <summary>
/// ボタンアニメを回してから実行
/// </summary>
public void FriendRequestListClickAnim()
{
	TweenScale easeScale = _friendmenuData.SetBtnClickAnime (this.gameObject);
	
	easeScale.ResetToBeginning();
	easeScale.PlayForward();
	//アニメ終了時の発動関数のセッティング
	EventDelegate.Add(easeScale.onFinished, this.FriendRequestListClick);
}

/// <summary>
/// 押したら
/// </summary>
public void FriendRequestListClick()
{
	//マスク消去
	_friendmenuData.SetMaskDisp(false);
	_friendmenuData.SePlay (_seName);
	
	SceneFriendMenu _scenefriendmenu = GameObject.Find("FriendMenu").GetComponent<SceneFriendMenu>();
	_scenefriendmenu.root_id = 3;
}

/// <summary>
/// ボタンアニメを回してから実行
/// </summary>
public void FriendSearchClickAnim()
{
	TweenScale easeScale = _friendmenuData.SetBtnClickAnime (this.gameObject);
	
	easeScale.ResetToBeginning();
	easeScale.PlayForward();
	//アニメ終了時の発動関数のセッティング
	EventDelegate.Add(easeScale.onFinished, this.FriendSearchClick);
}

/// <summary>
/// 押したら
/// </summary>
public void FriendSearchClick()
{
	//マスク消去
	_friendmenuData.SetMaskDisp(false);
	_friendmenuData.SePlay (_seName);
	
	SceneFriendMenu _scenefriendmenu = GameObject.Find("FriendMenu").GetComponent<SceneFriendMenu>();
	_scenefriendmenu.root_id = 5;
}
}
}
