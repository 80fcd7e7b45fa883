/*
 * Drives a modal navigation message box: a Page bundles a style, optional picture id, text id and
 * localized button captions, and assigning Style lays out the frame, label and picture for that
 * style. The same assignment sets the background mask's dimming and decides which of the cancel,
 * decide and name-input widgets are shown. For the name-input style, onInputStart and onInputEnd
 * toggle the "no name" placeholder and keep the decide button hidden while the entered name is
 * empty.
 */
using UnityEngine;

public class NaviMessageBox : MonoBehaviour {
	public enum Styles {
		None = 0,
		Type01 = 1,
		Type02 = 2,
		Type04 = 3,
		Type05 = 4,
		Type06 = 5,
		Type07 = 6, 
		Max
	}

	public class Page {
		/// <summary>
		/// Captions are resolved now through Localized.Text, while TextId is kept unresolved as
		/// given; PictureId is left empty because this form has no picture.
		/// </summary>
		public Page(Styles style, string textId, string decideId="UI_OK", string cancelId="UI_CANCEL") {
			Style = style;
			PictureId = string.Empty;
			TextId = textId;
			DecideText = Localized.Text(decideId);
			CancelText = Localized.Text(cancelId);
		}
		
		public Page(string pictureId, string textId, bool opaque=true
		          , string decideId = "UI_OK", string cancelId = "UI_CANCEL") {
			// Type06 gets a half-transparent black mask (alpha 0.5) in SetStyle_, Type07 leaves
			// the mask alpha at 0, so "opaque" selects a dimmed background.
			Style = opaque ? Styles.Type06 : Styles.Type07;
			PictureId = pictureId;
			TextId = textId;
			DecideText = Localized.Text(decideId);
			CancelText = Localized.Text(cancelId);
		}

		public Styles Style {get; set;}
		public string PictureId {get; set;}
		public string TextId {get;set;}
		public string DecideText {get;set;}
		public string CancelText {get;set;}
	}
	
	[SerializeField]
	private UISprite _uiMaskSprite;
	[SerializeField]
	private UIWidget _frame;
	[SerializeField]
	private UI2DSprite _picture;
	[SerializeField]
	private UILabel _label;
	[SerializeField]
	private UIButton _cancelButton;
	[SerializeField]
	private UILabel _cancelLabel;
	[SerializeField]
	private UIButton _decideButton;
	[SerializeField]
	private UILabel _decideLabel;
	[SerializeField]
	private UIInput _inputName; // 名前の入力ボックス
	[SerializeField]
	private GameObject _noNameWord; // NoNameの文字

	/// <summary>
	/// Starts as None so that the first assignment of any real style passes the equality check in
	/// SetStyle_ and performs a full layout.
	/// </summary>
	private Styles _style = Styles.None;
	public Styles Style {
		get { return _style; }
		set {SetStyle_(value);}
	}
	public string Picture {
		set {
			// If the lookup returns null the previous sprite and size stay in place; otherwise the
			// widget takes the sprite rect size, truncated to whole pixels.
			Sprite sprite = Director.TutorialResource.GetResource<Sprite>(value);
			if(sprite != null) {
				_picture.sprite2D = sprite;
				_picture.width = (int)sprite.rect.size.x;
				_picture.height = (int)sprite.rect.size.y;
			}
		}
	}
	public string Text {set {_label.text = value;}}
	public string CancelText {set {_cancelLabel.text = value;}}
	public string DecideText {set {_decideLabel.text = value;}}

	// 入力した名前を返します
	public string InputName { get{ return _inputName.value; } }

	/// <summary>ユーザーが入力をやめたとき</summary>
	public void onInputEnd()
	{
		// An empty name hides the decide button, so the dialog cannot be confirmed without a name.
		if (_inputName.value != string.Empty) {
			_noNameWord.SetActive (false);
			_inputName.label.gameObject.SetActive (true);
			_decideButton.gameObject.SetActive (true);
		} else {
			_inputName.label.gameObject.SetActive (false);
			_noNameWord.SetActive (true);
			_decideButton.gameObject.SetActive (false);
		}
	}

	/// <summary>いずれかを押して入力が始まったとき</summary>
	public void onInputStart()
	{
		_noNameWord.SetActive (false);
		_inputName.label.gameObject.SetActive (true);
		// The decide button stays hidden for the whole time the user is typing and reappears only
		// through onInputEnd.
		_decideButton.gameObject.SetActive (false); // 通信厨防止
	}
	
