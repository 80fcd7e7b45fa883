/*
 * Sends the given server time string to check_info_event. The response merges the returned tables
 * and then calls onCheckInfoEvent.
 */
using Pluto.Model;
using System.Collections.Generic;

namespace Pluto.Network
{
		public class CheckInfoEventRequest : ContainerHttpRequest
		{
				public CheckInfoEventRequest (string serverTime) : base ("/check_info_event")
				{
						// server_time is written into Body, not into Data as the other requests
						// here do.
						this.Body["server_time"] = serverTime;
				}
		
				public static void send (DefaultHttpRequest.IEventListener target, string serverTime)
				{
						send (new CheckInfoEventRequest(serverTime), target);
				}
		}

		public class CheckInfoEventResponse
		{
				public CheckInfoEventResponse (CheckInfoEventListener.IEventListener listener, Dictionary<string, object> response)
				{
						RequestHelper.updateTables (response ["tables"] as Dictionary<string, object>);
						listener.onCheckInfoEvent (this);
				}
		}
}
