/*
 * Handles the buttons inside the friend menu's warning dialogs. Each pair works the same way: the
 * ...Anim method plays the click tween that FriendMenuData.SetBtnClickAnime returns for this
 * button and makes the paired handler its finish callback, so the action runs only after the
 * animation ends. Confirm handlers hide the mask and call the matching FriendMenuData action:
 * remove, accept, deny or deny all. Every other handler hides the mask and closes its named
 * warning through SceneFriendMenu.WarningDisp(false, name, empty). FriendRejectBtn and
 * FriendRequestListBtnClick store the target user's ID and name on the same FriendMenuData before
 * opening the confirm dialogs.
 */
using UnityEngine;

namespace Pluto.Menu
{
	public class FriendMenuWarningBtn : MonoBehaviour 
	{
		/// <summary>
		/// フレンド共通データ
		/// </summary>
		private FriendMenuData _friendmenuData;

		/// <summary>
		/// This runs on every activation, so the collider is on whenever the dialog is shown,
		/// whatever state it was left in.
		/// </summary>
		void OnEnable(){
			gameObject.GetComponent<BoxCollider> ().enabled = true;
		}

		void Awake(){
			// フレンド共通データ
			_friendmenuData = GameObject.Find("FriendMenuData").GetComponent<FriendMenuData>();
		}

