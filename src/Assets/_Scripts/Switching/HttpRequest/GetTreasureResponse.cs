/*
 * Applies the tables section of a treasure reply through RequestHelper.updateTables, then notifies
 * the listener, which receives no other data.
 */
using System.Collections.Generic;

namespace Pluto.Network
{
	public class GetTreasureResponse
	{
		public GetTreasureResponse(GetTreasureListener.IEventListener listener, Dictionary<string, object> response)
		{
			RequestHelper.updateTables(response["tables"] as Dictionary<string, object>);

			listener.onGetTreasure(this);
		}
	}
}
