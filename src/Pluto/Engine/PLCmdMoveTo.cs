/*
 * Moves the owner over _lifeFrame frames toward its start position plus _destination, with x
 * mirrored when the owner is flipped, following a curve. It sets the transform position directly,
 * with the shape hidden and the velocity zeroed. Raycasts against the field layer track the
 * furthest reachable point in _raycast. On the final tick it restores the shape and velocity,
 * adjusts for a ceiling, and places the owner at _raycast.
 */
using UnityEngine;

namespace Pluto {
	namespace Engine {
		public class PLCmdMoveTo : PLCmdBase {
			[SerializeField]
			private int _lifeFrame = 30;

			[SerializeField]
			private Vector2 _destination = Vector2.zero;

			[SerializeField]
			private AnimationCurve _curve = new AnimationCurve();

			/// <summary>
			/// Duration in seconds from _lifeFrame at 60 per second: 30 frames gives 0.5 seconds.
			/// </summary>
			private float _lifetime = 0.0f;
			private float _worktime = 0.0f;
			private Vector2 _origin = Vector2.zero;
			private Vector3 _velocity = Vector3.zero;
			/// <summary>
			/// Last reachable point; each tick casts from here toward the new target, so the value
			/// carries across ticks.
			/// </summary>
			private Vector2 _raycast = Vector2.zero;

			public PLCmdMoveTo() {

			}

			public override string CommandName {
				get { return "move to"; }
			}

			public int LifeFrame {
				get { return this._lifeFrame;}
				set { this._lifeFrame = value;}
			}

			public Vector2 Destination {
				get { return this._destination;}
				set { this._destination = value;}
			}

			public AnimationCurve Curve {
				get { return this._curve;}
				set { this._curve = value;}
			}

			protected override void Awake() {
				base.Awake();

				this._lifetime = this._lifeFrame / 60.0f;
			}

			// MonoBehaviour
			protected override void Start() {
			}

			protected override void Update() {
			}

			public override bool Tick(float dt) {
				if(!base.Tick(dt)) return false;

				PLBtlUnit owner = this.OwnerUnit as PLBtlUnit;
				if(owner == null) return false;

				// The first running tick records the start position and the velocity, then stops
				// the body so it does not fight the direct position updates.
				if(this.IsRunning && this.IsWakeUp == false) {
					this.IsWakeUp = true;
					this._worktime = 0.0f;
					this._origin = owner.transform.position;
					this._velocity = owner.rigidbody2D.velocity;
					this._raycast = this._origin;
					owner.rigidbody2D.velocity = Vector3.zero;

					GameObject shape = owner.ShapeObject;
					if(shape != null) {
						shape.SetActive(false);
					}
				}

				// The tick that pushes _worktime past _lifetime is the last one and runs the
				// restore block below.
				if(this.IsWakeUp == true && this._worktime <= this._lifetime) {
					this._worktime += dt;
					float normalized = Mathf.Clamp01(this._worktime / this._lifetime);

					// destination obtain
					Vector2 destination = Vector2.Lerp(Vector2.zero, this._destination, this._curve.Evaluate(normalized));
					if(owner.IsFlipped) {
						destination.x *= -1;
					}

					// raycast
					Vector2 determinant = this._raycast;
					Vector2 anchor = this._origin + destination;
					destination = anchor - determinant;
					Vector2 direction = destination.normalized;
					float length = destination.magnitude;
					bool isAnchor = false;
					RaycastHit2D anchorCast = Physics2D.Raycast(anchor, -direction, length, GameHelper.FieldLayerMask);
					if(anchorCast.collider != null) {
						if((anchorCast.point - anchor).magnitude > 0.1f) {
							this._raycast = anchor;
							isAnchor = true;
						}
					}
					if(isAnchor == false) {
						RaycastHit2D determinantCast = Physics2D.Raycast(determinant, direction, length, GameHelper.FieldLayerMask);
						if(determinantCast.collider != null) {
							this._raycast = determinantCast.point;
						} else {
							this._raycast = anchor;
						}
					}

					// Final tick: shape and velocity are restored. An overhead object triggers a
					// cast from the top of the collision bounds down to the origin. A hit away
					// from the top becomes _raycast; a hit at the top instead leads to a cast up
					// from the origin, and if that hits, _raycast is lowered by the half-height.
					if(this._worktime > this._lifetime) {
						GameObject shape = owner.ShapeObject;
						if(shape != null) {
							shape.SetActive(true);
						}
						owner.rigidbody2D.velocity = this._velocity;

						GameObject overhead = owner.OverheadObject;
						if(overhead != null) {
							Bounds bounds = owner.CollisionBounds;
							Vector3 origin = owner.transform.position;
							Vector3 overheadPosition = new Vector3(origin.x, origin.y + bounds.extents.y, 0);
							destination = origin - overheadPosition;
							direction = destination.normalized;
							length = destination.magnitude;
							anchorCast = Physics2D.Raycast(overheadPosition, direction, length, GameHelper.FieldLayerMask);
							if(anchorCast.collider != null) {
								if((anchorCast.point - new Vector2(overheadPosition.x, overheadPosition.y)).magnitude > float.Epsilon) {
									this._raycast = anchorCast.point;
								} else {
									anchorCast = Physics2D.Raycast(origin, -direction, length, GameHelper.FieldLayerMask);
									if(anchorCast.collider != null) {
										this._raycast.y -= bounds.extents.y;
									}
								}
							}
						}

						anchor = this._raycast;
					}
					// During the move the owner is placed at the unclipped target; only on the
					// final tick does anchor become _raycast.
					owner.transform.position = anchor;
				}

				return true;
			}
		};
	}
}
