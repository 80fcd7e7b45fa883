/*
 * Holds attack areas authored as local boxes and turns them into world boxes around the object's
 * position, ignoring its rotation.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Pluto
{
	namespace Engine
	{
		// 視界ノード: ユニットの攻撃範囲 (右向き・等倍のときのローカル矩形) を持つ.
		public class PLSight : MonoBehaviour
		{
			[SerializeField]
			private	List<Bounds>	_attackAreas = new List<Bounds>();

			// 攻撃範囲をワールド座標で返す: 反転なら左右を返し、スケールを掛ける.
			public	List<Bounds>	GetAttackBounds( bool flip, float scale )
			{
				List<Bounds>	list = new List<Bounds>();
				Vector3			origin = transform.position;
				foreach( Bounds area in _attackAreas )
				{
					// Example: center (1,2,0) with scale 2 and flip gives an offset of (-2,4,0).
					// The size uses the absolute scale, so a negative scale still yields a
					// positive size.
					Vector3	center = area.center * scale;
					if( flip )
					{
						center.x = -center.x;
					}
					Vector3	size = area.size * Mathf.Abs( scale );
					list.Add( new Bounds( origin + center, size ) );
				}
				return	list;
			}
		}
	}
}
