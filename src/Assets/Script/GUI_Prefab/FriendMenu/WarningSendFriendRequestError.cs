/*
 * On Yes, finds SceneFriendMenu on the FriendMenu object and hides its
 * WarningSendFriendRequestError child through WarningDisp with an empty message.
 */
using UnityEngine;

namespace Pluto.Menu
{
	/// <summary>
	/// ボタン処理.
	/// </summary>
	public class WarningSendFriendRequestError : MonoBehaviour 
	{

		/// <summary>
		/// ボタンをクリックした際の処理
		/// 確認はい
		/// </summary>
		public void OnYesClick()
		{
			SceneFriendMenu		gameMain	= GameObject.Find("FriendMenu").GetComponent<SceneFriendMenu>();
			gameMain.WarningDisp(false,"WarningSendFriendRequestError", string.Empty);
		}


	}
}
