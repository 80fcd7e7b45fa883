/*
 * On Yes, hides the WarningSendFriendRequest child through SceneFriendMenu.WarningDisp. It then
 * sets root_id to FRIEND_MYPAGE, which the screen states answer by loading HomeMenu.
 */
using UnityEngine;

namespace Pluto.Menu
{
	/// <summary>
	/// ボタン処理.
	/// </summary>
	public class WarningSendFriendRequest : MonoBehaviour 
	{

		/// <summary>
		/// ボタンをクリックした際の処理
		/// </summary>
		public void OnYesClick()
		{
			SceneFriendMenu		gameMain	= GameObject.Find("FriendMenu").GetComponent<SceneFriendMenu>();
			gameMain.WarningDisp(false,"WarningSendFriendRequest",string.Empty);
			gameMain.root_id = (int)SceneFriendMenu.FriendMenu_ROOT_ID.FRIEND_MYPAGE;

		}
		
	}
}
