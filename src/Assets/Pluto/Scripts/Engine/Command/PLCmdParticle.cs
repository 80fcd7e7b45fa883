/*
 * Spawns a particle prefab, found by alias in the owner unit's alias table, once a delay has
 * passed after the command wakes. Awake turns the frame-based delay and lifetime into seconds,
 * Tick counts the delay down and spawns once, and Rewind restores the delay so a rewound sequence
 * spawns again. The instance goes either under the attach node or at a world position near it, is
 * mirrored when the owner is flipped and is scaled by the owner's lossy scale. A
 * PLCmdParticleController added to it destroys it when the lifetime runs out.
 */
using System;
using UnityEngine;

namespace Pluto
{
	namespace Engine
	{
		//---------------------------------------------------------------------------
		/// <summary>
		/// PLCmdParticle
		/// </summary>
		//---------------------------------------------------------------------------
		public class PLCmdParticle : PLCmdBase
		{
			[SerializeField]
			private string _aliasName = string.Empty;
			[SerializeField]
			private string _attachNode = string.Empty;
			[SerializeField]
			private bool _asChild = true;
			[SerializeField]
			private Vector3 _offset = Vector3.zero;
			[SerializeField]
			private Vector3 _angle = Vector3.zero;
			[SerializeField]
			private float _scale = 1.0f;
			/// <summary>
			/// Lifetime in frames, turned into seconds in Awake and handed to the controller.
			/// </summary>
			[SerializeField]
			private int _lifeFrame = 60;

			/// <summary>
			/// Frames to wait after waking before spawning; Rewind reads it again to restore the
			/// countdown.
			/// </summary>
			[SerializeField]
			private int _delayFrame = 0;
			private float _delayTime;
			private float _lifetime;
			private GameObject _particle;
			
			//---------------------------------------------------------------------------
			/// <summary>
			/// コマンド名.
			/// </summary>
			//---------------------------------------------------------------------------
			public override string CommandName
			{
				get {
					return "particle";
				}
			}

