/*
 * Overrides the owning battle unit's gravity scale for a frame-based span after its start frame.
 * Inside that span it also scales the velocity by the kept ratio on every tick. On the first tick
 * past the span it sets the gravity scale back to 1.
 */
using UnityEngine;
using System;

namespace Pluto
{
	namespace Engine
	{
		public class PLCmdGravity : PLCmdBase
		{
			[SerializeField]
			float		_gravityScale      = 0.0f;
			[SerializeField, Range( 0, 100.0f )]
			float		_ratio             = 0.0f;	// 残留速度%
			
			/// <summary>
			/// At 0 the span never ends: _worktime is reset on each tick, so the override is
			/// applied again indefinitely.
			/// </summary>
			[SerializeField]
			int			_lifeFrame			= 30;
			
			float		_lifetime			= 0.0f;
			float		_worktime			= 0.0f;	// 作業用.
			
			public PLCmdGravity()
			{}
			
			#region properties
			public	override String CommandName{ get{ return "gravity"; } }
			
			public	float		GravityScale
			{
				get{ return _gravityScale; }
				set{ _gravityScale = value; }
			}
			
			public	float		VelocityRatio
			{
				get{ return _ratio; }
				set{ _ratio = value; }
			}
			
			public	int			LifeFrame
			{
				get{ return _lifeFrame; }
				set{ _lifeFrame = value; }
			}
			#endregion
			
			protected override void Awake()
			{
				base.Awake();
				
				_lifetime = _lifeFrame / 60.0f;	// 持続フレームを秒に変換しておく.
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
					return false;
				}
				
				if( IsRunning && !IsWakeUp )
				{
					IsWakeUp = true;
					_worktime = 0.0f;
				}
				
				// WakeUpしてない時も抜ける.
				if( !IsWakeUp )
				{
					return true;
				}
				
				// Units that are not a PLBtlUnit are left untouched.
				PLBtlUnit	_unit = OwnerUnit as PLBtlUnit;
				if( _unit == null )
				{
					return true;
				}
				
				// 持続時間内なら値を変更する.
				if( _worktime <= _lifetime )
				{
					_worktime += dt;
					if( _lifeFrame == 0 )
					{
						_worktime = 0.0f;
					}
					
					if( _worktime <= _lifetime )
					{
						_unit.SetGravityScale(_gravityScale);
						
						// 速度の上限値も変更しておく.
						_unit.MulVelocity( _ratio * 0.01f );
					}
					else
					{
						// 持続時間を超えたので無効化しておく.
						_unit.SetGravityScale(1.0f);
					}
				}
				
				return true;
			}
		}
	}
}
