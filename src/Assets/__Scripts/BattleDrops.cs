/*
 * Animates a dropped reward from spawn to pickup with a stack of per-frame states. Start pushes
 * them so that, taken from the top, a launch delay runs first, then bouncing on the field; drops
 * other than the raid types then fly to their counter icon, credit the BattleController and
 * destroy themselves, while raid drops stay after bouncing. OnCollisionEnter2D only raises a
 * landing flag that the bounce state consumes, and all states share State.Timer.
 */
using UnityEngine;
using System.Collections.Generic;
using Pluto.Engine;

namespace Pluto.Battle {
	public class BattleDrops : MonoBehaviour {
		// Enum
		public enum Types {
			Coin,
			Expr,
			Monster,
			Treasure,
			RaidNormal,
			RaidMighty,
		}

		// Constant
		private const float DefaultColliderSize = 0.125F;
		private const float SizeMax = 2.0F;
		private const float DropDelayTime = 0.05F;

		// Serialize
		[SerializeField] private Types _type = Types.Coin;
		[SerializeField] private int _value = 0;
		[SerializeField] private int _index = 0;
		[SerializeField] private SpriteRenderer _renderer = null;
		[SerializeField] private List<Sprite> _sprites = new List<Sprite>();
		[SerializeField] private CircleCollider2D _collider = null;

		// PublicProperty
		public Types Type { get { return _type; } set { _type = value; _renderer.sprite = _sprites[(int)_type]; } }
		public int Value { get { return _value; } set { _value = value; } }
		public int Index { get { return _index; } set { _index = value; } }
		
		// PrivateProperty
		private bool IsCoinOrExpr { get { return Type == Types.Coin || Type == Types.Expr; } }
		/// <summary>
		/// Relies on enum order: Monster, Treasure and both raid types all count as items.
		/// </summary>
		private bool IsItem { get { return Type >= Types.Monster; } }
		private bool IsRaid { get { return Type == Types.RaidNormal || Type == Types.RaidMighty; } }
		private bool IsInhale { get { return !IsRaid; } }
		// PrivateMember
		private BattleController _controller = null;
		private Vector2 _v = Vector2.zero;
		private bool _landing = false;
		private GameObject _target = null;
		private int _boundCount = 0;
		private float _delayTime = 0.0F;
		private float _appearTime = 0.0F;

		private Vector3 _p0 = Vector3.zero;
		private Vector3 _p1 = Vector3.zero;
		private StateStack _stateStack = new StateStack();
		private StateStack State { get { return _stateStack; } }

		// Use this for initialization
		void Start () {
			_controller = BattleController.Instance;
			Type = _type;
			transform.localScale = new Vector3(SizeMax, SizeMax, 1.0F);
			rigidbody2D.gravityScale = 0.0F;
			// Collider
			var radius = DefaultColliderSize;
			if (IsRaid) {
				// Raid colliders scale with sprite height: a 50-pixel-high sprite gives 0.125 × 2
				// × 0.9 = 0.225.
				radius *= _renderer.sprite.textureRect.height / 25.0F;
				radius *= 0.9F;
			}
			_collider.radius = radius;
			// renderer
			var rs = 1.0F;
			if (Type == Types.Coin) {
				// A coin texture 50 pixels wide gets a renderer scale of 0.5.
				rs = 25.0F / _renderer.sprite.textureRect.width;
			}
			_renderer.transform.localScale = new Vector3(rs, rs, 1.0F);
			_renderer.enabled = false;
			// Later drops wait longer: index 3 launches after 0.15 s, and _appearTime keeps each
			// drop hidden for up to 1/12 s more.
			_delayTime = DropDelayTime * _index;
			_appearTime = MathHelper.GenRand(0.0F, 1.0F) / 12.0F;
			// State
			if (IsInhale) {
				State.Push(StateFinish_);
				State.Push(StateCount_);
				State.Push(StateInhale_);
			}
			State.Push(StateBound_);
			State.Push(StateDelay_);
		}
		
		// Update is called once per frame
		void Update () {
			State.Update();
		}

		// UnityStateMachineBehaviour
		protected virtual void OnCollisionEnter2D( Collision2D coll ) {
			if (_landing) {
				return;
			}
			if (coll.gameObject.layer != GameHelper.FieldLayer) {
				return;
			}
			foreach (var contact in coll.contacts) {
				// Only contacts on the field layer whose normal has a positive y count as a
				// landing.
				if (contact.normal.y > 0) {
					_landing = true;
				}
			}
		}

