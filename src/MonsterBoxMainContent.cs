/*
 * Slides a menu panel on and off screen with a TweenPosition added at runtime, then takes a
 * follow-up step once the slide's time has run out. StartMainContent and EndMainContent set the
 * mode and the move flag. They then call SetTrigger, which picks from/to offsets by key, places
 * the object at the start position and plays the tween with a matching countdown. Update runs that
 * countdown down and, when it expires, advances Start to Stay, advances End to None, or hides the
 * object in any other mode.
 */
using UnityEngine;
using System;

namespace Pluto
{
namespace Menu
{
	public class MonsterBoxMainContent : MonoBehaviour
	{
		[SerializeField] private string _startTrigger = string.Empty;
		[SerializeField] private string _endTrigger = string.Empty;
		[SerializeField] private float _startDelayTime;
		[SerializeField] private float _endDelayTime;

		private enum Mode
		{
			None,
			Start,
			Stay,
			End,
		}

		private Mode _mode = Mode.None;
		private bool _tweenMoveFlag = false;
		private float _delayTime;
		private TweenPosition _tweener;
		/// <summary>
		/// Set to true by each Start/End call. Cleared when Update sees the countdown expire or
		/// finds the tweener gone.
		/// </summary>
		public bool TweenMoveFlag { get { return _tweenMoveFlag; } }
	
		void Awake()
		{
			Animator anim = GetComponent<Animator>();

			if (anim != null)
			{
				anim.enabled = false;
				// Any Animator on the object is disabled and destroyed, so it no longer animates
				// this transform alongside the tweener added below.
				Destroy(anim);
			}

			_tweener = gameObject.AddComponent<TweenPosition>();
			_tweener.enabled = false;
			_tweener.style = UITweener.Style.Once;
			_tweener.from = Vector3.zero;
			_tweener.to = Vector3.zero;
			// This 0.25 s start delay is matched by the 0.25 that SetTrigger adds to _delayTime.
			_tweener.delay = 0.25f;
			_tweener.duration = 0.5f;
			_tweener.method = UITweener.Method.EaseIn;
			_tweener.ignoreTimeScale = true;
		}

		void Update()
		{
			// While in Stay, the panel is put back at the origin every frame, even when no tween
			// is running.
			if (_mode == Mode.Stay)
				 {transform.localPosition = Vector3.zero;}
			
			if (_tweener == null)
			{
				_tweenMoveFlag = false;
				return;
			}

			if (!_tweenMoveFlag)
				 {return;}

			_delayTime -= Director.DeltaTime;

			// After the follow-up SetTrigger, the lines below clear the flag and disable the
			// tweener. What that trigger leaves behind is the position it copies from
			// _tweener.from: zero for the loop, or (UIWidth*2, UIHeight*2) for the hide.
			if (_delayTime < float.Epsilon)
			{
				if (_mode == Mode.Start)
				{
					_mode = Mode.Stay;
					this.SetTrigger("monsterboxLoop", 1.0f);
				}
				else if (_mode == Mode.End)
				{
					_mode = Mode.None;
					this.SetTrigger("monsterboxHide", 1.0f);
				}
				else
				{
					_mode = Mode.None;
					gameObject.SetActive(false);
				}
				
				_tweenMoveFlag = false;
				_delayTime = 0.0f;
				_tweener.enabled = false;
			}
		}
		
		public void SetTrigger(string key, float duration)
		{
			if (_tweener == null){return;}

			// Exact keys are tested first, then suffixes. A key that matches nothing, such as the
			// empty default triggers, keeps the from/to of the previous call. A null key reaches
			// EndsWith and throws.
			if (key == "contentIn")
			{
				_tweener.from = new Vector3(Director.UIWidth * 2.0f, 0, 0);
				_tweener.to = Vector3.zero;
			}
			else if(key == "contentOut")
			{
				_tweener.from = Vector3.zero;
				_tweener.to = new Vector3(Director.UIWidth * -2.0f, 0, 0);
			}
			else if(key == "headerIn")
			{
				_tweener.from = new Vector3(0, 300, 0);
				_tweener.to = Vector3.zero;
			}
			else if(key == "headerOut")
			{
				_tweener.from = Vector3.zero;
				_tweener.to = new Vector3(0, 300, 0);
			}
			else if(key == "monsterboxLoop")
			{
				_tweener.from = Vector3.zero;
				_tweener.to = Vector3.zero;
			}
			else if(key == "monsterboxHide")
			{
				_tweener.from = new Vector3(Director.UIWidth * 2.0f, Director.UIHeight * 2.0f, 0);
				_tweener.to = new Vector3(Director.UIWidth * 2.0f, Director.UIHeight * 2.0f, 0);
			}
			else if(key.EndsWith("BtnIn"))
			{
				_tweener.from = new Vector3(300, 0, 0);
				_tweener.to = Vector3.zero;
			}
			else if(key.EndsWith("BtnOut"))
			{
				_tweener.from = Vector3.zero;
				_tweener.to = new Vector3(300, 0, 0);
			}
			else if(key.EndsWith("TutorialDetailBtIn"))
			{
				_tweener.from = new Vector3(0, -300, 0);
				_tweener.to = Vector3.zero;
			}
			else if(key.EndsWith("TutorialDetailBtOut"))
			{
				_tweener.from = Vector3.zero;
				_tweener.to = new Vector3(0, -300, 0);
			}

			transform.localPosition = _tweener.from;

			// The countdown covers the tween's 0.25 s delay plus its duration. For example,
			// duration 0.5 gives 0.75 s before Update acts.
			_delayTime = 0.25f + duration;
			_tweener.duration = duration;
			_tweener.ResetToBeginning();
			_tweener.PlayForward();
			_tweener.enabled = true;
		}
		
		public void StartMainContent()
		{
			_mode = Mode.Start;
			_tweenMoveFlag = true;
			this.SetTrigger(_startTrigger, _startDelayTime);
			// SetTrigger runs before activation, so the object is already at the tween's start
			// position when it appears.
			gameObject.SetActive(true);
		}

		public void StartMainContent(string triger)
		{
			_mode = Mode.Start;
			_tweenMoveFlag = true;
			this.SetTrigger(triger, _startDelayTime);
			gameObject.SetActive(true);
		}

		public void EndMainContent()
		{
			_mode = Mode.End;
			_tweenMoveFlag = true;
			this.SetTrigger(_endTrigger, _endDelayTime);
		}
		
		public void EndMainContent(string triger)
		{
			_mode = Mode.End;
			_tweenMoveFlag = true;
			this.SetTrigger(triger, _endDelayTime);
		}
		
		public void SetViewPosition()
		{
			transform.localPosition = Vector3.zero;
			gameObject.SetActive(true);
		}
		
	}
}
}
