/*
 * Positions a leader-skill icon and shows it only when the skill text is long enough. On tap it
 * plays a short bounce, then spawns a LeaderSkillDialogCommon filled with the title and text.
 * Property setters raise a dirty flag that IconUpdate, run from Start and every Update, acts on
 * once and then clears. Text length is measured in weighted units: multi-byte characters count 2,
 * single-byte ones count 1, and colour tags count nothing.
 */
using UnityEngine;

public class LeaderSkillDialogIconInfo : MonoBehaviour
{
	//ダイアログプレファブ
	[SerializeField]
	private GameObject _goDialog;
	[SerializeField]
	private GameObject _goRoot;

	// 座標
	[SerializeField]
	private Vector3 _iconPos = new Vector3 (0, 0, 0 );

	// リーダースキルテキスト
	[SerializeField]
	private string _leaderSkillText = string.Empty;
	// リーダースキルタイトルテキスト
	[SerializeField]
	private string _leaderSkillTitleText = string.Empty;
	// リーダースキル表示最大数
	[SerializeField]
	private int _leaderSkillMaxDispNum = 85;
	// リーダースキル表示最大行数
	private int _leaderSkillMaxLine = 2;

	private string _seButtonSelect = "se_button_select";
	private bool _invalidate = true;

	public Vector3 IconPos
	{
		get { return _iconPos; }
		set { _invalidate = (_iconPos != value); _iconPos = value; }
	}

	public string LeaderSkillText
	{
		get { return _leaderSkillText; }
		set { _invalidate = (_leaderSkillText != value); _leaderSkillText = value; }
	}

	public string LeaderSkillTitleText
	{
		get { return _leaderSkillTitleText; }
		set { _invalidate = (_leaderSkillTitleText != value); _leaderSkillTitleText = value; }
	}

	public int LeaderSkillMaxDispNum
	{
		get { return _leaderSkillMaxDispNum; }
		set { _invalidate = (_leaderSkillMaxDispNum != value); _leaderSkillMaxDispNum = value; }
	}

	public int LeaderSkillMaxLine
	{
		get { return _leaderSkillMaxLine; }
		set { _invalidate = (_leaderSkillMaxLine != value); _leaderSkillMaxLine = value; }
	}

	// 親とRootオブジェクト保持用
	public GameObject GoRoot
	{
		get { return _goRoot; }
		set { _goRoot = value; }
	}

	// Use this for initialization
	void Start()
	{
		IconUpdate();
	}

	// Update is called once per frame
	void Update()
	{
		IconUpdate();
	}

	/// <summary>
	/// アイコン更新処理
	/// </summary>
	public void Invalidate()
	{
		this._invalidate = true;
	}

	/// <summary>
	/// アイコン更新処理
	/// </summary>
	public void IconUpdate()
	{
		if (!_invalidate) return;

		// 親アイコン
		this.transform.localPosition = _iconPos;

		// リーダースキルダイアログ設定
		IconDisp();

		this._invalidate = false;
	}

