using UnityEngine;

namespace Pluto.Engine
{
    public class PLCmdTweenR : PLCmdBase
    {
        #region Member variables

        /// <summary>
        /// Is compute x.
        /// </summary>
        [SerializeField]
        bool _computeX = false;
        
        /// <summary>
        /// Is compute y.
        /// </summary>
        [SerializeField]
        bool _computeY = false;
        
        /// <summary>
        /// Is compute z.
        /// </summary>
        [SerializeField]
        bool _computeZ = false;

        /// <summary>
        /// Attach node name.
        /// </summary>
        [SerializeField]
        string _attachNode = string.Empty;

        GameObject _node = null;
        
        float _lifetime = 0.0f;
        float _worktime = 0.0f;
        
        /// <summary>
        /// _r0
        /// </summary>
        [SerializeField]
        Vector3 _r0 = Vector3.zero;
        
        /// <summary>
        /// _r1
        /// </summary>
        [SerializeField]
        Vector3 _r1 = Vector3.zero;
        
        /// <summary>
        /// _lifeFrame
        /// </summary>
        [SerializeField]
        int _lifeFrame = 60;
        
        /// <summary>
        /// _curve
        /// </summary>
        [SerializeField]
        AnimationCurve _curve = new AnimationCurve();
        
        #endregion
        
        #region Public properties
        
        public override string CommandName
        {
            get
            {
                return ("tween rotation");
            }
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Pluto.Engine.PLCmdTweenR"/> is compute x.
        /// </summary>
        /// <value><c>true</c> if compute x; otherwise, <c>false</c>.</value>
        public bool ComputeX
        {
            get
            {
                return (_computeX);
            }
            set
            {
                _computeX = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Pluto.Engine.PLCmdTweenR"/> is compute y.
        /// </summary>
        /// <value><c>true</c> if compute y; otherwise, <c>false</c>.</value>
        public bool ComputeY
        {
            get
            {
                return (_computeY);
            }
            set
            {
                _computeY = value;
            }
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Pluto.Engine.PLCmdTweenR"/> is compute z.
        /// </summary>
        /// <value><c>true</c> if compute z; otherwise, <c>false</c>.</value>
        public bool ComputeZ
        {
            get
            {
                return (_computeZ);
            }
            set
            {
                _computeZ = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the r0.
        /// </summary>
        /// <value>The r0.</value>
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

        /// <summary>
        /// Gets or sets the r1.
        /// </summary>
        /// <value>The r1.</value>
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

        /// <summary>
        /// Gets or sets the life frame.
        /// </summary>
        /// <value>The life frame.</value>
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

        /// <summary>
        /// Gets or sets the curve.
        /// </summary>
        /// <value>The curve.</value>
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
            
            // owner
            PLObjUnit owner = OwnerUnit;
            
            // required node
            if (_node == null)
            {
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
                    GameHelper.Error("TweenR attachNode " + _attachNode + " not found.", owner.gameObject);
                    _node = gameObject;
                }
            }
            
            // begin
            if (IsRunning && !IsWakeUp)
            {
                IsWakeUp = true;
            }
            
            // attached game object
            Transform transform = _node.transform;
            
            // tween
            if (IsWakeUp && _worktime < _lifetime)
            {
                _worktime += dt;
                if (_worktime > _lifetime)
                {
                    _worktime = _lifetime;
                }
                
                float f = _worktime / _lifetime;
                // standard position
                float sf = _curve.Evaluate(f);
                Vector3 r = transform.localEulerAngles;
                if (_computeX)
                {
                    r.x = Mathf.Lerp(_r0.x, _r1.x, sf);
                }
                if (_computeY)
                {
                    r.y = Mathf.Lerp(_r0.y, _r1.y, sf);
                }
                if (_computeZ)
                {
                    r.z = Mathf.Lerp(_r0.z, _r1.z, sf);
                }
                transform.localEulerAngles = r;
            }
            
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
            _worktime = _sumSeconds; // converted
        }
    }
}
