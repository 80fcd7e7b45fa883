/*
 * Repeats its children. Each time _blockFrame frames of running have passed, it rewinds every
 * direct child command to _resetFrame, passing the overshoot, for as long as loops remain. A
 * _loopCount of 0 at Awake means it loops forever.
 */
using UnityEngine;

namespace Pluto {
	namespace Engine {
		public class PLCmdLoop : PLCmdBase {
			[SerializeField]
			private int _blockFrame;

			[SerializeField]
			private int _resetFrame;

			[SerializeField]
			private int _loopCount;
			private bool _infinitLoop = false;
			private float _blockSeconds = 0;

			public PLCmdLoop() {
			}

			public override string CommandName {
				get { return "loop"; }
			}

			public int BlockFrame {
				get { return this._blockFrame; }
				set { this._blockFrame = value; }
			}

			public int ResetFrame {
				get { return this._resetFrame; }
				set { this._resetFrame = value; }
			}

			public int LoopCount {
				get { return this._loopCount; }
				set { this._loopCount = value; }
			}

			protected override void Awake() {
				base.Awake();

				this._infinitLoop = this._loopCount == 0;
			}

			// MonoBehaviour
			protected override void Start() {
			}

			protected override void Update() {
			}

			public override bool Tick(float dt) {
				if (!base.Tick(dt)) return false;

				if (this.IsRunning) {
					this._blockSeconds += dt;

					// A negative _loopCount is never decremented and is not infinite, so the
					// children never tick.
					bool isChildTick = (this._loopCount >= 0);
					// Overshoot in seconds: with a _blockFrame of 30 (0.5 seconds) and 0.52
					// seconds accumulated, the rest of 0.02 is carried into the next block and
					// passed to the children.
					float rest = (float)(this._blockSeconds - this._blockFrame / 60.0);
					if (rest >= 0) {
						// With a count of 3, the first two blocks end in a rewind and the third
						// does not, giving three passes. After that the children keep ticking
						// without being rewound.
						if (this._loopCount > 0) {
							this._loopCount--;
						}

						if (this._loopCount > 0 || this._infinitLoop) {
							this._blockSeconds = rest;

							foreach (Transform child in this.transform) {
								PLCmdBase command = child.GetComponent<PLCmdBase>();
								if (command != null) {
									command.Rewind(this._resetFrame, rest);
								}
							}
						}
					}

					if (isChildTick) {
						this.TickChildren(dt);
					}
				}

				return true;
			}
		};
	}
}