		private StateStack.Result StateDelay_() {
			var result = StateStack.Result.Yield;
			var delta = Director.DeltaTime;
			State.Timer += delta;
			if (_delayTime < State.Timer) {
				rigidbody2D.gravityScale = 0.5F;
				if (IsItem) {
					// Items get a straight upward impulse; coins and experience get a random
					// sideways spread, mirrored on odd indexes so neighbours fan out left and
					// right.
					_v = new Vector2( 0, MathHelper.GenRand(4.0F, 5.0F) );
					var scale01 = 0.002F;
					var scale02 = 1.7F;
					if (IsRaid) {
						scale01 *= _renderer.sprite.textureRect.height / 25.0F;
					}
					var scale = scale01 * scale02;
					var ssa = OneShotSSA.Factory( SingletonBase<AssetsController>.Instance.GetSSAPrefab("SEF_itemdrop"), null );
					if (ssa != null) {
						ssa.transform.parent = this.transform;
						ssa.PlayTimes = 1;
						ssa.transform.localScale = new Vector3(scale, scale, 1.0F);
						ssa.transform.localPosition = Vector3.zero;
						ssa.transform.parent = null;
					}
				} else {
					_v = new Vector2( MathHelper.GenRand(0.0F, 3.0F), MathHelper.GenRand(2.0F, 3.0F) );
					if (_index % 2 != 0) {
						_v.x *= -1.0F;
					}
				}
				rigidbody2D.AddForce(_v, ForceMode2D.Impulse);
				if (Type == Types.Coin || Type == Types.Expr) {
					Director.SoundManager.Play("SE_itempop");
				} else {
					Director.SoundManager.Play("SE_itempop");
				}
				// Pops itself and returns Continue once launched; before the delay elapses it
				// yields each frame.
				State.Pull();
				result = StateStack.Result.Continue;
			}
			return result;
		}

		private StateStack.Result StateBound_() {
			var result = StateStack.Result.Yield;
			var delta = Director.DeltaTime;
			// 落下時間
			_appearTime -= delta;
			_renderer.enabled = _appearTime < 0.0F;
			if (_landing) {
				// Bounces reuse the launch impulse _v, not the current velocity: coins and
				// experience get 75% of it per landing (3 → 2.25 → 1.69), other drops get none.
				_v *= (IsCoinOrExpr) ? 0.75f : 0.0f;
				rigidbody2D.AddForce(_v, ForceMode2D.Impulse);
				_landing = false;
				_boundCount++;
			}
			if (1.0F < transform.localScale.x) {
				// Shrinks 0.01 per frame from the starting size 2 down to 1, so the shrink takes
				// 100 frames.
				var size = Mathf.Max(transform.localScale.x - 0.01f, 1.0f);
				transform.localScale = new Vector3(size, size, 1);
			}
			// The bounce phase ends after three landings or once the timer passes 2 s, whichever
			// comes first.
			if (3 <= _boundCount || 2.0f < State.Timer) {
				State.Pull();
			}
			
			State.Timer += Director.DeltaTime;
			return result;
		}

		private StateStack.Result StateInhale_() {
			var result = StateStack.Result.Yield;
			if (State.Begin) {
				rigidbody2D.isKinematic = true;
				GetComponent<Collider2D>().enabled = false;
				var index = BattleController.ObjectIndex.Invalid;
				if (Type == Types.Coin) {
					index = BattleController.ObjectIndex.CoinIcon;
				}
				if (Type == Types.Expr) {
					index = BattleController.ObjectIndex.ExprIcon;
				}
				if (Type == Types.Monster) {
					index = BattleController.ObjectIndex.DropIcon;
				}
				if (Type == Types.Treasure) {
					index = BattleController.ObjectIndex.TreasureIcon;
				}
				if (index == BattleController.ObjectIndex.Invalid) {
					State.Pull();
					return result;
				}
				_target = _controller.ObjectAt(index);
				_p0 = transform.position;
			}
			
			// The timer doubles as the lerp fraction and reaches 1 after about 1/3 s, since it
			// grows at three times the frame time.
			var t = Mathf.Clamp01(State.Timer + Director.DeltaTime*3.0f);
			State.Timer = t;
			
			// The end point follows the icon's current position each frame, while the start stays
			// where the drop was when inhaling began.
			_p1 = _controller.StateToFieldPoint(_target.transform.position);
			transform.position = Vector3.Lerp(_p0, _p1, t);
			
			if (t >= 1.0f) {
				State.Pull();
			}
			
			return result;
		}

		private StateStack.Result StateCount_() {
			var result = StateStack.Result.Yield;
			// Coins hand over their whole value and reset it to 0, so they pop on the first pass;
			// for the other types popping depends on _value already being 0 or less.
			if (Type == Types.Coin) {
				_controller.ApplyGetCoin(_value);
				_value = 0;
			} else if (Type == Types.Expr) {
				_controller.ApplyGetExpItem();
			} else if (Type == Types.Monster) {
				_controller.ApplyGetDropItem();
			} else if (Type == Types.Treasure) {
				_controller.ApplyGetTreasure();
			}
			
			if (_value <= 0) {
				State.Pull();
				result = StateStack.Result.Continue;
			}
			return result;
		}

		private StateStack.Result StateFinish_() {
			var result = StateStack.Result.Yield;
			// Yields after Destroy; the object is removed once the current frame's updates finish.
			Destroy( this.gameObject );
			return result;
		}
	}
}
