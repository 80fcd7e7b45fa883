/*
 * On Yes, finds SceneFriendMenu on the FriendMenu object and hides its WarningItIsAlreadyFriends
 * child through WarningDisp with an empty message.
 */
using UnityEngine;

namespace Pluto.Menu
{
	/// <summary>
	/// ボタン処理.
	/// </summary>
	public class WarningItIsAlreadyFriends : MonoBehaviour 
	{

		
		/// <summary>
		///既にフレンドYes
		/// </summary>
		public void OnYesClick()
		{
			SceneFriendMenu		gameMain	= GameObject.Find("FriendMenu").GetComponent<SceneFriendMenu>();
			gameMain.WarningDisp(false,"WarningItIsAlreadyFriends", string.Empty);
		}
		
	}
}