	void SetStyle_(Styles value) {
		// Reassigning the current style does nothing, so the placeholder check for Type04 is not
		// rerun by setting the same style again.
		if(_style == value) {
			return;
		}
		
		_style = value;
		// These defaults hold for any style without its own branch (None, Max): no dimming and
		// both buttons hidden.
		float maskAlpha = 0f;
		bool cancelActive = false;
		bool decideActive = false;
		if(_style == Styles.Type01) {
			_frame.transform.localPosition = new Vector3(-184.0f, -26.0f, 0.0f);
			_frame.SetDimensions(528, 296);
			_label.transform.localPosition = new Vector3(-188.0f, -26.0f, 0.0f);
			_label.SetDimensions(408, 168);
		}
		else if(_style == Styles.Type02) {
			_frame.transform.localPosition = new Vector3(-184.0f, -26.0f, 0.0f);
			_frame.SetDimensions(528, 296);
			_label.transform.localPosition = new Vector3(-188.0f, -26.0f, 0.0f);
			_label.SetDimensions(408, 168);
			maskAlpha = 0.5f;
		}
		else if(_style == Styles.Type04) {
			_frame.transform.localPosition = new Vector3(-184.0f, -26.0f, 0.0f);
			_frame.SetDimensions(528, 296);
			_label.transform.localPosition = new Vector3(-184.0f, 24.0f, 0.0f);
			_label.SetDimensions(408, 64);

			// 入力されている文字によって文字のアクティブを変える
			if (_inputName.value == string.Empty) {
				_noNameWord.SetActive (true);
				_inputName.label.gameObject.SetActive (false);
				decideActive = false;
			} else {
				_inputName.label.gameObject.SetActive (true);
				_noNameWord.SetActive (false);
				decideActive = true;
			}

			maskAlpha = 0.5f;
		}
		else if (_style == Styles.Type05)
		{
			_frame.transform.localPosition = new Vector3 (-184f, -26f, 0f);
			_frame.SetDimensions (528, 296);
			_label.transform.localPosition = new Vector3 (-184f, -24f, 0f);
			_label.SetDimensions (408, 168);
			maskAlpha = 0.5f;
			cancelActive = true;
			decideActive = true;
			// Only this style switches off the decide button's TweenScale; other styles leave the
			// component as it is.
			_decideButton.transform.GetComponent<TweenScale> ().enabled = false;
		}
		else if(_style == Styles.Type06) {
			_frame.transform.localPosition = new Vector3(-182.0f, -28.0f, 0.0f);
			_frame.SetDimensions(525, 393);
			_picture.transform.localPosition = new Vector3(-184.0f, 41.0f, 0.0f);
			_label.transform.localPosition = new Vector3(-182.0f, -148.0f, 0.0f);
			_label.SetDimensions(471, 96);
			maskAlpha = 0.5f;
		}
		else if(_style == Styles.Type07) {
			_frame.transform.localPosition = new Vector3(-182.0f, -28.0f, 0.0f);
			_frame.SetDimensions(525, 393);
			_picture.transform.localPosition = new Vector3(-184.0f, 41.0f, 0.0f);
			_label.transform.localPosition = new Vector3(-182.0f, -148.0f, 0.0f);
			_label.SetDimensions(471, 96);
		}
		_uiMaskSprite.color = new Color(0.0f, 0.0f, 0.0f, maskAlpha);
		// The picture appears only for the two picture styles and the input box only for Type04,
		// whatever the earlier branches did.
		_picture.gameObject.SetActive(_style == Styles.Type06 || _style == Styles.Type07);
		_inputName.gameObject.SetActive(_style == Styles.Type04);
		_cancelButton.gameObject.SetActive(cancelActive);
		_decideButton.gameObject.SetActive(decideActive);
		
		var localPosition = _decideButton.transform.localPosition;
		localPosition.x = -76.0f;
		// With both buttons shown (Type05) decide sits at x = -76 beside cancel; for Type04, or
		// when decide is the only button, it moves to x = -180, the same x as the frame's centre
		// region.
		if(_style == Styles.Type04 || (!cancelActive && decideActive)) {
			localPosition.x = -180.0f;
		}
		_decideButton.transform.localPosition = localPosition;
	}
}
