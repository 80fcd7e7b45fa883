/*
 * Refreshes the shared tables from the reply's "tables" entry, then calls onShakeFriend; it holds
 * no data of its own.
 */
using System.Collections.Generic;

namespace Pluto.Network
{
	/// <summary>
	/// レスポンスデータ
	/// </summary>
	public class ShakeFriendResponse
	{
		
		public ShakeFriendResponse(ShakeFriendListener.IEventListener listener,Dictionary<string,object> response)
		{
			RequestHelper.updateTables(response["tables"] as Dictionary<string, object>);
			listener.onShakeFriend(this);
		}
	}
}
