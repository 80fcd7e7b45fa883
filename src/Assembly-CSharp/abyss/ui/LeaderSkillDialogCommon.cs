/*
 * Shows a modal dialog holding a leader skill's title and text. It sizes its background to fit the
 * text and animates in and out with scale tweens on the base object. Setting the size or text
 * properties raises a dirty flag; Update calls DialogUpdate every frame, which lays the dialog out
 * only while that flag is set and then clears it. Open forces a layout and disables the base
 * button until the open tween ends. Close plays the second tween, whose finish handler destroys
 * whatever DestroyObj holds.
 */
using UnityEngine;
using System.Collections.Generic;

public class LeaderSkillDialogCommon : MonoBehaviour
{
	// カラー
	[SerializeField]
	private Color _maskColor = new Color(0f, 0f, 0f, 0.7f);

	// ベース背景
	[SerializeField]
	private GameObject _goBase;

	// タイトル背景
	[SerializeField]
	private GameObject _goTitle;

	// タイトル
	[SerializeField]
	private UILabel _titleLabel;

	// メッセージ
	[SerializeField]
	private UILabel _message;

	//ベース背景幅
	[SerializeField]
	[Range(256, 8192)]
	private int _width = 512;
	//ベース背景高さ
	[SerializeField]
	[Range(256, 8192)]
	private int _height = 320;

	private string _leadarSkillTitle = string.Empty;
	private string _leadarSkillText = string.Empty;

	/// <summary>
	/// Filled from the TweenScale components on _goBase the first time Tweens is read. Open picks
	/// the one with tweenGroup 0 and Close the one with tweenGroup 1; if the base has none, the
	/// lookup repeats on every read.
	/// </summary>
	private List<TweenScale> _tweens = new List<TweenScale>();
	private List<TweenScale> Tweens
	{
		get
		{
			if (_tweens.Count <= 0) {
				TweenScale[] tss = _goBase.GetComponents<TweenScale>();
				_tweens.AddRange(tss);
			}
			return _tweens;
		}
	}

	// コライダー
	[SerializeField]
	private GameObject _collider;

	private GameObject _destroyObj = null;

	private string _seButtonSelect = "se_button_select";
	/// <summary>
	/// Starts true so the first Update lays the dialog out even if no property was set.
	/// </summary>
	private bool _invalidate = true;

	public Color MaskColor
	{
		get { return _maskColor; }
		set
		{
			_maskColor = value;
			// Also pushes the colour onto the collider's MonsterFadeBg, if present, so the
			// backdrop follows this value.
			MonsterFadeBg color = _collider.GetComponent<MonsterFadeBg>();
			if (color != null) {
				color.BaseColor = value;
			}
		}
	}

	public int Width
	{
		get { return _width; }
		set { _invalidate = (_width != value); _width = value; }
	}
	public int Height
	{
		get { return _height; }
		set { _invalidate = (_height != value); _height = value; }
	}

	public string LeadarSkillTitle
	{
		get { return _leadarSkillTitle; }
		set { _invalidate = (_leadarSkillTitle != value); _leadarSkillTitle = value; }
	}

	public string LeadarSkillText
	{
		get { return _leadarSkillText; }
		set { _invalidate = (_leadarSkillText != value); _leadarSkillText = value; }
	}

	// 破棄オブジェクト保持用
	public GameObject DestroyObj
	{
		get { return _destroyObj; }
		set { _destroyObj = value; }
	}

	void Start()
	{
		// Colliderの大きさ設定
		if (_collider != null) {
			BoxCollider bc = _collider.GetComponent<BoxCollider>();
			bc.size = new Vector3((Director.UIWidth * 1.5f), (Director.UIHeight * 1.5f), 1f);
		}
		if (_goBase != null) {
			BoxCollider bc = _goBase.GetComponent<BoxCollider>();
			bc.size = new Vector3((Director.UIWidth * 1.5f), (Director.UIHeight * 1.5f), 1f);
		}

		MaskColor = _maskColor;
	}

	void Update()
	{
		DialogUpdate();
	}

	/// <summary>
	/// ダイアログ更新処理
	/// </summary>
	public void Invalidate()
	{
		this._invalidate = true;
	}

