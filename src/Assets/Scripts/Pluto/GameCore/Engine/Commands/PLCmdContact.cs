/*
 * Watches the owning unit's current collisions from its start frame on and, on the first match,
 * jumps the animation to a branch. Awake turns the frame lifetime into seconds and builds two bit
 * masks from the check flags. Each Tick then tests the enemy bits before the field bits, so an
 * enemy hit wins when both match. A branch that names a PLCmdLayer under the sequence is woken
 * while this command's parent layer is put to sleep; any other branch is requested as a new
 * sequence. Once a branch is taken or the lifetime runs out, _isDone stops further checks.
 */
using UnityEngine;
using System;

namespace Pluto
{
	namespace Engine
	{
		public class PLCmdContact : PLCmdBase
		{

			[SerializeField]
			private bool	_enemyCheck		= false;
            [SerializeField]
            private bool	_fieldCheck		= false;
            [SerializeField]
            private bool	_sideCheck		= false;
            [SerializeField]
            private bool	_headCheck		= false;
            [SerializeField]
            private	bool	_tailCheck		= false;
            [SerializeField]
            private	string	_enemyBranch	= string.Empty;
            [SerializeField]
            private	string	_fieldBranch	= string.Empty;
            [SerializeField]
			private int		_lifeFrame		= 0;
			[SerializeField]
			[Range(0.0f, 100.0f)]
			private	float	_forceRatio		= 100.0f;
		
			/// <summary>
			/// Collision masks are built only in Awake, so changing the check flags later through
			/// the properties does not change them unless Awake runs again.
			/// </summary>
			private uint	_enemyBits		= 0;
            private uint	_fieldBits		= 0;
            private	float	_lifetime		= 0.0f;
			private bool	_isDone			= false;

			public PLCmdContact()
			{}

			#region Properties
			public	override String CommandName
			{
				get{ return "contact"; }
			}

			public	bool	EnemyCheck
			{
				get{ return _enemyCheck; }
				set{ _enemyCheck = value; }
			}
			
			public	bool	FieldCheck
			{
				get{ return _fieldCheck; }
				set{ _fieldCheck = value; }
			}
			
			public	bool	SideCheck
			{
				get{ return _sideCheck; }
				set{ _sideCheck = value; }
			}
			
			public	bool	HeadCheck
			{
				get{ return _headCheck; }
				set{ _headCheck = value; }
			}
			
			public	bool	TailCheck
			{
				get{ return _tailCheck; }
				set{ _tailCheck = value; }
			}

			public	string	EnemyBranch
			{
				get{ return _enemyBranch; }
				set{ _enemyBranch = value; }
			}
			
			public	string	FieldBranch
			{
				get{ return _fieldBranch; }
				set{ _fieldBranch = value; }
			}
			#endregion

			protected override void Awake()
			{
				base.Awake();

				// E.g. 30 frames gives 0.5 seconds.
				_lifetime = _lifeFrame / 60.0f;
				
				GenerateCollisionBits_();
			}

			protected override void Start()
			{}

			protected override void Update()
			{}

	        public override bool Tick(float dt)
	        {
				// 継承元を呼ぶ.
	            if ( !base.Tick(dt) )
	            {
	                return	false;
	            }

	            if( _isDone )
	            {
					return	true;
	            }

				// IsWakeUp is never set here, so the check repeats on every tick until _isDone is
				// set.
				if ( IsRunning && !IsWakeUp )
	            {
	            	PLObjUnit	unit = OwnerUnit;

					string		branch = string.Empty;	// 次に飛ぶアニメーションシーケンスのパス.
					
					// 敵オブジェクトをまず最初にチェックしておく.
					if( unit.CollisionCheckCurrent(_enemyBits) )
					{
						branch = _enemyBranch;
					}
					// 次にフィールド.
					else if( unit.CollisionCheckCurrent(_fieldBits) )
					{
						branch = _fieldBranch;
					}
					
					// ブランチが見つかったらアニメーションをジャンプさせます.
					if( !string.IsNullOrEmpty(branch) )
					{
						// The branch is looked up as a child path under the sequence's transform.
						Transform	_t      = Sequence.transform.Find( branch );
						GameObject	_node   = ( _t != null ) ?  _t.gameObject : null;
						PLCmdLayer  _layer  = ( _node != null ) ? _node.GetComponent<PLCmdLayer>() : null;
						if( _layer != null )
						{
							// ブランチがレイヤーならウェイクさせてスリープさせます.
							_layer.IsSleep = false;

							// The layer put to sleep is this command's direct parent, so the
							// command has to sit directly under a PLCmdLayer for the switch to
							// happen on both sides.
							_t      = transform.parent;
							_node   = ( _t != null ) ?  _t.gameObject : null;
							_layer  = ( _node != null ) ? _node.GetComponent<PLCmdLayer>() : null;
							if( _layer != null )
							{
								_layer.IsSleep = true;
							}
						}
						else
						{
							// The branch is not a layer, so ask the unit for a new sequence and
							// carry over this sequence's DamageType.
							PLSeqCtrl	_req = unit.ApplyRequestSequence( branch );
							if( _req != null )
							{
								_req.DamageType = Sequence.DamageType;
							}
							
							// 相手に吹っ飛ばされる際の初速度を減衰させる.
							unit.MulVelocity( _forceRatio * 0.01f );
						}
						
						_isDone = true;
					}

					// The countdown runs only when _lifeFrame is positive; at 30 frames and dt of
					// 1/60 the window closes at about the 30th tick after the start frame.
					if( _lifeFrame > 0 )
					{
						_lifetime -= dt;
						if( _lifetime <= 0.0f )
						{
							_lifetime = 0.0f;
							_isDone = true;
						}
					}
	            }
	            
	            return true;
	        }
	        
	        
	        /// <summary>
	        /// Side sets two bits in a mask, head and tail set one each. A part flag adds nothing
	        /// unless its enemy or field switch is on; e.g. enemy, head and tail on with field off
	        /// gives bits 8 and 9 in _enemyBits and leaves _fieldBits at 0.
	        /// </summary>
	        private	void	GenerateCollisionBits_	()
	        {
	            // 敵.
	            _enemyBits = 0;
	            if( _enemyCheck == true )
				{
					if( _sideCheck == true )
					{
						_enemyBits |= ( (1<<10) // EnemyBody.
									  | (1<<11) );
					}
					
					if( _headCheck == true )
					{
						_enemyBits |= (1<<8) // EnemyHead.
								   ;
					}
					
					if( _tailCheck == true )
					{
						_enemyBits |= (1<<9) // EnemyTail.
								   ;
					}
				}
				
				// フィールド.
				_fieldBits = 0;
	            if( _fieldCheck == true )
				{
					if( _sideCheck == true )
					{
						_fieldBits |= ( ( 1<<2 ) // FieldSide.
									  | ( 1<<3 ) );
					}

					if( _headCheck == true )
					{
						_fieldBits |= (1<<0) // FieldHead.
								   ;
					}
					
					if( _tailCheck == true )
					{
						_fieldBits |= (1<<1) // FieldTail.
								   ;
					}
				}
			}
		}
	}
}
