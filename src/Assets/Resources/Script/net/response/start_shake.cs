/*
 * Reads nothing from the reply; the constructor only calls onStartShake with itself.
 */
using System.Collections.Generic;

namespace Pluto.Network
{
	/// <summary>
	/// レスポンスデータ
	/// </summary>
	public class StartShakeResponse
	{
		public StartShakeResponse(StartShakeListener.IEventListener listener,Dictionary<string,object> response)
		{
			listener.onStartShake(this);
		}
	}
}
