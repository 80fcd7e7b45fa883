/*
 * Handles the friend menu's buttons in two steps. Each ...Anim method, wired to a button, plays
 * the scale tween that FriendMenuData supplies for that button and adds the matching handler to
 * the tween's onFinished list, so the menu reacts only after the press animation ends. Each
 * handler plays the serialized sound effect, resets the sort parameters, raises FriendMenuData's
 * refresh flags, and then writes a root_id of 0, 1, 3 or 5 to the SceneFriendMenu component on the
 * object named FriendMenu. FriendMenuData is the state shared by every method, and it is only
 * looked up in Start, so no method may run before Start.
 */
using UnityEngine;

namespace Pluto.Menu
{
	public class FriendMenuBtnClick : MonoBehaviour
	{
		// ==================
		// Private Variables.
		// ==================
		FriendMenuData _friendmenuData;

		/// <summary>
		/// Sound-effect name that every handler passes to SePlay, set per button in the Inspector.
		/// </summary>
		[SerializeField]
		private string _seName;

		// =============
		// Event method.
		// =============
		void Start()
		{
			// Needs an active object named FriendMenuData that carries a FriendMenuData component.
			// GameObject.Find skips inactive objects, so otherwise the GetComponent call throws.
			_friendmenuData = GameObject.Find("FriendMenuData").GetComponent<FriendMenuData> ();
		}

		// =====================
		// btnslickEvent method.
		// =====================
		public void FriendListBtnClickAnim()
		{
			TweenScale tween = _friendmenuData.SetBtnClickAnime(this.gameObject);
			// Resetting before playing makes a repeated press replay the whole scale animation
			// instead of resuming a finished or half-run tween.
			tween.ResetToBeginning();
			tween.PlayForward();
			
			// ScaleTween終了時にボタン処理を発動
			EventDelegate.Add(tween.onFinished, FriendListBtnClick);
		}

		public void FriendListBtnClick()
		{
			// Runs when the tween finishes rather than at the press, and can also be called
			// directly.
			_friendmenuData.SePlay(_seName);
			_friendmenuData.SortParamInit();
			_friendmenuData.FriendCountMaxViewFlag = true;
			_friendmenuData.DetailUpdateFlag = true;
			// The scene object is found again on every click. The value 1 is also written by
			// FriendListTabBtnClick and ReturnFriendInGameListBtnClick.
			SceneFriendMenu friendmenu = GameObject.Find ("FriendMenu").GetComponent<SceneFriendMenu> ();
			friendmenu.root_id = 1;
		}

		public void FriendRequestListBtnClickAnim()
		{
			TweenScale tween = _friendmenuData.SetBtnClickAnime(this.gameObject);
			tween.ResetToBeginning();
			tween.PlayForward();
			
			// ScaleTween終了時にボタン処理を発動
			EventDelegate.Add(tween.onFinished, this.FriendRequestListBtnClick);
		}

		public void FriendRequestListBtnClick()
		{
			_friendmenuData.SePlay(_seName);
			_friendmenuData.SortParamInit();
			_friendmenuData.FriendCountMaxViewFlag = true;
			_friendmenuData.DetailUpdateFlag = true;
			SceneFriendMenu friendmenu = GameObject.Find ("FriendMenu").GetComponent<SceneFriendMenu> ();
			// The value 3 is also written by FriendRequestListTabBtnClick and
			// ReturnFriendRequestListBtnClick.
			friendmenu.root_id = 3;
		}

		public void FriendSerchBtnClickAnim()
		{
			TweenScale tween = _friendmenuData.SetBtnClickAnime(this.gameObject);
			tween.ResetToBeginning();
			tween.PlayForward();
			
			// ScaleTween終了時にボタン処理を発動
			EventDelegate.Add(tween.onFinished, FriendSerchBtnClick);
		}

		public void FriendSerchBtnClick()
		{
			_friendmenuData.SePlay(_seName);
			_friendmenuData.SortParamInit();
			_friendmenuData.FriendCountMaxViewFlag = true;
			_friendmenuData.DetailUpdateFlag = true;
			SceneFriendMenu friendmenu = GameObject.Find ("FriendMenu").GetComponent<SceneFriendMenu> ();
			// The value 5 is also written by FriendSearchTabBtnClick.
			friendmenu.root_id = 5;
		}

