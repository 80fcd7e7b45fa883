/*
 * Animates the local position, rotation and scale of a named node between two serialized values
 * over a fixed number of frames, shaped by an animation curve. Tick first resolves and caches the
 * node. Once the command has woken, it advances elapsed time, maps it through the curve and writes
 * the enabled channels, and it ticks child commands on every call. Rewind sets the elapsed time
 * from the base state so playback can continue partway through.
 */
using UnityEngine;

namespace Pluto.Engine
{
    public class PLCmdTween : PLCmdBase
    {
        #region Member variables

        /// <summary>
        /// Is tween position.
        /// </summary>
        [SerializeField]
        bool _isP = false;

        /// <summary>
        /// Is tween rotation.
        /// </summary>
        [SerializeField]
        bool _isR = false;

        /// <summary>
        /// Is tween scale.
        /// </summary>
        [SerializeField]
        bool _isS = false;

        /// <summary>
        /// Attach node name.
        /// </summary>
        [SerializeField]
        string _attachNode = string.Empty;

        /// <summary>
        /// This transform target is resolved on the first tick and reused; it falls back to this
        /// command's own game object.
        /// </summary>
        GameObject _node = null;

        /// <summary>
        /// Duration in seconds, fixed in Awake from _lifeFrame.
        /// </summary>
        float _lifetime = 0.0f;
        /// <summary>
        /// Elapsed seconds, never above _lifetime.
        /// </summary>
        float _worktime = 0.0f;

        [SerializeField]
        Vector3 _p0 = Vector3.zero;
        [SerializeField]
        Vector3 _p1 = Vector3.zero;
        [SerializeField]
        Vector3 _r0 = Vector3.zero;
        [SerializeField]
        Vector3 _r1 = Vector3.zero;
        [SerializeField]
        Vector3 _s0 = Vector3.one;
        [SerializeField]
        Vector3 _s1 = Vector3.one;
        /// <summary>
        /// Duration counted at 60 frames per second.
        /// </summary>
        [SerializeField]
        int _lifeFrame = 60;

        /// <summary>
        /// Maps normalized time 0 to 1 onto the blend factor for every enabled channel;
        /// Vector3.Lerp clamps that factor, so curve values outside 0 to 1 hold at the end values.
        /// </summary>
        [SerializeField]
        AnimationCurve _curve = new AnimationCurve();

        #endregion

        #region Public properties

        public override string CommandName
        {
            get
            {
                return ("tween");
            }
        }

        public bool IsP
        {
            get
            {
                return (_isP);
            }
            set
            {
                _isP = value;
            }
        }

        public Vector3 P0
        {
            get
            {
                return (_p0);
            }
            set
            {
                _p0 = value;
            }
        }

        public Vector3 P1
        {
            get
            {
                return (_p1);
            }
            set
            {
                _p1 = value;
            }
        }

        public bool IsR
        {
            get
            {
                return (_isR);
            }
            set
            {
                _isR = value;
            }
        }

        public Vector3 R0
        {
            get
            {
                return (_r0);
            }
            set
            {
                _r0 = value;
            }
        }

        public Vector3 R1
        {
            get
            {
                return (_r1);
            }
            set
            {
                _r1 = value;
            }
        }

        public bool IsS
        {
            get
            {
                return (_isS);
            }
            set
            {
                _isS = value;
            }
        }

        public Vector3 S0
        {
            get
            {
                return (_s0);
            }
            set
            {
                _s0 = value;
            }
        }

        public Vector3 S1
        {
            get
            {
                return (_s1);
            }
            set
            {
                _s1 = value;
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
            // Example: 60 frames give 1 second and 30 give 0.5. With 0 frames _lifetime is 0 and
            // the tween condition never holds, so nothing is written. Changing LifeFrame after
            // Awake does not change _lifetime.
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
            // When the base tick refuses, neither the tween nor child commands advance.
            if (!(base.Tick(dt))) return (false);

            // owner
            PLObjUnit owner = OwnerUnit;
            
            // required node
            if (_node == null)
            {
                // The lookup tries the owner's attached object of that name first. Next it tries a
                // game object named _attachNode among those collected from this command's game
                // object. Last it uses this command's own game object and logs an error.
                _node = owner.AttachedObject(_attachNode);
                if (_node == null)
                {
                    // child
                    GameObjects gameObjects = GameHelper.CollectGameObjects(gameObject);
                    _node = gameObjects.Find(delegate(GameObject item)
                                  {
                                      return (item.name == _attachNode);
                                  });
                }
                if (_node == null)
                {
                    GameHelper.Error("Tween attachNode " + _attachNode + " not found.", owner.gameObject);
                    _node = gameObject;
                }
            }

            // begin
            if (IsRunning && !IsWakeUp)
            {
                // The tween only wakes while running, but once woken it keeps advancing until done
                // even if IsRunning changes, since the tween step checks only IsWakeUp.
                IsWakeUp = true;
            }

            // attached game object
            Transform transform = _node.transform;

            // tween
            if (IsWakeUp && _worktime < _lifetime)
            {
                // Clamping makes the last step land exactly on f = 1, after which the condition
                // fails and the node keeps its final values.
                _worktime += dt;
                if (_worktime > _lifetime)
                {
                    _worktime = _lifetime;
                }

                // standard position
                float f = _worktime / _lifetime;
                // Example: _lifetime 1 and dt 0.25 per tick give f 0.25, 0.5, 0.75 and 1; sf is
                // the curve's value at each.
                float sf = _curve.Evaluate(f);

                // position
                if (_isP)
                {
                    // These are absolute local values, not offsets from the node's starting
                    // transform.
                    transform.localPosition = Vector3.Lerp(_p0, _p1, sf);
                }

                // rotation
                if (_isR)
                {
                    // Euler angles are blended per component, so 0 to 350 passes through 175 at
                    // the midpoint rather than turning 10 degrees backwards.
                    Vector3 r = Vector3.Lerp(_r0, _r1, sf);
                    transform.localEulerAngles = r;
                }

                // scale
                if (_isS)
                {
                    transform.localScale = Vector3.Lerp(_s0, _s1, sf);
                }
            }

            // Children tick on every call, whether or not this tween is still advancing.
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
            // Elapsed time is taken from _sumSeconds after the base rewind, so the next tick
            // continues the curve from that time; at or past _lifetime no further writes happen.
            _worktime = _sumSeconds; // converted
        }
    }
}
