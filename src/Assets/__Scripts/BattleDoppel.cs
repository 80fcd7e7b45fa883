/*
 * Keeps a sprite copy of a battle unit on screen: setting Unit parents this object to the unit's
 * image object, and each Update copies that image's current sprite onto its own renderer until the
 * type's lifetime ends.
 */
using UnityEngine;

namespace Pluto {
	namespace Battle {
		public class BattleDoppel : MonoBehaviour {
			// Serialize
			[SerializeField] private Engine.PLBtlUnit _unit = null;
			[SerializeField] private SpriteRenderer _selfRenderer = null;
			// PublicProperty
			public Types Type { set { _type = value; } }
			public Engine.PLBtlUnit Unit {
				get { return _unit; }
				set {
					_unit = value;
					if (_unit == null) {
						return;
					}
					var obj = _unit.ImageObject;
					if (obj == null) {
						return;
					}
					// Local z of -20 with identity rotation and scale makes the copy follow the
					// unit's image exactly, offset only along z.
					transform.parent = obj.transform;
					transform.localPosition = new Vector3(0.0F, 0.0F, -20.0F);
					transform.localEulerAngles = Vector3.zero;
					transform.localScale = Vector3.one;
					_unitRenderer = obj.GetComponent<SpriteRenderer>();
				}
			}
			// PrivateMember
			public enum Types {
				Chain,
				BossEnter,
			}
			private Types _type = Types.Chain;
			private bool _isStart = false;
			private SpriteRenderer _unitRenderer = null;

			void Update () {
				if (_unit == null) {
					return;
				}
				if (_selfRenderer == null) {
					return;
				}
				if (_unitRenderer == null) {
					return;
				}
				switch (_type) {
				case Types.Chain:
					// The first frames only wait for the unit to enter the chain, returning before
					// any sprite copy; the copy is destroyed once the unit leaves it.
					if (_isStart == false) {
						_isStart = _unit.IsInTheChain;
						return;
					} else {
						if (_unit.IsInTheChain == false) {
							Destroy(gameObject);
						}
					}
					break;
				default:
					if (_isStart == false) {
						_isStart = true;
						Destroy(gameObject, 5.0F);
					}
					break;
				}
				_selfRenderer.sprite = _unitRenderer.sprite;
			}
		}
	}
}
