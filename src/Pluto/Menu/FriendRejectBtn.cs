/*
 * A delete-friend button. After its click animation it hides the mask, plays the configured sound,
 * copies the friend currently shown (InfoFriendUserID) into RemoveFriendUserID, and opens
 * WarningFriendRemoveConfirm with that friend's name.
 */
using UnityEngine;

namespace Pluto.Menu
{
	/// <summary>
	/// フレンド削除ボタン
	/// </summary>
	public class FriendRejectBtn : MonoBehaviour 
	{
		/// <summary>
		/// フレンド共通データ
		/// </summary>
		private FriendMenuData _friendmenuData;

		/// <summary>
		/// エフェクト
		/// </summary>
		[SerializeField]
		private string _seName;

		void Awake(){
			// フレンド共通データ
			_friendmenuData = GameObject.Find("FriendMenuData").GetComponent<FriendMenuData>();
		}
		void Start () {

		}
		/// <summary>
		/// ボタンアニメ
		/// </summary>
		public void BtnClickAnim(){
			TweenScale tween = _friendmenuData.SetBtnClickAnime(gameObject);
			// Add appends the handler instead of replacing the list the way the Set calls in
			// FriendMenuWarningBtn do, so any finish callbacks already on this tween are kept.
			EventDelegate.Add(tween.onFinished,FriendRejectBtnClick);
		}
		/// <summary>
		/// フレンド削除ワーニングボタンクリック
		/// </summary>
		public void FriendRejectBtnClick(){
			_friendmenuData.SetMaskDisp(false);
			_friendmenuData.SePlay(_seName);
			_friendmenuData.RemoveFriendUserID = _friendmenuData.InfoFriendUserID;
			SceneFriendMenu mansmenu = GameObject.Find("FriendMenu").GetComponent<SceneFriendMenu>();
			mansmenu.WarningDisp(true,"WarningFriendRemoveConfirm",_friendmenuData.InfoFriendName);
		}
	}
}
