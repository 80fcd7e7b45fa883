/*
 * Plays start, loop and end clips on the object's Animator, and uses TweenMoveFlag to report
 * whether a start or end animation is still running. Each play call loads a countdown that Update
 * reduces by Director.DeltaTime; when the countdown runs out, the flag clears, and after a start
 * the loop clip begins.
 */
using UnityEngine;

/// <summary>
/// パルスできるように作成
///   ・ スタート、ループ、エンドの最初と終りでコードから呼び出してください
///   ・ 整数return用のステートマシンに移行はここで完結するように考慮してください
///   
/// </summary>
public class TransferAnimationController : MonoBehaviour
{
    enum MODE
    {
        None,
        Start,
        End
    }

    private MODE _mode = MODE.None;
    // アニメ―ション名
    public string _startAnimation;
    public string _loopAnimation;
    public string _endAnimation;

    private bool _tweenMoveFlag = false;
    public bool TweenMoveFlag { get { return _tweenMoveFlag; } }

    Animator _animator;
    public float _startDelayTime;   // スタートアニメ―ションの秒数
    public float _endDelayTime;     // エンドアニメ―ションの秒数
    private float _delayTime = 0.0f;

    void Awake(){
        _tweenMoveFlag = false; // アニメーションさせるフラグ
		_animator = gameObject.GetComponent<Animator> ();
    }

    void Start()
    {
    }

	void Update () {
        // 各アニメの終了時間
        if(_mode != MODE.None) {
            // Example: an _endDelayTime of 0.5 at a DeltaTime of 0.016 clears the flag on the 32nd
            // Update, while a delay of 0 clears it on the next one.
            _delayTime -= Director.DeltaTime;
            if(_delayTime <= 0.0f ) {
                // メインループをループモーションにする
                if(_mode == MODE.Start) {
                    _animator.Play( _loopAnimation);
                }
				_delayTime = 0.0f;
				_tweenMoveFlag = false;
				_mode = MODE.None;
            }
        }
	}

    /// <summary>
    /// スタートアニメ―ション再生
    /// </summary>
    public void StartMainContent () {
        // Without an Animator nothing plays and the flag stays false, so anything polling
        // TweenMoveFlag moves on at once.
        if(_animator) {
            _mode = MODE.Start;
            _tweenMoveFlag = true;
            _animator.Play( _startAnimation);
            _delayTime = _startDelayTime;
        }
	}

    /// <summary>
    /// エンドモーション再生
    /// </summary>
    public void EndMainContent () {
        if(_animator) {
            // Calling this during a start replaces the mode, so the loop clip is not played.
            _mode = MODE.End;
            _tweenMoveFlag = true;
            _animator.Play( _endAnimation);
            _delayTime = _endDelayTime;
        }
	}
}
