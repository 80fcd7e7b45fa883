/*
 * Base scene behaviour that steps a StateStack from Update every frame and offers states that can
 * be pushed for waiting and for leaving the scene. Wait states keep their remaining seconds in
 * State.Timer and pull themselves once it reaches zero. The transition state calls
 * Director.LoadLevel only on its first frame, guarded by State.Begin.
 */
using UnityEngine;

/// <summary>
/// シーンの基底: 毎フレーム State (StateStack) を進める。待ちと遷移の状態を持つ。
/// </summary>
public class SceneBase : MonoBehaviour
{
	protected StateStack _stateStack = new StateStack();

	protected StateStack State
	{
		get { return _stateStack; }
	}

	protected virtual void Awake()
	{
	}

	protected virtual void Start()
	{
	}

	protected virtual void Update()
	{
		_stateStack.Update();
	}

	// ゲーム内の時間 (Director.TimeScale がかかる) で待つ
	protected void PushStateWaitForSeconds(float seconds)
	{
		// The seconds argument seeds State.Timer, which WaitTimer_ then decreases on each update.
		State.Push(StateWaitForSeconds_, 0, 0, seconds);
	}

	// 実時間で待つ
	protected void PushStateWaitForRealSeconds(float seconds)
	{
		State.Push(StateWaitForRealSeconds_, 0, 0, seconds);
	}

	// フレームの経過時間 (Time.deltaTime) で待つ
	protected void PushStateWaitForDeltaSeconds(float seconds)
	{
		State.Push(StateWaitForDeltaSeconds_, 0, 0, seconds);
	}

	// 指定のシーンへ遷移する
	protected void PushStateTransition(string scene)
	{
		State.Push(StateTransition_, 0, 0, 0.0f, scene);
	}

	// シーンの処理を終える (次のシーンが読み込まれるまで何もしない)
	protected void PushStateTermination()
	{
		State.Push(StateTermination_);
	}

	private StateStack.Result StateWaitForSeconds_()
	{
		return WaitTimer_(Director.DeltaTime);
	}

	private StateStack.Result StateWaitForRealSeconds_()
	{
		return WaitTimer_(Director.RealTime);
	}

	private StateStack.Result StateWaitForDeltaSeconds_()
	{
		return WaitTimer_(Time.deltaTime);
	}

	private StateStack.Result WaitTimer_(float elapsed)
	{
		// For example, Timer 1.0 with 0.25 per call pulls on the fourth call; the state still
		// yields for that frame.
		State.Timer -= elapsed;
		if (State.Timer <= 0.0f) {
			State.Pull();
		}
		return StateStack.Result.Yield;
	}

	private StateStack.Result StateTransition_()
	{
		if (State.Begin) {
			// Begin keeps the level from being loaded again on every frame the state stays on the
			// stack; the scene name is carried in State.Extra.
			Director.LoadLevel((string)State.Extra);
		}
		return StateStack.Result.Yield;
	}

	private StateStack.Result StateTermination_()
	{
		// Never pulls itself, so the scene stays in this state.
		return StateStack.Result.Yield;
	}
}
