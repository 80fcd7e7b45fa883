/*
 * A battle command that flips the owner unit's facing by toggling IsFlipped on the first tick it
 * runs. Awake only calls the base and Start and Update are emptied, so it acts only through Tick.
 */
using UnityEngine;

namespace Pluto.Engine
{
    public class PLCmdTurn : PLCmdBase
    {
        #region Public properties

        public override string CommandName
        {
            get
            {
                return ("turn");
            }
        }
        #endregion

        /// <summary>
        /// Awake
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
        }

        /// <summary>
        /// Start
        /// </summary>
        protected override void Start()
        {
        }

        /// <summary>
        /// Update
        /// </summary>
        protected override void Update()
        {
        }

        /// <summary>
        /// Tick
        /// </summary>
        public override bool Tick(float dt)
        {
            if (!(base.Tick(dt))) return (false);
            if (IsRunning && !IsWakeUp)
            {
                // Setting the flag first limits the toggle to once per run; without it every later
                // tick would flip the unit back and forth.
                IsWakeUp = true;
                OwnerUnit.IsFlipped = (!OwnerUnit.IsFlipped);
            }
            return (true);
        }
    }
}
