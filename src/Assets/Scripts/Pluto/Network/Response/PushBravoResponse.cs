/*
 * Merges any tables in the push_bravo reply, skipping the update when the key is absent, then
 * hands itself to onPushBravo.
 */
using System.Collections.Generic;
using Pluto.Model;
using UnityEngine;

namespace Pluto.Network
{
	public class PushBravoResponse
	{
		public PushBravoResponse (PushBravoListener.IEventListener listener,
				Dictionary<string, object> response)
		{
			if (response.ContainsKey ("tables")) {
				RequestHelper.updateTables (response ["tables"] as Dictionary<string, object>);
			}
			
			listener.onPushBravo (this);
		}
	}
}
