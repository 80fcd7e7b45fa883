/*
 * Spawns a SpriteStudio one-shot effect once per wake. The prefab is found by alias in the owner
 * unit's alias table and cached in Prefab, so later wakes skip the lookup. The effect is made by
 * OneShotSSA.Factory, given PlayTimes, and placed either under the attach node with P, R and S as
 * its local transform, or in world space relative to that node. In world space it is mirrored when
 * the node's lossy x scale is negative. PLCmdPlaySSAController, declared alongside, destroys its
 * object once it has no children left.
 */
using System;
using UnityEngine;

namespace Pluto
{
	namespace Engine
	{
		//---------------------------------------------------------------------------
		/// <summary>
		/// PLCmdPlaySSA
		/// </summary>
		//---------------------------------------------------------------------------
		public class PLCmdPlaySSA : PLCmdBase
		{
			[SerializeField]
			private	string			_aliasName = string.Empty;
			/// <summary>
			/// Defaults to PLObjUnit.OffsetNode. An empty name falls back to the owner's object
			/// without logging an error.
			/// </summary>
			[SerializeField]
			private	string			_attachNode = PLObjUnit.OffsetNode;
			
			[SerializeField]
			private	bool			_asChild = true;
			/// <summary>
			/// P, R and S are position, Euler rotation and scale, read as local values in child
			/// mode and as offsets or factors in world mode.
			/// </summary>
			[SerializeField]
			private	Vector3			_p = Vector3.zero;
			[SerializeField]
			private	Vector3			_r = Vector3.zero;
			[SerializeField]
			private	Vector3			_s = Vector3.one;

			/// <summary>
			/// Handed to the spawned OneShotSSA as its play count.
			/// </summary>
			[SerializeField]
			private	int				_playTimes = 1;
			
			/// <summary>
			/// Filled on the first successful lookup; assigning Prefab from outside skips the alias
			/// lookup altogether.
			/// </summary>
			private	GameObject		_prefab = null;

			//---------------------------------------------------------------------------
			/// <summary>
			/// コマンド名.
			/// </summary>
			//---------------------------------------------------------------------------
			public override string CommandName
			{
				get {
					return "effect";
				}
			}
			
			//---------------------------------------------------------------------------
			/// <summary>
			/// コマンド説明.
			/// </summary>
			//---------------------------------------------------------------------------
			public override string Desciption
			{
				get {
					return "spawn SpriteStudio effect command.";
				}
			}

			//---------------------------------------------------------------------------
			/// <summary>
			/// プレハブのエイリアス名.
			/// </summary>
			//---------------------------------------------------------------------------
			public string AliasName
			{
				get {
					return _aliasName;
				}
				set {
					_aliasName = value;
				}
			}

			//---------------------------------------------------------------------------
			public Vector3 P {
				get {
					return _p;
				}
				set {
					_p = value;
				}
			}

			//---------------------------------------------------------------------------
			public Vector3 R {
				get {
					return _r;
				}
				set {
					_r = value;
				}
			}
			
			//---------------------------------------------------------------------------
			public Vector3 S {
				get {
					return _s;
				}
				set {
					_s = value;
				}
			}

			//---------------------------------------------------------------------------
			public int PlayTimes {
				get {
					return _playTimes;
				}
				set {
					_playTimes = value;
				}
			}
			
			//---------------------------------------------------------------------------
			public GameObject Prefab {
				get {
					return _prefab;
				}
				set {
					_prefab = value;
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

					PLBtlUnit owner = OwnerUnit as PLBtlUnit;

					//	参照を取得していなければ
					if (_prefab == null) {
						//	エイリアス名に改行コードが含まれていれば削除。
						if (_aliasName.IndexOf("\r\n") >= 0) {
							_aliasName = _aliasName.Replace("\r\n", String.Empty);
						}
						var aliases = owner.Aliases.GetTable();
						// A missing alias is only logged; _prefab stays null and the check below
						// ends this wake.
						if( aliases.ContainsKey(_aliasName) ) {
							_prefab = aliases[_aliasName] as GameObject;
						}
						else {
							GameHelper.Error( _aliasName + "(SpriteStudioAnimation) not found.", owner.gameObject );
						}
					}
					if (_prefab == null) {
						return true;
					}
					GameObject attached_node = owner.AttachedObject(_attachNode);
					if (attached_node == null) {
						// The error names the attach node and, when possible, the owner's model id
						// so the failing data can be found.
						if (_attachNode != String.Empty) {
							string str = _attachNode + "(GameObject) not found.";
							
							//	エラー発生時、そのUNITが何のデータから作られたか特定できるようにする為
							if (owner != null) {
								str = owner.MonsterData.MonsterModelId + "." + str;
							}
							GameHelper.Error(str, owner.gameObject);
						}
						attached_node = owner.gameObject;
					}

					OneShotSSA effect = OneShotSSA.Factory(_prefab);
					effect.PlayTimes = _playTimes;

					// The standalone check goes through PLObjUnit while the layer comes from the
					// PLBtlUnit reference.
					if( (owner as PLObjUnit).IsStandalone ) {
						GameHelper.SetLayerToAllGameObjects(effect.gameObject, owner.PhysicsLayer);
					}
					
					// Child mode follows the node from then on, so later moves or flips of the
					// node carry the effect.
					if (_asChild == true) {
						Transform t = effect.transform;
						t.parent = attached_node.transform;
						t.localPosition = _p;
						t.localEulerAngles = _r;
						t.localScale = _s;
					}
					else {
						// World mode is placed once and does not follow the node afterwards.
						// Example: P (1,0,0), owner LossyScale 2 and node lossy x of -1 give an
						// offset of (-2,0,0) and a negated z rotation.
						Transform t = attached_node.transform;
						Vector3 pos = _p * owner.LossyScale;
						Vector3 rot = _r;
						Vector3 scl = t.lossyScale;
						if (scl.x < 0.0f) {
							pos.x *= -1.0f;
							rot.z *= -1.0f;
						}
						// The node's lossy scale, sign included, is multiplied by S component by
						// component, so a mirrored node also mirrors the effect's x scale.
						scl.x *= _s.x;
						scl.y *= _s.y;
						scl.z *= _s.z;
						effect.transform.position = pos + t.position;
						effect.transform.eulerAngles = rot + t.eulerAngles;
						effect.transform.localScale = scl;
					}
				}
				
				return true;
			}
		}

		//---------------------------------------------------------------------------
		/// <summary>
		/// PLCmdPlaySSAController
		/// </summary>
		//---------------------------------------------------------------------------
		public class PLCmdPlaySSAController : MonoBehaviour
		{
			//---------------------------------------------------------------------------
			private void Update()
			{
				// 子が一つも無くなったら削除する。
				if (transform.childCount == 0) {
					// The check runs every frame, so an object that starts with no children is
					// destroyed on its first Update.
					Destroy(gameObject);
				}
			}
		}
	}
}
