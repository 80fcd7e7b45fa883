/*
 * Holds multi-line editor text as a sequence command with no effect at run time. On reaching its
 * start frame it only sets the wake-up flag, so it takes part in timing and rewinding like any
 * other command.
 */
using UnityEngine;
using System;

namespace Pluto
{
	namespace Engine
	{
		public class PLCmdComment : PLCmdBase
		{
			[SerializeField, Multiline] 
			string		_text       = string.Empty;
			
			public PLCmdComment()
			{}

			#region Properties
			public	override String CommandName
			{
				get{ return "comment"; }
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
	            if ( !base.Tick(dt) )
	            {
	                return	false;
	            }

				if ( IsRunning && !IsWakeUp )
	            {
					IsWakeUp = true;
	            }
	            
	            return true;
	        }
		}
	}
}
