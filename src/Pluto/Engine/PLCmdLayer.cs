/*
 * Groups child commands and ticks them only while it is not asleep. When asleep, it returns true
 * without calling base.Tick or ticking its children. It starts asleep by default, and
 * PLCmdIntersect.SetupHitSkill_ sets IsSleep on these layers from their names.
 */
using UnityEngine;

namespace Pluto {
	namespace Engine {
		public class PLCmdLayer : PLCmdBase {
			[SerializeField]
			private bool _isSleep = true;

			public PLCmdLayer() {
			}

			public override string CommandName {
				get { return "layer"; }
			}

			public override string Desciption {
				get { return "layer command."; }
			}

			public bool IsSleep {
				get { return this._isSleep;}
				set { this._isSleep = value;}
			}

			protected override void Awake() {
				base.Awake();
			}

			protected override void Start() {
			}

			protected override void Update() {
			}

			public override bool Tick(float dt) {
				if (this._isSleep) return true;

				if(!base.Tick (dt)) return false;

				if(this.IsRunning && !this.IsWakeUp) {
					this.IsWakeUp = true;
				}

				this.TickChildren(dt);

				return true;
			}
		};
	}
}