			//---------------------------------------------------------------------------
			/// <summary>
			/// Ctrl
			/// </summary>
			//---------------------------------------------------------------------------
			protected override void Awake()
			{
				base.Awake();

				// Frames are divided by 60 to get seconds, so 30 frames become 0.5 and the default
				// 60 lifetime frames become 1.0.
				_delayTime = (float)_delayFrame / 60.0f;
				_lifetime = (float)_lifeFrame / 60.0f;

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
                }
				// A non-negative _delayTime means a spawn is still pending. With a delay of 0, the
				// first tick after waking takes it below zero and spawns on that same tick.
				if (IsWakeUp == true && _delayTime >= 0.0f) {
					_delayTime -= dt;
					if (_delayTime <= 0.0f) {
						// Setting -1 marks the spawn as done, so later ticks skip this block until
						// Rewind restores the delay.
						_delayTime = -1.0f;

						PLBtlUnit owner = OwnerUnit as PLBtlUnit;
						var aliases = owner.Aliases.GetTable();
						UnityEngine.Object obj = null;
						// A missing alias is logged and nothing spawns for this wake, because the
						// delay is already marked done.
						if(aliases.TryGetValue(_aliasName, out obj) == false ) {
							GameHelper.Error( _aliasName + "(ParticleSystem) not found.", owner.gameObject );
							return true;
						}
						var ref_prefab = obj as GameObject;
						if( ref_prefab == null ) {
							return true;
						}
						// An unknown or empty attach node name falls back to the owner's own
						// object.
						GameObject node = owner.AttachedObject(_attachNode);
						if (node == null) {
							node = owner.gameObject;
                        }
						_particle = UnityEngine.Object.Instantiate(ref_prefab) as GameObject;
						if( _particle == null ) {
							return true;
						}
						// Standalone owners move the whole instance onto their physics layer.
						if( owner.IsStandalone ) {
							GameHelper.SetLayerToAllGameObjects(_particle, owner.PhysicsLayer);	// 衝突レイヤーを調整する為
						}

						Vector3 scale = new Vector3(_scale, _scale, 1.0f);
						Vector3 offset = _offset;
						
						// Child mode mirrors by flipping the x scale under the node. World mode
						// mirrors the offset instead and scales it by owner.Scale; for example,
						// offset (1,0,0), Scale 2 and flipped place it at (-2,0,0) from the node.
						if( _asChild == true ) {
							if( owner.IsFlipped == true ) {
								scale.x *= -1.0f;
							}
							_particle.transform.parent = node.transform;
							_particle.transform.localPosition = offset;
							_particle.transform.localScale = scale;
						}
						else {
							if( owner.IsFlipped == true ) {
								offset.x *= -1.0f;
							}
							_particle.transform.position = node.transform.position + offset * owner.Scale;
							_particle.transform.localScale = scale;
						}

						Vector3 angle = _angle;
						if( owner.IsFlipped == true ) {
							// For each direct child, a negative texture x scale mirrors the image,
							// and shifting the offset by the same amount keeps it in place; for
							// example, scale 1 and offset 0 become scale -1 and offset 1.
							for (int i = 0; i < _particle.transform.childCount; ++i) {
								var obj_child = _particle.transform.GetChild(i);
								if( obj_child.renderer != null ) {
									Material m = obj_child.renderer.material;
									if( m != null ) {
										Vector2 scl = m.mainTextureScale;
										scl.x *= -1.0f;
										m.mainTextureScale = scl;
										Vector2 ofst = m.mainTextureOffset;
										ofst.x += Mathf.Abs(scl.x);
										m.mainTextureOffset = ofst;
									}
								}

								// Negating the x part of both the forward and the down vectors
								// reflects the child's rotation across the YZ plane.
								Quaternion rot = obj_child.localRotation;
								Vector3 forward = rot * Vector3.forward;
								Vector3 up = rot * Vector3.down;
								rot = Quaternion.LookRotation(new Vector3(-forward.x, forward.y, forward.z), new Vector3(-up.x, up.y, up.z));
								obj_child.localRotation = rot;
								
								// Only child mode mirrors the child's position here; world mode
								// does it in the particle-system loop below.
								if( _asChild == true ) {
									Vector3 pos = obj_child.localPosition;
									pos.x *= -1.0f;
									obj_child.localPosition = pos;
								}
							}
						}
						// The configured angle is applied to the root after the children are
						// mirrored and is not itself mirrored.
						_particle.transform.localEulerAngles = angle;
						
						PLCmdParticleController ctrl = _particle.AddComponent<PLCmdParticleController>();
						ctrl.Lifetime = _lifetime;

						// A system on the root is scaled by LossyScale * _scale, for example 0.5 *
						// 2 = 1. Otherwise only the direct children's systems are adjusted, and in
						// that case world mode mirrors the child positions.
						if( _particle.particleSystem != null ) {
							var ps = _particle.particleSystem;
							float len = owner.LossyScale * _scale;
							ps.startSize *= len;
							ps.startSpeed *= len;
							if( owner.IsFlipped == true ) {
								ps.startRotation *= -1.0f;
							}
						}
						else {
							for (int i = 0; i < _particle.transform.childCount; ++i) {
								var child = _particle.transform.GetChild(i);
								if( child.particleSystem != null ) {
									var ps = child.particleSystem;
									if( owner.IsFlipped == true ) {
										ps.startRotation *= -1.0f;	// レクタングルシェイプのパーティクルだろうと考える。
										if( _asChild == false ) {
											Vector3 pos = child.localPosition;
											pos.x *= -1.0f;
											child.localPosition = pos;
										}
									}
									float len = owner.LossyScale * _scale;
									ps.startSize *= len;
									ps.startSpeed *= len;
								}
							}
						}
					}
				}

				return true;
			}

            //---------------------------------------------------------------------------
            /// <summary>
            /// Sequenceの時間が巻き戻された
            /// </summary>
            //---------------------------------------------------------------------------
            public override void Rewind(int frame, float rest = 0.0f)
            {
                base.Rewind(frame, rest);

                // Only the countdown is restored; an instance already spawned is left to its
                // controller.
                _delayTime = (float)_delayFrame / 60.0f;

                return;
            }
        }
    }
}
