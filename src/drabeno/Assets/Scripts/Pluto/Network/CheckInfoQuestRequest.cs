/*
 * Sends a server time string to check_info_quest. The response merges the tables, records whether
 * the quest is a raid when the reply says so, and then calls onCheckInfoQuest.
 */
using Pluto.Model;
using System.Collections.Generic;

namespace Pluto.Network
{
		public class CheckInfoQuestRequest : ContainerHttpRequest
		{
				public CheckInfoQuestRequest (string serverTime) : base ("/check_info_quest")
				{
						this.Body["server_time"] = serverTime;
				}
		
				public static void send (DefaultHttpRequest.IEventListener target, string serverTime)
				{
						send (new CheckInfoQuestRequest(serverTime), target);
				}
		}

		public class CheckInfoQuestResponse
		{
				public CheckInfoQuestResponse (CheckInfoQuestListener.IEventListener listener, Dictionary<string, object> response)
				{
						RequestHelper.updateTables (response ["tables"] as Dictionary<string, object>);
						// is_raid is optional; when it is absent, IsRaid keeps its default of
						// false.
						if(response.ContainsKey("is_raid")){
								this.IsRaid = bool.Parse (response ["is_raid"].ToString());
						}
						// The listener runs after both the table merge and the flag read have
						// finished.
						listener.onCheckInfoQuest (this);
				}
				
				public bool IsRaid{get;set;}
		}
}
