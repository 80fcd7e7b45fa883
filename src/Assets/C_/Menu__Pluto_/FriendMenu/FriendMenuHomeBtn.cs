/*
 * Home button for the friend menu: a click plays the shared scale tween, and when it finishes the
 * sound plays, the mask hides and the menu exits to home.
 */
using UnityEngine;

namespace Pluto.Menu
{
	public class FriendMenuHomeBtn : MonoBehaviour
	{
		// FriendMenuDataクラス
		private FriendMenuData _friendmenuData;
		[SerializeField]
		private string
			_seName;

		private void Start()
		{
			_friendmenuData = GameObject.Find("FriendMenuData").GetComponent<FriendMenuData>();
		}

		public void BtnClickAnim()
		{
			TweenScale ts = _friendmenuData.SetBtnClickAnime(this.gameObject);
			// Rewinding first makes the tween replay from its start on every click.
			ts.ResetToBeginning();
			ts.PlayForward();
			EventDelegate.Add(ts.onFinished,new EventDelegate.Callback(this.HomeBtnClick));
		}

		public void HomeBtnClick()
		{
			//決定音
			_friendmenuData.SePlay(_seName);
			_friendmenuData.SetMaskDisp(false);
			_friendmenuData.ExitFriend2Home();
		}
	}
}
