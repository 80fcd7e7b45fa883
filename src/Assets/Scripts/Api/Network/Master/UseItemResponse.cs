/*
 * Updates local tables from the reply's tables entry, then reports itself through onUseItem; a
 * reply without tables throws KeyNotFoundException.
 */
using System.Collections.Generic;
using Pluto.Network;

namespace Pluto.Network
{
	public class UseItemResponse
	{
		public UseItemResponse(UseItemListener.IEventListener listener, Dictionary<string, object> response)
		{
			RequestHelper.updateTables(response["tables"] as Dictionary<string, object>);
			listener.onUseItem(this);
		}
	}
}
