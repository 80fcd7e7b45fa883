/*
 * Wraps a NaviMessageBox. ApplyEnter and ApplyLeave toggle the GameObject and report whether its
 * state changed. ApplyModifyPage fills the box from a page and resets Result to Yield, and
 * OnDecide and OnCancel set the answer that callers poll.
 */
using UnityEngine;

// ナビゲーターのメッセージボックス (NaviMessageBox) を出し入れし、ページを表示して回答を待つ
public class NaviDialog : MonoBehaviour {
	public enum Results {
		Yield,		// 回答待ち
		Decide,
		Cancel,
	}

	[SerializeField]
	private NaviMessageBox _messageBox;

	/// <summary>
	/// The arguments are kept until replaced, so values set once apply to every later page.
	/// </summary>
	private string[] _messageArgs = new string[0];
	private bool _entered = false;

	public Results Result { get; private set; }

	// 入力した名前
	public string InputName { get { return _messageBox.InputName; } }

	// ページの書式に埋める値
	public void SetMessageArgs(params string[] args) {
		_messageArgs = args;
	}

	// 出す (出ていなかったときtrue)
	public bool ApplyEnter() {
		// _entered is tracked apart from activeSelf, so an object activated elsewhere still counts
		// as not entered.
		if(_entered) {
			return false;
		}
		_entered = true;
		gameObject.SetActive(true);
		return true;
	}

	// しまう (出ていたときtrue)
	public bool ApplyLeave() {
		if(!_entered) {
			return false;
		}
		_entered = false;
		gameObject.SetActive(false);
		return true;
	}

	// ページを表示して回答を待つ
	public void ApplyModifyPage(NaviMessageBox.Page page) {
		Result = Results.Yield;
		_messageBox.Style = page.Style;
		// An empty PictureId keeps whatever picture the box already shows.
		if(!string.IsNullOrEmpty(page.PictureId)) {
			_messageBox.Picture = page.PictureId;
		}
		_messageBox.Text = Localized.TextFormat(page.TextId, _messageArgs);
		_messageBox.DecideText = page.DecideText;
		_messageBox.CancelText = page.CancelText;
	}

	// 決定 (ボタン、またはボタンのないページで画面をタップ)
	public void OnDecide() {
		Result = Results.Decide;
	}

	// キャンセル
	public void OnCancel() {
		Result = Results.Cancel;
	}
}