	/// <summary>
	/// ダイアログ更新処理
	/// </summary>
	public void DialogUpdate()
	{
		if (!_invalidate) return;

		string title = _leadarSkillTitle;
		string message = _leadarSkillText;

		// ベース背景
		GameObject data = _goBase;
		UISprite sprite = data.GetComponent<UISprite>();
		UIWidget wiget = sprite.GetComponent<UIWidget>();
		// The rules below only raise _width and _height, so a later, shorter text keeps the larger
		// size. An empty message skips sizing entirely.
		if (!string.IsNullOrEmpty(message))    //テキストが空じゃないか
		{
			int pos = message.IndexOf("\n");     //改行があるか
			if (pos == -1)      //改行がない
			{
				// Single line: 24 units per character plus 80 padding, e.g. 10 characters give
				// 320, which leaves a width of 512 unchanged.
				pos = message.Length * 24 + 80;

				if (_width <= pos)
				{
					_width = pos;
				}
			}
			else     //改行がある
			{
				int width = 0, n = 0;
				// width ends as the offset just past the last newline, and n counts newlines not
				// at the very end. For "ab\ncd\nef", newlines at 2 and 5 give width 6 and n 2, so
				// the width rule needs 6*24+80 = 224 and the height rule 2*24+128 = 176.
				while (pos >= 0)
				{
					int width2 = pos + "\n".Length;
					if (width < width2)
					{
						width = width2;
					}

					if (width2 < message.Length)
					{
						pos = message.IndexOf("\n", width2);
						n ++;
					}
					else
					{
						break;
					}
				}

				pos = width * 24 + 80;

				if (_width <= pos)
				{
					_width = pos;
				}

				pos = n * 24 + 128;

				if (_height <= pos)
				{
					_height = pos;
				}
			}

			//初期設定の値より大きくならないように
			int maxWidth = (int)(Director.UIWidth * 0.8f);
			int maxHeight = (int)(Director.UIHeight * 0.8f);

			if (_width >= maxWidth)
			{
				_width = maxWidth;
			}
			if (_height >= maxHeight)
			{
				_height = maxHeight;
			}
		}

		// ベース背景
		wiget.width = _width;
		wiget.height = _height;

		var pos2 = Vector3.zero;

		// タイトル
		data = _goTitle;
		pos2 = data.transform.localPosition;
		pos2.y = _height * 0.5f - 20f;
		data.transform.localPosition = pos2;
		sprite = data.GetComponent<UISprite>();
		wiget = sprite.GetComponent<UIWidget>();
		wiget.width = _width;
		_titleLabel.text = title;

		// メッセージ
		_message.text = message;

		wiget = _message.GetComponent<UIWidget>();
		// Subtracts the same 80 and 128 padding the sizing rules added, e.g. a 512×320 base leaves
		// 432×192 for text.
		wiget.width = _width - 80;
		wiget.height = _height - 128;

		this._invalidate = false;
	}

	public void Open()
	{
		Invalidate();
		DialogUpdate();
		_goBase.transform.localScale = Vector3.one;        //大きさ初期化
		// Re-enabled by OnTweenOpenFinished once the open tween ends.
		_goBase.GetComponent<UIButton>().enabled = false;  //ドラッグ禁止	
		this.gameObject.SetActive(true);

		// ベース背景アニメーション
		TweenScale scale = Tweens.Find(item => item.tweenGroup == 0);
		scale.enabled = true;
		scale.ResetToBeginning();
	}

	public void Close()
	{
		// ベース背景アニメーション
		TweenScale scale = Tweens.Find(item => item.tweenGroup == 1);
		scale.enabled = true;
		scale.ResetToBeginning();
	}

	public void OnYesBtnClick()
	{
		Director.SoundManager.Play(_seButtonSelect, 1f, 1f);
		Close();
	}

	public void OnTweenOpenFinished()
	{
		_goBase.GetComponent<UIButton>().enabled = true;
	}

	public void OnTweenCloseFinished()
	{
		if (_destroyObj != null) {
			// LeaderSkillDialogIconInfo sets DestroyObj to the dialog instance itself, so
			// finishing the close tween removes the dialog. The reference is cleared so a second
			// call does nothing.
			GameObject.DestroyImmediate(_destroyObj, true);
			_destroyObj = null;
		}
	}
}
