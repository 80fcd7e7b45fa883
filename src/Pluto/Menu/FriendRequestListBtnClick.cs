/*
 * Accept and deny buttons placed under one row of the received-request list. After the click
 * animation, each button reads the row index from its parent's name and copies that request's user
 * ID and name from SortFriendRequestList into FriendMenuData. It then opens the matching
 * confirmation warning, whose buttons are handled by FriendMenuWarningBtn.
 */
using UnityEngine;

namespace Pluto.Menu
{
	public class FriendRequestListBtnClick : MonoBehaviour 
	{
		/// <summary>
		/// 自分の親
		/// </summary>
		GameObject parent;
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
			parent = transform.parent.gameObject;
			// フレンド共通データ
			_friendmenuData = GameObject.Find("FriendMenuData").GetComponent<FriendMenuData>();
		}

		/// <summary>
		/// リクエストを承認する（アニメーションフィニッシュ）
		/// </summary>
		public void AceptRequestAnim(){
			TweenScale tween = _friendmenuData.SetBtnClickAnime(gameObject);
			EventDelegate.Set(tween.onFinished,AceptRequest);
		}
		public void AceptRequest(){
			_friendmenuData.SetMaskDisp(false);
			_friendmenuData.SePlay(_seName);
			// Everything after the first 17 characters of the parent's name must be a decimal row
			// index: a 17-character prefix followed by "4" gives id 4. int.Parse throws on
			// anything else, and id must lie within SortFriendRequestList.
			string num = parent.name.Substring(17);
			int id = int.Parse(num);

			//承認する
			_friendmenuData.AcceptRequestUserID = _friendmenuData.SortFriendRequestList[id].UserId;
			_friendmenuData.AcceptRequestUserName = _friendmenuData.SortFriendRequestList[id].Name;
		
			// FriendCount arrives as a string and is parsed. With count 50 and limit 50 the limit
			// check holds, so WarningMaxFriend is shown instead of the accept confirmation,
			// although the accept target has already been stored.
			int friendcount = int.Parse(UniqueComponent<gv>.Instance.My.FriendCount);
			int maxfriendcount = (int)UniqueComponent<gv>.Instance.My.MaxFriendCount;

			SceneFriendMenu mansmenu = GameObject.Find("FriendMenu").GetComponent<SceneFriendMenu>();

			//フレンドマックス
			if(maxfriendcount <= friendcount){
				//フレンドマックスダイアログに変更
				mansmenu.WarningDisp(true,"WarningMaxFriend",string.Empty);
			}else{
				//承認する
				mansmenu.WarningDisp(true,"WarningFriendAgreementConfirm",_friendmenuData.AcceptRequestUserName);
			}
		}
		/// <summary>
		/// リクエストを拒否する
		/// </summary>
		public void DeniedRequestAnim(){
			TweenScale tween = _friendmenuData.SetBtnClickAnime(gameObject);
			EventDelegate.Set(tween.onFinished,DeniedRequest);
		}
		public void DeniedRequest(){
			_friendmenuData.SetMaskDisp(false);
			_friendmenuData.SePlay(_seName);
			// This uses the same row lookup as AceptRequest; denying has no friend-limit check.
			string num = parent.name.Substring(17);
			int id = int.Parse(num);
			
			_friendmenuData.DeniedRequestUserID = _friendmenuData.SortFriendRequestList[id].UserId;
			_friendmenuData.DeniedRequestUserName = _friendmenuData.SortFriendRequestList[id].Name;
			SceneFriendMenu mansmenu = GameObject.Find("FriendMenu").GetComponent<SceneFriendMenu>();
			mansmenu.WarningDisp(true,"WarningFriendRejectConfirm",_friendmenuData.DeniedRequestUserName);
		}
	}
}
