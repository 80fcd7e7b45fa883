/*
 * Applies the reply's tables section through RequestHelper.updateTables, then notifies the
 * listener with no other data.
 */
using System.Collections.Generic;

namespace Pluto.Network
{
	public class ExchangeGemResponse
	{
		public ExchangeGemResponse(ExchangeGemListener.IEventListener listener, Dictionary<string, object> response)
		{
			RequestHelper.updateTables(response["tables"] as Dictionary<string, object>);

			listener.onExchangeGem(this);
		}
	}
}
