/*
 * Runs a button that opens a bingo card. Start finds or creates the card as a child of the button,
 * positions it and leaves the button disabled. Update waits until the card reports idle, enables
 * the button only if the card's IsFind is true, and from then on refreshes the button's sprite
 * every frame. A click plays the release tween and a sound and blocks input. When the tween
 * finishes, BingoBtnClickEnd restores input and opens the card.
 */
using UnityEngine;
using EventType = Constant.EventType;

public class
BingoBtnClick : MonoBehaviour
{
	[SerializeField] GameObject	_bingoObject;
	GameObject	_bingoObj;
	BingoCardCommon	_bingo = null;
	bool		_btnOn = false;
	UIButton	_button;
	int	phase = 0;
	bool		_enabled = true;

	string
	_seButtonDecide = "se_button_decide";

	public bool		Enabled {
		get { return _enabled; }
		set { _enabled = value; }
	}
	/// <summary>
	/// Input is refused while a click animation is pending, while disabled, or while the card
	/// itself is enabled.
	/// </summary>
	public bool		IsInput {
		get {
			if (_btnOn)		{ return false; }
			if (!_enabled)	{ return false; }
			if (_bingo != null && _bingo.Enabled) { return false; }
			return true;
		}
	}

	[SerializeField] GemShopBtnClick _gemShopBtn = null;

	void
	Start()
	{
		var	bingo = transform.FindChild(_bingoObject.name);
		if (bingo == null)	{
			_bingoObj = NGUITools.AddChild(gameObject, _bingoObject);
			_bingoObj.name = _bingoObject.name;
			_bingoObj.SetActive(false);
		}
		else	{ _bingoObj = bingo.gameObject; }

		// The negated offset cancels the button's own position, e.g. button at (200, -100) gives
		// card (-200, 100), which puts the card at the parent's origin if the button is unscaled
		// and unrotated.
		var	pos = gameObject.transform.localPosition;
		pos.x *= -1.0f;
		pos.y *= -1.0f;
		_bingoObj.transform.localPosition = pos;
		_bingoObj.SetActive(true);

		_bingo = _bingoObj.GetComponent<BingoCardCommon>();

		_button = gameObject.transform.GetComponent<UIButton>();
		updateButton();
		_button.isEnabled = false;
	}

	void
	Update()
	{
		// Phase 0 sets the enabled state once; phase 1 never changes it again.
		switch (phase)	{
		case 0:
			if (_bingo.IsIdle)	{
				_button.isEnabled = _bingo.IsFind;
				++phase;
			}
			break;
		case 1:
			updateButton();
			break;
		}
	}

	// ボタンの更新
	void
	updateButton()
	{
		if (Director.GameData.IsTutorial)	{
			_button.normalSprite = "icon_normalbingo";
			gameObject.transform.Find("NewEvent").gameObject.SetActive(false);
		}
		else if (UniqueComponent<gv>.Instance.IsEventBingo)	{
			_button.normalSprite = "icon_eventbingo";
			gameObject.transform.Find("NewEvent").gameObject.SetActive(UniqueComponent<gv>.Instance.IsNewEventBingo);
		}
		else	{
			_button.normalSprite = "icon_normalbingo";
			gameObject.transform.Find("NewEvent").gameObject.SetActive(false);
		}
	}

	public void
	OnBingoBtnClick()
	{
		if (Director.GameData.IsTutorial && !Director.GameData.IsTutorialBingoStart)	{
			return;
		}

		if (!IsInput){
			return;
		}

		if (_gemShopBtn != null && !_gemShopBtn.IsInput)	{
			return;
		}
		if (!Director.RequestEvent(EventType.BINGO)) { return; } // 今の画面からの移動を許されているか？

		// ボタンのアニメーション
		var tween = SetBtnClickAnime();
		tween.ResetToBeginning();
		tween.PlayForward();
		EventDelegate.Add(tween.onFinished, BingoBtnClickEnd);

		// SE
		Director.SoundManager.Play(_seButtonDecide, 1.0f, 1.0f);

		// アニメーション中は入力不可
		BoxCollider col = gameObject.transform.GetComponent<BoxCollider>();
		col.enabled = false;
		_btnOn = true;
	}

	void
	BingoBtnClickEnd()
	{
		// The _btnOn guard means only a finish that follows an accepted click opens the card.
		if (!_btnOn) { return; }
		_btnOn = false;

		BoxCollider col = gameObject.transform.GetComponent<BoxCollider>();
		col.enabled = true;

		_bingo.Open();
	}

	TweenScale
	SetBtnClickAnime()
	{
		TweenScale tween = GetComponent<TapReaction>().ReleaseTween;
		return tween;
	}
}
