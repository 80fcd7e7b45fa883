/*
 * On the first running tick, copies altitude, lift speed and linear drag onto an owner that is a
 * PLBtlUnit and sets its gravity scale to zero. Owners of any other type are left untouched.
 * Changing the properties after the command has woken has no effect on the owner.
 */
using UnityEngine;

namespace Pluto {
	namespace Engine {
		public class PLCmdLift : PLCmdBase {
			[SerializeField]
			private float _altitude;

			[SerializeField]
			private float _liftSpeed;

			[SerializeField]
			private float _linerDrag;

			public PLCmdLift() {
			}

			public override string CommandName {
				get { return "lift"; }
			}

			public float Altitude {
				get { return this._altitude; }
				set { this._altitude = value; }
			}

			public float LiftSpeed {
				get { return this._liftSpeed; }
				set { this._liftSpeed = value; }
			}

			public float LinerDrag {
				get { return this._linerDrag; }
				set { this._linerDrag = value; }
			}

			protected override void Awake() {
				base.Awake();
			}

			protected override void Start() {
			}

			protected override void Update() {
			}

			public override bool Tick(float dt) {
				if (!base.Tick(dt)) return false;

				if (this.IsRunning && !this.IsWakeUp) {
                    this.IsWakeUp = true;
					PLBtlUnit owner = this.OwnerUnit as PLBtlUnit;
					if (owner != null) {
						owner.Altitude = this._altitude;
						owner.LiftSpeed = this._liftSpeed; 
						owner.LinerDrag = this._linerDrag; 
						// Gravity scale is set to zero here, and this command never restores it.
						owner.GravityScale = 0.0f;
					}
				}

				return true;
			}
		};
	}
}
