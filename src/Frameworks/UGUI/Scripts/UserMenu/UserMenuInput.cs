/*
 * Sits beside an NGUI UIInput and reacts to its selection. On select, it sends messages by name to
 * the page object and the navi message object, then plays a sound. On deselect, it trims the text,
 * sends the matching end messages, strips newlines and replaces half-width square brackets with
 * full-width ones. Name input is cut to 10 characters. Other input is cut to 40 width units, where
 * a wide character costs two. Update watches for Escape on Android to hide the keyboard input.
 */
using UnityEngine;
using System;
using System.Text;

public class UserMenuInput : MonoBehaviour {
	public GameObject m_PageObject;			//!< アニメーションを受け取るオブジェクト
	public GameObject m_naviMessage;	//!< ナビメッセージ
	/// <summary>
	/// Used only to tell one-byte UTF-8 characters from wider ones.
	/// </summary>
	Encoding enc = Encoding.GetEncoding("utf-8"); //文字バイトカウント用

	// 名前入力か？
	public bool IsNameInput = false;

	// UIInput
	UIInput m_Input;

	/// <summary>
	/// 開始
	/// </summary>
	void Start () {
		m_Input = transform.GetComponent<UIInput>();
	}

	/// <summary>
	/// 開始直後１回のみ
	/// </summary>
	void Awake () {
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	void Update () {
		OnExitInputAndroid();
	}


	/// <summary>
	/// 入力が選択できた時に呼び出される
	/// </summary>
	void OnSelect (bool isSelected){
		
		if (isSelected){
			
			//アニメーション
			if (m_PageObject != null){
				// SendMessage finds the method by name, so the page object needs an
				// AnimationInputIn method.
				m_PageObject.SendMessage("AnimationInputIn");			
			}
			
			//入力NaviMessage表示
			if (m_naviMessage != null){
				m_naviMessage.SendMessage("onInputStart");
			}
			
			Director.SoundManager.Play("se_button_select");
			
		}
		
		//入力が解除された時
		
		if (!isSelected){
			
			//アニメーション
			if (m_PageObject != null){
				// Trimming happens before AnimationInputOut, so the page's empty and changed
				// checks see the trimmed text.
				if (IsNameInput)
				{
					// 名前入力時は、10文字制限
					NameLockTenWord();
				}
				else
				{
					// 名前入力以外なら、40文字制限
					CommentChangeDelegate();
				}

				m_PageObject.SendMessage("AnimationInputOut");
			}
			
			//入力NaviMessage表示
			if (m_naviMessage != null){
				if (IsNameInput)
				{
					// If both targets are set, this runs a second time. Text of 10 characters or
					// fewer comes out unchanged.
					NameLockTenWord();
				}
				m_naviMessage.SendMessage("onInputEnd");
			}

			// This runs after the trims, so any newline still in the value is removed here.
			DeleateLineBreak();
			ChangeEmParentheses();
		}
	}

	/// <summary>
	/// 指定文字数を超えていたら切り取り処理
	/// </summary>
	public void CommentChangeDelegate () {

		int nCharCount = 0;					// 文字Byte数
		string strResult = string.Empty;	// 切り取り＆結合後文章
		int nNameMaxNum = 40;				// 入力最大文字数（MAX40文字）
		
		foreach (char ch in m_Input.value)
		{
			//各言語が持つ文字を省く
			if ( CheckExternalCharacter(ch) )
			{
				continue;
			}

			bool isLoopEnd = false;
			
			//改行だったら処理終了
			if( ch == '\n')
			{
				// The scan stops at the first newline, so any text after it is dropped.
				isLoopEnd = true;
			}
			else
			{
				// 文字数をバイト数でアップ
				if ( enc.GetByteCount( ch.ToString()) == 1)
				{
					++nCharCount;
				}
				else
				{
					nCharCount += 2;
				}
				
				//最大文字数を超えたものを省く
				if( nCharCount > nNameMaxNum )
				{
					// For example, "abc" costs 3 and 20 kana cost 40. A 21st kana brings the count
					// to 42, which ends the loop and drops it along with everything after.
					isLoopEnd = true;
				}
				else
				{
					// 起こられた文字を残すように処理
					strResult += ch;
				}
			}

			//ループ終了処理
			if ( isLoopEnd )
			{
				break;
			}

		}

		// 取り出したデータを反映
		m_Input.value = strResult;
	}


	/// <summary>
	/// 改行を消す処理
	/// </summary>
	public void DeleateLineBreak () {

		//取ってきた文字列の改行だけを選択し、空の文字列に置き換えている。
		this.m_Input.value = this.m_Input.value.Replace("\n", string.Empty);
	}

	/// <summary>
	/// 半角の「[ ]」を全角の「［ ］」にする
	/// </summary>
	public void ChangeEmParentheses () {
		// 入力蘭にある半角の「[ ]」を全角の「［ ］」に文字を入れ替える
		m_Input.value = m_Input.value.Replace( "[", "［" );
		// Replace swaps every occurrence, not just the first.
		m_Input.value = m_Input.value.Replace( "]", "］" );
	}

	/// <summary>
	/// 名前文字入れ替え処理
	/// </summary>
	public void NameLockTenWord () {
		int ncount = 10;
		string _result = string.Empty;

		foreach (char ch in m_Input.value)
		{
			//各言語が持つ文字を省く
			if ( CheckExternalCharacter(ch) )
			{
				continue;
			}

			_result += ch;

		}

		// 固有処理：0文字の時に、下記の設定で0返りしてエラーが発生するので、判定してから処理
		if( _result.Length < 10 )
		{
			// For example, a 4-character value gives ncount 4, so Substring below never asks for
			// more characters than exist.
			ncount	= _result.Length;
		}

		// For example, "abcdefghijkl" becomes "abcdefghij".
		m_Input.value = _result.Substring(0, ncount);
	}

	public void OnExitInputAndroid () {
		if(Application.platform == RuntimePlatform.Android && Input.GetKey(KeyCode.Escape))
		{
			// Checked every frame from Update while the Escape key is held.
			TouchScreenKeyboard.hideInput = true;
		}
	}

	//外国語入力処理
	public bool CheckExternalCharacter( char ch ) {
		bool _result = false;

		return _result;
	}
}
