/*
 * Sends a friend request to the user shown in the info view once the click animation ends. If
 * InfoFriendIsFriend is already true, it shows the ShakeFriendAlready dialog instead of calling
 * RequestFriend.
 */
using UnityEngine;

namespace Pluto.Menu
{
	public class FriendRequestBtnClick : MonoBehaviour 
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
		void Start () 
		{
			// フレンド共通データ
			_friendmenuData = GameObject.Find("FriendMenuData").GetComponent<FriendMenuData>();
		}
		/// <summary>
		/// フレンドリクエストを送るアニメーションフィニッシュ
		/// </summary>
		public void FriendRequestSendBtnClickAnim(){
			TweenScale tween = _friendmenuData.SetBtnClickAnime(gameObject);
			EventDelegate.Add(tween.onFinished,FriendRequestSendBtnClick);
		}
		/// <summary>
		/// フレンドリクエストを送る
		/// </summary>
		public void FriendRequestSendBtnClick(){
			// Both branches hide the mask and play the sound first; only the final call differs.
			if(_friendmenuData.InfoFriendIsFriend == false){
				_friendmenuData.SetMaskDisp(false);
				_friendmenuData.SePlay(_seName);
				_friendmenuData.RequestFriend();
			}else{
				_friendmenuData.SetMaskDisp(false);
				_friendmenuData.SePlay(_seName);
				_friendmenuData.setDialog("ShakeFriendAlready",null,false);
			}
		}
	}
}
