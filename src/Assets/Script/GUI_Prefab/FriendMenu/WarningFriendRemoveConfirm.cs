/*
 * Yes asks FriendMenuData, found once in Awake, to remove the friend, and leaves the warning's
 * visibility as it is. No finds SceneFriendMenu and hides the WarningFriendRemoveConfirm child
 * through WarningDisp.
 */
using UnityEngine;

namespace Pluto.Menu
{
	/// <summary>
	/// ボタン処理.
	/// </summary>
	public class WarningFriendRemoveConfirm : MonoBehaviour 
	{

		private FriendMenuData		_friendmenuData;

		void Awake()
		{
			_friendmenuData = GameObject.Find("FriendMenuData").GetComponent<FriendMenuData>();
		}


		public void	OnYesClick()
		{
			_friendmenuData.RemoveFriend();

		}

		/// <summary>
		/// ボタンをクリックした際の処理
		/// No
		/// </summary>
		public void OnNoClick()
		{
			SceneFriendMenu		gameMain	= GameObject.Find("FriendMenu").GetComponent<SceneFriendMenu>();
			gameMain.WarningDisp(false,"WarningFriendRemoveConfirm",string.Empty);
		}
	}
}
