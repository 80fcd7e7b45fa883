/*
 * Reads nothing from the reply; the constructor only calls onStartShakeFriend with itself.
 */
using System.Collections.Generic;

namespace Pluto.Network
{
	/// <summary>
	/// レスポンスデータ
	/// </summary>
	public class StartShakeFriendResponse
	{
		
		public StartShakeFriendResponse(StartShakeFriendListener.IEventListener listener,Dictionary<string,object> response)
		{
			listener.onStartShakeFriend(this);
		}
	}
}
