/*
 * Casts a 2D ray once per wake from an origin along an angle in this command's local space. When
 * the ray hits the field but no unit on the enemy side, it switches the sequence to a branch. If
 * the branch names a PLCmdLayer under the sequence, that layer is woken and the layer holding this
 * command is put to sleep. Otherwise the owner requests a sequence by that name, gets the current
 * damage type copied onto it and has its velocity scaled by the force ratio.
 */
using System;
using UnityEngine;
using Pluto.Battle;

namespace Pluto
{
	namespace Engine
	{
		//---------------------------------------------------------------------------
		/// <summary>
		/// PLCmdRaycast
		/// </summary>
		//---------------------------------------------------------------------------
		public class PLCmdRaycast : PLCmdBase
		{
			/// <summary>
			/// Degrees measured from local +x, counterclockwise; 90 points along local +y.
			/// </summary>
			[Range(0f, 360f)]
			[SerializeField]
			private	float		_angle = 0.0f;

			[SerializeField]
			private	float		_length = 0.0f;

			[SerializeField]
			private	Vector2	_origin = Vector2.zero;

			/// <summary>
			/// When false, the length is divided by the owner's LossyScale; for example, length 4
			/// with LossyScale 2 becomes 2 local units before the transform is applied.
			/// </summary>
			[SerializeField]
			private	bool _isStretch = true;

			/// <summary>
			/// Used both as the child name looked up under the sequence and as the sequence name
			/// requested from the owner.
			/// </summary>
			[SerializeField]
			private	string _branch = string.Empty;
	
			/// <summary>
			/// Percentage applied to the owner's velocity when a branch sequence is requested, so
			/// 100 keeps it unchanged.
			/// </summary>
			[Range(0f, 100f)]
			[SerializeField]
			private	float		_forceRatio = 100.0f;
		
			//---------------------------------------------------------------------------
			/// <summary>
			/// コマンド名.
			/// </summary>
			//---------------------------------------------------------------------------
			public override string CommandName
			{
				get {
					return "raycast";
				}
			}

			//---------------------------------------------------------------------------
			public Vector2 Origin {
				get {
					return _origin;
				}
				set {
					_origin = value;
				}
			}

			//---------------------------------------------------------------------------
			public float Angle {
				get {
					return _angle;
				}
				set {
					_angle = value;
				}
			}

			//---------------------------------------------------------------------------
			public float Length {
				get {
					return _length;
				}
				set {
					_length = value;
				}
			}
			
			//---------------------------------------------------------------------------
			public string Barnch {
				get {
					return _branch;
				}
				set {
					_branch = value;
				}
			}

			//=========================================================================
			// mono
			//=========================================================================
			//---------------------------------------------------------------------------
			/// <summary>
			/// Ctrl
			/// </summary>
			//---------------------------------------------------------------------------
			protected override void Awake()
			{
				base.Awake();

				// Zeroing the local position keeps _origin as the only offset from the parent.
				transform.localPosition = Vector3.zero;

				return;
			}
			
			//---------------------------------------------------------------------------
			/// <summary>
			/// Ctrl
			/// </summary>
			//---------------------------------------------------------------------------
			protected override void Start()
			{
				return;
			}
			
			//---------------------------------------------------------------------------
			/// <summary>
			/// Ctrl
			/// </summary>
			//---------------------------------------------------------------------------
			protected override void Update()
			{
				return;
			}
			
			//---------------------------------------------------------------------------
			/// <summary>
			/// Update
			/// </summary>
			//---------------------------------------------------------------------------
			public override bool Tick(float dt)
			{
				if (base.Tick(dt) != true) {
					return false;
				}
				
                //	リクエスト受け付け状態ならば
				if (IsRunning == true && IsWakeUp == false) {
					IsWakeUp = true;
			
                    PLObjUnit owner = OwnerUnit;

					float len = _length;
					if (_isStretch != true) {
						len /= owner.LossyScale;
					}

					Vector3 o = Vector3.zero;
					Vector3 t = Vector3.zero;
					Vector3 d = Vector3.zero;
					Vector3 n = Vector3.zero;
				
					// Example: 90 degrees and length 3 give d = (0,3).
					float angle = _angle * Mathf.Deg2Rad;
					o.x = _origin.x;
					o.y = _origin.y;
					d.x = Mathf.Cos(angle);
					d.y = Mathf.Sin(angle);
					d *= len;

					// Both end points go through the matrix, so the world direction and distance
					// include this transform's rotation, scale and any flip.
					Matrix4x4 mtx = transform.localToWorldMatrix;
					t = mtx.MultiplyPoint(o + d);
					o = mtx.MultiplyPoint(o);
					d = t - o;
					n = d.normalized;
					
					// 相手のUNITの所属レイヤーに Raycast して対象がいなければ、
					// 衝突レイヤーで再 Raycast して、当たったら分岐シーケンスを実行。
					RaycastHit2D hit = Physics2D.Raycast(new Vector2(o.x, o.y), new Vector2(n.x, n.y), d.magnitude, 1 << BattleUtils.GetRelativeEnemyLayer(OwnerUnit));
					if (hit) {
					} else {
						// The second cast tests the field layers over the same world distance.
						hit = Physics2D.Raycast(new Vector2(o.x, o.y), new Vector2(n.x, n.y), d.magnitude, GameHelper.FieldLayerMask);
						if (hit) {
							// This local variable hides the component's transform property, which
							// is why the parent lookup below uses base.transform.
							Transform transform = Sequence.transform.Find(_branch);
							GameObject go = (transform != null) ? transform.gameObject : null;
							PLCmdLayer cmdlayer = (go != null) ? go.GetComponent<PLCmdLayer>() : null;
							if (cmdlayer != null) {
								cmdlayer.IsSleep = false;

								// The layer that directly parents this command is put to sleep so
								// that only the branch layer keeps running.
								transform = base.transform.parent;
								go = (transform != null) ? transform.gameObject : null;
								cmdlayer = (go != null) ? go.GetComponent<PLCmdLayer>() : null;
								if (cmdlayer != null) {
									cmdlayer.IsSleep = true;
								}
							} else {
								// The velocity scale applies even when ApplyRequestSequence
								// returns null.
								PLSeqCtrl seq = owner.ApplyRequestSequence(_branch);
								if (seq != null) {
									seq.DamageType = Sequence.DamageType;
								}
								owner.MulVelocity(_forceRatio * 0.01f);
							}
						}
					}
				}

				return true;
			}
		}
	}
}
