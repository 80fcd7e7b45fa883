/*
 * Destroys its own GameObject when a countdown set through Lifetime, in seconds, runs out,
 * counting down by Director.DeltaTime each frame.
 */
using UnityEngine;

namespace Pluto
{
	namespace Engine
	{
		//---------------------------------------------------------------------------
		/// <summary>
		/// PLCmdParticleController
		/// </summary>
		//---------------------------------------------------------------------------
		public class PLCmdParticleController : MonoBehaviour
		{
			private float _lifetime;	// 生存時間(秒間タイム)
			
			//---------------------------------------------------------------------------
			/// <summary>
			/// 生存時間(秒間タイム)
			/// </summary>
			//---------------------------------------------------------------------------
			public float Lifetime
			{
				get {
					return _lifetime;
				}
				set {
					_lifetime = value;
				}
			}

			//=========================================================================
			// mono
			//=========================================================================
			//---------------------------------------------------------------------------
			private void Update()
			{
				// Counts down by the Director's delta time instead of Unity's Time.deltaTime.
				_lifetime -= Director.DeltaTime;

				//	時間切れならば
				if (_lifetime < float.Epsilon) {
					// Comparing against float.Epsilon means a lifetime of zero or less destroys
					// the object on its first Update.
					Destroy(gameObject);
				}
			}
		}
	}
}
