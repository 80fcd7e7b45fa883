/*
 * Base for SpriteStudio animation players. Create makes an empty GameObject and adds the
 * component, then Setup instantiates the prefab beneath it, hooks the end-of-play callback and
 * starts the animation paused. Update counts DelayTime down with Director.DeltaTime, then unpauses
 * and fires PlayCallback; after that it pauses once FrameNoNow reaches StopFrame and fires
 * StopCallback. The setters that restart playback pause it again while _isStarted is false, so
 * nothing moves before the delay has passed. When the animation ends, OnPlayEnd_ hands control to
 * the subclass's OnExit.
 */
using UnityEngine;
using System;

// SpriteStudioアニメ(SSA)の再生役の共通部分: プレハブを自分の下に実体化して、指定回数再生する.
public abstract class SSABase : MonoBehaviour
{
	protected Script_SpriteStudio_PartsRoot _ssRoot = null;
	protected Script_SpriteStudio_DrawManagerView _ssView = null;
	protected int _playTimes = 1;
	protected float _delayTime = 0.0f;
	protected bool _isStarted = false;
	/// <summary>
	/// -1 turns the stop check off; Update compares frames only when this is 0 or more.
	/// </summary>
	protected int _stopFrame = -1;
	/// <summary>
	/// Set when the stop frame is hit so that StopCallback fires only once; cleared by the
	/// StopFrame setter and by ApplyReplaySSA.
	/// </summary>
	protected bool _isStopped = false;
	protected OneShotSSA.RenderModes _renderMode = OneShotSSA.RenderModes.ShaderSetting;
	/// <summary>
	/// Passed to the draw manager as OffsetDrawQueue, and only when RenderQ is assigned.
	/// </summary>
	protected int _renderQ = 0;

	// 再生し終えたときに呼ぶ.
	public Func<bool> ExitCallback { get; set; }

	// 再生を始めたときに呼ぶ (DelayTime の後).
	public Action PlayCallback { get; set; }

	// StopFrame で止まったときに呼ぶ.
	public Action StopCallback { get; set; }

	// 実体化したプレハブ.
	public GameObject Prefab { get; set; }

	public Script_SpriteStudio_PartsRoot SSRoot
	{
		get { return _ssRoot; }
	}

	public Script_SpriteStudio_DrawManagerView SSView
	{
		get { return _ssView; }
	}

	// 再生回数 (0なら繰り返し): 設定すると最初から再生し直す.
	public int PlayTimes
	{
		get { return _playTimes; }
		set
		{
			_playTimes = value;
			if (_ssRoot != null) {
				// Restarting and then pausing if Update has not yet started playback keeps
				// DelayTime in effect.
				_ssRoot.AnimationPlay(-1, _playTimes);
				_ssRoot.AnimationPause(!_isStarted);
			}
		}
	}

	// 再生を始めるまでの秒数.
	public float DelayTime
	{
		get { return _delayTime; }
		set { _delayTime = value; }
	}

	// このフレームまで来たら止めて StopCallback を呼ぶ (負なら止めない).
	public int StopFrame
	{
		get { return _stopFrame; }
		set
		{
			_stopFrame = value;
			// Clearing the flag lets the new frame trigger a fresh stop and another StopCallback.
			_isStopped = false;
		}
	}

	// 表示するか.
	public void SetActive(bool value)
	{
		gameObject.SetActive(value);
	}

	// 表示のレイヤー (下のオブジェクトすべて).
	public int Layer
	{
		get { return gameObject.layer; }
		// Assigning spreads the layer to every child through GameHelper, while reading returns
		// only this object's own layer.
		set { GameHelper.SetLayerToAllGameObjects(gameObject, value); }
	}

	// 描画キューの決め方.
	public OneShotSSA.RenderModes RenderMode
	{
		get { return _renderMode; }
		set
		{
			_renderMode = value;
			if (_ssView != null) {
				// The view is updated immediately only when Setup has already found or added it.
				_ssView.KindRenderQueueBase = ToDrawQueue_(value);
			}
		}
	}

	// ラベルの区間を再生し直す.
	public void PlayWithLabel(string labelStart, string labelEnd)
	{
		if (_ssRoot == null) {
			return;
		}
		_ssRoot.NameLabelStart = labelStart;
		_ssRoot.NameLabelEnd = labelEnd;
		_ssRoot.AnimationPlay(-1, _playTimes);
		_ssRoot.AnimationPause(!_isStarted);
	}

	// 番号(tag)のアニメをframeStartから再生し直す: 終わりはframeOffsetEnd だけずらす.
	public void PlayWithTag(int tag, int frameStart, int frameOffsetEnd = 0)
	{
		if (_ssRoot == null) {
			return;
		}
		_ssRoot.AnimationPlay(tag, _playTimes, frameStart, 0.0f, Script_SpriteStudio_PartsRoot.PlayStyle.NO_CHANGE,
			_ssRoot.NameLabelStart, 0, _ssRoot.NameLabelEnd, frameOffsetEnd);
		_ssRoot.AnimationPause(!_isStarted);
	}

