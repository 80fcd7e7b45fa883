/*
 * On Yes, finds SceneFriendMenu on the FriendMenu object and hides its WarningMaxFriend child
 * through WarningDisp with an empty message.
 */
using UnityEngine;

namespace Pluto.Menu
{
	/// <summary>
	/// ボタン処理.
	/// </summary>
	public class WarningMaxFriend : MonoBehaviour 
	{

		
		/// <summary>
		///フレンド数上限Yes
		/// </summary>
		public void OnYesClick()
		{
			SceneFriendMenu		gameMain	= GameObject.Find("FriendMenu").GetComponent<SceneFriendMenu>();
			gameMain.WarningDisp(false,"WarningMaxFriend", string.Empty);
		}
		
	}
}
