/*
 * Plays an intro or outro clip on the attached Animator and keeps TweenMoveFlag true until a
 * per-clip delay has counted down in Update. After the intro delay it switches to the loop clip;
 * after the outro delay it just stops.
 */
using UnityEngine;

public class OptionAnimationController : MonoBehaviour {

	#region enum
	enum MODE
	{
		None,
		Start,
		End,
	}

	#endregion

	#region property
	public bool TweenMoveFlag
	{
		get { return _tweenMoveFlag; }
	}
	#endregion

	#region variable
	MODE				_mode;
	public string 		_startAnimation;
	public string 		_loopAnimation;
	public string 		_endAnimation;
	bool				_tweenMoveFlag;	
	Animator 			_animator;
	public float		_startDelayTime;
	public float		_endDelayTime;
	float				_delayTime;
	#endregion
	
	#region public
	
	#endregion
	
	#region private
	#endregion
	
	#region override
	// Use this for initialization
	void Awake ()
	{
		_tweenMoveFlag = false;
		_animator = gameObject.GetComponent<Animator>();
	}
	
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Counts down by Director.DeltaTime, so a 0.5 start delay clears the flag about half a
		// second after StartMainContent.
		if( _mode != MODE.None )
		{
			_delayTime -= Director.DeltaTime;
			if( _delayTime <= 0f )
			{
				if( _mode == MODE.Start )
				{
					_animator.Play( _loopAnimation );
				}
				_delayTime = 0f;
				_tweenMoveFlag = false;
				_mode = MODE.None;
			}
		}
	}
	#endregion
	
	#region public static
	#endregion
	
	#region private static
	#endregion
	
	#region public
	public void StartMainContent()
	{
		// Without an Animator both calls do nothing and TweenMoveFlag stays false.
		if( _animator )
		{
			_tweenMoveFlag = true;
			_animator.Play( _startAnimation );
			_delayTime = _startDelayTime;
			_mode = MODE.Start;
		}
	}
	
	public void EndMainContent()
	{
		if( _animator )
		{
			_tweenMoveFlag = true;
			_animator.Play( _endAnimation );
			_delayTime = _endDelayTime;
			_mode = MODE.End;
		}
	}
	#endregion
	
	#region private
	#endregion
}
