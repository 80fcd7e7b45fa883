/*
 * On Yes, finds SceneFriendMenu on the FriendMenu object and hides its WarningFriendNotFound child
 * through WarningDisp with an empty message.
 */
using UnityEngine;

namespace Pluto.Menu
{
	/// <summary>
	/// ボタン処理.
	/// </summary>
	public class WarningFriendNotFound : MonoBehaviour 
	{

		
		/// <summary>
		///フレンド未検出Yes
		/// </summary>
		public void OnYesClick()
		{
			SceneFriendMenu		gameMain	= GameObject.Find("FriendMenu").GetComponent<SceneFriendMenu>();
			gameMain.WarningDisp(false,"WarningFriendNotFound", string.Empty);
		}
		
	}
}
