/*
 * Spawns a one-shot sprite animation effect at the owning unit when the start frame is reached.
 * The prefab is found in the unit's alias table by _aliasName on first use and then kept in
 * _prefab; a missing alias is reported and nothing spawns. GetTransform_ builds the effect's
 * offset, rotation and scale from the serialized values, mirroring the rotation when the unit's
 * world x scale is negative. The result is also passed to the optional _param as its pop position
 * and object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Pluto
{
	namespace Engine
	{
		public class PLCmdHitMark : PLCmdBase
		{
			[SerializeField]
			PLCmdParam	_param			= null;
			
			[SerializeField   ]
			string	_aliasName         = string.Empty;
			[SerializeField   ] Vector3	_p                 = Vector3.zero;
			[SerializeField   ] Vector3	_r                 = Vector3.zero;
			[SerializeField   ] Vector3	_s                 = Vector3.one;
			
			/// <summary>
			/// Extra offset added to the spawn position in GetTransform_; it stays zero unless set
			/// through PopPosition.
			/// </summary>
			Vector3		_popPosition       = Vector3.zero;
			
			/// <summary>
			/// Not serialized; once the alias lookup fills it, later runs reuse it, including runs
			/// after a rewind.
			/// </summary>
			GameObject	_prefab			= null;
			
			
			public PLCmdHitMark()
			{}

			#region Properties
			public	override String CommandName
			{
				get{ return "hit mark"; }
			}

			public	override String Desciption
			{
				get{ return "spawn hit mark command."; }
			}
			
			public String AliasName
			{
				get{ return _aliasName;   }
				private set{ _aliasName = value; }
			}
			
			public Vector3	PopPosition
			{
				set{ _popPosition = value; }
				get{ return _popPosition;  }
			}
			
			public	GameObject	Prefab
			{
				set{ _prefab = value; }
				get{ return _prefab;  }
			}

			#endregion

			protected override void Awake()
			{
				base.Awake();
			}

			protected override void Start()
			{
				// These locals shadow the serialized fields, so only the computed values reach
				// _param here.
				Vector3	_p, _r, _s;
				GetTransform_( out _p, out _r, out _s );
				
				if( _param != null )
				{
					_param.PopPosition = _p;
				}
			}

			protected override void Update()
			{}

	        public override bool Tick(float dt)
	        {
				// 継承元を呼ぶ.
	            if( !base.Tick(dt) )
	            {
	                return false;
	            }
				// Here is the command processing method..
				

				if (IsRunning && !IsWakeUp)
	            {
					IsWakeUp = true;

					PLObjUnit	_unit = OwnerUnit;
					if( _unit == null )
					{
						return	true;
					}
					
					GameObject	_owner = _unit.gameObject;
					Transform	_trans = _owner.transform;

					// SPVaの名前に基づいてプレハブを実体化.
					if( _prefab == null )
					{
						Dictionary<string, UnityEngine.Object>	_table = _unit.Aliases.GetTable();
						
						if( _table.ContainsKey( _aliasName ) )
						{
							_prefab = _table[ _aliasName ] as GameObject;
						}
						else
						{
							GameHelper.Error( _aliasName + "(SpriteStudioAnimation) not found.", _unit.gameObject );
						}
					}
					
					if( _prefab == null )
					{
						return	true;
					}
					
					// アウトラインエフェクトを生成する.
					Vector3	p, r, s;
					GetTransform_( out p, out r, out s );
					
					if( _param != null )
					{
						_param.PopObject = _owner;
						// Param receives the offset before the owner's position is added, raised
						// by 0.15 in y.
						_param.PopPosition = p + new Vector3( 0, 0.15f, 0 );
					}
					
					OneShotSSA _effect	= OneShotSSA.Factory( _prefab );
					_effect.PlayTimes = 1;
					// Position and rotation are added to the owner's world values, but the scale
					// is not combined with the owner's scale.
					_effect.transform.position = p + _trans.position;
					_effect.transform.eulerAngles = r + _trans.eulerAngles;
					_effect.transform.localScale = s;
	            }
	            
	            return true;
	        }
	        
	        void	GetTransform_	( out Vector3 p, out Vector3 r, out Vector3 s )
	        {
	            // Transform.Get.
             	p = _p;
				r = _r;
				s = Vector3.one;
            	
            	// 親ステのトランスフォームを反転させる.
            	PLObjUnit	_unit = OwnerUnit;
            	if( _unit == null )
            	{
					return;
            	}
            	
            	GameObject	_owner = _unit.gameObject;
				Transform	_trans = _owner.transform;
            	// A negative world x scale means the unit is mirrored, so the z rotation is
            	// negated to match.
            	if( _trans.lossyScale.x < 0 )
            	{
					r.z *= -1;
            	}

				
				p.x *= s.x;
				p.y *= s.y;
				// 移動距離はMoveベクトルに依存する.
				p += _popPosition;
				
				// Only x and y take the serialized scale; z stays 1.
				s.x *= _s.x;
				s.y *= _s.y;
			}
	    }
	}
}