		/// <summary>
		/// ワーニング拒否アニメーションフィニッシュ
		/// </summary>
		public void OnWarningRejectAnim(){
			// EventDelegate.Set clears onFinished before adding, so only this handler runs when
			// the tween ends, even if other callbacks were attached to it earlier.
			TweenScale tween = _friendmenuData.SetBtnClickAnime(gameObject);
			EventDelegate.Set(tween.onFinished,OnWarningReject);
		}
		public void OnWarningReject(){
			// Unlike the cancel and error handlers, the four confirm handlers don't call
			// WarningDisp(false, ...) themselves.
			_friendmenuData.SetMaskDisp(false);
			_friendmenuData.RemoveFriend();
		}
		/// <summary>
		/// ワーニング拒否キャンセルアニメーションフィニッシュ
		/// </summary>
		public void OnWarningCancelRejectAnim(){
			TweenScale tween = _friendmenuData.SetBtnClickAnime(gameObject);
			EventDelegate.Set(tween.onFinished,OnWarningCancelReject);
		}
		public void OnWarningCancelReject(){
			_friendmenuData.SetMaskDisp(false);
			SceneFriendMenu mansmenu = GameObject.Find("FriendMenu").GetComponent<SceneFriendMenu>();
			// This closes the same key that FriendRejectBtn opens with WarningDisp(true, ...).
			mansmenu.WarningDisp(false,"WarningFriendRemoveConfirm",string.Empty);
		}
		/// <summary>
		/// フレンド削除エラーアニメーションフィニッシュ
		/// </summary>
		public void OnWarningFriendRemoveErrorAnim(){
			TweenScale tween = _friendmenuData.SetBtnClickAnime(gameObject);
			EventDelegate.Set(tween.onFinished,OnWarningFriendRemoveError);
		}
		public void OnWarningFriendRemoveError(){
			// Error handlers only dismiss their warning; no retry starts here.
			_friendmenuData.SetMaskDisp(false);
			SceneFriendMenu mansmenu = GameObject.Find("FriendMenu").GetComponent<SceneFriendMenu>();
			mansmenu.WarningDisp(false,"WarningFriendRemoveError",string.Empty);
		}
		/// <summary>
		/// リクエスト承認アニメーションフィニッシュ
		/// </summary>
		public void OnWarningAceptRequestAnim(){
			TweenScale tween = _friendmenuData.SetBtnClickAnime(gameObject);
			EventDelegate.Set(tween.onFinished,OnWarningAceptRequest);
		}
		public void OnWarningAceptRequest(){
			_friendmenuData.SetMaskDisp(false);
			_friendmenuData.AcceptFriendRequest();
		}
		/// <summary>
		/// リクエスト承認キャンセルアニメーションフィニッシュ
		/// </summary>
		public void OnWarningCancelAceptRequestAnim(){
			TweenScale tween = _friendmenuData.SetBtnClickAnime(gameObject);
			EventDelegate.Set(tween.onFinished,OnWarningCancelAceptRequest);
		}
		public void OnWarningCancelAceptRequest(){
			_friendmenuData.SetMaskDisp(false);
			SceneFriendMenu mansmenu = GameObject.Find("FriendMenu").GetComponent<SceneFriendMenu>();
			// This is the key that FriendRequestListBtnClick.AceptRequest opens when the friend
			// limit hasn't been reached.
			mansmenu.WarningDisp(false,"WarningFriendAgreementConfirm",string.Empty);
		}
		/// <summary>
		/// リクエスト承認エラーアニメーションフィニッシュ
		/// </summary>
		public void OnWarningFriendAgreementErrorAnim(){
			TweenScale tween = _friendmenuData.SetBtnClickAnime(gameObject);
			// This method and OnWarningCancelDeniedRequestAnim also rewind and replay the tween
			// before attaching the callback; the other Anim methods use the tween as
			// SetBtnClickAnime returns it.
			tween.ResetToBeginning();
			tween.PlayForward();
			EventDelegate.Set(tween.onFinished,OnWarningFriendAgreementError);
		}
		public void OnWarningFriendAgreementError(){
			_friendmenuData.SetMaskDisp(false);
			SceneFriendMenu mansmenu = GameObject.Find("FriendMenu").GetComponent<SceneFriendMenu>();
			mansmenu.WarningDisp(false,"WarningFriendAgreementError",string.Empty);
		}
		/// <summary>
		/// リクエスト拒否アニメーションフィニッシュ
		/// </summary>
		public void OnWarningDeniedRequestAnim(){
			TweenScale tween = _friendmenuData.SetBtnClickAnime(gameObject);
			EventDelegate.Set(tween.onFinished,OnWarningDeniedRequest);
		}
		public void OnWarningDeniedRequest(){
			_friendmenuData.SetMaskDisp(false);
			_friendmenuData.DeniedFriendRequest();
		}
		/// <summary>
		/// リクエスト拒否キャンセルアニメーションフィニッシュ
		/// </summary>
		public void OnWarningCancelDeniedRequestAnim(){
			TweenScale tween = _friendmenuData.SetBtnClickAnime(gameObject);
			tween.ResetToBeginning();
			tween.PlayForward();
			EventDelegate.Set(tween.onFinished,OnWarningCancelDeniedRequest);
		}
		public void OnWarningCancelDeniedRequest(){
			_friendmenuData.SetMaskDisp(false);
			SceneFriendMenu mansmenu = GameObject.Find("FriendMenu").GetComponent<SceneFriendMenu>();
			// This closes the key opened by FriendRequestListBtnClick.DeniedRequest.
			mansmenu.WarningDisp(false,"WarningFriendRejectConfirm",string.Empty);
		}
		/// <summary>
		/// リクエスト拒否エラーアニメーションフィニッシュ
		/// </summary>
		public void OnWarningFriendRejectErrorAnim(){
			TweenScale tween = _friendmenuData.SetBtnClickAnime(gameObject);
			EventDelegate.Set(tween.onFinished,OnWarningFriendRejectError);
		}
		public void OnWarningFriendRejectError(){
			_friendmenuData.SetMaskDisp(false);
			SceneFriendMenu mansmenu = GameObject.Find("FriendMenu").GetComponent<SceneFriendMenu>();
			mansmenu.WarningDisp(false,"WarningFriendRejectError",string.Empty);
		}
		/// <summary>
		/// リクエストすべて拒否アニメーションフィニッシュ
		/// </summary>
		public void OnWarningAllDeniedRequestAnim(){
			TweenScale tween = _friendmenuData.SetBtnClickAnime(gameObject);
			EventDelegate.Set(tween.onFinished,OnWarningAllDeniedRequest);
		}
		public void OnWarningAllDeniedRequest(){
			_friendmenuData.SetMaskDisp(false);
			// Deny-all needs no row lookup here; only the mask and this FriendMenuData call are
			// involved.
			_friendmenuData.AllDeniedFriendRequest();
		}
		/// <summary>
		/// リクエストすべて拒否キャンセルアニメーションフィニッシュ
		/// </summary>
		public void OnWarningCancelAllDeniedRequestAnim(){
			TweenScale tween = _friendmenuData.SetBtnClickAnime(gameObject);
			EventDelegate.Set(tween.onFinished,OnWarningCancelAllDeniedRequest);
		}
		public void OnWarningCancelAllDeniedRequest(){
			_friendmenuData.SetMaskDisp(false);
			SceneFriendMenu mansmenu = GameObject.Find("FriendMenu").GetComponent<SceneFriendMenu>();
			mansmenu.WarningDisp(false,"WarningAllRequestRejectConfirm",string.Empty);
		}
		/// <summary>
		/// フレンド未発見アニメーションフィニッシュ
		/// </summary>
		public void OnWarningFriendNotFoundAnim(){
			TweenScale tween = _friendmenuData.SetBtnClickAnime(gameObject);
			EventDelegate.Set(tween.onFinished,OnWarningFriendNotFound);
		}
		public void OnWarningFriendNotFound(){
			// The not-found and max-friend messages are informational: each handler just hides the
			// mask and closes its own key.
			_friendmenuData.SetMaskDisp(false);
			SceneFriendMenu mansmenu = GameObject.Find("FriendMenu").GetComponent<SceneFriendMenu>();
			mansmenu.WarningDisp(false,"WarningFriendNotFound",string.Empty);
		}
		/// <summary>
		/// フレンド最大数オーバーアニメーションフィニッシュ
		/// </summary>
		public void OnWarningMaxFriendAnim(){
			TweenScale tween = _friendmenuData.SetBtnClickAnime(gameObject);
			EventDelegate.Set(tween.onFinished,OnWarningMaxFriend);
		}
		public void OnWarningMaxFriend(){
			_friendmenuData.SetMaskDisp(false);
			SceneFriendMenu mansmenu = GameObject.Find("FriendMenu").GetComponent<SceneFriendMenu>();
			// FriendRequestListBtnClick also opens this key, instead of the accept confirmation,
			// when the friend count is at or above the limit.
			mansmenu.WarningDisp(false,"WarningMaxFriend",string.Empty);
		}
		/// <summary>
		/// リクエスト送信完了メッセージアニメーションフィニッシュ
		/// </summary>
		public void OnWarningSendFriendRequestAnim(){
			TweenScale tween = _friendmenuData.SetBtnClickAnime(gameObject);
			EventDelegate.Set(tween.onFinished,OnWarningSendFriendRequest);
		}
		public void OnWarningSendFriendRequest(){
			_friendmenuData.SetMaskDisp(false);
			SceneFriendMenu mansmenu = GameObject.Find("FriendMenu").GetComponent<SceneFriendMenu>();
			// Both send-request handlers set root_id to 5 before closing; no other handler here
			// changes root_id.
			mansmenu.root_id = 5;
			mansmenu.WarningDisp(false,"WarningSendFriendRequest",string.Empty);
		}
		/// <summary>
		/// リクエスト送信エラーメッセージアニメーションフィニッシュ
		/// </summary>
		public void OnWarningSendFriendRequestErrorAnim(){
			TweenScale tween = _friendmenuData.SetBtnClickAnime(gameObject);
			EventDelegate.Set(tween.onFinished,OnWarningSendFriendRequestError);
		}
		public void OnWarningSendFriendRequestError(){
			_friendmenuData.SetMaskDisp(false);
			SceneFriendMenu mansmenu = GameObject.Find("FriendMenu").GetComponent<SceneFriendMenu>();
			mansmenu.root_id = 5;
			mansmenu.WarningDisp(false,"WarningSendFriendRequestError",string.Empty);
		}
	}
}
