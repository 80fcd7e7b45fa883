/*
 * Applies one push to the owning unit when its start frame is reached. The angle becomes a unit
 * vector, its x part is mirrored depending on the direction mode, and the vector is scaled by the
 * force. The unit's velocity is first scaled by the kept-velocity ratio, and then the force is
 * added either as an impulse or as a continuous force.
 */
using UnityEngine;
using System;

namespace Pluto
{
	namespace Engine
	{
		public class PLCmdForce : PLCmdBase
		{
			public enum Directions
			{
				Self,	// 自分の向きに依存する.
				Relative,		// ある座標からのベクトル.
				Absolute,		// 反転に依存せず.
			}
			
			[SerializeField, Range(0.0f, 360.0f)]
			private	float		_angle			= 0.0f;
			[SerializeField]
			private float		_force			= 0.0f;
			[SerializeField]
			private Directions	_direction		= Directions.Self;
            [SerializeField]
			private bool		_impulse		= true;
			[SerializeField, Range( 0, 100.0f )]
			private float		_ratio          = 100.0f;	// 残留速度%
			
			/// <summary>
			/// Position that the Relative mode measures from; it is set only through Hypocenter and
			/// is zero by default.
			/// </summary>
			private Vector3		_hypocenter		= Vector3.zero;
			
			public PLCmdForce()
			{}

			#region Properties
			public	override String CommandName{get{ return "force"; }}

			public	float	Angle
			{
				set{ _angle = value; }
				get{ return _angle; }
			}
			
			public	float	Force
			{
				set{ _force = value; }
				get{ return _force; }
			}

			public	bool	IsImpulse
			{
				set{ _impulse = value; }
				get{ return _impulse; }
			}

			public	float	Ratio
			{
				set{ _ratio = value; }
				get{ return _ratio; }
			}

			public	Directions	Direction
			{
				get{ return _direction; }
			}
			
			public	Vector3	Hypocenter
			{
				set{ _hypocenter = value; }
				get{ return _hypocenter; }
			}
			#endregion

			protected override void Awake()
			{
				base.Awake();
			}

			protected override void Start()
			{}
			
			protected override void Update()
			{}

	        public override bool Tick(float dt)
	        {
				// 継承元を呼ぶ.
	            if( !base.Tick(dt) )
	            {
	                return	false;
	            }
	            
	            if ( IsRunning && !IsWakeUp )
	            {
					IsWakeUp = true;

					Vector3	_unit = Vector3.zero;
					float	_ang = _angle * Mathf.Deg2Rad;
					
					// Angle 0 gives (1,0) and 90 gives (0,1); degrees count counter-clockwise from
					// +x.
					_unit.x =  Mathf.Cos( _ang );
					_unit.y =  Mathf.Sin( _ang );
					
					var _ownerUnit = OwnerUnit;
					if( _direction == Directions.Absolute )
					{
						// nothing.
					}
					else if( _direction == Directions.Relative )
					{
						Vector3	_dir = _ownerUnit.transform.position - _hypocenter;
						// In Relative mode, x is mirrored when the unit is right of the
						// hypocenter; e.g. an owner at x 3 and a hypocenter at x 1 turn angle 0
						// into a push toward -x.
						if( _dir.x > 0 )
						{
							_unit.x *= -1;
						}
					}
					else if( _direction == Directions.Self )
					{
						if( _ownerUnit.IsFlipped )
						{
							_unit.x *= -1;
						}
					}
					_unit *= this._force;
					
					// インパルスかどうか.
					var _forceMode = ForceMode2D.Force;
					if( _impulse != false )
					{
						_forceMode = ForceMode2D.Impulse;
					}

					// 残留速度.
					_ownerUnit.MulVelocity( _ratio * 0.01f );
					// 加える力
					_ownerUnit.AddForce( _unit, _forceMode );
	            }
	            
	            return true;
	        }
	    }
	}
}
