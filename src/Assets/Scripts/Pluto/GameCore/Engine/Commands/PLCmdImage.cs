/*
 * Replaces the sprite on the owning unit's image object once the start frame is reached, looking
 * the sprite up by name in the unit's alias table. Each failed step logs an error through
 * GameHelper and leaves the current sprite in place.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Pluto
{
	namespace Engine
	{
		public class PLCmdImage : PLCmdBase
		{
			[SerializeField]
			private string _aliasName = string.Empty;
            
            
			public PLCmdImage()
			{}

			#region Properties
			public	override String CommandName
			{
				get{  return "image";  }
			}

			public	override String Desciption
			{
				get{ return "change sprite command."; }
			}
			
			public	string	AliasName
			{
				set{ _aliasName = value; }
				get{ return _aliasName; }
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

				if( IsRunning && !IsWakeUp )
	            {
					IsWakeUp = true;
					
					
					SpriteRenderer	_sr = null;
					Sprite			_sp = null;
					
					PLObjUnit	_unit = OwnerUnit;
					
					GameObject	_images = _unit.ImageObject;
					if( _images == null )
					{
						GameHelper.Error( PLObjUnit.ImageNode + " not found.", _unit.gameObject );
						return true;
					}
					
					_sr = _images.GetComponent<SpriteRenderer>();
					if( _sr == null )
					{
						GameHelper.Error( "SpriteRenderer not found.", _unit.gameObject );
						return true;
					}
					
					Dictionary<string, UnityEngine.Object>	_table = _unit.Aliases.GetTable();
					UnityEngine.Object		_o = null;
					// An empty name with no table entry falls through with _sp still null, so the
					// sprite is cleared; any other unknown name logs an error instead.
					if( _table.TryGetValue( _aliasName, out _o ) )
					{
						// A table entry of another type, such as a GameObject, is rejected rather
						// than converted.
						_sp = _o as Sprite;
						if( _sp == null )
						{
							GameHelper.Error( _aliasName + " != typeof(Sprite).", _unit.gameObject );
							return true;
						}
					}
					else if( _aliasName != string.Empty )
					{
						GameHelper.Error( _aliasName + "(Sprite) not found.", _unit.gameObject );
						return true;
					}
					
					_sr.sprite = _sp;
	            }
	            
	            return true;
	        }
	        
	        /// <summary>
	        /// Adds nothing to the base rewind, so the sprite set earlier stays until this command
	        /// fires again.
	        /// </summary>
	        public override void Rewind(int frame, float rest)
	        {
	            base.Rewind(frame, rest);
	        }
		}
	}
}
