/*
 * Button for rejecting all friend requests at once. A click runs the shared button tween from
 * FriendMenuData. When the tween finishes, the mask is cleared, the click sound plays and
 * SceneFriendMenu shows the reject-all confirmation warning.
 */
using UnityEngine;

namespace Pluto.Menu
{
	/// <summary>
	/// リクエスト一括拒否のボタンクリック時の処理などです
	/// </summary>
	public class FriendAllDeniedBtn : MonoBehaviour
	{
		/// <summary>
		/// フレンド情報のデータ
		/// </summary>
		private FriendMenuData _friendmenuData = null;
		/// <summary>
		/// ボタンクリックの効果音名
		/// </summary>
		[SerializeField]
		private string _seName = "";

		void Start()
		{
			// Looked up by object name in Start, so the FriendMenuData object must be in the scene
			// by then.
			_friendmenuData = GameObject.Find("FriendMenuData").GetComponent<FriendMenuData>();
		}

		void Update()
		{

		}

		/// <summary>
		/// リクエスト依頼　一括リジェクト確認ダイアログを出すためのアニメーションです
		/// </summary>
		public void DeniedAllRequestAnim()
		{
			TweenScale easeScale = _friendmenuData.SetBtnClickAnime(this.gameObject);
			EventDelegate.Add(easeScale.onFinished, DeniedAllRequest);
		}

		/// <summary>
		/// 実際にダイアログを表示するための処理
		/// </summary>
		public void DeniedAllRequest()
		{
			//クリック時のマスクを解除
			_friendmenuData.SetMaskDisp(false);

			//クリック時の効果音
			_friendmenuData.SePlay(_seName);

			//確認ダイアログを出す
			SceneFriendMenu _scenefriendmenu = GameObject.Find("FriendMenu").GetComponent<SceneFriendMenu>();
			_scenefriendmenu.WarningDisp(true, "WarningAllRequestRejectConfirm",string.Empty);
		}
	}
}
