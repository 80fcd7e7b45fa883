/*
 * Shows a yes/no dialog. Callers set Id, MessageArgs, the button flags and the labels, or a
 * one-shot custom title and message, then call Open. Open resets Result, activates the object and
 * applies the settings to the labels, buttons and the "Base" frame through DialogUpdate. A click
 * on either button goes through Close_, which stores the answer in Result, hides the dialog and,
 * if SignalObject is set, sends it "OnYesClick" or "OnNoClick". Callers can poll Result until it
 * is no longer None, or wait for that message.
 */
using UnityEngine;
using System.Collections.Generic;

// 共通ダイアログ: Id のメッセージ (Localization) と はい/いいえ ボタン
public class DialogCommon : MonoBehaviour
{
	public enum Results
	{
		None,	// 未回答
		Yes,
		No,
	}

	// タイトル
	[SerializeField]
	private UILabel _titleLabel;

	// メッセージ
	[SerializeField]
	private UILabel _messageLabel;

	// はい/いいえ ボタンとそのラベル
	[SerializeField]
	private UIButton _yesButton;
	[SerializeField]
	private UILabel _yesLabel;
	[SerializeField]
	private UIButton _noButton;
	[SerializeField]
	private UILabel _noLabel;

	private string _customTitle = null;
	private string _customMessage = null;

	// メッセージのID
	public string Id { get; set; }

	// メッセージのY位置
	public float MessageYPivot { get; set; }

	public bool YesBtnDisp { get; set; }
	public bool NoBtnDisp { get; set; }

	// ボタンのラベルのID
	public string YesBtnLabel { get; set; }
	public string NoBtnLabel { get; set; }

	public Results Result { get; private set; }

	// メッセージの書式に埋める値
	public List<string> MessageArgs { get; set; }

	// 幅と高さ (0なら Base の大きさのまま)
	public int Width { get; set; }
	public int Height { get; set; }

	// 閉じたときに結果 (OnYesClick / OnNoClick) を知らせる先
	public GameObject SignalObject { get; set; }

	/// <summary>
	/// Defaults show both buttons with the UI_YES / UI_NO labels and an empty argument list, so
	/// DialogUpdate can call MessageArgs.ToArray even when SetMessageArgs was never called.
	/// </summary>
	public DialogCommon()
	{
		Id = string.Empty;
		YesBtnDisp = true;
		NoBtnDisp = true;
		YesBtnLabel = "UI_YES";
		NoBtnLabel = "UI_NO";
		MessageArgs = new List<string>();
	}

	// メッセージの書式に埋める値
	public void SetMessageArgs(params string[] args)
	{
		// Copies the arguments into a fresh list, so later changes to the caller's array do not
		// reach the dialog.
		MessageArgs = new List<string>(args);
	}

	// Id によらないタイトルとメッセージ
	public void SetCustomTitleAndMessage(string title, string message)
	{
		_customTitle = title;
		_customMessage = message;
	}

	// 開く (回答を待つ)
	public void Open()
	{
		Result = Results.None;
		gameObject.SetActive(true);
		DialogUpdate();
		// The custom texts are cleared right after they are shown, so they last for this one Open;
		// a later DialogUpdate shows an empty title and the Id message again.
		_customTitle = null;
		_customMessage = null;
	}

	// 表示を Id・書式の値・ボタンの設定に合わせる
	public void DialogUpdate()
	{
		if (_titleLabel != null) {
			_titleLabel.text = _customTitle ?? string.Empty;
		}
		if (_messageLabel != null) {
			// With no custom message the Id text is looked up and formatted with MessageArgs; only
			// the label's Y moves, while X and Z stay as they were.
			_messageLabel.text = _customMessage ?? Localized.TextFormat(Id, MessageArgs.ToArray());
			Vector3 position = _messageLabel.transform.localPosition;
			position.y = MessageYPivot;
			_messageLabel.transform.localPosition = position;
		}
		if (_yesButton != null) {
			_yesButton.gameObject.SetActive(YesBtnDisp);
		}
		if (_yesLabel != null) {
			_yesLabel.text = Localized.Text(YesBtnLabel);
		}
		if (_noButton != null) {
			_noButton.gameObject.SetActive(NoBtnDisp);
		}
		if (_noLabel != null) {
			_noLabel.text = Localized.Text(NoBtnLabel);
		}
		// A Width or Height of 0 or less leaves that side of the Base widget unchanged; nothing is
		// resized if there is no child named Base or it has no UIWidget.
		Transform frame = transform.Find("Base");
		UIWidget widget = frame != null ? frame.GetComponent<UIWidget>() : null;
		if (widget != null && Width > 0) {
			widget.width = Width;
		}
		if (widget != null && Height > 0) {
			widget.height = Height;
		}
	}

	// はいボタン
	public void OnYes()
	{
		Close_(Results.Yes);
	}

	// いいえボタン
	public void OnNo()
	{
		Close_(Results.No);
	}

	private void Close_(Results result)
	{
		Result = result;
		gameObject.SetActive(false);
		if (SignalObject != null) {
			// DontRequireReceiver means a SignalObject that has no such method gets no error.
			SignalObject.SendMessage(result == Results.Yes ? "OnYesClick" : "OnNoClick", null, SendMessageOptions.DontRequireReceiver);
		}
	}
}
