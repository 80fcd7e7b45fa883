/*
 * On Yes, finds SceneFriendMenu on the FriendMenu object and hides its WarningFriendAgreementError
 * child through WarningDisp with an empty message.
 */
using UnityEngine;

namespace Pluto.Menu
{
	/// <summary>
	/// ボタン処理.
	/// </summary>
	public class WarningFriendAgreementError : MonoBehaviour 
	{

	
		/// <summary>
		/// ボタンをクリックした際の処理
		/// 承認失敗Yes
		/// </summary>
		public void OnYesClick()
		{
		
			SceneFriendMenu		gameMain	= GameObject.Find("FriendMenu").GetComponent<SceneFriendMenu>();
			gameMain.WarningDisp(false,"WarningFriendAgreementError",string.Empty);
		}

	}
}
