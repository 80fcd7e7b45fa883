/*
 * Draws a row of star sprites between a source and a destination point: Start spawns _count stars
 * as children, and each Update lays them out along the line and fades each one through the opacity
 * curve with a staggered phase.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Pluto.Battle {
	public class BattleDrawStars : MonoBehaviour {
		// Serialize
		[SerializeField] private GameObject _starPrefab = null;
		[SerializeField] private AnimationCurve _opacityCurve = new AnimationCurve();
		// PublicProperty
		public Vector3 SrcPosition { set { value.z = 1.0F; _srcPosition = value; } }
		public Vector3 DstPosition { set { value.z = 1.0F; _dstPosition = value; } }
		public Vector3 Scale { set { _scale = value; } }
		// PrivateMember
		private List<BattleDrawStar> _stars = new List<BattleDrawStar>();
		private float _timer = 0.0F;
		private int _count = 6;
		private Vector3 _srcPosition = Vector3.zero;
		private Vector3 _dstPosition = Vector3.zero;
		private Vector3 _scale = Vector3.one;

		// Use this for initialization
		void Start () {
			for (var i = 0; i < _count; i++) {
				var star = Instantiate(_starPrefab) as GameObject;
				_stars.Add(star.GetComponent<BattleDrawStar>());
				star.transform.parent = transform;
				star.gameObject.layer = gameObject.layer;
			}
		}
		
		// Update is called once per frame
		void Update () {
			_timer += Director.DeltaTime;
			_timer = Mathf.Repeat(_timer, 1.0F);
			for (var i = 0; i < _count; i++) {
				var star = _stars[i];
				var src = _srcPosition;
				var dst = _dstPosition;
				// Stars sit at (i+1)/(_count+2) of the way: with 6 stars that is 1/8 through 6/8,
				// so neither endpoint is covered.
				var p = (1.0F + i) / (1.0F + _count + 1.0F);
				star.transform.localPosition = Vector3.Lerp(src, dst, p);
				star.transform.localScale = _scale;
				// Each star runs 0.1 ahead of the previous one on the curve, and the shared timer
				// wraps every second.
				var t = Mathf.Repeat(0.1F * i + _timer, 1.0F);
				star.Opacity = _opacityCurve.Evaluate(t);
			}
		}

		public void SetPosition( Vector3 src, Vector3 dst ) {
			SrcPosition = src;
			DstPosition = dst;
		}
	}
}
