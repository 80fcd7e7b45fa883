/*
 * Sends continue_mission with no payload. The response merges the returned tables and then calls
 * onContinueMission.
 */
using Pluto.Model;
using System.Collections.Generic;

namespace Pluto.Network
{
		public class ContinueMissionRequest : ContainerHttpRequest
		{
				public ContinueMissionRequest () : base ("/continue_mission")
				{
				}
		
				public static void send (DefaultHttpRequest.IEventListener target)
				{
						send (new ContinueMissionRequest(), target);
				}
		}

		public class ContinueMissionResponse
		{
				public ContinueMissionResponse (ContinueMissionListener.IEventListener listener, Dictionary<string, object> response)
				{
						// The tables are merged before the listener is notified.
						RequestHelper.updateTables (response ["tables"] as Dictionary<string, object>);
						listener.onContinueMission (this);
				}
		}
}
