/*
 * Tweens the tint of the owner unit's image SpriteRenderer from Color0 to Color1 over LifeFrame
 * frames, shaped by Curve. Only the channels whose Compute flag is set are blended. The renderer
 * is looked up on the first running tick. Each tick after that adds dt to the elapsed time, clamps
 * it at the lifetime, writes the blended color and then ticks child commands. Rewind sets elapsed
 * time from the base class's _sumSeconds, so the tween resumes from the rewound point. Start and
 * Update are emptied, so progress comes only from Tick.
 */
using UnityEngine;

namespace Pluto.Engine
{
	public class PLCmdTweenColor : PLCmdBase
	{
        #region Member variables

        /// <summary>
        /// Is compute red.
        /// </summary>
        [SerializeField]
        bool _computeR = false;
        
        /// <summary>
        /// Is compute green.
        /// </summary>
        [SerializeField]
        bool _computeG = false;
        
        /// <summary>
        /// Is compute blue.
        /// </summary>
        [SerializeField]
        bool _computeB = false;

        /// <summary>
        /// Is compute alpha.
        /// </summary>
        [SerializeField]
        bool _computeA = false;

        /// <summary>
        /// Image renderer found at wake-up; each tween step writes its color.
        /// </summary>
        SpriteRenderer _renderer = null;

        /// <summary>
        /// Seconds for the whole tween, set in Awake from _lifeFrame.
        /// </summary>
        float _lifetime = 0.0f;
        /// <summary>
        /// Elapsed seconds, which stop at _lifetime and so end the tween.
        /// </summary>
        float _worktime = 0.0f;
		
		[SerializeField]
		Color _color0 = Color.white;
		[SerializeField]
		Color _color1 = Color.white;
		[SerializeField]
		int _lifeFrame = 60;
		
		/// <summary>
		/// Maps normalised time, 0 to 1, to the blend factor used for every channel.
		/// </summary>
		[SerializeField]
		AnimationCurve _curve = new AnimationCurve();

        #endregion

        #region Public properties
        
        public override string CommandName
        {
            get
            {
                return ("tween color");
            }
        }
        
        public bool ComputeR
        {
            get
            {
                return (_computeR);
            }
            set
            {
                _computeR = value;
            }
        }
        
        public bool ComputeG
        {
            get
            {
                return (_computeG);
            }
            set
            {
                _computeG = value;
            }
        }
        
        public bool ComputeB
        {
            get
            {
                return (_computeB);
            }
            set
            {
                _computeB = value;
            }
        }
        
        public bool ComputeA
        {
            get
            {
                return (_computeA);
            }
            set
            {
                _computeA = value;
            }
        }
        
        public Color Color0
        {
            get
            {
                return (_color0);
            }
            set
            {
                _color0 = value;
			}
        }

        public Color Color1
        {
            get
            {
                return (_color1);
            }
            set
            {
                _color1 = value;
			}
        }

        public int LifeFrame
        {
            get
            {
                return (_lifeFrame);
            }
            set
            {
                _lifeFrame = value;
            }
        }
        
        public AnimationCurve Curve
        {
            get
            {
                return (_curve);
            }
            set
            {
                _curve = value;
            }
        }
        
        #endregion

        /// <summary>
        /// Awake this instance.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            // Frames at 60 fps become seconds, e.g. 30 frames give 0.5 s.
            _lifetime = _lifeFrame / 60.0f;
        }

        /// <summary>
        /// Start this instance.
        /// </summary>
        protected override void Start()
        {
        }

        /// <summary>
        /// Update this instance.
        /// </summary>
        protected override void Update()
        {
        }

        /// <summary>
        /// Tick the specified dt.
        /// </summary>
        /// <param name="dt">Dt.</param>
        public override bool Tick(float dt)
        {
            if (!(base.Tick(dt))) return (false);
            
            if (IsRunning && !IsWakeUp)
            {
                // Set before the lookups, so a missing image or renderer is reported once per run,
                // not on every tick.
                IsWakeUp = true;
				PLObjUnit owner = OwnerUnit;
				GameObject imageObject = owner.ImageObject;
				if (imageObject == null)
				{
                    GameHelper.Error(PLObjUnit.ImageNode + " not found.", owner.gameObject);
					// Returning true keeps the command alive but skips the tween and the child
					// ticks for this tick.
					return (true);
				}
				_renderer = imageObject.GetComponent<SpriteRenderer>();
				if (_renderer == null)
				{
                    GameHelper.Error("SpriteRenderer not found.", owner.gameObject);
					return (true);
				}
			}
			// After elapsed time reaches the lifetime the last color stays on the renderer and
			// only children keep ticking.
			if (IsWakeUp && _worktime < _lifetime)
			{
                _worktime += dt;
                if (_worktime > _lifetime)
                {
                    // The clamp makes the final step land exactly on f = 1, the end of the curve.
                    _worktime = _lifetime;
                }
                
                // standard position
                float f = _worktime / _lifetime;
                // With a lifetime of 1.0 s and 0.5 s elapsed, f is 0.5; on a linear 0-to-1 curve
                // sf is 0.5, so a channel going from 0 to 1 becomes 0.5.
                float sf = _curve.Evaluate(f);

				// Channels without their flag keep Color0's value, not the renderer's current one.
				Color color = _color0;
				if (_computeR)
				{
					color.r = Mathf.Lerp(_color0.r, _color1.r, sf);
				}
				if (_computeG)
				{
					color.g = Mathf.Lerp(_color0.g, _color1.g, sf);
				}
				if (_computeB)
				{
					color.b = Mathf.Lerp(_color0.b, _color1.b, sf);
				}
				if (_computeA)
				{
					color.a = Mathf.Lerp(_color0.a, _color1.a, sf);
				}

				_renderer.color = color;
			}

            // Children are ticked on every tick that gets this far, before wake-up and after the
            // tween has ended.
            TickChildren(dt);
            return (true);
        }
        
        /// <summary>
        /// Rewind the specified frame and rest.
        /// </summary>
        /// <param name="frame">Frame.</param>
        /// <param name="rest">Rest.</param>
        public override void Rewind(int frame, float rest = 0.0f)
        {
            base.Rewind(frame, rest);
            // Done after the base rewind; if _sumSeconds is at or past the lifetime, the color is
            // not written again.
            _worktime = _sumSeconds; // converted
        }
    }
}
