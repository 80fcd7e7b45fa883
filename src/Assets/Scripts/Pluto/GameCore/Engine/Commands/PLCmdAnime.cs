/*
 * Fires an Animator trigger on the owning unit once the command's start frame is reached. The
 * wake-up flag makes it fire only one time, until a rewind clears that flag.
 */
using UnityEngine;

namespace Pluto
{
    namespace Engine
    {
        public class PLCmdAnime : PLCmdBase
        {
            [SerializeField]
            private	string	_trigger;
			
			public PLCmdAnime()
			{}

			#region Properties
			
			public	override string CommandName{get{ return "anime"; }}
			public	string			Trigger{get{ return _trigger; } set{ _trigger = value; }}
			#endregion

			protected override void Awake()
			{
				base.Awake();
			}

			protected override void Start()
			{}
			
			protected override void Update()
			{}
			
			public	override bool	Tick		( float dt )
			{
				// 継承元を呼ぶ.
				if( !base.Tick( dt ) )
				{
					return	false;
				}

				if( IsRunning && !IsWakeUp )
				{
					IsWakeUp = true;
					
					// If the owner has no Animator, the command still counts as woken and does
					// nothing.
					Animator _animator = OwnerUnit.GetComponent<Animator>();
					if( _animator != null )
					{
						_animator.SetTrigger( _trigger );
					}
				}
				
				return	true;
			}
        }
    }
}
