/*
 * Base for timeline commands that hang under a PLSeqCtrl in the transform tree. Awake converts the
 * serialized start frame to seconds at 60 frames per second and finds the nearest ancestor
 * sequence. Tick adds up elapsed time, and IsRunning turns true once that time reaches the start
 * time. Subclasses call base.Tick first and use IsWakeUp to act once. Rewind moves the clock back
 * and clears that flag so the action can run again.
 */
using UnityEngine;
using System;

namespace Pluto
{
	namespace Engine
	{
		// 各コマンドの基本クラス.
		public class PLCmdBase : MonoBehaviour
		{
			[SerializeField]
			protected	int				_runFrame         = 0;	// 実行開始タイミング.

			protected	PLSeqCtrl		_sequence;		// 親SEQのハンドル.
			protected	bool			_wakeUpFlag       = false;
			protected	float			_sumSeconds       = 0.0f;
			protected	float			_keySeconds       = 0.0f;

			public	virtual String		CommandName
			{
				get{ return "empty"; }
			}

			public	virtual String		Desciption
			{
				get{ return CommandName + " command."; }
			}

			public PLSeqCtrl	Sequence
			{
				get{ return _sequence; }
			}

			public	PLObjUnit	OwnerUnit
			{
				get
				{ 
					if( Sequence == null )
					{
						return	null;
					}
					return _sequence.Owner;
				}
			}
			
			/// <summary>
			/// When no sequence is linked, falls back to the nearest ancestor that has a PLObjUnit.
			/// </summary>
			public	PLObjUnit	EditorOwnerUnit
			{
				get
				{
					PLObjUnit	own_unit = OwnerUnit;
					if( own_unit != null )
					{
						return	own_unit;
					}

					Transform	parent = transform.parent;
					while( parent != null )
					{
						own_unit = parent.GetComponent<PLObjUnit>();
						if( own_unit != null )
						{
							return own_unit;
						}

						parent = parent.parent;
					}

					return	null;
				}
			}

			public int RunFrame
			{
				get{ return _runFrame; }
				// Frames to seconds at 60 per second; e.g. 30 gives 0.5.
				set{ _runFrame = value; _keySeconds = (float)(value / 60.0); }
			}

			public	bool	IsWakeUp
			{
				set { _wakeUpFlag = value; }
				get { return _wakeUpFlag; }
			}

	        protected bool IsRunning
	        {
				get
				{
		        	// 実行開始フレームになったかどうかが大事.
					return (_sumSeconds >= _keySeconds);
				}
			}

			// MonoBehaviour Event.
			protected virtual void Awake()
			{
				// Running the setter on the serialized value fills _keySeconds, which is not
				// itself serialized.
				RunFrame = _runFrame;

				// 親Seqを探しておきましょう.
				Transform	parent = transform.parent;
				while( parent != null )
				{
					_sequence = parent.GetComponent<PLSeqCtrl>();
					if( _sequence != null )
					{
						break;
					}
					parent = parent.parent;
				}
			}
			
			protected	virtual void	Start	()
			{}
			
			protected	virtual void	Update	()
			{}
			

	        public virtual bool Tick(float dt)
	        {
	            _sumSeconds += dt;
	            // Elapsed time is capped at one hour so it stops growing.
	            if (_sumSeconds > 3600.0f)
	            {
	                _sumSeconds = 3600.0f;
	            }

	            return true;
	        }

	        public void TickChildren(float dt)
	        {
	        	// Only direct children are ticked, and their return values are ignored.
	        	foreach (Transform _child in transform)
	        	{
	        		PLCmdBase	_base = _child.GetComponent<PLCmdBase>();
	        		if (_base == null)
	        		{
	        			continue;
	        		}
	        		_base.Tick(dt);
	        	}
	        }

			public	virtual void	Rewind	( int frame, float rest = 0.0f )
			{
				// Commands whose start frame lies before the target frame keep their clock and
				// wake-up flag, so they do not run again. E.g. rewinding to frame 20 resets a
				// command that starts at 30 but not one that starts at 10.
				if( frame <= _runFrame )
				{
					_sumSeconds = (float)(frame / 60.0) + rest;
					_wakeUpFlag = false;
				}
			}

			public	virtual void	Serializer()
			{}

			public	virtual void	Deserializer()
			{}
		}
	}
}