	/// <summary>
	/// アイコン用情報設定
	/// </summary>
	public void IconDisp()
	{
		// リーダースキルIconに表示可能な文字かどか
		int work = GetLeaderSkillTextPart(_leaderSkillText, _leaderSkillMaxDispNum, _leaderSkillMaxLine);

		// 表示最大数を超えているので表示する
		if ((_leaderSkillMaxDispNum > 0) &&                                                 // 最大表示数が0以上
		    (work > 0) &&                                                                   // リーダースキルテキストが0以上
		    (_leaderSkillMaxDispNum <= work)) {                                             // 表示最大数を超えていないか
			// Shown only when the weighted length reaches _leaderSkillMaxDispNum. With the default
			// 85, 42 kana (84 units) keep the icon hidden, while 43 kana (86 units) show it.
			this.gameObject.SetActive(true);
		}
		else {
			this.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// リーダースキルIcon押下
	/// </summary>
	public void OnLeaderSkillIcon()
	{
		// アニメーション生成
		TweenScale tws = TweenScale.Begin(this.gameObject, 0.3f, Vector3.one);

		tws.from = new Vector3(0.9f, 0.9f, 1f);
		tws.method = UITweener.Method.EaseIn;
		tws.ResetToBeginning();
		tws.PlayForward();
		
		// EventDelegate.Set replaces rather than adds the handler, so the reused tween never
		// collects duplicate callbacks.
		EventDelegate.Set(tws.onFinished, this.LeaderSkillIconEnd);

		// SE
		Director.SoundManager.Play(_seButtonSelect, 1f, 1f);
	}

	/// <summary>
	/// リーダースキルダイアログ生成
	/// </summary>
	private void LeaderSkillIconEnd()
	{
		GameObject gameObj = GameObject.Instantiate(_goDialog) as GameObject;

		// The first UIRoot found is cached in _goRoot for later taps. If none exists, the method
		// returns before parenting or filling the new instance.
		if (_goRoot == null) {
			GameObject work = null;
			foreach (GameObject a in GameObject.FindObjectsOfType(typeof(GameObject))) {
				if (a.GetComponent<UIRoot>() != null) {
					work = a;
					break;
				}
			}
			if (work == null) {
				return;
			}
			_goRoot = work;
		}
		// ダイアログをクエスト初期画面に出力する
		gameObj.transform.parent = _goRoot.transform;
		LeaderSkillDialogCommon dialog = gameObj.GetComponent<LeaderSkillDialogCommon>();
		dialog.DestroyObj = gameObj;
		// Setting title and text marks the dialog dirty, so its own Update lays it out.
		dialog.LeadarSkillTitle = this._leaderSkillTitleText;
		dialog.LeadarSkillText = this._leaderSkillText;
	}

	/// <summary>
	/// リーダースキルIconに表示する文字数
	/// </summary>
	/// <param name="text">チェックするテキスト</param>
	/// <param name="max">一行に表示する最大数</param>
	/// <param name="line">行数</param>
	/// <returns>文字数</returns>
	public int GetLeaderSkillTextPart(string text , int max , int line)
	{
		//リーダスキルに表示されるテキストの長さ
		int byteCnt = 0;

		//ひとつずつ文字列チェック
		for (int i = 0; i < text.Length; i++)
		{
			string newText = text.Substring(i, 1);

			//[FFFFFF]の場合スルー
			if (newText[0] == '[')
			{
				// Colour tags are skipped. A ']' seven places after '[' marks an eight-character
				// tag such as [FFFFFF], and a ']' two places after marks a three-character one
				// such as [-]. Positions past the end read as a space and never match.
				string newText2 = (i + 7 < text.Length) ? text.Substring(i + 7, 1) : " ";
				if (newText2[0] == ']')      //最後の文字列が「]」なら7つ飛ばす
				{
					i +=7;      //7スルー
					continue;
				}

				newText2 = (i + 2 < text.Length) ? text.Substring(i + 2, 1) : " ";
				if (newText2[0] == ']')      //最後の文字列が「]」なら2つ飛ばす
				{
					i +=2;      //2スルー
					continue;
				}
			}

			//１．０文字列で2byteになる場合を判定
			if (System.Text.Encoding.UTF8.GetByteCount(newText) > 1)
			{
				// Characters whose UTF-8 form exceeds one byte count 2, e.g. "Aあ" totals 3.
				byteCnt += 2;
			}
			else
			{
				byteCnt += 1;
			}
		}

		return byteCnt;
	}

	/// <summary>
	/// リーダースキルIconに表示する文字数
	/// </summary>
	/// <param name="text">チェックするテキスト</param>
	/// <param name="max">一行に表示する最大数</param>
	/// <returns>文字数</returns>
	public int GetLeaderSkillTextPartNum(string text , int max)
	{
		//リーダスキルに表示されるテキストの長さ
		int byteCnt = 0;
		// retNum counts characters to keep, tags included, while byteCnt tracks weighted width
		// against max.
		int retNum = 0;

		//ひとつずつ文字列チェック
		for (int i = 0; i < text.Length; i++)
		{
			string newText = text.Substring(i, 1);

			//[FFFFFF]の場合スルー
			if (newText[0] == '[')
			{
				string newText2 = (i + 7 < text.Length) ? text.Substring(i + 7, 1) : " ";
				if (newText2[0] == ']')      //最後の文字列が「]」なら7つ飛ばす
				{
					i +=7;      //7スルー
					// A tag adds its length to retNum and byteCnt and raises max by the same
					// amount, so tags are kept without spending the width budget.
					retNum += 8;
					byteCnt += 8;
					max += 8;
					continue;
				}

				newText2 = (i + 2 < text.Length) ? text.Substring(i + 2, 1) : " ";
				if (newText2[0] == ']')      //最後の文字列が「]」なら2つ飛ばす
				{
					i +=2;      //2スルー
					retNum += 3;
					byteCnt += 3;
					max += 3;
					continue;
				}
			}

			//１．０文字列で2byteになる場合を判定
			if (System.Text.Encoding.UTF8.GetByteCount(newText) > 1)
			{
				byteCnt += 2;
			}
			else
			{
				byteCnt += 1;
			}

			// Trace with max 10 and "[FF0000]abc": the tag brings retNum and byteCnt to 8 and max
			// to 18. Then a, b and c bring byteCnt to 9, 10 and 11, all below 18, so the method
			// returns 11.
			if (byteCnt < max)
			{
				retNum += 1;
			}
		}

		return retNum;
	}
}
