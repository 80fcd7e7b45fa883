/*
 * Writes the Opacity it was given into its sprite's alpha every frame, keeping the colour's other
 * channels.
 */
using UnityEngine;

namespace Pluto.Battle {
	public class BattleDrawStar : MonoBehaviour {
		// Serialize
		[SerializeField] private SpriteRenderer _renderer = null;
		// PublicProperty
		public int Index { get { return _index; } set { _index = value; } }
		public float Opacity { set { _opacity = value; } }
		// PrivateMember
		private int _index = 0;
		private float _opacity = 1.0F;

		void Update () {
			var color = _renderer.color;
			color.a = _opacity;
			_renderer.color = color;
		}
	}
}
