/*
 * On Yes, finds SceneFriendMenu on the FriendMenu object and hides its WarningFriendRejectError
 * child through WarningDisp with an empty message.
 */
using UnityEngine;

namespace Pluto.Menu
{
	/// <summary>
	/// ボタン処理.
	/// </summary>
	public class WarningFriendRejectError : MonoBehaviour 
	{

		
		/// <summary>
		/// ボタンをクリックした際の処理
		/// 拒否失敗Yes
		/// </summary>
		public void OnYesClick()
		{
			SceneFriendMenu		gameMain	= GameObject.Find("FriendMenu").GetComponent<SceneFriendMenu>();
			gameMain.WarningDisp(false,"WarningFriendRejectError", string.Empty);
		}
		
	}
}