		public void FriendListTabBtnClickAnim()
		{
			// When TabPosition is already 0 the press does nothing: no tween runs, no sound plays
			// and no handler is queued. The other tabs do the same for 2 and 4.
			if (_friendmenuData.TabPosition == 0)
				return;

			TweenScale tween = _friendmenuData.SetBtnClickAnime(this.gameObject);
			tween.ResetToBeginning();
			tween.PlayForward();
			
			// ScaleTween終了時にボタン処理を発動
			EventDelegate.Add(tween.onFinished, FriendListTabBtnClick);
		}
		public void FriendListTabBtnClick()
		{
			// Unlike the plain buttons, the tab handlers hide the mask, raise SearchTxtUpdateFlag,
			// and rebuild the list cells directly.
			_friendmenuData.SetMaskDisp(false);
			_friendmenuData.SePlay(_seName);
			_friendmenuData.SortParamInit();
			_friendmenuData.FriendCountMaxViewFlag = true;
			_friendmenuData.SearchTxtUpdateFlag = true;
			_friendmenuData.DetailUpdateFlag = true;
			_friendmenuData.RefreshFriendListCell();
			SceneFriendMenu friendmenu = GameObject.Find ("FriendMenu").GetComponent<SceneFriendMenu> ();
			friendmenu.root_id = 1;
		}
		public void FriendRequestListTabBtnClickAnim()
		{
			if (_friendmenuData.TabPosition == 2)
				return;
			
			TweenScale tween = _friendmenuData.SetBtnClickAnime(this.gameObject);
			tween.ResetToBeginning();
			tween.PlayForward();
			
			// ScaleTween終了時にボタン処理を発動
			EventDelegate.Add(tween.onFinished, FriendRequestListTabBtnClick);
		}
		public void FriendRequestListTabBtnClick()
		{
			_friendmenuData.SetMaskDisp(false);
			_friendmenuData.SePlay(_seName);
			_friendmenuData.SortParamInit();
			_friendmenuData.FriendCountMaxViewFlag = true;
			_friendmenuData.SearchTxtUpdateFlag = true;
			_friendmenuData.DetailUpdateFlag = true;
			// This handler rebuilds the request-list cells, where the friend-list tab rebuilds the
			// friend-list cells.
			_friendmenuData.RefreshRequestFriendListCell();
			SceneFriendMenu friendmenu = GameObject.Find ("FriendMenu").GetComponent<SceneFriendMenu> ();
			friendmenu.root_id = 3;
		}
		public void FriendSearchTabBtnClickAnim()
		{
			if (_friendmenuData.TabPosition == 4)
				return;
			
			TweenScale tween = _friendmenuData.SetBtnClickAnime(this.gameObject);
			tween.ResetToBeginning();
			tween.PlayForward();
			
			// ScaleTween終了時にボタン処理を発動
			EventDelegate.Add(tween.onFinished, FriendSearchTabBtnClick);
		}
		public void FriendSearchTabBtnClick()
		{
			// Unlike the other two tabs, this handler rebuilds no cells.
			_friendmenuData.SetMaskDisp(false);
			_friendmenuData.SePlay(_seName);
			_friendmenuData.SortParamInit();
			_friendmenuData.FriendCountMaxViewFlag = true;
			_friendmenuData.SearchTxtUpdateFlag = true;
			_friendmenuData.DetailUpdateFlag = true;
			SceneFriendMenu friendmenu = GameObject.Find ("FriendMenu").GetComponent<SceneFriendMenu> ();
			friendmenu.root_id = 5;
		}

		/// <summary>
		///  リターンボタン(Anim).
		/// </summary>
		public void ReturnFriendMenuBtnClickAnim()
		{
			TweenScale tween = _friendmenuData.SetBtnClickAnime(this.gameObject);
			tween.ResetToBeginning();
			tween.PlayForward();
			
			// ScaleTween終了時にボタン処理を発動
			EventDelegate.Add(tween.onFinished, ReturnFriendMenuBtnClick);
		}
		
		/// <summary>
		/// リターンボタン処理.
		/// </summary>
		public void ReturnFriendMenuBtnClick()
		{
			// The return handlers clear the mask and reset state before SePlay, which is the
			// reverse of the forward buttons' order.
			_friendmenuData.SetMaskDisp(false);
			_friendmenuData.SortParamInit();
			_friendmenuData.FriendCountMaxViewFlag = true;
			_friendmenuData.DetailUpdateFlag = true;
			
			_friendmenuData.SePlay(_seName);
			
			SceneFriendMenu friendmenu = GameObject.Find ("FriendMenu").GetComponent<SceneFriendMenu> ();
			// This is the only handler that writes 0.
			friendmenu.root_id = 0;
		}

		/// <summary>
		///  リターンボタン(Anim).
		/// </summary>
		public void ReturnFriendRequestListBtnClickAnim()
		{
			TweenScale tween = _friendmenuData.SetBtnClickAnime(this.gameObject);
			tween.ResetToBeginning();
			tween.PlayForward();
			
			// ScaleTween終了時にボタン処理を発動
			EventDelegate.Add(tween.onFinished, ReturnFriendRequestListBtnClick);
		}
		
		/// <summary>
		/// リターンボタン処理.
		/// </summary>
		public void ReturnFriendRequestListBtnClick()
		{
			_friendmenuData.SetMaskDisp(false);
			_friendmenuData.SortParamInit();
			_friendmenuData.FriendCountMaxViewFlag = true;
			_friendmenuData.DetailUpdateFlag = true;
			
			_friendmenuData.SePlay(_seName);
			
			SceneFriendMenu friendmenu = GameObject.Find ("FriendMenu").GetComponent<SceneFriendMenu> ();
			// Writes 3, the same root_id as the request-list buttons.
			friendmenu.root_id = 3;
		}
		public void ReturnFriendInGameListBtnClickAnim()
		{
			TweenScale tween = _friendmenuData.SetBtnClickAnime(this.gameObject);
			tween.ResetToBeginning();
			tween.PlayForward();
			
			// ScaleTween終了時にボタン処理を発動
			EventDelegate.Add(tween.onFinished, ReturnFriendInGameListBtnClick);
		}
		public void ReturnFriendInGameListBtnClick()
		{
			_friendmenuData.SetMaskDisp(false);
			_friendmenuData.SortParamInit();
			_friendmenuData.FriendCountMaxViewFlag = true;
			_friendmenuData.DetailUpdateFlag = true;
			
			_friendmenuData.SePlay(_seName);
			
			SceneFriendMenu friendmenu = GameObject.Find ("FriendMenu").GetComponent<SceneFriendMenu> ();
			// Writes 1, the same root_id as the friend-list buttons.
			friendmenu.root_id = 1;
		}
	}
}
