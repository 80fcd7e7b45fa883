/*
 * Square-selection, button and state-query part of the bingo card. selectedSquare highlights one
 * square by matching the object name Square{n} and shows that square's condition.
 * setButtonCollider turns input on or off for the squares and the buttons together, and
 * setupButtonNormal lays out the buttons for the normal bingo view. The change and log buttons are
 * enabled only when a bingo to switch to exists or log entries exist, and both button routines
 * finish with updateButtonColor.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Pluto.Model;

public partial class BingoCardCommon
{
	// ビンゴカードのマス目・ボタン操作と状態問い合わせ (card's square buttons and state queries piece)

	#region member variables(Square)

	/// <summary>選択中のマス番号 (0 は未選択)</summary>
	private int _selectedSquareNumber = 0;

	#endregion

	#region property(State)

	/// <summary>
	/// IsIdleプロパティ
	/// smIdle が動いていて，次の状態が予約されていない時だけ true
	/// (読み込み中は nowState が null なので false)
	/// </summary>
	public bool IsIdle {
		get { return isState("Idle") && isNextState("None"); }
	}

	/// <summary>
	/// IsOpenプロパティ
	/// Open() で true，smClose で非表示にした時に false
	/// </summary>
	public bool IsOpen {
		get { return _enabled; }
	}

	/// <summary>
	/// IsEndLoadプロパティ
	/// リソース(AssetBundle)とビンゴ・イベント・モンスターの各リクエストが全て終わっているか
	/// </summary>
	public bool IsEndLoad {
		get { return _isLoadEnd && _bingoLoad && _eventLoad && _monsterListLoad; }
	}

	#endregion

	#region Square

	/// <summary>
	/// 指定番号のマスを選択状態にする (0 で全て解除)
	/// </summary>
	private void selectedSquare(int number)
	{
		// Numbers outside 0..Bingo.ConditionLength fall back to 0, which clears the selection. For
		// example, with ConditionLength 9, both 10 and -1 become 0.
		if (number < 0 || number > Bingo.ConditionLength)
		{
			number = 0;
		}
		_selectedSquareNumber = number;

		// Squares are found by GameObject name, so grid objects must be named Square1, Square2 and
		// so on for a selection to show.
		String wSelectName = String.Format("Square{0}", number.ToString());
		foreach (GameObject wObj in _gridObjList)
		{
			if (wObj == null)
			{
				continue;
			}
			// With number 0 no square matches, so every frame and highlight is switched off.
			bool wIsSelect = (number > 0 && wObj.name == wSelectName);
			Transform wFrame = wObj.transform.Find("Frame");
			Transform wSelected = wObj.transform.Find("Selected");
			if (wFrame != null)
			{
				wFrame.gameObject.SetActive(wIsSelect);
			}
			if (wSelected != null)
			{
				wSelected.gameObject.SetActive(wIsSelect);
			}
		}

		/// <summary>選択したマスの条件を表示する</summary>
		if (number > 0 && _currentBingo != null)
		{
			// Square numbers start at 1 while condition indexes start at 0, so square 3 shows
			// condition 2.
			setupConditionInfo(number - 1);
		}
	}

	/// <summary>
	/// カード上のボタンの入力(コライダー)を一括で切り替える
	/// </summary>
	private void setButtonCollider(bool enable)
	{
		/// <summary>マス目</summary>
		foreach (GameObject wObj in _gridObjList)
		{
			if (wObj == null)
			{
				continue;
			}
			BoxCollider wCollider = wObj.GetComponent<BoxCollider>();
			if (wCollider != null)
			{
				wCollider.enabled = enable;
			}
		}

		/// <summary>開始ボタン</summary>
		BoxCollider wActivate = _activateBtn.GetComponent<BoxCollider>();
		if (wActivate != null)
		{
			wActivate.enabled = enable;
		}

		/// <summary>閉じる・戻る・交換・履歴ボタン (有効にする時は押せる条件を満たすものだけ)</summary>
		_closeBtn.GetComponent<UIButton>().isEnabled = enable;
		_returnBtn.GetComponent<UIButton>().isEnabled = enable;
		// Enabling does not force the change and log buttons on: they stay disabled unless a bingo
		// to switch to exists or the log list is not empty.
		_changeBtn.GetComponent<UIButton>().isEnabled = enable && isEnableChangeButton();
		_logBtn.GetComponent<UIButton>().isEnabled = enable && (_logObjList.Count > 0);
		updateButtonColor();
	}

	/// <summary>
	/// 通常ビンゴ表示時のボタン設定
	/// </summary>
	private void setupButtonNormal()
	{
		_closeBtn.gameObject.SetActive(true);
		_changeBtn.gameObject.SetActive(true);
		// Expects an Icon child with a UISprite; MakePixelPerfect resizes it to the new sprite.
		UISprite wIcon = _changeBtn.Find("Icon").GetComponent<UISprite>();
		wIcon.spriteName = "btn_normal_select";
		wIcon.MakePixelPerfect();
		_changeBtn.GetComponent<UIButton>().isEnabled = isEnableChangeButton();
		_logBtn.gameObject.SetActive(true);
		_logBtn.GetComponent<UIButton>().isEnabled = (_logObjList.Count > 0);
		// The normal view hides the time-limit frame and the return button.
		_timeLimitFrame.gameObject.SetActive(false);
		_returnBtn.gameObject.SetActive(false);
		updateButtonColor();
	}

	/// <summary>
	/// 交換ボタンが押せるか (交換先のビンゴが存在するか)
	/// </summary>
	private bool isEnableChangeButton()
	{
		// From an event bingo, switching needs a normal bingo; from any other type, it needs an
		// event bingo that isEventEnabled also allows.
		if (CurrentBingoType == gv.BingoType.Event)
		{
			return (_normalBingo != null);
		}
		return (_eventBingo != null && isEventEnabled());
	}

	#endregion
}
