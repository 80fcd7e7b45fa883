/*
 * Draws a trail behind the owner with a LineRenderer fed from a ring buffer of _length positions,
 * sampled once every _updateFrame frames. The renderer is found or added on the first tick and its
 * buffer is filled with the owner's position. It stays hidden until the command first runs.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Pluto {
	namespace Engine {
		public class PLCmdLocus : PLCmdBase {
			[SerializeField]
			private string _aliasName = string.Empty;

			[SerializeField]
			private Vector3 _offset = Vector3.forward;

			[SerializeField]
			private int _length = 5;

			[SerializeField]
			private int _updateFrame = 8;
			/// <summary>
			/// Sample interval in seconds: the default 8 frames gives about 0.133 seconds.
			/// </summary>
			private float _updateTimer = 0;
			private float _workTimer = 0;
			private List<Vector3> _posBuffer = new List<Vector3>();
			private int _posIndex = 0;
			private LineRenderer _renderer = null;

			public PLCmdLocus() {
			}

			public override string CommandName {
				get { return "locus"; }
			}

			public string AliasName {
				get { return this._aliasName; }
				set { this._aliasName = value; }
			}

			public Vector3 Offset {
				get { return this._offset; }
				set { this._offset = value; }
			}

			public int Length {
				get { return this._length; }
				set { this._length = value; }
			}

			/// <summary>
			/// Frame of one to update the buffer of trajectory.
			/// </summary>
			public int UpdateFrame {
				get { return this._updateFrame; }
				set { this._updateFrame = value; }
			}

			protected override void Awake() {
				base.Awake();
				this._updateTimer = this._updateFrame / 60.0f;
			}

			// MonoBehaviour
			protected override void Start() {
			}

			protected override void Update() {
			}

			public override bool Tick(float dt) {
				if (!base.Tick(dt)) return false;

				PLObjUnit owner = this.OwnerUnit;

				if (this._renderer == null) {
					// LINE RENDERER
					this._renderer = this.GetComponent<LineRenderer>();
					if (this._renderer == null) {
						this._renderer = this.gameObject.AddComponent<LineRenderer>();
					}
					this._renderer.enabled = false;
					this._renderer.SetVertexCount(this._length);
					this._posIndex = 0;
					for (int i = 0; i < this._length; ++i) {
						this._posBuffer.Add(owner.transform.position);
					}
				}

				this._workTimer += dt;
				if (this._workTimer < this._updateTimer) return true;
				// The remainder is kept, but only one sample is taken per tick even if dt spans
				// several intervals; the timer advances even when the command is not running.
				this._workTimer -= this._updateTimer;

				if (this.IsRunning) {
					if (!this.IsWakeUp) {
						this.IsWakeUp = true;
						this._renderer.enabled = true;
					}

					// LINE RENDERER
					Vector3 position = owner.transform.position + this._offset;
					// A position within 0.001 of z = 0 is pushed to plus or minus 0.001, following
					// the sign of the offset's z; with the default offset (0,0,1) and the owner at
					// z = -1, z becomes 0.001.
					if (Mathf.Abs(position.z) < 0.001f) {
						if (this._offset.z >= 0.0f) {
							position.z = 0.001f;
						} else {
							position.z = -0.001f;
						}

                    }

					this._posBuffer[this._posIndex] = position;
					this._posIndex++;
					this._posIndex %= this._length;

					// After the increment, _posIndex points at the oldest sample, so vertex 0 is
					// the oldest and the last vertex is the newest. For example, with length 5 and
					// slot 2 just written, the drawing order is 3, 4, 0, 1, 2.
					int index = this._posIndex;
					for (int i = 0; i < this._length; ++i) {
						this._renderer.SetPosition(i, this._posBuffer[index]);
						index++;
						index %= this._length;
					}
				}

				return true;
			}
		};
	}
}
