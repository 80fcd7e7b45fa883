/*
 * A battle command that, on the first tick it runs, asks a BattleController to change game speed
 * to TimeScale. The change is spread over RequestFrame frames, which are converted to seconds.
 * Awake picks the controller: the owning PLBtlUnit's Controller if present, otherwise the
 * BattleController.Instance singleton. Start and Update are overridden empty, so the base
 * behaviour in those callbacks does not run and the command acts only through Tick.
 */
using UnityEngine;
using Pluto.Battle;

namespace Pluto.Engine
{
    public class PLCmdTimeScale : PLCmdBase
    {
        /// <summary>
        /// Resolved once in Awake and reused for every run; it stays null only when neither the
        /// owner nor the singleton supplies one.
        /// </summary>
        BattleController _controller = null;

        /// <summary>
        /// Time scale.
        /// </summary>
        [SerializeField]
        float _timeScale = 1.0f;

        /// <summary>
        /// Request frame.
        /// </summary>
        [SerializeField]
        int _requestFrame = 5;

        #region Public properties

        public override string CommandName
        {
            get
            {
                return ("time scale");
            }
        }

        public int RequestFrame
        {
            get
            {
                return (_requestFrame);
            }
            set
            {
                _requestFrame = value;
            }
        }

        public float TimeScale
        {
            get
            {
                return (_timeScale);
            }
            set
            {
                _timeScale = value;
            }
        }
        #endregion

        /// <summary>
        /// Awake this instance.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            // owner controller
            PLBtlUnit owner = OwnerUnit as PLBtlUnit;
            // An owner that is not a PLBtlUnit skips straight to the singleton.
            if (owner != null)
            {
                _controller = owner.Controller;
            }

            // fallback
            if (_controller == null)
            {
                // Also covers a PLBtlUnit whose Controller is null.
                _controller = BattleController.Instance;
            }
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

            // begin
            if (IsRunning && !IsWakeUp)
            {
                // Set first so later ticks of the same run don't apply the speed again.
                IsWakeUp = true;

                // set time scale
                if (_controller != null)
                {
                    // The second argument is in seconds, e.g. the default 5 frames give about
                    // 0.083 s and 30 frames give 0.5 s; with no controller the command still
                    // returns true and changes nothing.
                    _controller.ApplyChangeGameSpeed(_timeScale, _requestFrame / 60.0f);
                }
            }
            return (true);
        }
    }
}
