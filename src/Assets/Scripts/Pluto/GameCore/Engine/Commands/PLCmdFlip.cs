/*
 * Mirrors the owning unit once when the start frame is reached by toggling its IsFlipped flag, so
 * two flip commands in a sequence bring it back to its first facing.
 */
using UnityEngine;

namespace Pluto
{
	namespace Engine
	{
		public class PLCmdFlip : PLCmdBase
		{
			// Not Seriallize!!
			
			public PLCmdFlip()
			{}

			#region Properties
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

					OwnerUnit.IsFlipped = !OwnerUnit.IsFlipped;
	            }
	            
	            return true;
	        }
		}
	}
}
