/*
 * Shows a bingo reward popup in one of two flows. Open stores a list of reward icon objects, and
 * Update then steps through a phase counter: it clones the icons into the grid and sizes the
 * window, plays the open tween, plays the bingo line effect, waits for onClickClose, plays the
 * close tween, then hides the dialog and sends OnDelClick to the signal object. OpenComplete
 * instead sets phase 100, hides the window parts and hands control to a coroutine. The coroutine
 * plays the completion effect with the first icon and a reward message until a tap; the effect's
 * exit callback then restores the hidden parts and sends the same message.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

// ダイアログ(付与勲章、付与アイテム等)探したけど無かったのでとりあえずそのまま移植

public class BingoRewardDialog : MonoBehaviour {

	string _seButtonDecide = "se_button_decide";

	// 引数でもらうGameObject
	[SerializeField]
	GameObject _signalObject;
	/// <summary>
	/// Receives OnDelClick with this dialog's GameObject when either flow closes; when it is null,
	/// nothing is notified.
	/// </summary>
	public GameObject SignalObject {
		get {
			return _signalObject;
		}
		set {
			_signalObject = value;
		}
	}

	List<UITweener> _tweens = new List<UITweener>();

	// ウインドウのコライダー
	Transform _collider;
	[SerializeField]
	Color _maskColor = new Color(0.0f, 0.0f, 0.0f, .7f);
	/// <summary>
	/// The setter also passes the color to a MonsterFadeBg on the hit collider, if one is there; it
	/// reads _collider, which Awake assigns, so it can only be set after Awake.
	/// </summary>
	public Color MaskColor
	{
		get {
			return _maskColor;
		}
		set {
			_maskColor = value;
			MonsterFadeBg component = _collider.GetComponent<MonsterFadeBg>();
			if(component != null) {
				component.BaseColor = value;
			}
		}
	}

	/// <summary>
	/// True from effect frame 29 of the completion flow until a tap sets End.
	/// </summary>
	public bool IsPushWait
	{
		get
		{
			return _sefMode == SefMode.PushWait;
		}
	}

	// ウインドウ
	Transform _window;
	// ゴッズアイコンを表示するグリッド
	Transform _grid;
	// ラベル
	Transform _label;
	// 閉じるボタン
	Transform _closeBtn;
	// グリッドに追加した各ゴッズアイコンのGameObject保持用
	List<GameObject> _gridObjList = new List<GameObject>();

	ResourceCache _cache;
	public ResourceCache Cache
	{
		set
		{
			_cache = value;
		}
		get
		{
			return _cache;
		}
	}
	Pluto.Model.Bingo _currentBingo;
	[SerializeField]
	GameObject _dummyItemObjPrefab;
	[SerializeField]
	GameObject _dummyTextObjPrefab;
	// 付与報酬画像用リスト
	List<GameObject> _rewardIconList = new List<GameObject>();
	float _baseWidth;
	float _baseHeight = 400.0f;
	// グリッドの増加サイズ
	float _addWidth = 220.0f;
	float _addHeight = 50.0f;
	// ウインドウの下限、上限サイズ
	float _lowerWidth = 440.0f;
	float _lowerHeight = 450.0f;
	float _upperWidth = 880.0f;
	float _upperHeight = 550.0f;
	// ラベルのYを動かす
	float _labelBaseHeight = 150.0f;
	// ボタンのYを動かす
	float _btnBaseHeight = -192.0f;

	/// <summary>
	/// Phases: 0 builds and opens, 1 waits for the open tween, 10 waits for the close tap, 11 waits
	/// for the close tween and then hides, 100 is the completion flow run by the coroutine; Update
	/// does nothing for any other value.
	/// </summary>
	int _phase;

	/// <summary>
	/// Step of the completion flow, shared by OpenComplete, the coroutine and both close handlers;
	/// End stops the coroutine's loop.
	/// </summary>
	SefMode _sefMode;

	private enum SefMode {
		Start = 0,
		PushWait = 1,
		End = 2,
	}

	SojournSSA _bingoSEF;
	SojournSSA _completeSEF;

	// Use this for initialization
	void Awake()
	{
		// Child names are fixed: Window, with Grid, Label and CloseBtn under it, plus HitCollider
		// at the root.
		_window = transform.Find("Window");
		_grid = _window.Find("Grid");
		_label = _window.Find("Label");
		_closeBtn = _window.Find("CloseBtn");
		_collider = transform.Find("HitCollider");
	}
	
	// Use this for initialization
	void Start () {
		// Only TweenScale components on the window are tracked, so tweenAnimation and
		// isEndAnimation ignore every other tween type.
		_tweens.AddRange(_window.GetComponents<TweenScale>());
		if(_collider != null) {
			BoxCollider boxCollider = _collider.GetComponent<BoxCollider>();
			// The box is 1.5 times the UI area, so it reaches past every screen edge around the
			// window.
			boxCollider.size = new Vector3(Director.UIWidth * 1.5f, Director.UIHeight * 1.5f, 1.0f);
		}
		// Assigning the serialized color runs the setter, so the fade component starts with that
		// color.
		MaskColor = _maskColor;
	}
	
	// Update is called once per frame
	void Update () {
		switch (_phase) {
		case 0:
			// Runs once, on the first frame after Open; the icons are cloned before the tween
			// starts, so the window already has its final size when it scales in.
			gameObject.layer = LayerMask.NameToLayer("Goods");
			_window.gameObject.SetActive(true);
			_collider.gameObject.SetActive(true);
			createRewardIcons();
			tweenAnimation(0);
			++_phase;
			break;
		case 1:
			if(isEndAnimation()) {
				playBingoSEF();
				_phase = 10;
			}
			break;
		case 10: // タップ待ち
			break;
		case 11:
			// Phase 11 is reached only from onClickClose; once the group 1 tween ends, the dialog
			// deactivates itself, so this is its last Update.
			if(isEndAnimation()) {
				_window.gameObject.SetActive(false);
				_collider.gameObject.SetActive(false);
				gameObject.SetActive(false);
				if(_signalObject != null) {
					_signalObject.SendMessage("OnDelClick", gameObject);
				}
			}
			break;
		case 100: // Complete用タップ待ち
			break;
		default:
			break;
		}
	}

	public void Open(List<GameObject> rewardIconList)
	{
		// The caller's list is kept by reference, so later changes the caller makes to it show up
		// in createRewardIcons.
		_rewardIconList = rewardIconList;
		// SetActive(true) runs before _window is used, so Awake has already found the children
		// even on the first open.
		gameObject.SetActive(true);
		_window.gameObject.SetActive(false);
		_collider.gameObject.SetActive(false);

		_phase = 0;
	}

	public void OpenComplete(Pluto.Model.Bingo currentBingo, GameObject rewardIcon)
	{
		_currentBingo = currentBingo;
		// Clear empties whichever list is held; after an Open, that is the caller's own list.
		_rewardIconList.Clear();
		if(rewardIcon != null) {
			_rewardIconList.Add(rewardIcon);
		}

		gameObject.SetActive(true);
		_collider.gameObject.SetActive(true);
		// The collider stays active while its mask texture becomes nearly transparent;
		// playCompleteFinish sets the alpha back to 0.7.
		_collider.GetComponent<UITexture>().alpha = 0.01f;
		_window.gameObject.SetActive(true);
		// Only the window's background sprite is turned off; its children are hidden one by one,
		// so the effect is all that shows.
		_window.GetComponent<UISprite>().enabled = false;
		_grid.gameObject.SetActive(false);
		_label.gameObject.SetActive(false);
		_closeBtn.gameObject.SetActive(false);

		// Bingo演出が後で入ってくるのでボタン位置は下の方へ移動する
		Vector3 transform = _closeBtn.localPosition;
		transform.y = -284.0f;
		_closeBtn.localPosition = transform;

		_sefMode = SefMode.Start;

		StartCoroutine(playCompleteCoroutine_());

		_phase = 100;
	}

	// ウインドウに付けてあるトゥイーンを指定したアニメーション番号で動かす
	private void tweenAnimation(int animNo)
	{
		// Tweens are picked by tweenGroup: group 0 opens the window and group 1 closes it.
		// ResetToBeginning restarts each tween from its start, and tweens on inactive objects are
		// skipped so they cannot hold up isEndAnimation.
		List<UITweener> list = _tweens.FindAll(item => item.tweenGroup == animNo);
		foreach (var item in list) {
			if(item.gameObject.activeSelf) {
				item.enabled = true;
				item.ResetToBeginning();
			}
		}
	}

	// ウインドウに付けてあるトゥイーンをすべて動かし終わっているかどうか
	private bool isEndAnimation()
	{
		// True when no tracked tween on an active object is still enabled; with no tweens at all
		// it is true at once, so phases 1 and 11 pass on their first check.
		bool ret = true;
		foreach (var item in _tweens) {
			if(item.gameObject.activeSelf && item.enabled) {
				ret = false;
				break;
			}
		}
		return ret;
	}

	// 指定オブジェクトにインスタンスを追加しレイヤー指定
	private GameObject AddChildAndSetLayer(GameObject parent, GameObject prefab, int layer)
	{
		GameObject obj = Instantiate(prefab) as GameObject;
		// The given layer is applied to the whole clone first; when a parent is given, the root
		// then takes the parent's layer while its children keep the given one.
		NGUITools.SetLayer(obj, layer);
		if(obj != null && parent != null) {
			Transform t = obj.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			obj.layer = parent.layer;
		}

		return obj;
	}

	// 報酬情報からグリッドにゴッズアイコン複製
	public void createRewardIcons()
	{

		//取得する報酬の数
		int rewardCount = _rewardIconList.Count;
		//グリッドにゴッズアイコン表示
		foreach (var item in _gridObjList) {
			// Clones from an earlier open are destroyed first, so icons do not pile up across
			// opens.
			DestroyImmediate(item, true);
		}
		_gridObjList.Clear();
		for(int i = 0; i < rewardCount; ++i)
		{
			GameObject existedObj = AddChildAndSetLayer(_grid.gameObject, _rewardIconList[i], LayerMask.NameToLayer("Goods"));
			_gridObjList.Add(existedObj);
			existedObj.SetActive(true);
			// Each icon prefab needs CheckMark and RewardName children: the check mark is hidden
			// and the name is shown.
			existedObj.transform.Find("CheckMark").gameObject.SetActive(false);
			existedObj.transform.Find("RewardName").gameObject.SetActive(true);
		}

		// リワードの個数分だけグリッドを拡張する
		var grid = _grid.GetComponent<UIGrid>();
		// The square root gives icons per line, and column gives the number of lines. For 5
		// rewards: row = ceil(2.24) = 3 and column = ceil(5 / 3) = 2.
		int row = (int)Math.Ceiling(Math.Sqrt(_rewardIconList.Count));
		int column = (int)Math.Ceiling(_rewardIconList.Count / (float)row);
		grid.maxPerLine = row;
		grid.Reposition();
		// 幅を広げる
		UIWidget sprite = _window.GetComponent<UISprite>().GetComponent<UIWidget>();
		// Size grows with icons per line and with the number of lines, then is clamped to 440..880
		// wide and 450..550 high. For 5 rewards, with _baseWidth at its default 0: width = 220 * 3
		// = 660 and height = 400 + 50 * 2 = 500. A single reward gives 220 by 450, so the width is
		// raised to 440.
		int width = (int)(_baseWidth + (_addWidth * row));
		int height = (int)(_baseHeight + (_addHeight * column));
		if(width < _lowerWidth) width = (int)_lowerWidth;
		if(width > _upperWidth) width = (int)_upperWidth;
		if(height < _lowerHeight) height = (int)_lowerHeight;
		if(height > _upperHeight) height = (int)_upperHeight;
		sprite.width = width;
		sprite.height = height;
		// UnitySprite（背景）に連動してラベルを動かす
		Vector3 transform = _label.localPosition;
		// Label and button each move outward by half the added height so they stay at the window
		// edges; with 2 lines the label goes to 150 + 50 = 200 and the button to -192 - 50 = -242.
		transform.y = _labelBaseHeight + (_addHeight * column * 0.5f);
		_label.localPosition = transform;
		// 同様に閉じるボタンを動かす
		transform = _closeBtn.localPosition;
		transform.y = _btnBaseHeight - (_addHeight * column * 0.5f);
		_closeBtn.localPosition = transform;
	}

	// ビンゴパネルSEFプレイ
	private void playBingoSEF()
	{
		Director.SoundManager.Play("se_contents_open");

		// The effect is built only when absent; otherwise the existing one replays from label a01.
		// onClickClose destroys it and clears the field, so the next open builds a new one.
		if (_bingoSEF == null) {
			string sefName = "SEF_bingo_line_font";
			GameObject prefab = _cache.GetResource(sefName, typeof(GameObject)) as GameObject;
			_bingoSEF = SojournSSA.Factory(prefab, null, true);
			_bingoSEF.PlayTimes = 1;
			_bingoSEF.Layer = LayerMask.NameToLayer("Goods");
			_bingoSEF.transform.parent = _label;
			_bingoSEF.transform.localScale = Vector3.one;
			_bingoSEF.transform.localRotation = Quaternion.identity;
			_bingoSEF.transform.localPosition = new Vector3(0f, 50f, 0f);	// Spriteで入れたパネルのY座標に合わせて調整
			_bingoSEF.SSView.OffsetDrawQueue = 5000;
		} else {
			_bingoSEF.PlayWithLabel("a01", "a01");
		}
	}

	/// <summary>
	/// SEFプレイ用
	/// </summary>
	private IEnumerator playCompleteCoroutine_()
	{
		GameObject itemObj = null;
		GameObject textObj = null;
		Vector3 offset = Vector3.zero;

		// 演出用SEF
		string sefName = "SEF_bingo_box";
		var prefab = _cache.GetResource(sefName, typeof(GameObject)) as GameObject;
		_completeSEF = SojournSSA.Factory(prefab, null, true);
		// If the effect is missing, the coroutine only logs an error and ends, leaving _phase at
		// 100 and _sefMode at Start.
		if (_completeSEF == null) {
			GameHelper.Error(sefName + " not found");
			yield break;
		}
		// 演出用SEF内オブジェクト
		var sefObjs = GameHelper.CollectGameObjects(_completeSEF.gameObject);
		_completeSEF.PlayTimes = 1;
		_completeSEF.Layer = LayerMask.NameToLayer("Goods");
		_completeSEF.transform.parent = this.gameObject.transform;
		_completeSEF.transform.localScale = Vector3.one;
		_completeSEF.transform.localPosition = new Vector3(0.0f, 0.0f);	// Spriteで入れたパネルのY座標に合わせて調整

		Script_SpriteStudio_PartsRoot ssa = _completeSEF.SSRoot;
		// item_poppoint and text_poppoint anchor the icon and the message; if either is absent,
		// that part is left out.
		GameObject popObj = sefObjs.Find(item => item.name == "item_poppoint");
		GameObject textPopObj = sefObjs.Find(item => item.name == "text_poppoint");

		int rewardCount = _rewardIconList.Count;
		if(rewardCount > 0) {
			// ダミーをコピー、報酬画像をセットする
			if(popObj != null) {
				itemObj = AddChildAndSetLayer(popObj, _dummyItemObjPrefab, LayerMask.NameToLayer("Goods"));
				if(itemObj != null) {
					// Only the first reward icon is shown; its atlas and sprite name are copied
					// onto the dummy's Icon child.
					var originIconSpr = _rewardIconList[0].transform.GetComponent<UISprite>();
					Transform itemIcon = itemObj.transform.Find("Icon");
					var spr = itemIcon.GetComponent<UISprite>();

					spr.atlas = originIconSpr.atlas;
					spr.spriteName = originIconSpr.spriteName;
					// ゴミを考えて初期化しておく
					itemIcon.localPosition = Vector3.zero;
					itemObj.SetActive(false);
				}
			}
			// テキスト用
			if(textPopObj != null) {
				textObj = AddChildAndSetLayer(textPopObj, _dummyTextObjPrefab, LayerMask.NameToLayer("Goods"));
				textObj.transform.localPosition = Vector3.zero;
				UILabel name = textObj.transform.Find("Name").GetComponent<UILabel>();
				// The count is added only for non-monster rewards with more than one unit, with
				// every field read at Bingo.CompleteIdx. For example, RewardCount 3 uses BA_33
				// with the name and 3, while a monster reward or a count of 1 uses BA_32 with the
				// name only.
				if(_currentBingo.RewardKind[Pluto.Model.Bingo.CompleteIdx] != gv.GiftType.Monster
					&& _currentBingo.RewardCount[Pluto.Model.Bingo.CompleteIdx] > 1)
				{
					string baseStr = Localized.Text("BA_33"); // 以下の{0}および{1}を、本日中にプレゼントボックスに送ります。
					name.text = string.Format(baseStr
						,Localized.Text(_currentBingo.RewardName[Pluto.Model.Bingo.CompleteIdx])
						,_currentBingo.RewardCount[Pluto.Model.Bingo.CompleteIdx] );
				} else {
					string baseStr = Localized.Text("BA_32"); // 以下の{0}を、本日中にプレゼントボックスに送ります。
					name.text = string.Format(baseStr
						,Localized.Text(_currentBingo.RewardName[Pluto.Model.Bingo.CompleteIdx]) );
				}
				textObj.SetActive(false);
			}
		}
		// Inactivate解除のために1-2フレーム待ち
		yield return null;
		yield return null;
		if(itemObj != null) {
			itemObj.SetActive(true);
		}

		// Runs once per frame until a close sets End. The text is moved to the pop point's world
		// position every frame so it follows the effect's animation; offset stays at zero.
		while (_sefMode != SefMode.End) {
			// SEFプレイ開始
			if(textPopObj != null && textObj != null) {
				textObj.transform.position = textPopObj.transform.position;
				textObj.transform.localPosition += offset;
				textObj.SetActive(true);
			}

			switch (_sefMode) {
			case SefMode.Start:
				// FrameNoNow comes from the effect's parts root: reaching frame 29 opens the tap
				// wait, and from frame 70 the loop section is played toward end.
				if (ssa.FrameNoNow >= 29) {
					_sefMode = SefMode.PushWait;
				}
				break;
			case SefMode.PushWait:
				if (ssa.FrameNoNow >= 70) {
					_completeSEF.PlayWithLabel("loop", "end");
				}
				// Any left mouse press anywhere on screen closes the effect, not only a press on
				// the close button.
				if (Input.GetMouseButtonDown(0)) {
					closeComplete();
				}
				break;
			}

			yield return null;
		}
	}

	private bool playCompleteFinish()
	{
		// Runs as the effect's exit callback and undoes what OpenComplete changed before hiding
		// and notifying. The close button keeps the lowered position OpenComplete gave it until
		// createRewardIcons moves it on a later Open.
		_collider.gameObject.SetActive(false);
		_collider.GetComponent<UITexture>().alpha = 0.7f;
		_window.gameObject.SetActive(false);
		_window.GetComponent<UISprite>().enabled = true;
		_grid.gameObject.SetActive(true);
		_label.gameObject.SetActive(true);
		_closeBtn.gameObject.SetActive(true);
		gameObject.SetActive(false);
		if(_signalObject != null) {
			_signalObject.SendMessage("OnDelClick", gameObject);
		}
		DestroyImmediate(_completeSEF.gameObject, true);
		_completeSEF = null;

		return true;
	}

	// 閉じるボタンを押した時
	public void onClickClose()
	{
		// Bingo演出がタップ待ち状態なら
		if(_phase == 10) {
			// A tap in phase 10 drops the line effect, plays the decide sound and starts the group
			// 1 close tween; moving to phase 11 also keeps the check below from matching.
			DestroyImmediate(_bingoSEF.gameObject, true);
			_bingoSEF = null;
			Director.SoundManager.Play(_seButtonDecide);
			// ビンゴ演出終了後にタップされたのでウインドウのトゥイーン開始
			tweenAnimation(1);
			++_phase;
		}
		// Same steps as closeComplete: the end section plays, and playCompleteFinish runs when the
		// effect exits.
		if(_phase == 100) { // Complete用Bingo演出がタップ待ち状態なら
			Director.SoundManager.Play(_seButtonDecide);
			_completeSEF.ExitCallback = playCompleteFinish;
			_completeSEF.PlayWithLabel("end", "_end");
			_closeBtn.gameObject.SetActive(false);
			_sefMode = SefMode.End;
		}
	}

	/// <summary>
	/// 閉じるボタンを押した時(Bingo用)
	/// </summary>
	public void closeComplete()
	{
		// Called from the coroutine's tap check; setting End stops that loop, so the check does
		// not call it again.
		Director.SoundManager.Play(_seButtonDecide);
		_completeSEF.ExitCallback = playCompleteFinish;
		_completeSEF.PlayWithLabel("end", "_end");
		_closeBtn.gameObject.SetActive(false);
		_sefMode = SefMode.End;
	}
}
