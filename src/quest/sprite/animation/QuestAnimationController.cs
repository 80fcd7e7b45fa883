using UnityEngine;

/// <summary>
/// Implementation of quest animation.
/// </summary>
public class QuestAnimationController : MonoBehaviour
{
	#region Constant

	/// <summary>
	/// The mode.
	/// </summary>
	private enum MODE
	{
		None,
		Start,
		End,
	}

	#endregion

	#region Variable

	/// <summary>
	/// mode.
	/// </summary>
	private MODE _mode = MODE.None;
	
	/// <summary>
	/// Anmation of start.
	/// </summary>
	public string _startAnimation;
	
	/// <summary>
	/// Anmation of loop.
	/// </summary>
	public string _loopAnimation;
	
	/// <summary>
	/// Animation of end.
	/// </summary>
	public string _endAnimation;

	/// <summary>
	/// Whether the flag that is moving or not.
	/// </summary>
	private	bool	_tweenMoveFlag	= false;
	
	/// <summary>
	/// Animator.
	/// </summary>
	private Animator _animator = null;

	/// <summary>
	/// Delay time of start..
	/// </summary>
	public	float	_startDelayTime	= 0f;

	/// <summary>
	/// Delay time of end.
	/// </summary>
	public	float	_endDelayTime	= 0f;

	/// <summary>
	/// Current delay time.
	/// </summary>
	private	float	_delayTime		= 0f;

	#endregion

	#region Functions

	/// <summary>
	/// Get whether the flag that is moving or not.
	/// </summary>
	public	bool	TweenMoveFlag
	{
		// This is true from a StartMainContent or EndMainContent call until its delay has elapsed.
		get { return _tweenMoveFlag; }
	}

	#endregion
	
	#region Unity events
	
	/// <summary>
	/// Occurs when [awake].
	/// </summary>
	void Awake()
	{
		_tweenMoveFlag = false;
		_animator = this.gameObject.GetComponent<Animator>();
	}
	
	/// <summary>
	/// Occurs when start.
	/// </summary>
	void Start()
	{
	}
	
	/// <summary>
	/// Occurs when [update].
	/// </summary>
	void Update()
	{
		// The delay counts down using Director.DeltaTime. When it expires, Start mode switches to
		// the loop animation and End mode plays "AnimationHide". Either way TweenMoveFlag clears.
		if(_mode != MODE.None)
		{
			_delayTime -= Director.DeltaTime;
			if(_delayTime <= 0f)
			{
				if(_mode == MODE.Start)
				{
					_animator.Play(_loopAnimation);
				}
				else
				{
					_animator.Play("AnimationHide");
				}

				_delayTime	= 0f;
				_tweenMoveFlag	= false;
				_mode = MODE.None;
			}
		}
	}

	#endregion
	
	/// <summary>
	/// Start main content.
	/// </summary>
	public void StartMainContent()
	{
		// Without an Animator on this object, the call does nothing and TweenMoveFlag stays false.
		if(_animator)
		{
			_tweenMoveFlag	= true;
			_animator.Play(_startAnimation);
			// A delay of 0 switches to the loop on the next Update.
			_delayTime		= _startDelayTime;
			_mode = MODE.Start;
		}
	}
	
	/// <summary>
	/// End main content.
	/// </summary>
	public void EndMainContent()
	{
		if(_animator)
		{
			_tweenMoveFlag	= true;
			// Calling this while a start is pending replaces the mode, so the loop animation never
			// plays.
			_animator.Play(_endAnimation);
			_delayTime		= _endDelayTime;
			_mode = MODE.End;
		}
	}
}