	// 描画キュー (指定すると RenderModes.UserSetting にして、その値から描く).
	public int RenderQ
	{
		get { return _renderQ; }
		set
		{
			_renderQ = value;
			// Goes through the RenderMode setter, so the view's queue kind also switches to
			// USER_SETTING.
			RenderMode = OneShotSSA.RenderModes.UserSetting;
			if (_ssView != null) {
				_ssView.OffsetDrawQueue = value;
			}
		}
	}

	// もう一度再生する: StopFrame で止まっていればそこから続け、そうでなければ最初から. 止めるフレームは解く.
	public void ApplyReplaySSA(int playTimes)
	{
		_playTimes = playTimes;
		_stopFrame = -1;
		if (_ssRoot == null) {
			return;
		}
		// While paused at a stop frame, only the play count changes and playback resumes from the
		// current frame instead of starting over.
		if (_isStopped) {
			_ssRoot.PlayTimes = playTimes;
			_ssRoot.AnimationPause(false);
		}
		else {
			_ssRoot.AnimationPlay(-1, playTimes);
			_ssRoot.AnimationPause(!_isStarted);
		}
		_isStopped = false;
	}

	protected virtual void Update()
	{
		if (!_isStarted) {
			if (_delayTime > 0.0f) {
				// Counts down in game time. For example, with DelayTime 0.3 and 0.1 per frame,
				// three frames subtract and the fourth starts playback (float rounding can add one
				// more frame).
				_delayTime -= Director.DeltaTime;
				return;
			}
			_isStarted = true;
			if (_ssRoot != null) {
				_ssRoot.AnimationPause(false);
			}
			if (PlayCallback != null) {
				PlayCallback();
			}
		}
		// Runs on every frame after the start, including the frame playback begins; the _isStopped
		// guard keeps StopCallback from repeating while the frame stays past the limit.
		if (_ssRoot != null && _stopFrame >= 0 && !_isStopped && _ssRoot.FrameNoNow >= _stopFrame) {
			_isStopped = true;
			_ssRoot.AnimationPause(true);
			if (StopCallback != null) {
				StopCallback();
			}
		}
	}

	// プレハブを実体化して自分の下に置き、再生の準備をする (最初の Update で始まる).
	protected void Setup(GameObject prefab, GameObject parent, bool useParentLayer)
	{
		name = prefab.name;
		Prefab = prefab;
		GameObject body = UnityEngine.Object.Instantiate(prefab) as GameObject;
		body.name = prefab.name;
		// The body sits at local zero with unit scale under this object, so moving this object
		// moves the animation.
		body.transform.parent = transform;
		body.transform.localPosition = Vector3.zero;
		body.transform.localScale = Vector3.one;

		// Inactive children are included. Only the first PartsRoot found is driven; without one,
		// the object exists but nothing plays and no end callback comes.
		Script_SpriteStudio_PartsRoot[] roots = body.GetComponentsInChildren<Script_SpriteStudio_PartsRoot>(true);
		_ssRoot = roots.Length > 0 ? roots[0] : null;
		_ssView = body.GetComponent<Script_SpriteStudio_DrawManagerView>();
		if (_ssView == null) {
			// A draw manager view is added when the prefab root has none, so RenderMode and
			// RenderQ have a target.
			_ssView = body.AddComponent<Script_SpriteStudio_DrawManagerView>();
		}

		if (parent != null) {
			// Assigning transform.parent keeps this object's current world position.
			transform.parent = parent.transform;
			if (useParentLayer) {
				GameHelper.SetLayerToAllGameObjects(gameObject, parent.layer);
			}
		}

		if (_ssRoot != null) {
			_ssRoot.FunctionPlayEnd = OnPlayEnd_;
			// Playback is prepared but paused here; Update unpauses it once DelayTime has run out.
			_ssRoot.AnimationPlay(-1, _playTimes);
			_ssRoot.AnimationPause(true);
		}
	}

	private bool OnPlayEnd_(GameObject obj)
	{
		OnExit();
		return true;
	}

	private static Library_SpriteStudio.DrawManager.KindDrawQueue ToDrawQueue_(OneShotSSA.RenderModes mode)
	{
		switch (mode) {
		case OneShotSSA.RenderModes.Overlay:
			return Library_SpriteStudio.DrawManager.KindDrawQueue.OVERLAY;
		case OneShotSSA.RenderModes.UserSetting:
			return Library_SpriteStudio.DrawManager.KindDrawQueue.USER_SETTING;
		// ShaderSetting, and any other value, maps to SHADER_SETTING.
		default:
			return Library_SpriteStudio.DrawManager.KindDrawQueue.SHADER_SETTING;
		}
	}

	// 再生し終えたときの振る舞い.
	protected abstract void OnExit();

	// プレハブからSSAを作る共通処理.
	protected static T Create<T>(GameObject prefab, GameObject parent, bool useParentLayer) where T : SSABase
	{
		// A null prefab creates no GameObject and returns null, which both Factory methods pass on
		// to their callers.
		if (prefab == null) {
			return null;
		}
		GameObject go = new GameObject(prefab.name);
		T ssa = go.AddComponent<T>();
		ssa.Setup(prefab, parent, useParentLayer);
		return ssa;
	}
}
