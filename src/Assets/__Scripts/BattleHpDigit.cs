/*
 * Displays one digit of a popped HP number: Update shows the sprite at index Number from _numbers,
 * and the object destroys itself on the next Update after OnAnimationFinished is called.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Pluto.Battle {
	public class BattleHpDigit : MonoBehaviour {
		// Serialize
		[SerializeField] protected GameObject _body = null;
		[SerializeField] protected SpriteRenderer _renderer = null;
		[SerializeField] protected List<Sprite> _numbers = new List<Sprite>();
		[SerializeField] protected bool _visible = true;
		// PublicProperty
		public bool IsVisible { get { return _visible; } set { _visible = value; } }
		public int Number { get { return _number; } set { _number = value; } }
		public int OrderInLayer { set { _renderer.sortingOrder = value; } }
		// PrivateMamber
		protected int _number = 0;
		protected bool _finished = false;

		protected virtual void Awake() {
			if (_renderer == null) {
				_renderer = _body.GetComponent<SpriteRenderer>();
			}
			this.OrderInLayer = 1;
		}

		protected virtual void Update() {
			if (_finished) {
				Destroy(gameObject);
			}
			// Once this hides the object its Update no longer runs, so setting IsVisible back to
			// true alone does not show it again.
			gameObject.SetActive( _visible );
			if (_numbers == null) {
				return;
			}
			// An out-of-range Number keeps the previous sprite, while CurrentBounds gives empty
			// bounds and so a width of 0.
			if (_numbers.Count <= _number) {
				return;
			}
			_renderer.sprite = _numbers[_number];
		}
		
		public float CurrentWidth() {
			return CurrentBounds().size.x;
		}
		
		public Bounds CurrentBounds() {
			if (_numbers == null) {
				return(new Bounds());
			} else if (_numbers.Count <= _number) {
				return(new Bounds());
			}
			return(_numbers[_number].bounds);
		}

		public void OnAnimationFinished() {
			_finished = true;
		}
	}
}
