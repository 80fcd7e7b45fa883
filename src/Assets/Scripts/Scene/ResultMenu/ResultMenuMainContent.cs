/*
 * Plays a start or end trigger on this object's Animator, then counts down a delay with
 * Director.DeltaTime while TweenMoveFlag stays true. When the start delay runs out, the loop
 * trigger fires.
 */
using UnityEngine;

namespace Pluto.Menu
{
public class ResultMenuMainContent : MonoBehaviour
{
	private enum MODE
	{
		None,
		Start,
		End
	}

	private MODE _mode = MODE.None;
	public string _startTrigger = "";
	public string _endTrigger = "";
	private bool _tweenMoveFlag = false;
	public bool TweenMoveFlag{
		get{ return _tweenMoveFlag; }
	}
	private Animator _animator;
	public float _startDelayTime = 0.0f;
	public float _endDelayTime = 0.0f;
	private float _delayTime = 0.0f;

	// Use this for initialization
	void Awake ()
	{
		_tweenMoveFlag = false;
		_animator = gameObject.GetComponent<Animator> ();
	}

	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		if(_mode != MODE.None){
			_delayTime -= Director.DeltaTime;
			// Once the delay runs out, only start mode chains into the loop animation. Both modes
			// then clear the flag and go idle.
			if(_delayTime <= 0.0f){
				if(_mode == MODE.Start){
					_animator.SetTrigger ("resultMenuLoop");
				}
				_delayTime = 0.0f;
				_tweenMoveFlag = false;
				_mode = MODE.None;
			}
		}
	}

	public void StartMainContent()
	{
		// Without an Animator from Awake, nothing happens and the flag stays false.
		if (_animator) {
			_tweenMoveFlag = true;
			_animator.SetTrigger (_startTrigger);
			_delayTime = _startDelayTime;
			_mode = MODE.Start;
		}
	}

	public void EndMainContent()
	{
		if (_animator) {
			_tweenMoveFlag = true;
			_animator.SetTrigger (_endTrigger);
			_delayTime = _endDelayTime;
			_mode = MODE.End;
		}
	}
}
}
