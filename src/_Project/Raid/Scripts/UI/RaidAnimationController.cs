/*
 * Plays a start or end clip on the attached Animator, raises TweenMoveFlag, and counts down the
 * matching delay each frame. When the delay runs out, a start sequence switches to the loop clip,
 * then the flag and mode reset.
 */
using UnityEngine;

namespace Pluto.Raid
{
	public class RaidAnimationController : MonoBehaviour
	{
		public bool TweenMoveFlag
		{
			get { return _tweenMoveFlag; }
		}

		private MODE _mode = MODE.None;
		public string _startAnimation = null;
		public string _loopAnimation = null;
		public string _endAnimation = null;
		private bool _tweenMoveFlag = false;
		private Animator _animator = null;

		// Use this for initialization
		void Awake()
		{
			_tweenMoveFlag = false;
			_animator = gameObject.GetComponent<Animator>() as Animator;
		}

		// Use this for initialization
		void Start()
		{
		}

		// Update is called once per frame
		void Update()
		{
			if(_mode != MODE.None)
			{
				_delayTime -= Director.DeltaTime;

				if(0 >= _delayTime)
				{
					// An end sequence plays no further clip; it just stays on its last clip.
					if(_mode == MODE.Start)
					{
						_animator.Play(_loopAnimation);
					}

					_delayTime = 0.0f;

					_tweenMoveFlag = false;
					_mode = MODE.None;
				}
			}
		}

		public void StartMainContent()
		{
			// Without an Animator nothing changes, so TweenMoveFlag stays false and no countdown
			// starts.
			if (_animator)
			{
				_tweenMoveFlag = true;
				_animator.Play(_startAnimation);

				_delayTime = _startDelayTime;
				_mode = MODE.Start;
			}
		}

		public void EndMainContent()
		{
			if (_animator)
			{
				_tweenMoveFlag = true;
				_animator.Play(_endAnimation);

				_delayTime = _endDelayTime;
				_mode = MODE.End;
			}
		}

		enum MODE
		{
			None,
			Start,
			End,
		}

		public float _startDelayTime = 0.0f;
		public float _endDelayTime = 0.0f;
		private float _delayTime = 0.0f;

	}
}
