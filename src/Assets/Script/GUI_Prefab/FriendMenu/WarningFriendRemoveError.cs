/*
 * On Yes, finds SceneFriendMenu on the FriendMenu object and hides its WarningFriendRemoveError
 * child through WarningDisp with an empty message.
 */
using UnityEngine;

namespace Pluto.Menu
{
	/// <summary>
	/// ボタン処理.
	/// </summary>
	public class WarningFriendRemoveError : MonoBehaviour 
	{

		
		/// <summary>
		/// ボタンをクリックした際の処理
		/// 友達解除に失敗した
		/// </summary>
		public void OnYesClick()
		{
			SceneFriendMenu		gameMain	= GameObject.Find("FriendMenu").GetComponent<SceneFriendMenu>();
			gameMain.WarningDisp(false,"WarningFriendRemoveError", string.Empty);
		}
		
	}
}
