/*
 * Applies the tables section of a successful gear exchange and then notifies the listener. The
 * constructor delegates to the public Committer, which does both steps in that order.
 */
using System.Collections.Generic;
using MiniJSON;
using SylaVo.Network;

using Pluto.Model;

namespace Pluto.Network
{
	public class ExchangeGearResponse
	{
		public ExchangeGearResponse(ExchangeGearListener.IEventListener listener, Dictionary<string, object> response)
		{
			Committer(listener, response);
		}
		public void Committer(ExchangeGearListener.IEventListener listener, Dictionary<string, object> response)
		{
			// The tables key is required here; the listener is reached only after the update
			// finishes.
			RequestHelper.updateTables(response["tables"] as Dictionary<string, object>);

			listener.onExchangeGear(this);
		}
	}
}
