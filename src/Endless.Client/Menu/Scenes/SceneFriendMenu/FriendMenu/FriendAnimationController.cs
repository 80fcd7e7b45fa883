/*
 * Plays an enter or exit animation on the attached Animator, then counts down a set delay each
 * frame. When the enter delay runs out, it switches to the loop animation. TweenMoveFlag stays
 * true from StartMainContent or EndMainContent until that countdown ends. Without an Animator,
 * fetched in Awake, both calls do nothing.
 */
using UnityEngine;

/// <summary>
/// フレンドメニュー.出現時と消失時のアニメーション処理
/// </summary>
public class FriendAnimationController : MonoBehaviour
{
	private enum MODE
	{
		None			=	0,
		Start			=	1,
		End				=	2,
	};

	FriendAnimationController.MODE _mode = MODE.None;
		
	public string _startAnimation = "";
	public string _loopAnimation = "";
	public string _endAnimation = "";
	
	//開始・終了アニメーションの再生中なら[true]を返す。開始・終了アニメーションのみ管理
	bool _tweenMoveFlag = false;
	public bool TweenMoveFlag {
		get { return _tweenMoveFlag; }
	}
	/// <summary>
	/// アニメーター
	/// </summary>
	Animator _animator;

    // 各アニメーションを開始してからそれを次の命令を発行するまでの時間
	public float _startDelayTime = 0.0f;
	public float _endDelayTime = 0.0f;
	private float _delayTime = 0.0f;
	
	void Awake()
	{
		_tweenMoveFlag = false;
		
		//	ここでアニメーターを取得しておく。
		_animator = gameObject.GetComponent<Animator>();
	}
	
	void Start()
	{
	}
	
	void Update()
	{        
		//待ち時間の消費。
		if (_mode != MODE.None){
			// A delay of 0 or less ends the mode on the next Update.
			_delayTime -= Director.DeltaTime;
			
			//	 0になったらループアニメーションを再生開始する。
			if(_delayTime <= 0.0f){
				// End mode only clears the flag; no further animation is played.
				if(_mode == FriendAnimationController.MODE.Start){
					_animator.Play(_loopAnimation);
				}
				
				_delayTime = 0.0f;
				_tweenMoveFlag = false;
				_mode = MODE.None;
			}
		}
	}
	
	public void StartMainContent() {
		if(_animator){
			_tweenMoveFlag = true;
			_animator.Play(_startAnimation);
			_delayTime = _startDelayTime;
			_mode = MODE.Start;
		}
	}
	
	public void EndMainContent() {
		if(_animator){
			_tweenMoveFlag = true;
			_animator.Play(_endAnimation);
			_delayTime = _endDelayTime;
			_mode = MODE.End;
		}
	}
}
