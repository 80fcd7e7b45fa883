/*
 * On the first running tick, wakes the command and kills the owner unit; the IsWakeUp check makes
 * the kill happen only once.
 */
using UnityEngine;

namespace Pluto {
	namespace Engine {
		public class PLCmdKill : PLCmdBase {
			public PLCmdKill() {

			}

			public override string CommandName {
				get { return "kill"; }
			}

			protected override void Awake() {
				base.Awake();
			}

			// MonoBehaviour
			protected override void Start() {
			}

			protected override void Update() {
			}

			public override bool Tick(float dt) {
				if (!base.Tick(dt)) return false;

				if(this.IsRunning && this.IsWakeUp == false) {
					this.IsWakeUp = true;
					this.OwnerUnit.Kill();
				}

				return true;
			}
		};
	}
}
